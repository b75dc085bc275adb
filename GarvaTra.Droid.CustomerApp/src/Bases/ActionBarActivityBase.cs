/*
 * Gives the passenger screens one shared drawer menu, options menu and login error message. Drawer
 * and menu choices open fragments through FragmentUtils or start other activities. A booking form
 * hands its model back to BookNow, which sends it and records the result on AppGarvaTra.Current
 * for the rest of the app. Nothing here assigns DrawerLayout, NavigationView, Toolbar or
 * ProgressBar. Subclasses set them and call SetupNavigationView, and the null checks let a screen
 * go without a drawer or progress bar.
 */
using System;
using System.IO;
using System.Net;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Fragments.UI.JobBooking;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Droid.CustomerApp.Fragments;
using GarvaTra.Droid.CustomerApp.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TinyIoC;

namespace GarvaTra.Droid.CustomerApp.Bases
{
	/// <summary>
	/// Base of the passenger app's screens: the drawer, navigation view, toolbar and progress bar
	/// the layout holds, the services every screen uses, the options menu and the fragments the
	/// drawer opens in the frm_main container.
	/// </summary>
	public class ActionBarActivityBase : AppCompatActivity
	{
		public DrawerLayout DrawerLayout { get; set; }
		public NavigationView NavigationView { get; set; }
		public Android.Support.V7.Widget.Toolbar Toolbar { get; set; }
		public GarvaTraProgressBar ProgressBar { get; set; }

		/// <summary>
		/// Resolved from the TinyIoC container on each access, so the type must be registered
		/// before a screen uses it.
		/// </summary>
		protected GarvaTraPreferencesService GarvaTraPreferences
		{
			get { return TinyIoCContainer.Current.Resolve<GarvaTraPreferencesService>(); }
		}

		protected RemoteAuthService RemoteAuthService
		{
			get { return TinyIoCContainer.Current.Resolve<RemoteAuthService>(); }
		}

		public bool HasInternetConnection
		{
			get
			{
				var cm = (ConnectivityManager)GetSystemService(ConnectivityService);
				// False when no network is active as well as when the active one is not connected.
				return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnected;
			}
		}

		protected void HandleLoginException(WebException ex)
		{
			HandleLoginException(this, ex);
		}

		/// <summary>
		/// Tells the user why signing in or registering failed: the server's reason when it gave
		/// one, else that the server could not be reached.
		/// </summary>
		public static void HandleLoginException(Activity activity, WebException ex)
		{
			// The message is refined in steps: no response means the server was not reached; a
			// response gives its status code, e.g. "The server refused the request (400)."; a JSON
			// body with error_description, or failing that Message, replaces it.
			var message = "Unable to connect to the server. Please check your connection and try again.";
			var response = ex.Response as HttpWebResponse;
			if (response != null)
			{
				message = "The server refused the request (" + (int)response.StatusCode + ").";
				// An empty or non-JSON body makes the read or parse throw; the failure is
				// swallowed and the status-code message stays.
				try
				{
					using (var reader = new StreamReader(response.GetResponseStream()))
					{
						var error = JObject.Parse(reader.ReadToEnd());
						message = (string)error["error_description"] ?? (string)error["Message"] ?? message;
					}
				}
				catch (Exception)
				{
				}
			}
			Dialogs.ShowStandardAlertModal(activity, "Login Failed", message);
		}

		#region Navigation

		protected void SetupNavigationView()
		{
			// Each call adds another handler, so a screen calls this once.
			NavigationView.NavigationItemSelected += (sender, e) =>
			{
				switch (e.MenuItem.ItemId)
				{
					case Resource.Id.nav_book_cab:
						OpenJobBookingFragment(JobBookingViewType.Passenger);
						break;
					case Resource.Id.nav_bookings:
						OpenBookingsPagerFragment();
						break;
					case Resource.Id.nav_payment_method:
						// The payment method entry reuses the booking form in its card-setup-only
						// view.
						OpenJobBookingFragment(JobBookingViewType.CardSetupOnly);
						break;
					case Resource.Id.nav_sub_change_password:
						OpenPasswordManagerFragment();
						break;
					case Resource.Id.nav_sub_logout:
						Logout();
						break;
				}
				// The drawer closes after any item, including ones not matched above.
				if (DrawerLayout != null)
					DrawerLayout.CloseDrawers();
			};
		}

		/// <summary>
		/// Opens a new booking form of the given view, filled from an earlier booking when one is
		/// given; booking from it sends the request to the server.
		/// </summary>
		protected void OpenJobBookingFragment(JobBookingViewType viewType, CabBookingResponse rebook = null)
		{
			var args = new Bundle();
			args.PutInt(JobBookingFragment.JobBookingViewTypeArg, (int)viewType);
			if (rebook != null)
				args.PutString(JobBookingFragment.BookingDataTypeArg, JsonConvert.SerializeObject(rebook));
			var fragment = new JobBookingFragment();
			// The form calls back with its model, and this activity sends the booking.
			fragment.ProcessAction = model => BookNow(model);
			FragmentUtils.OpenFragment(this, fragment, viewType.ToString(), false, args);
		}

		async void BookNow(JobBookingModel model)
		{
			if (ProgressBar != null)
				ProgressBar.Show(this);
			CabBookingResponse response = null;
			try
			{
				// A WebException leaves the response null, taking the same "Booking failed" path
				// as no reply.
				response = await TinyIoCContainer.Current.Resolve<AndroidBookingService>().BookNow(model);
			}
			catch (WebException)
			{
			}
			// Stored even when null, which clears any earlier booking.
			AppGarvaTra.Current.CurrentBookingResponse = response;
			if (response == null || response.BookingResponseStatus == BookingResponseStatus.NoDrivers)
			{
				AppGarvaTra.Current.HasOpenRequest = false;
				// Only the failure paths hide the progress bar; on success it stays shown while
				// the app waits for a driver.
				if (ProgressBar != null)
					ProgressBar.Hide(this);
				Dialogs.ShowStandardAlertModal(this, response == null ? "Booking failed" : "No drivers found",
					response == null ? "The booking could not be sent. Please try again." : "Please try again in a few minutes.");
				return;
			}
			AppGarvaTra.Current.HasOpenRequest = true;
			Toast.MakeText(this, "Booking request sent. Waiting for a driver...", ToastLength.Long).Show();
		}

		protected void OpenBookingsPagerFragment()
		{
			FragmentUtils.OpenFragment<BookingsPagerFragment>(this);
		}

		protected void OpenPasswordManagerFragment()
		{
			FragmentUtils.OpenFragment<PasswordManagerFragment>(this);
		}

		protected void OpenCancellationFragment()
		{
			FragmentUtils.OpenFragment<CancellationFragment>(this);
		}

		protected void OpenCancellationFragment(CancelBookingNotice cancelBookingNotice)
		{
			var args = new Bundle();
			// The cancel notice goes to the fragment as JSON under CancelBookingNoticeArg.
			args.PutString(CancellationFragment.CancelBookingNoticeArg, JsonConvert.SerializeObject(cancelBookingNotice));
			FragmentUtils.OpenFragment(this, new CancellationFragment(), false, args);
		}

		protected void OpenPaymentTakenFragment(CabBookingResponse cabBookingResponse)
		{
			var args = new Bundle();
			args.PutString(PaymentTakenFragment.CabBookingResponseArg, JsonConvert.SerializeObject(cabBookingResponse));
			FragmentUtils.OpenFragment(this, new PaymentTakenFragment(), false, args);
		}

		/// <summary>
		/// Signs out with the server, forgets the token and returns to the login screen.
		/// </summary>
		protected async void Logout()
		{
			// The server logout is awaited first; if it throws, the token stays stored and the
			// screen does not change.
			await RemoteAuthService.Logout(GarvaTraPreferences.AuthToken);
			GarvaTraPreferences.DeleteTokenSettings();
			AppGarvaTra.Current.IsPreAuthorised = false;
			var intent = new Intent(this, typeof(LoginActivity));
			// ClearTask with NewTask empties the back stack, so Back from login cannot return to a
			// signed-in screen.
			intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
			StartActivity(intent);
			Finish();
		}

		#endregion

		#region Options menu

		/// <summary>
		/// Signed in, the menu offers the profile, the password and signing out; the login screen,
		/// which may still hold a token the server refused, offers none of them.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (!(this is LoginActivity) && !string.IsNullOrEmpty(GarvaTraPreferences.AuthToken))
			{
				menu.Add(0, Resource.Id.menu_edit_profile, 0, "Edit Profile");
				menu.Add(0, Resource.Id.menu_edit_password, 1, "Change Password");
				menu.Add(0, Resource.Id.menu_logout, 2, "Logout");
			}
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.menu_edit_profile:
					StartActivity(new Intent(this, typeof(EditProfile)));
					return true;
				case Resource.Id.menu_edit_password:
					StartActivity(new Intent(this, typeof(ChangePassword)));
					return true;
				case Resource.Id.menu_logout:
					Logout();
					return true;
				case Android.Resource.Id.Home:
					// The toolbar's home button opens the drawer from the start side.
					if (DrawerLayout != null)
						DrawerLayout.OpenDrawer((int)GravityFlags.Start);
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		#endregion
	}
}
