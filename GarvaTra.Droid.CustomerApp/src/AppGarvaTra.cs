using Android.OS;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using System;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Droid.CustomerApp.Services.LocalBound;
using TinyIoC;
using System.Threading;
using GarvaTra.Core.Models;
using Android.Views;
using GarvaTra.Droid.Common.Events;


namespace GarvaTra.Droid.CustomerApp
{
	/// <summary>
	/// Stores the App's State Globally (not Thread safe)
	/// </summary>
	public class AppGarvaTra
	{

		protected readonly string logTag = "App";
		public readonly bool RestartMainActivityOnCrash;
		/// <summary>
		/// Guards currentServiceInitCount, which is incremented from service connection callbacks.
		/// </summary>
		protected object locker = new object ();
		protected int currentServiceInitCount;
		protected ServiceConnection<CustomerRemoteMessagingService> remoteServiceConnection;


        public EventAggregator EventAggregator
        {
            get { 
                // Resolved from the container on every access, not cached.
                return TinyIoCContainer.Current.Resolve<EventAggregator>();
            }
        }

		/// <summary>
		/// Gets the remote messaging service connection.
		/// </summary>
		/// <value>The remote service connection.</value>
		public ServiceConnection<CustomerRemoteMessagingService> RemoteServiceConnection {
			get {
				return remoteServiceConnection;
			}
		}


		/// <summary>
		/// indicates whether this App is 'initialized' (all Services are running)
		/// </summary>
		/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
		public bool IsInitialized { get; set; }

		/// <summary>
		/// Indicates whether the user has logged in materially previously in the past and, if so, logs the user in.
		/// </summary>
		/// <value><c>true</c> if this instance is pre authorised; otherwise, <c>false</c>.</value>
		public bool IsPreAuthorised { get; set; }



        /// <summary>
        /// Shared app state with no locking: readers and writers must stay on the same thread or
        /// synchronise themselves.
        /// </summary>
        public bool HasOpenRequest { get; set; }

        public CabBookingResponse CurrentBookingResponse { get; set; }

        private static AppGarvaTra current;
        public static AppGarvaTra Current
        {
            get{            
                return current;
            }
        }

        static AppGarvaTra ()
        {
            // Created once, on first use of the type; this constructor then starts and binds the
            // messaging service.
            current = new AppGarvaTra ();
        }

        /// <summary>
        /// Event is fired when App is finished initializing and ready to interact with the user.
        /// </summary>
        public event EventHandler<EventArgs> Initialized = delegate {};

        /// <summary>
        /// Event handler fired when SignalR Service is connected.
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs<CustomerRemoteMessagingService>> SignalRServiceConnected = delegate {};

        /// <summary>
        /// Total services to be initialised before fire <see cref="Initialized"/>  event.
        /// </summary>
        protected readonly int totalServicesToBeInitialised = 1;
        
        protected AppGarvaTra ()
        {    
            Log.Debug(logTag, "Initializing AppGarvaTra class");

            // Start and bind run on a worker task, so remoteServiceConnection stays null for a
            // short time after construction.
            Task.Factory.StartNew(() => 
                {
                    Log.Debug(logTag, "Calling StartService");
                    // The service is started as well as bound, so it outlives the binding when the
                    // app unbinds.
                    Android.App.Application.Context.StartService(new Intent(Android.App.Application.Context, typeof(CustomerRemoteMessagingService)));

                    remoteServiceConnection = new ServiceConnection<CustomerRemoteMessagingService>(null);
                    remoteServiceConnection.ServiceConnected += (sender, e) => 
                    {
                        // pass event to subscribers
                        SignalRServiceConnected(this, e);
                        IncrementInitCount();
                        Log.Debug(logTag, "signalRService Connected");
                    };

                    Intent remoteInternalSignalRIntent = new Intent(Android.App.Application.Context, typeof(CustomerRemoteMessagingService));
                    Log.Debug(logTag, "Calling BindService SignalRService");
                    Android.App.Application.Context.BindService(remoteInternalSignalRIntent, remoteServiceConnection, Bind.AutoCreate);
                });
        }

        protected void IncrementInitCount()
        {
            lock (locker)
            {
                Log.Debug(logTag, "App.IncrementInitCount");
                currentServiceInitCount++;
                // Equality rather than >= means that a reconnect raising the count past the total
                // does not fire Initialized again.
                if (currentServiceInitCount == totalServicesToBeInitialised )
                {
                    IsInitialized = true;
                    Initialized(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Returns null until the binding has completed; callers must check before use.
        /// </summary>
        public CustomerRemoteMessagingService RemoteMessageService
		{
			get 
			{
				if (remoteServiceConnection == null)
					return null;

				if (remoteServiceConnection.Binder == null)
					return null;

				return remoteServiceConnection.Binder.Service;
			}
		}


        /// <summary>
        /// Handles the unhandled exception.
        /// </summary>
        /// <returns>The unhandled exception.</returns>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        protected void HandleUnhandledException (object sender, UnhandledExceptionEventArgs args)
        {
            var e = (Exception)args.ExceptionObject;
            System.Console.WriteLine ("AppGarvaTra HandleUnhandledException : " + e.Message);
        }

        /// <summary>
        /// gets the intent to go to the first activity to bootstrap app
        /// </summary>
        /// <returns>Intent</returns>
        /// <param name="ctx">Context.</param>
        public static Intent GetAppInit (Context ctx)
        {
            return new Intent (ctx, typeof(AppInitActivity));
        }

        /// <summary>
        /// gets the intent to go to the intial starting point with the App.
        /// </summary>
        /// <returns>Intent</returns>
        /// <param name="ctx">Context.</param>
        public static Intent GetAppStartingPoint (Context ctx)
        {
            return new Intent(ctx, typeof(MainActivity));
        }

        /// <summary>
        /// gets the intent to go to the login activity
        /// </summary>
        /// <param name="ctx">Context.</param>
        public static Intent GetAppLogin (Context ctx)
        {
            return new Intent (ctx, typeof(LoginActivity));
        }
    }
}
