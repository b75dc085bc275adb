/*
 * Shows the accepted booking held in AppGarvaTra.Current.CurrentBookingResponse, read once when
 * the view is created. When a booking exists, its driver and pickup fill the text views and a
 * child SupportMapFragment is added, whose ready callback marks the pickup. The cancel button asks
 * BookingService to cancel; on success it clears the shared current booking and hides itself.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Lib.Progress;
using TinyIoC;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// The booking a driver accepted: driver, badge, cab and registration, the pickup and its map
	/// marker, and a button that cancels the booking with the server.
	/// </summary>
	public class BookingDetailFragment : Android.Support.V4.App.Fragment, IOnMapReadyCallback
	{
		View view;
		/// <summary>
		/// Snapshot of the shared current booking taken in OnCreateView; OnMapReady and the cancel
		/// handler both read this field, so clearing the shared value later does not change what
		/// they see.
		/// </summary>
		CabBookingResponse booking;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			view = inflater.Inflate(Resource.Layout.f_bookingdetailfragment, container, false);
			booking = AppGarvaTra.Current.CurrentBookingResponse;
			// The data is already in memory, so the progress bar is hidden straight away rather
			// than after a load.
			view.FindViewById<GarvaTraProgressBar>(Resource.Id.bookingdetailfragment_progressbar).Hide(Activity);
			if (booking != null)
			{
				var driver = booking.ProfileDriverInfoResponse;
				view.FindViewById<TextView>(Resource.Id.confirmDriverName).Text = driver.FirstName + " " + driver.LastName;
				view.FindViewById<TextView>(Resource.Id.confirmBadgeNum).Text = driver.BadgeNumber;
				view.FindViewById<TextView>(Resource.Id.confirmCabType).Text = string.Format("{0} {1} {2}", driver.VehicleColour, driver.VehicleMake, driver.VehicleModel);
				view.FindViewById<TextView>(Resource.Id.confirmCabReg).Text = driver.VehicleReg;
				view.FindViewById<TextView>(Resource.Id.confirmAddress).Text = booking.CabBookingRequest.PickUpAddress.AsCommaDelimited();
				// The map is only created when a booking exists, which is what lets OnMapReady
				// read booking without a null check.
				var map = new SupportMapFragment();
				map.GetMapAsync(this);
				ChildFragmentManager.BeginTransaction().Add(Resource.Id.booking_detail_map_container, map).Commit();
			}
			view.FindViewById<Button>(Resource.Id.booking_detail_btn_cancel_job).Click += async (sender, e) =>
			{
				// With no booking the && short-circuits, so no cancel request is sent and the
				// toast reports failure.
				var cancelled = booking != null && await TinyIoCContainer.Current.Resolve<BookingService>().CancelBooking(booking, "Cancelled by the passenger");
				Toast.MakeText(Activity, cancelled ? "This booking has been Cancelled" : "Unable to Cancel Booking", ToastLength.Long).Show();
				if (cancelled)
				{
					// Clearing the shared booking tells other screens there is no current booking;
					// this fragment's own field still holds it.
					AppGarvaTra.Current.CurrentBookingResponse = null;
					((Button)sender).Visibility = ViewStates.Gone;
				}
			};
			return view;
		}

		public void OnMapReady(GoogleMap googleMap)
		{
			var pickup = booking.CabBookingRequest.PickUpAddress;
			googleMap.AddMarker(new MarkerOptions().SetPosition(new LatLng(pickup.Lat, pickup.Lng)).SetTitle(pickup.Street));
			// Zoom level 14 centres the camera on the same point as the marker.
			googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(pickup.Lat, pickup.Lng), 14));
		}
	}
}
