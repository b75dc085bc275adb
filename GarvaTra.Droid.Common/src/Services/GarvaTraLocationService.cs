/*
 * Runs as an Android service that connects a Google Play Services client when started and asks the
 * fused location provider for periodic updates once connected. Each fix is republished through a
 * static event, so any code can subscribe without binding to the service. Stopping, whoever stops it,
 * removes the updates and disconnects the client. A failed connection posts a notification instead
 * of raising an error.
 */
namespace GarvaTra.Droid.Common.Services
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.Gms.Common;
    using Android.Gms.Common.Apis;
    using Android.Gms.Location;
    using Android.Locations;
    using Android.OS;


    [Service]
    public class GarvaTraLocationService : Service, Android.Gms.Location.ILocationListener, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        private GoogleApiClient googleApiClient;
        private LocationRequest locationRequest;

        /// <summary>
        /// Static, so every instance of the service raises the same event, and subscribers stay
        /// referenced until they unsubscribe.
        /// </summary>
        public static event EventHandler<GarvaTraLocationChangedEventArgs> LocationChanged;

        public GarvaTraLocationService()
        {
            if (this.locationRequest == null)
            {
                this.locationRequest = LocationRequest.Create();
                // The driver interval is in milliseconds, about one update every ten seconds; no
                // priority is set, so the request keeps its default priority.
                this.locationRequest.SetInterval(GarvaTra.Core.Constants.AppConstants.DriverLocationUpdateInterval);

                var builder = new GoogleApiClient.Builder(Application.Context);
                this.googleApiClient = builder.AddApi(LocationServices.Api)
                    .AddConnectionCallbacks(this)
                    .AddOnConnectionFailedListener(this)
                    .Build();
            }
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Connecting is asynchronous; location updates begin only once OnConnected runs.
            googleApiClient.Connect();

            return base.OnStartCommand(intent, flags, startId);
        }

        public override bool StopService(Intent name)
        {
            if (this.googleApiClient.IsConnected)
            {
                googleApiClient.Disconnect();
            }

            return base.StopService(name);
        }

        public override void OnDestroy()
        {
            if (this.googleApiClient.IsConnected)
            {
                LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
                googleApiClient.Disconnect();
            }

            base.OnDestroy();
        }

        private void CreateNotification(string title, string message)
        {
            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            Notification notification = new Notification.Builder(this)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Resource.Drawable.Icon)
                .Build();

            // Uses the fixed id 0, so a newer notification replaces the previous one rather than
            // stacking.
            notificationManager.Notify(0, notification);
        }

        #region Implementation of abstract class Service

        /// <summary>
        /// Returning null means clients cannot bind; location data reaches them only through the
        /// static event.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        #endregion

        #region Implementation of the IConnectionCallbacks

        public void OnConnected(Bundle connectionHint)
        {
            // Passing the client's Looper makes the location callbacks arrive on that looper's
            // thread.
            LocationServices.FusedLocationApi.RequestLocationUpdates(googleApiClient, locationRequest, this, this.googleApiClient.Looper);
        }

        public void OnDisconnected()
        {
            LocationServices.FusedLocationApi.RemoveLocationUpdates(googleApiClient, this);
        }

        #endregion
        #region Implementation of the IOnConnectionFailedListener

        public void OnConnectionFailed(ConnectionResult result)
        {
            CreateNotification("GarvaTraLocationService OnConnectionFailed", "The connection failed in GarvaTraLocationService > OnConnectionFailed");
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            // Copying the delegate first stops a subscriber that unsubscribes between the null
            // check and the call from causing a null invocation.
            var handler = LocationChanged;
            if (handler != null)
            {
                handler(this, new GarvaTraLocationChangedEventArgs {Location = location});
            }
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        #endregion
    }

    public class GarvaTraLocationChangedEventArgs : EventArgs
    {
        public Location Location { get; set; }
    }
}
