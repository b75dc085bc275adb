/*
 * Stand-in for Google Play Services on the device: availability, the API client, the fused
 * location provider (fixes come from the launcher's "location" command), GCM with instance ids and
 * tokens kept per data directory, and Maps (a map that keeps its markers and camera).
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using GarvaTra.Stubs.Android;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;

        public ConnectionResult(int errorCode) { ErrorCode = errorCode; }
        public int ErrorCode { get; }
        public string ErrorMessage => ErrorCode == Success ? null : "Google Play services are missing";
    }

    public static class GooglePlayServicesUtil
    {
        /// <summary>The device has Play Services.</summary>
        public static int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        /// <summary>
        /// Every code but Success counts as recoverable here, while Play Services calls only some
        /// errors user-recoverable.
        /// </summary>
        public static bool IsUserRecoverableError(int errorCode) => errorCode != ConnectionResult.Success;
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        readonly List<IConnectionCallbacks> callbacks = new List<IConnectionCallbacks>();

        public bool IsConnected { get; private set; }
        public Looper Looper => Looper.MainLooper;

        /// <summary>Connecting to the device's Play Services succeeds; OnConnected follows on the UI thread.</summary>
        public void Connect() => Device.Current.Ui.Post(_ =>
        {
            if (IsConnected) return;
            IsConnected = true;
            foreach (var c in callbacks) c.OnConnected(null);
        }, null);

        public void Disconnect()
        {
            IsConnected = false;
            Device.Current.Locations.RemoveClient(this);
        }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly GoogleApiClient client = new GoogleApiClient();

            public Builder(Context context) { }

            public Builder AddApi(Api api) => this;
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) { client.callbacks.Add(listener); return this; }
            /// <summary>
            /// The listener is dropped, so OnConnectionFailed is never called here; Play Services
            /// calls it when a connection fails.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;
            public GoogleApiClient Build() => client;
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;

    public interface ILocationListener
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;

        public long Interval { get; private set; }
        public int Priority { get; private set; } = PriorityBalancedPowerAccuracy;

        public static LocationRequest Create() => new LocationRequest();
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        /// <summary>
        /// The fastest interval is ignored here, unlike the fused provider, which uses it to cap
        /// how often updates arrive.
        /// </summary>
        public LocationRequest SetFastestInterval(long millis) => this;
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
    }

    public interface IFusedLocationProviderApi
    {
        Android.Locations.Location GetLastLocation(GoogleApiClient client);
        void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener);
        void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener, Looper looper);
        void RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener);
    }

    public static class LocationServices
    {
        public static Api Api { get; } = new Api();
        public static Api API => Api;
        public static IFusedLocationProviderApi FusedLocationApi => Device.Current.Locations;
    }
}

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }

    /// <summary>Receives the pushes sent to the device (the launcher's "push").</summary>
    public abstract class GcmListenerService : Android.App.Service
    {
        public virtual void OnMessageReceived(string from, Bundle data) { }
        public override IBinder OnBind(Intent intent) => null;
    }

    public class GcmPubSub : Java.Lang.Object
    {
        public static GcmPubSub GetInstance(Context context) => new GcmPubSub();

        /// <summary>
        /// Only records the topic: the token and extras are ignored and nothing is sent, whereas
        /// Play Services registers the subscription with the GCM servers.
        /// </summary>
        public void Subscribe(string registrationToken, string topic, Bundle extras) => Device.Current.Gcm.Topics.Add(topic);
    }
}

namespace Android.Gms.Gcm.Iid
{
    /// <summary>The app's instance id and its GCM token, kept in the data directory.</summary>
    public class InstanceID : Java.Lang.Object
    {
        public static InstanceID GetInstance(Context context) => new InstanceID();

        public string Id => Device.Current.Gcm.InstanceId;

        public string GetToken(string authorizedEntity, string scope, Bundle extras) => Device.Current.Gcm.Token(authorizedEntity, scope);
    }

    public abstract class InstanceIDListenerService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
        public override IBinder OnBind(Intent intent) => null;
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.#####},{Longitude:0.#####}");
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }

        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        public LatLng Position { get; set; }
        public string Title { get; set; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public LatLng Target { get; private set; }
        public float Zoom { get; private set; }

        public static Builder InvokeBuilder() => new Builder();

        public class Builder : Java.Lang.Object
        {
            readonly CameraPosition position = new CameraPosition();

            public Builder Target(LatLng location) { position.Target = location; return this; }
            public Builder Zoom(float zoom) { position.Zoom = zoom; return this; }
            /// <summary>
            /// Bearing and tilt are dropped here; the real builder keeps them in the camera
            /// position it builds.
            /// </summary>
            public Builder Bearing(float bearing) => this;
            public Builder Tilt(float tilt) => this;
            public CameraPosition Build() => position;
        }
    }
}

namespace Android.Gms.Maps
{
    using System.Linq;
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal CameraPosition Position;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate { Position = cameraPosition };
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) =>
            new CameraUpdate { Position = CameraPosition.InvokeBuilder().Target(latLng).Zoom(zoom).Build() };
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool CompassEnabled { get; set; }
    }

    /// <summary>A map that keeps its markers and camera; the screen lists them.</summary>
    public class GoogleMap : Java.Lang.Object
    {
        internal readonly List<Marker> markers = new List<Marker>();

        public UiSettings UiSettings { get; } = new UiSettings();
        /// <summary>
        /// Null until MoveCamera is called, whereas a real map always reports a camera position.
        /// </summary>
        public CameraPosition CameraPosition { get; private set; }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker { Position = options.Position, Title = options.Title };
            markers.Add(marker);
            return marker;
        }

        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Position;
        public void Clear() => markers.Clear();

        internal string Describe() =>
            "map" + (CameraPosition?.Target != null ? $" at {CameraPosition.Target}" : "") +
            string.Concat(markers.Select(m => $" [marker \"{m.Title}\" {m.Position}]"));
    }

    /// <summary>The view a map fragment shows: the screen draws its map.</summary>
    public class MapView : Android.Views.View
    {
        public MapView(Context context) : base(context) { }
        internal GoogleMap Map;
        internal override string Kind => "Map";
        internal override string State => Map?.Describe();
    }

    public class MapFragment : Android.App.Fragment
    {
        readonly List<IOnMapReadyCallback> callbacks = new List<IOnMapReadyCallback>();

        public GoogleMap Map { get; private set; }

        /// <summary>
        /// Callbacks wait for the fragment's next OnResume, so one added after the fragment has
        /// resumed waits for a later resume; Play Services calls it once the map is ready, at once
        /// if it already is.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback) => callbacks.Add(callback);

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            Map = new GoogleMap();
            return new MapView(Activity) { Map = Map };
        }

        public override void OnResume()
        {
            base.OnResume();
            foreach (var c in callbacks.ToList()) c.OnMapReady(Map);
            callbacks.Clear();
        }
    }

    /// <summary>
    /// Derives from the framework fragment here, while the real SupportMapFragment is a
    /// support-library fragment.
    /// </summary>
    public class SupportMapFragment : MapFragment
    {
    }
}
