/*
 * Connection to a local bound service: keeps the binder once connected and raises
 * ServiceConnected, so clients reach the service through Binder.Service.
 */
namespace GarvaTra.Droid.Common.Services
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.OS;

    public class ServiceConnection<T> : Java.Lang.Object, IServiceConnection where T : Service
    {
        /// <summary>
        /// Starts as the binder given to the constructor, which may be null, and is replaced by the
        /// one the system hands over.
        /// </summary>
        public ServiceBinder<T> Binder { get; private set; }

        /// <summary>
        /// The empty delegate lets the event be raised with no null check.
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs<T>> ServiceConnected = delegate { };

        public ServiceConnection(ServiceBinder<T> binder)
        {
            Binder = binder;
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // Only a binder of the matching type is taken; any other is ignored and
            // ServiceConnected is not raised.
            var binder = service as ServiceBinder<T>;
            if (binder != null)
            {
                Binder = binder;
                Binder.IsBound = true;
                ServiceConnected(this, new ServiceConnectedEventArgs<T> { Binder = binder });
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            if (Binder != null)
            {
                // The binder is kept after a disconnect and only marked unbound, so callers check
                // IsBound.
                Binder.IsBound = false;
            }
        }
    }
}
