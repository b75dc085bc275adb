/*
 * Hosts the customer app's main screen: a toolbar, a navigation drawer and one fragment at a time,
 * starting with the fragment type held in MainActivityModel. While the activity is resumed it
 * listens for booking broadcasts and turns each into a modal, toast or fragment switch. These
 * broadcasts are navigation requests, job accepted, job timeout, payment taken and book again. On
 * the way it updates the shared booking state in AppGarvaTra.Current. Receivers are registered in
 * OnResume and unregistered in OnPause, so that pair must stay balanced. The current fragment type
 * is saved as JSON in OnSaveInstanceState and restored in OnCreate, so a recreated activity
 * reopens the same screen.
 */
using System;
using System.Threading.Tasks;

using Android.App;

using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using GarvaTra.Core.Events.Customer;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Fragments.UI.JobBooking;
using GarvaTra.Droid.CustomerApp.Bases;
using GarvaTra.Droid.CustomerApp.Events;
using GarvaTra.Droid.CustomerApp.Fragments;
using GarvaTra.Droid.CustomerApp.Receivers;
using GarvaTra.Droid.CustomerApp.Utils;
using Newtonsoft.Json;
using System.Diagnostics;
using Android.Content.PM;
using Android.Content;
using GarvaTra.Droid.Common.Receivers;
using GarvaTra.Droid.Common.Receivers.Passenger;
using TinyIoC;
using GarvaTra.Core.Services;
using GarvaTra.Core.Events;
using Android.Support.V7.Widget;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using Java.Interop;
using System.Linq;

namespace GarvaTra.Droid.CustomerApp
{
	
	[Activity(Label = "GarvaTra", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.Base")]
	public class MainActivity : ActionBarActivityBase
    {
		/// <summary>
		/// Holds the state that survives activity recreation; OnCreate may replace the instance
		/// built in the constructor with one restored from the saved bundle.
		/// </summary>
		public MainActivityModel Model { get; set; }


		/// <summary>
		/// These receivers are created in RegisterReceivers. The job accepted and timeout receivers
		/// are built once and reused across resumes, while the others are replaced on each resume.
		/// </summary>
		private NavigationReceiver NavigationReceiver;
		private JobAcceptedReceiver JobAcceptedReceiver;
		/// <summary>
		/// Kept as a field so the filter and its priority are built once, together with
		/// JobAcceptedReceiver, and reused on every registration.
		/// </summary>
		private IntentFilter jobAcceptedIntentFilter;
		private JobTimeOutReceiver JobTimeOutReceiver;
		private PaymentTakenReceiver PaymentTakenReceiver;
		private BookAgainReceiver BookAgainReceiver;

		public MainActivity()
		{
			Model = new MainActivityModel();
            // Default screen for a fresh start; a saved bundle in OnCreate can overwrite it.
            Model.CurrentFragmentType = typeof(Common.Fragments.UI.JobBooking.JobBookingFragment);
        }
		

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.activity_main);


			// Restoring must happen before OpenDefaultFragment, which picks the fragment from
			// Model.CurrentFragmentType; otherwise a recreated activity would always fall back to
			// job booking.
			if (savedInstanceState != null && savedInstanceState.ContainsKey("Model"))
			{
				Model = MainActivityModel.GetModel(savedInstanceState.GetString("Model"));
			}


			DrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
			NavigationView = FindViewById<NavigationView>(Resource.Id.nav_view);

		    // The progress bar may be absent from the layout, so most uses in this class check for
		    // null first.
		    ProgressBar = FindViewById<Common.Lib.Progress.GarvaTraProgressBar>(Resource.Id.progress_bar);
            if (ProgressBar != null)
                ProgressBar.Hide(this);

            OpenDefaultFragment();

            SetupToolbar();
			SetupNavigationView();
		}
		

		protected override void OnDestroy()
		{
			// Paired with CancelTerminationAlarm in OnResume, so the termination alarm is only
			// left running after this activity has been destroyed.
			AppGarvaTra.Current.RemoteMessageService.StartTerminationAlarm();

			base.OnDestroy();
		}
		

		//Note: OnResume is invoked whenever the app comes back into view and is the first thing invoked.
		protected override void OnResume()
		{
            base.OnResume();

	        // Cancels any alarm started by an earlier OnDestroy, so the service is not terminated
	        // once the app is back in view.
	        AppGarvaTra.Current.RemoteMessageService.CancelTerminationAlarm(Application);

            SendHeartbeatBroadcast();

			AppGarvaTra.Current.RemoteMessageService.InitGCM();
			RegisterReceivers();
			
        }

        
        protected override void OnPause()
        {
            // Mirrors RegisterReceivers in OnResume; broadcasts that arrive while the activity is
            // paused are not seen by it.
            UnRegisterReceivers();
            base.OnPause();
        }

        private void SendHeartbeatBroadcast()
        {
            SendBroadcast(new Intent("com.google.android.intent.action.GTALK_HEARTBEAT"));
            SendBroadcast(new Intent("com.google.android.intent.action.MCS_HEARTBEAT"));
        }

        
        private void InitJobAcceptedReceiver()
        {
            // The null check keeps the handler lambda from being attached again on a later
            // OnResume, which would show the confirmation modal twice per broadcast.
            if (JobAcceptedReceiver == null)
            {
                JobAcceptedReceiver = new JobAcceptedReceiver();
                jobAcceptedIntentFilter = new IntentFilter(PasengerRecieverTypes.JobAccepted);
                // With priority 300, this receiver ranks above JobAcceptedNotificationReceiver
                // (priority 100) when the broadcast is delivered as ordered.
                jobAcceptedIntentFilter.Priority = 300;
                JobAcceptedReceiver.OnJobAccepted += (sender, e) => { HandleJobAccepted(e); };

            }
        }

        private void InitJobTimeOutReceiver()
		{

			// Same one-time setup as InitJobAcceptedReceiver, so HandleJobTimeout is attached only
			// once.
			if (JobTimeOutReceiver == null)
			{
				JobTimeOutReceiver = new JobTimeOutReceiver();
				JobTimeOutReceiver.OnJobTimeOut += (sender, e) => { HandleJobTimeout(e); };
			}
        }


        private void OpenDefaultFragment()
		{
		    // Matches on the simple type name only. Any other type, for example
		    // BookingDetailFragment saved from the detail screen, opens no fragment here.
		    switch (Model.CurrentFragmentType.Name)
		    {
		        case "JobBookingFragment":
                    OpenJobBookingFragment(JobBookingViewType.Passenger);
		            break;
		        case "BookingsPagerFragment":
                    OpenBookingsPagerFragment();
                    break;
		        case "PasswordManagerFragment":
		            OpenPasswordManagerFragment();
                    break;
		    }
		}


        void SetupToolbar()
		{
            Toolbar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.toolbar);
		    SetSupportActionBar(Toolbar);

            var actionBar = SupportActionBar;
			// Replaces the default back arrow with a menu icon on the home button.
			actionBar.SetHomeAsUpIndicator(GarvaTra.Droid.CustomerApp.Resource.Drawable.ic_menu_40);
			actionBar.SetDisplayHomeAsUpEnabled(true);

            FindViewById<TextView>(Resource.Id.toolbar_title).Text = "The Title!!";
		}
		

		//Listeners:
		private void HandleJobAccepted(JobAcceptedEventArgs e)
		{
            if (ProgressBar != null)
                ProgressBar.Hide(this);

            ShowBookingConfirmedModal(e.CabBookingResponse);
		}

		private void HandleJobTimeout(JobOfferTimeoutEventArgs e)
		{
            // Sets the same shared state that JobTimeOutReceiver already set before raising this
            // event, then shows the modal.
            AppGarvaTra.Current.HasOpenRequest = false;
			AppGarvaTra.Current.CurrentBookingResponse = e.CabBookingResponse;
            
            if (ProgressBar != null)
                ProgressBar.Hide(this);

            ShowBookingTimeoutModal(e.CabBookingResponse);
        }

        private void HandleNoDrivers(JobOfferTimeoutEventArgs e)
        {
            AppGarvaTra.Current.HasOpenRequest = false;
            AppGarvaTra.Current.CurrentBookingResponse = e.CabBookingResponse;

            if (ProgressBar != null)
                ProgressBar.Hide(this);

            ShowNoDriversFoundModal(e.CabBookingResponse);
        }

        
        private void ShowBookingConfirmedModal(CabBookingResponse cabBookingResponse)
		{
            // The driver fields FirstName, VehicleColour, VehicleMake and VehicleReg fill
            // placeholders {0} to {3} in that order.
            Dialogs.ShowStandardAlertModal(this, "Booking confirmed!",
				string.Format("Booking confirmed. Your driver {0} will arrive soon in a {1} {2} registration {3}.",
					cabBookingResponse.ProfileDriverInfoResponse.FirstName,
					cabBookingResponse.ProfileDriverInfoResponse.VehicleColour,
					cabBookingResponse.ProfileDriverInfoResponse.VehicleMake,
					cabBookingResponse.ProfileDriverInfoResponse.VehicleReg),
				() =>
				{
					// Runs when the modal is dismissed: it clears the open request, stores the
					// response and raises BookingTerminatorEventArgs for other listeners, and only
					// then opens the booking detail screen.
					AppGarvaTra.Current.HasOpenRequest = false;
					AppGarvaTra.Current.CurrentBookingResponse = cabBookingResponse;
					AppGarvaTra.Current.EventAggregator.Raise(new BookingTerminatorEventArgs());
					OpenBookingDetailFragment();
				});
		}

		private void OpenBookingDetailFragment()
		{
			// The detail fragment is opened with an empty bundle.
			var bundle = new Bundle();

            FragmentUtils.OpenFragment<BookingDetailFragment>(this, false, bundle);
        }

		private void ShowBookingTimeoutModal(CabBookingResponse cabBookingResponse)
		{
			// Wrapped in RunOnUiThread so the dialog is created on the UI thread, whichever thread
			// the caller runs on.
			RunOnUiThread(() =>
			{
                Dialogs.ShowStandardAlertModal(this, "Booking timeout", "No drivers found. Please try again in a few minutes.",
					() =>
					{
						// Same shared-state reset as the confirmed modal, but no fragment is
						// opened, so the user stays on the current screen.
						AppGarvaTra.Current.HasOpenRequest = false;
						AppGarvaTra.Current.CurrentBookingResponse = cabBookingResponse;
						AppGarvaTra.Current.EventAggregator.Raise(new BookingTerminatorEventArgs());
					});
			});
		}

        private void ShowNoDriversFoundModal(CabBookingResponse cabBookingResponse)
        {
            RunOnUiThread(() =>
            {
                Dialogs.ShowStandardAlertModal(this, "No drivers found", "Please try again in a few minutes.",
                    () =>
                    {
                        AppGarvaTra.Current.HasOpenRequest = false;
                        AppGarvaTra.Current.CurrentBookingResponse = cabBookingResponse;
                        AppGarvaTra.Current.EventAggregator.Raise(new BookingTerminatorEventArgs());
                    });
            });
        }

        private void RegisterReceivers()
		{
			//Setup navigation receiver for communication between notifications and activity
			NavigationReceiver = new NavigationReceiver();
			RegisterReceiver(NavigationReceiver, new IntentFilter(PasengerRecieverTypes.Navigation));
		    // Checks the extras in order: cancellation notice, then booking response, then nav
		    // item id. An intent carrying both JSON extras therefore opens only the cancellation
		    // screen.
		    NavigationReceiver.OnNavigation += (sender, e) =>
		    {
                if (e.CancelBookingNotice != null)
                {
                    OpenCancellationFragment(e.CancelBookingNotice);
                }
		       else if (e.CabBookingResponse != null)
		       {
		               OpenPaymentTakenFragment(e.CabBookingResponse);
		       }
		       else
		       {
                   OpenNavReceiver(e.NavItemId);
		       }
		    };

            //Setup job accepted receiver
            InitJobAcceptedReceiver();
		    // Registered at runtime with the priority-300 filter built in InitJobAcceptedReceiver.
		    RegisterReceiver(JobAcceptedReceiver, jobAcceptedIntentFilter);

            //Receiver for job timeout
            InitJobTimeOutReceiver();
            RegisterReceiver(JobTimeOutReceiver,
                new IntentFilter(PasengerRecieverTypes.JobTimeOut));

            //Payment taken receiver
            PaymentTakenReceiver = new PaymentTakenReceiver();
            // Payment is handled by rebroadcasting. The handler shows a toast and sends a
            // Navigation intent with navItemId PaymentTaken and the response as JSON.
            // NavigationReceiver above then finds CabBookingResponse set and calls
            // OpenPaymentTakenFragment.
            PaymentTakenReceiver.OnPaymentTaken += (sender, e) =>
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Payment Received", ToastLength.Short).Show();
                });
                Intent navigationIntent =
                    new Intent(PasengerRecieverTypes.Navigation);
                navigationIntent.PutExtra("navItemId", (int)NavItems.PaymentTaken);

                //If extra data is available, attach it to the intent
                var cabBookingResponseString = JsonConvert.SerializeObject(e.CabBookingResponse);
                if (!string.IsNullOrEmpty(cabBookingResponseString))
                    navigationIntent.PutExtra("cabBookingResponse", cabBookingResponseString);

               SendBroadcast(navigationIntent);
            };
            RegisterReceiver(PaymentTakenReceiver,
                new IntentFilter(PasengerRecieverTypes.PaymentTaken));

            
            BookAgainReceiver = new BookAgainReceiver();
            // Passes the booking id carried by the event on to HandleBookAgain.
            BookAgainReceiver.OnBookAgain += async (sender, e) => { await HandleBookAgain(e); } ;
            RegisterReceiver(BookAgainReceiver, new IntentFilter(PasengerRecieverTypes.BookAgain));
        }

        private async Task HandleBookAgain(string bookingId)
	    {
                // Shows progress while BookingService, resolved from the TinyIoC container, loads
                // the passenger bookings; only WebException is caught.
                ProgressBar.Show(this);
	            var bookingService = TinyIoCContainer.Current.Resolve<BookingService>();
	            PassengerBookingsData bookingData;
	            try
	            {
	                bookingData = await bookingService.GetPassengerBookingData();
	            }
	            catch (System.Net.WebException)
	            {
	                // A failed call ends the wait with a message instead of an escaped exception.
	                ProgressBar.Hide(this);
	                Dialogs.ShowStandardAlertModal(this, "Booking failed", "The booking could not be loaded. Please try again.");
	                return;
	            }
	            // Picks the recent job whose BookingIdGuid equals the given id. If none matches,
	            // job is null and OpenJobBookingFragment receives null.
	            var job = bookingData.RecentJobs.FirstOrDefault(x => x.CabBookingRequest.BookingIdGuid == bookingId);        
               OpenJobBookingFragment(JobBookingViewType.Passenger, job);
                ProgressBar.Hide(this);
           
        }


	    private void OpenNavReceiver(int navItemId)
	    {
	        // Bookings opens the cancellation screen with no notice. Any other id reopens
	        // whichever fragment Model.CurrentFragmentType names, which is job booking until state
	        // has been saved or restored.
	        if (navItemId == (int)NavItems.Bookings)
	        {
	            OpenCancellationFragment();
	        }
	        else
	        {
                OpenDefaultFragment();
	        }
	    }

        private void UnRegisterReceivers()
        {
            // All five fields are set in RegisterReceivers, so this must run after it, as the
            // OnResume-before-OnPause order provides.
            UnregisterReceiver(NavigationReceiver);
            UnregisterReceiver(JobAcceptedReceiver);
            UnregisterReceiver(JobTimeOutReceiver);
            UnregisterReceiver(PaymentTakenReceiver);
            UnregisterReceiver(BookAgainReceiver);
        }




        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Captures the visible fragment's type just before saving, so the "Model" entry holds
            // what OnCreate needs to reopen that screen.
            Model.CurrentFragmentType = FragmentUtils.GetCurrentFragmentType(this);
            outState.PutString("Model", MainActivityModel.GetModelJson(Model));
        }


	}

    /// <summary>
    /// Serializable state for MainActivity. GetModelJson and GetModel are the inverse pair used by
    /// OnSaveInstanceState and OnCreate.
    /// </summary>
    public class MainActivityModel
    {
        public Type CurrentFragmentType { get; set; }

        public MainActivityModel()
        {
        }

        public static string GetModelJson(MainActivityModel model)
        {
            return JsonConvert.SerializeObject(model);
        }

        public static MainActivityModel GetModel(string json)
        {
            return JsonConvert.DeserializeObject<MainActivityModel>(json);
        }
    }


}
