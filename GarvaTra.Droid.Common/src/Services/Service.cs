/*
 * Generic binder and event args for handing a running Android service instance to clients that
 * bind to it; the binder holds the service and a bound flag that callers keep up to date
 * themselves.
 */
namespace GarvaTra.Droid.Common.Services
{
    using System;
    using Android.App;
    using Android.OS;
    
    public class ServiceBinder<T> : Binder where T : Service
    {
        protected T service;

        public T Service { get { return service; } }

        public bool IsBound { get; set; }

        public ServiceBinder(T service) { this.service = service; }
    }

    public class ServiceConnectedEventArgs<T> : EventArgs where T : Service
    {
        public ServiceBinder<T> Binder { get; set; }
    }
}
