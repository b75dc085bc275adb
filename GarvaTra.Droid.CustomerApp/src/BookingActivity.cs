/*
 * Runs the cab booking screen: a one-page ViewPager holding a BookingFormFragment, which can be
 * seeded for a rebooking with a CabBookingResponse passed as JSON in the "BookingResponse" intent
 * extra. OnCreate starts the location service and cancels the remote termination alarm, and
 * OnDestroy reverses both and unregisters the aggregator handlers. Every resume re-inits remote
 * messaging, rebinds the pager and subscribes to job-offer timeouts, which pause removes again;
 * the job-accepted and location handlers are registered on the first resume and kept until
 * destroy. An accepted job either shows a confirmation dialog or posts a local notification,
 * depending on app status, and each location update is stored in preferences and handed to the
 * form fragment.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using TinyIoC;
using GarvaTra.Core;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Adapters;
using GarvaTra.Droid.Common.Extensions;
using GarvaTra.Droid.Common.Lib;
using GarvaTra.Droid.CustomerApp.Bases;
using GarvaTra.Droid.CustomerApp.Adapters;
using GarvaTra.Droid.CustomerApp.Fragments;
using GarvaTra.Droid.CustomerApp.Services;
using GarvaTra.Droid.CustomerApp.Utils;
using GarvaTra.Core.Events;
using GarvaTra.Core.Events.Customer;
using Android.Content.Res;
using Android.Locations;
using Location = Android.Locations.Location;

namespace GarvaTra.Droid.CustomerApp
{
    [Activity(Label = "GarvaTra", Theme = "@style/OrangeActionBarTheme", LaunchMode = LaunchMode.SingleTop)]
    public class BookingActivity : ActionBarActivityBase
    {
        FragmentAdapter fragmentAdapter;
        ViewPager fragPager;
        TabPageIndicator fragPagerIndicator;
        /// <summary>
        /// BookingIdGuid of the last JobAccepted event acted on; a repeat event for the same
        /// booking is skipped by the check in the handler.
        /// </summary>
        private string lastBookingAccepted="";
        /// <summary>
        /// Static, so other code can read it without an instance; true from OnStart until OnStop.
        /// </summary>
        public static bool IsActive = false;
        /// <summary>
        /// Becomes true once this activity's JobAccepted and location handlers are registered, so
        /// each resume does not add them again; OnDestroy removes them.
        /// </summary>
        private bool handleJobAcceptedBound = false;
        /// <summary>
        /// The registered delegates are kept so that OnDestroy can pass the same instances to
        /// Unregister.
        /// </summary>
        private Action<JobAcceptedEventArgs> jobAcceptedHandler;
        private Action<GarvaTraLocationChangedEventArgs> locationChangedHandler;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			
			// Started on every create and stopped in OnDestroy.
			StartService(new Intent(this, typeof(GarvaTraLocationService))); 

            AppGarvaTra.Current.RemoteMessageService.CancelTerminationAlarm(Application);

            this.RequestedOrientation = ScreenOrientation.Portrait;
            SetContentView(Resource.Layout.BookingActivity);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // When this is null, ReBookBooking is left unset and the form starts fresh.
            var newBookingResponse = this.Intent.GetJsonSerialized<CabBookingResponse>("BookingResponse");

            var bookingFormFrag = new BookingFormFragment("Book a Cab");            

            if (newBookingResponse != null)
            {
                bookingFormFrag.ReBookBooking = newBookingResponse;                
            }

            fragmentAdapter = new FragmentAdapter(this.SupportFragmentManager);
            fragmentAdapter.Items.Add(bookingFormFrag);            
            fragPager = FindViewById<ViewPager>(Resource.Id.pager);
            fragPagerIndicator = FindViewById<TabPageIndicator>(Resource.Id.indicator);

            BindFragments();
        }

        /// <summary>
        /// With SingleTop, a relaunch while this activity is on top arrives here instead of in
        /// OnCreate; unlike OnCreate, the result is assigned even when null.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var newBookingResponse = intent.GetJsonSerialized<CabBookingResponse>("BookingResponse");
            ((BookingFormFragment)fragmentAdapter.GetItem(0)).ReBookBooking = newBookingResponse;
        }

        private void RegisterGCM()
        {
            AppGarvaTra.Current.RemoteMessageService.InitGCM();
        }

        /// <summary>
        /// Runs from OnCreate and again on every resume, so the pager is reset to page 0 without
        /// animation and the indicator is kept in sync with it.
        /// </summary>
        private void BindFragments()
        {
            fragPager.Adapter = fragmentAdapter;
            fragPager.SetCurrentItem(0, false);                        
            fragPagerIndicator.SetViewPager(fragPager);
            fragPagerIndicator.SetCurrentItem(fragPager.CurrentItem);
        }

        #region EVENTS
        private void RegisterEvents()
        {
            // Added on every resume and removed in OnPause, so each resume/pause pair leaves at
            // most one subscription.
            AppGarvaTra.Current.RemoteMessageService.JobOfferTimeout += HandleJobOfferTimeout;
            if (!handleJobAcceptedBound)
            {
                handleJobAcceptedBound = true;
                // The lambda is stored in jobAcceptedHandler as it is registered, for the later
                // Unregister call.
                AppGarvaTra.Current.EventAggregator.Register<JobAcceptedEventArgs>(jobAcceptedHandler = (e) =>
                {
                    if (e.CabBookingResponse.CabBookingRequest.BookingIdGuid != lastBookingAccepted)
                    {
                        AppGarvaTra.Current.HasOpenRequest = false;
                        AppGarvaTra.Current.CurrentBookingResponse = e.CabBookingResponse;
                        // With direct offers, a modal confirmation is shown; otherwise a local
                        // notification is posted, and tapping it opens
                        // BookingConfirmationActivity.
                        if (AppStatus.Instance.GetAppStatus().OfferJobDirectly())
                        {
                            HandleJobAccepted(e);
                        }
                        else
                        {
                            var confirmationIntent = new Intent(this, typeof(BookingConfirmationActivity));
                            // Request code 0 with UpdateCurrent means repeated notifications reuse
                            // one PendingIntent rather than creating new ones.
                            var pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, 0, confirmationIntent, PendingIntentFlags.UpdateCurrent);
                            Dialogs.SendLocalNotification(this, "GarvaTra Alert", string.Format("Your cab is on its way! Your drivers name is {0}",e.CabBookingResponse.ProfileDriverInfoResponse.FirstName), pendingIntent);
                        }
                        // Recorded only after handling, so a second event with this GUID does
                        // nothing.
                        lastBookingAccepted = e.CabBookingResponse.CabBookingRequest.BookingIdGuid;
                    }
                });
                AppGarvaTra.Current.EventAggregator.Register<GarvaTraLocationChangedEventArgs>(locationChangedHandler = (e) => {
                    HandleLocationChanged(e);
                });
            }
        }
        /// <summary>
        /// Compares the package of the top activity in the most recent task with this app's
        /// package, lower-cased on both sides.
        /// </summary>
        private bool AppIsCurrentlyRunning()
        {

            var activityManager = (ActivityManager)this.ApplicationContext.GetSystemService(Context.ActivityService);
            var topPackageName = activityManager.GetRunningTasks(1)[0].TopActivity.PackageName.ToLower();
            var packageName = this.ApplicationContext.PackageName.ToLower();
            return topPackageName == packageName;

        }
        private void DeRegisterEvents()
        {
            // Only the timeout handler is removed. The aggregator registrations stay in place
            // while the activity is paused, until OnDestroy.
            AppGarvaTra.Current.RemoteMessageService.JobOfferTimeout -= HandleJobOfferTimeout;            
        }

        /// <summary>
        /// The dialog is posted to the UI thread, but the booking status update below runs on the
        /// calling thread straight away, so it can happen before the dialog appears. Pressing the
        /// dialog's button clears the open request, raises BookingTerminatorEventArgs and opens the
        /// confirmation screen.
        /// </summary>
        private void HandleJobAccepted(JobAcceptedEventArgs e)
        {            
                this.RunOnUiThread(() =>
                {
                    DismissBookingProgress();
                    Dialogs.ShowStandardAlertModal(this, "Booking confirmed!", string.Format("Booking confirmed. Your driver {0} will arrive soon in a {1} {2} registration {3}.",
                            e.CabBookingResponse.ProfileDriverInfoResponse.FirstName, 
                            e.CabBookingResponse.ProfileDriverInfoResponse.VehicleColour,
                            e.CabBookingResponse.ProfileDriverInfoResponse.VehicleMake, 
                            e.CabBookingResponse.ProfileDriverInfoResponse.VehicleReg),
                    () =>
                    {
                        AppGarvaTra.Current.HasOpenRequest = false;
                        AppGarvaTra.Current.CurrentBookingResponse = e.CabBookingResponse;
						AppGarvaTra.Current.EventAggregator.Raise(new BookingTerminatorEventArgs ());
                        var intent = new Intent(this, typeof(BookingConfirmationActivity));
                        StartActivity(intent);
                    });
                    AppGarvaTra.Current.HasOpenRequest = false;                    
                }); 
                var bookingService = TinyIoCContainer.Current.Resolve<BookingService>(); 
                bookingService.UpdateBookingStatus(e.CabBookingResponse, false);
        }

        /// <summary>
        /// Progress is always dismissed. The alert appears only while a request is still open: a
        /// job acceptance clears HasOpenRequest first, so a later timeout shows nothing. The flag
        /// is then cleared and a terminator event is raised.
        /// </summary>
        private void HandleJobOfferTimeout(object sender, JobOfferTimeoutEventArgs e)
        {
            RunOnUiThread(() =>
            {
                DismissBookingProgress();                
                if(AppGarvaTra.Current.HasOpenRequest)
                    {
                    Dialogs.ShowStandardAlertModal(this, "Sorry! No Drivers Available.", "There seem to be no drivers available at this moment in time. Please try again in a few minutes.", null);
                    AppGarvaTra.Current.HasOpenRequest = false;
					AppGarvaTra.Current.EventAggregator.Raise(new BookingTerminatorEventArgs ());
                    }
            });
        }

        private void HandleLocationChanged(GarvaTraLocationChangedEventArgs e)
        {
            // Saved to preferences before being passed to the form.
            GarvaTraPreferences.LastKnownLocation = e.Location;
            SetBookingLocation(e.Location);            
        }

        #endregion

        #region OPTIONS MENU

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region LIFECYCLE
        /// <summary>
        /// The aggregator handlers are removed here, not in OnPause, so acceptances and location
        /// updates still reach a paused activity until it is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {			
			StopService (new Intent (Android.App.Application.Context, typeof(GarvaTraLocationService)));
			AppGarvaTra.Current.EventAggregator.Unregister(jobAcceptedHandler);
			AppGarvaTra.Current.EventAggregator.Unregister(locationChangedHandler);
			AppGarvaTra.Current.RemoteMessageService.StartTerminationAlarm();
            base.OnDestroy();
        }

        /// <summary>
        /// RegisterEvents runs last, after the pager is bound, because its handlers read page 0 of
        /// fragmentAdapter.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            RegisterGCM();
            BindFragments();            
            RegisterEvents();
        }

        protected override void OnPause()
        {            
            DeRegisterEvents();            
            base.OnPause();
        }
        protected override void OnStart()
        {            
            base.OnStart();
            IsActive = true;
        }

        protected override void OnStop()
        {            
			// Clears any booking spinner when the screen leaves view.
			DismissBookingProgress ();
            IsActive = false;            
            base.OnStop();
        }

        private void DismissBookingProgress()
        {
            // Page 0 is always the BookingFormFragment added in OnCreate; its progress is
            // dismissed only while it is visible.
            var bookingFormFragment = ((BookingFormFragment)fragmentAdapter.GetItem(0));
            if (bookingFormFragment != null && bookingFormFragment.IsVisible)
                bookingFormFragment.DismissProgress();
        }

        private void SetBookingLocation(Location location)
        {
            var bookingFormFragment = ((BookingFormFragment) fragmentAdapter.GetItem(0));
                if (bookingFormFragment != null)
                bookingFormFragment.DeviceLocation = location; 
        }
        #endregion

    }

}
