/*
 * Builds a CabBookingRequest from the form's text fields plus coordinates kept in fields, sends it
 * through BookingService and records the outcome in AppGarvaTra.Current. The pickup can be typed
 * by hand, copied from an earlier booking through ReBookBooking, or reverse-geocoded from
 * DeviceLocation. Both properties may be set before the view exists: SetText ignores writes while
 * view is null, and OnCreateView re-assigns each property to itself so stored values reach the new
 * views. After a request that found drivers, the progress dialog stays open until DismissProgress
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Adapters;
using GarvaTra.Droid.CustomerApp.Utils;
using TinyIoC;
using Location = Android.Locations.Location;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// A one-page booking form: the pickup (typed, or found from the device's location) and notes;
	/// booking sends the request and shows its progress until the outcome arrives.
	/// </summary>
	public class BookingFormFragment : Android.Support.V4.App.Fragment, IGarvaTraNavFragment
	{
		View view;
		ProgressDialog progress;
		CabBookingResponse reBookBooking;
		Location deviceLocation;
		/// <summary>
		/// Coordinates sent with the pickup; only FillAddress sets them, so typing in the address
		/// fields does not change them, and they stay 0 until an address is filled from a booking
		/// or the device location.
		/// </summary>
		double lat, lng;

		public string Title { get; set; }

		public BookingFormFragment()
		{
		}

		public BookingFormFragment(string title)
		{
			Title = title;
		}

		/// <summary>
		/// An earlier booking whose pickup and notes fill the form.
		/// </summary>
		public CabBookingResponse ReBookBooking
		{
			get { return reBookBooking; }
			set
			{
				reBookBooking = value;
				if (value != null)
				{
					var pickup = value.CabBookingRequest.PickUpAddress;
					// Before the view exists these SetText calls do nothing, but lat and lng are
					// still stored; OnCreateView repeats this setter to fill the fields.
					FillAddress(pickup.Building, pickup.Street, pickup.Town, pickup.County, pickup.PostCode, pickup.Lat, pickup.Lng);
					SetText(Resource.Id.editTextNotes, value.CabBookingRequest.Notes);
				}
			}
		}

		public Location DeviceLocation
		{
			get { return deviceLocation; }
			set
			{
				deviceLocation = value;
				// The 0.#### format keeps up to four decimals, so 51.507351 shows as 51.5074;
				// InvariantCulture keeps the decimal separator a dot.
				if (value != null)
					SetText(Resource.Id.locLabel, string.Format(CultureInfo.InvariantCulture, "You are at {0:0.####}, {1:0.####}", value.Latitude, value.Longitude));
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			view = inflater.Inflate(Resource.Layout.F_BookingForm, container, false);
			view.FindViewById<Button>(Resource.Id.btnLocation).Click += async (sender, e) => await UseDeviceLocation();
			view.FindViewById<Button>(Resource.Id.btnBookCab).Click += async (sender, e) => await BookCab();
			// Re-running both setters copies values that arrived before inflation into the freshly
			// inflated views.
			ReBookBooking = reBookBooking;
			DeviceLocation = deviceLocation;
			return view;
		}

		void SetText(int id, string text)
		{
			if (view != null)
				view.FindViewById<TextView>(id).Text = text;
		}

		/// <summary>
		/// Unlike SetText this needs the view to exist; it is only reached from click handlers
		/// wired in OnCreateView.
		/// </summary>
		string Text(int id)
		{
			return view.FindViewById<TextView>(id).Text;
		}

		void FillAddress(string building, string street, string town, string county, string postCode, double latitude, double longitude)
		{
			SetText(Resource.Id.editTextNumber, building);
			SetText(Resource.Id.editTextStreet, street);
			SetText(Resource.Id.editTextTown, town);
			SetText(Resource.Id.editTextCounty, county);
			SetText(Resource.Id.editTextPostcode, postCode);
			lat = latitude;
			lng = longitude;
		}

		async Task UseDeviceLocation()
		{
			// Without a location fix there is nothing to geocode, so the user is told and the form
			// is left unchanged.
			if (deviceLocation == null)
			{
				Toast.MakeText(Activity, "Your current location is not known yet", ToastLength.Short).Show();
				return;
			}
			var address = await TinyIoCContainer.Current.Resolve<GoogleGeocodeService>().ReverseGeocodeAddress(deviceLocation.Latitude, deviceLocation.Longitude);
			// The device's own coordinates, not any from the geocoder, become the pickup's lat and
			// lng.
			FillAddress(address.Building.Trim(), address.Street, address.Town, address.County, address.PostCode, deviceLocation.Latitude, deviceLocation.Longitude);
		}

		async Task BookCab()
		{
			// Only the street is required; every other field may be empty.
			if (string.IsNullOrWhiteSpace(Text(Resource.Id.editTextStreet)))
			{
				Toast.MakeText(Activity, "Please enter a pickup address", ToastLength.Short).Show();
				return;
			}
			var request = new CabBookingRequest
			{
				BookingDate = DateTime.Now,
				Notes = Text(Resource.Id.editTextNotes),
				PickUpAddress = new Address
				{
					Building = Text(Resource.Id.editTextNumber),
					Street = Text(Resource.Id.editTextStreet),
					Town = Text(Resource.Id.editTextTown),
					County = Text(Resource.Id.editTextCounty),
					PostCode = Text(Resource.Id.editTextPostcode),
					Lat = lat,
					Lng = lng
				},
				Destinations = new List<Address>()
			};
			progress = ProgressDialog.Show(Activity, "Looking for cabs", "Please wait while we find you a driver...", true);
			// The flag is raised before the await, so it is already set while the request is in
			// flight.
			AppGarvaTra.Current.HasOpenRequest = true;
			var response = await TinyIoCContainer.Current.Resolve<BookingService>().CreateBooking(request);
			// The response is stored even when null or NoDrivers, replacing any earlier current
			// booking.
			AppGarvaTra.Current.CurrentBookingResponse = response;
			// Only on failure are the flag cleared and the dialog closed here; otherwise both stay
			// as they are and the booking terminator started on the remote message service takes
			// over the wait.
			if (response == null || response.BookingResponseStatus == BookingResponseStatus.NoDrivers)
			{
				AppGarvaTra.Current.HasOpenRequest = false;
				DismissProgress();
				Dialogs.ShowStandardAlertModal(Activity, "Sorry! No Drivers Available.", "There seem to be no drivers available at this moment in time. Please try again in a few minutes.");
			}
			else if (AppGarvaTra.Current.RemoteMessageService != null)
			{
				AppGarvaTra.Current.RemoteMessageService.StartBookingTerminator(response);
			}
		}

		/// <summary>
		/// Does nothing before the first booking attempt, because progress is still null then.
		/// </summary>
		public void DismissProgress()
		{
			if (progress != null)
				progress.Dismiss();
		}
	}
}
