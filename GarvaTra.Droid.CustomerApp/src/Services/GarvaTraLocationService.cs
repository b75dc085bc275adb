/*
 * Runs a started Android service that streams the device's location into the app. The constructor
 * prepares one high-accuracy LocationRequest. OnStartCommand builds and connects a GoogleApiClient
 * for the fused location API. Once that client reports OnConnected, the service subscribes itself
 * as the listener with that request. Each fix arrives in OnLocationChanged and is raised on the
 * app-wide event aggregator as GarvaTraLocationChangedEventArgs, while a failed connection only
 * posts a notification; OnDestroy disconnects the client, and binding is not offered since OnBind
 * returns null.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Common;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Locations;
using Android.Gms.Location;
using Android.Gms.Common.Apis;
using Android.Support.V4.Content;
using GarvaTra.Core.Constants;

namespace GarvaTra.Droid.CustomerApp.Services
{
    [Service]
    [IntentFilter(new String[] { "garvatra.droid.customerapp.GarvaTraLocationService" })]
    public class GarvaTraLocationService : Service, ILocationListener, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        
        // Built once in the constructor and reused by the RequestLocationUpdates call in
        // OnConnected.
        private LocationRequest locationRequest;
        private GoogleApiClient googleApiClient;

        public GarvaTraLocationService()
        {
            locationRequest = LocationRequest.Create();
            locationRequest.SetInterval(AppConstants.CustomerLocationUpdateInterval);
            locationRequest.SetFastestInterval(AppConstants.CustomerLocationUpdateFastestInterval);
            locationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // The client is created per start command, and OnConnected reads this field, so
            // location updates can only be requested after this line has run.
            googleApiClient = new GoogleApiClient.Builder(this).AddApi(LocationServices.API).AddConnectionCallbacks(this).AddOnConnectionFailedListener(this).Build();
            googleApiClient.Connect();
            return base.OnStartCommand(intent, flags, startId);
        }

        public override bool StopService(Intent name)
        {
            return base.StopService(name);
        }

        void CreateNotification(string title, string message)
        {
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            var notification = new Notification.Builder(this)
                                  .SetContentTitle(title)
                                  .SetContentText(message)
                                  .SetSmallIcon(Resource.Drawable.icon)
                                  .Build();                          
            // The notification id is fixed at 0, so a second failure notice replaces the first
            // instead of stacking up beside it.
            notificationManager.Notify(0,notification);
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public void OnConnected(Bundle connectionHint)
        {
            LocationServices.FusedLocationApi.RequestLocationUpdates(googleApiClient, locationRequest, this);
        }

        public override void OnDestroy()
        {
            // The client exists only after OnStartCommand has run, so a service destroyed before
            // any start command skips the disconnect.
            if (googleApiClient != null)
                googleApiClient.Disconnect();
            base.OnDestroy();
        }

        public void OnDisconnected()
        { }

        public void OnConnectionFailed(ConnectionResult result)
        {
            CreateNotification("GarvaTraLocationService OnConnectionFailed","The connection failed in GarvaTraLocationService > OnConnectionFailed");
        }

        public void OnLocationChanged(Location location)
        {
            // Each fix is wrapped in a new event args object; subscribers read the raw Android
            // Location from its Location property.
            AppGarvaTra.Current.EventAggregator.Raise(new GarvaTraLocationChangedEventArgs(){Location = location});
        }


        public void OnConnectionSuspended(int cause)
        {}
   
    }

    public class GarvaTraLocationChangedEventArgs : System.EventArgs
    {
        public Location Location { get; set; }
    }
}
