/*
 * Hosts two child pages in a ViewPager with a tab indicator; each page loads the passenger's
 * booking data through LoadBookings and shows its own part, RecentJobs in an expandable list and
 * PendingJobs in a flat list. Loads run as tasks whose continuations post back to the UI thread
 * before touching views, and a faulted load shows as an empty list. A recent booking can be booked
 * again by broadcasting its id; a pending booking can be cancelled, after which the pending page
 * reloads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Adapters.UI;
using GarvaTra.Droid.Common.Fragments.UI;
using GarvaTra.Droid.Common.Lib;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Droid.Common.Receivers;
using GarvaTra.Droid.Common.Receivers.Passenger;
using TinyIoC;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// The passenger's bookings in two tabs, recent and pending, from the server.
	/// </summary>
	public class BookingsPagerFragment : Android.Support.V4.App.Fragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.f_bookingspagerfragment, container, false);
			// ChildFragmentManager is used because the pages are nested inside this fragment; the
			// order they are added fixes the tab order, Recent then Pending.
			var adapter = new UIFragmentAdapter(ChildFragmentManager);
			adapter.Fragments.Add(new RecentBookingsFragment());
			adapter.Fragments.Add(new PendingBookingsFragment());
			var pager = view.FindViewById<ViewPager>(Resource.Id.bookingspagerfragment_viewpager);
			pager.Adapter = adapter;
			view.FindViewById<TabPageIndicator>(Resource.Id.bookingspagerfragment_tabpageindicator).SetViewPager(pager);
			return view;
		}

		/// <summary>
		/// Each call asks BookingService again; no result is shared between the two pages.
		/// </summary>
		internal static Task<PassengerBookingsData> LoadBookings()
		{
			return TinyIoCContainer.Current.Resolve<BookingService>().GetPassengerBookingData();
		}
	}

	/// <summary>
	/// Past bookings: street and date, opening to the driver, badge and registration, with a
	/// button that books the same journey again.
	/// </summary>
	public class RecentBookingsFragment : UIViewPagerFragmentBase
	{
		public RecentBookingsFragment()
		{
			Title = "Recent";
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.f_recentbookings, container, false);
			var progress = view.FindViewById<GarvaTraProgressBar>(Resource.Id.recentbookings_progressbar);
			var list = view.FindViewById<ExpandableListView>(Resource.Id.recentbookings_expandablelistview);
			// The continuation is not tied to the UI thread, so view updates are posted back with
			// RunOnUiThread.
			BookingsPagerFragment.LoadBookings().ContinueWith(task =>
			{
				// task.Result is read only when the task did not fault; a failed load shows an
				// empty list instead of raising.
				var bookings = task.IsFaulted ? new List<CabBookingResponse>() : task.Result.RecentJobs;
				Activity.RunOnUiThread(() =>
				{
					list.SetAdapter(new RecentBookingsAdapter(this, bookings));
					progress.Hide(Activity);
				});
			});
			return view;
		}

		/// <summary>
		/// Each booking is one group with exactly one child, the driver details; GetGroup and
		/// GetChild return null because views are built straight from items by position.
		/// </summary>
		class RecentBookingsAdapter : BaseExpandableListAdapter
		{
			readonly RecentBookingsFragment fragment;
			readonly List<CabBookingResponse> items;

			public RecentBookingsAdapter(RecentBookingsFragment fragment, List<CabBookingResponse> items)
			{
				this.fragment = fragment;
				this.items = items;
			}

			public override int GroupCount { get { return items.Count; } }
			/// <summary>
			/// Ids are the positions themselves, which hold because the list is never changed after
			/// the adapter is made.
			/// </summary>
			public override bool HasStableIds { get { return true; } }
			public override Java.Lang.Object GetChild(int groupPosition, int childPosition) { return null; }
			public override long GetChildId(int groupPosition, int childPosition) { return childPosition; }
			public override int GetChildrenCount(int groupPosition) { return 1; }
			public override Java.Lang.Object GetGroup(int groupPosition) { return null; }
			public override long GetGroupId(int groupPosition) { return groupPosition; }
			public override bool IsChildSelectable(int groupPosition, int childPosition) { return true; }

			public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
			{
				// A recycled convertView is reused when given, which is why every text below is
				// rewritten.
				var view = convertView ?? fragment.Activity.LayoutInflater.Inflate(Resource.Layout.RecentBookingsExpandableAdapterGroupView, null);
				var request = items[groupPosition].CabBookingRequest;
				view.FindViewById<TextView>(Resource.Id.recentbookingsexpandable_streetname).Text = request.PickUpAddress.Street;
				// A prebook date takes precedence over the booking date; "g" prints the short date
				// and time in the current culture.
				view.FindViewById<TextView>(Resource.Id.recentbookingsexpandable_bookingDate).Text = (request.PreBookDate ?? request.BookingDate).ToString("g");
				return view;
			}

			public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
			{
				var view = convertView ?? fragment.Activity.LayoutInflater.Inflate(Resource.Layout.RecentBookingsExpandableAdapterChildView, null);
				var booking = items[groupPosition];
				var driver = booking.ProfileDriverInfoResponse;
				// Bookings with no driver show "No driver" with blank badge and registration.
				view.FindViewById<TextView>(Resource.Id.recentbookingsexpandable_drivername).Text = driver == null ? "No driver" : driver.FirstName + " " + driver.LastName;
				view.FindViewById<TextView>(Resource.Id.recentbookingsexpandable_badgenumber).Text = driver == null ? "" : driver.BadgeNumber;
				view.FindViewById<TextView>(Resource.Id.recentbookingsexpandable_regnumber).Text = driver == null ? "" : driver.VehicleReg;
				view.FindViewById<Button>(Resource.Id.recentbookingsexpandable_btnselectbooking).Click += (sender, e) =>
				{
					// Only the BookingIdGuid travels in the broadcast, under
					// BookAgainReceiver.BookingIdExtra.
					var intent = new Intent(PasengerRecieverTypes.BookAgain);
					intent.PutExtra(BookAgainReceiver.BookingIdExtra, booking.CabBookingRequest.BookingIdGuid);
					fragment.Activity.SendBroadcast(intent);
				};
				return view;
			}
		}
	}

	/// <summary>
	/// Bookings still to come, each with a button that cancels it with the server.
	/// </summary>
	public class PendingBookingsFragment : UIViewPagerFragmentBase
	{
		/// <summary>
		/// Kept so Load can run again after a cancel without inflating a new view.
		/// </summary>
		View view;

		public PendingBookingsFragment()
		{
			Title = "Pending";
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			view = inflater.Inflate(Resource.Layout.f_pendingbookingsfragment, container, false);
			Load();
			return view;
		}

		void Load()
		{
			var progress = view.FindViewById<GarvaTraProgressBar>(Resource.Id.pendingbookingsfragment_progressbar);
			// Shown on every load, including the reload after a cancel.
			progress.Show(Activity);
			BookingsPagerFragment.LoadBookings().ContinueWith(task =>
			{
				var bookings = task.IsFaulted ? new List<CabBookingResponse>() : task.Result.PendingJobs;
				Activity.RunOnUiThread(() =>
				{
					view.FindViewById<ListView>(Resource.Id.pendingbookingsfragment_listView).Adapter = new PendingBookingsAdapter(this, bookings);
					// The empty-state text is visible only when there are no pending bookings.
					view.FindViewById<TextView>(Resource.Id.pendingbookingsfragment_noitems).Visibility = bookings.Any() ? ViewStates.Gone : ViewStates.Visible;
					progress.Hide(Activity);
				});
			});
		}

		async Task Cancel(CabBookingResponse booking)
		{
			var cancelled = await TinyIoCContainer.Current.Resolve<BookingService>().CancelBooking(booking, "Cancelled by the passenger");
			Toast.MakeText(Activity, cancelled ? "This booking has been Cancelled" : "Unable to Cancel Booking", ToastLength.Short).Show();
			// Reloads whether or not the cancel succeeded, so the list shows the pending bookings
			// as the server now reports them.
			Load();
		}

		class PendingBookingsAdapter : BaseAdapter
		{
			readonly PendingBookingsFragment fragment;
			readonly List<CabBookingResponse> items;

			public PendingBookingsAdapter(PendingBookingsFragment fragment, List<CabBookingResponse> items)
			{
				this.fragment = fragment;
				this.items = items;
			}

			public override int Count { get { return items.Count; } }
			/// <summary>
			/// Returns the booking's id rather than the booking itself.
			/// </summary>
			public override Java.Lang.Object GetItem(int position) { return items[position].CabBookingRequest.BookingIdGuid; }
			public override long GetItemId(int position) { return position; }

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				// A fresh row is inflated on every call, so each row carries exactly one cancel
				// handler for its own booking.
				var view = fragment.Activity.LayoutInflater.Inflate(Resource.Layout.PendingBookingsAdapterItem, null);
				var booking = items[position];
				var request = booking.CabBookingRequest;
				view.FindViewById<TextView>(Resource.Id.pendingbookingsadapteritem_textline1).Text = request.PickUpAddress.AsCommaDelimited();
				view.FindViewById<TextView>(Resource.Id.pendingbookingsadapteritem_textline2).Text = request.PreBookDate.HasValue ? request.PreBookDate.Value.ToString("g") : "";
				view.FindViewById<Button>(Resource.Id.pendingbookingsadapteritem_btn_cancel).Click += async (sender, e) => await fragment.Cancel(booking);
				return view;
			}
		}
	}
}
