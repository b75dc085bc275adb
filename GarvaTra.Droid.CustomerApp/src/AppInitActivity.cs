/*
 * Shows the init layout while the shared AppGarvaTra state finishes starting its services, then
 * opens the main starting point. OnResume covers the case where initialization is already done
 * when the activity comes to the front. FinishedInitializing, an override of the base class hook,
 * first starts updates on the remote messaging service and then moves on.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using GarvaTra.Droid.Common.Events;
using GarvaTra.Droid.Common.Extensions;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Droid.CustomerApp.Bases;
using GarvaTra.Droid.CustomerApp.Services.LocalBound;
using System;

namespace GarvaTra.Droid.CustomerApp
{
    /// <summary>
    /// Basic Activity framework for an GarvaTra App to bind all required services and move to an intended IntentActivity when finished
    /// </summary>
    [Activity(Theme = "@style/OrangeTheme", NoHistory=true)]
    public class AppInitActivity : GarvaTraAppInitialiserActivityBase
    {
        protected readonly string logTag = "AppInitActivity";

        protected object locker = new object();

        /// <summary>
        /// Indicates whether this Activity is subscribed to push-based updates
        /// </summary>
        protected bool subscribed;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AppInit);
        }

        protected override void OnResume()
        {
            Log.Debug(logTag, "AppInitActivity.OnResume");

            base.OnResume();

            // If initialization finished before this resume, there may be no later
            // FinishedInitializing call for this activity, so it moves on here at once.
            if(AppGarvaTra.Current.IsInitialized) {
                MoveToActivity();
            }
        }

        protected override void FinishedInitializing()
        {
            // RemoteMessageService gives null until the service connection has a binder, so this
            // line needs the binding to be in place.
            AppGarvaTra.Current.RemoteMessageService.StartUpdating ();
            MoveToActivity();
        }

        private void MoveToActivity()
        {
            StartActivity(AppGarvaTra.GetAppStartingPoint(this));
        }

        protected void SubscribeToUpdates()
        {
            // The check and the set happen under one lock, so of two overlapping calls only one
            // sets subscribed; any later call just logs and returns.
            lock (locker) {

                if (subscribed) {
                    System.Console.WriteLine("AppInitActivity.SusbcribeToUpdates, Already Subscribed");
                    return;
                }

                System.Console.WriteLine("AppInitActivity.SubscribeToUpdates");
                subscribed = true;
            }
        }
    }
}
