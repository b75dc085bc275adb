/*
 * Broadcast receivers that turn passenger booking intents into .NET events. Each receiver reads
 * its extras, such as a navigation item id or a CabBookingResponse or CancelBookingNotice as JSON.
 * It then invokes its event first and its optional action delegate second. The job accepted and
 * job timeout receivers also update AppGarvaTra.Current before notifying, so subscribers see the
 * request already closed. Some receivers are declared for the manifest through attributes, others
 * only through RegisterReceiver calls such as those in MainActivity.
 */
using Android.App;
using Android.Content;
using GarvaTra.Core.Events.Customer;
using Newtonsoft.Json;
using GarvaTra.Core.Models;
using GarvaTra.Core.Events;
using System;
using GarvaTra.Droid.Common.Receivers;

namespace GarvaTra.Droid.CustomerApp.Receivers
{
	[BroadcastReceiver(Exported = false)]
	[IntentFilter(new[] { PasengerRecieverTypes.ServiceTermination })]
	public class ServiceTerminationReceiver : BroadcastReceiver
	{
        // Static because subscribers attach to the type rather than to an instance created to
        // receive the broadcast; the argument passed is always true.
        public static event EventHandler<bool> OnTerminateService;

		public override void OnReceive(Context context, Intent intent)
		{
            if (OnTerminateService != null)
                OnTerminateService(this, true);

		}
	}


    [BroadcastReceiver]
	public class NavigationReceiver : BroadcastReceiver
	{
		public event EventHandler<NavigationReceiverEventArgs> OnNavigation;
		

        /// <summary>
        /// Called after OnNavigation with the same arguments, so callers can use either hook.
        /// </summary>
        public Action<NavigationReceiverEventArgs> navigationAction;
		

		public override void OnReceive(Context context, Intent intent)
		{
		    var eventArgs = GetEventArgs(intent);

			if (OnNavigation != null)
                OnNavigation(this, eventArgs);

		    if (navigationAction != null)
                navigationAction(eventArgs);
		}


        private static NavigationReceiverEventArgs GetEventArgs(Intent intent)
        {
            // When the intent has no navItemId extra, Resource.Id.nav_map is used as the id.
            var eventArgs = new NavigationReceiverEventArgs(intent.GetIntExtra("navItemId", Resource.Id.nav_map));
		    
            // Each JSON extra is optional. An absent or empty string leaves the matching property
            // null, and MainActivity's handler branches on exactly that.
            var cancelBookingNoticeString = intent.GetStringExtra("cancelBookingNotice");
            if (!string.IsNullOrEmpty(cancelBookingNoticeString))
            {
                var cancelBookingNotice = JsonConvert.DeserializeObject<CancelBookingNotice>(cancelBookingNoticeString);
                eventArgs.CancelBookingNotice = cancelBookingNotice;
            }

            var cabBookingResponseString = intent.GetStringExtra("cabBookingResponse");
            if (!string.IsNullOrEmpty(cabBookingResponseString))
            {
                var cabBookingResponse = JsonConvert.DeserializeObject<CabBookingResponse>(cabBookingResponseString);
                eventArgs.CabBookingResponse = cabBookingResponse;
            }

		    return eventArgs;
        }
    }
	

    public class NavigationReceiverEventArgs : EventArgs
    {
        public int NavItemId { get; set; }
        public CancelBookingNotice CancelBookingNotice { get; set; }
        public CabBookingResponse CabBookingResponse { get; set; }

        /// <summary>
        /// The parameterless constructor leaves NavItemId at 0.
        /// </summary>
        public NavigationReceiverEventArgs(){}

        public NavigationReceiverEventArgs(int navItemId)
        {
            NavItemId = navItemId;
        }
    }


    /// <summary>
    /// Declared with priority 300 through the attributes; MainActivity also registers an instance
    /// at runtime.
    /// </summary>
    [BroadcastReceiver(Exported = false)]
    [IntentFilter(new [] { PasengerRecieverTypes.JobTimeOut }, Priority = 300)]
    public class JobTimeOutReceiver : BroadcastReceiver
    {
        public event EventHandler<JobOfferTimeoutEventArgs> OnJobTimeOut;
		

        public Action<JobOfferTimeoutEventArgs> timeoutAction;

        public override void OnReceive(Context context, Intent intent)
        {
            // The cabBookingResponse extra is required here; Json.NET throws when given null text.
            var cabBookingResponse =
                   JsonConvert.DeserializeObject<CabBookingResponse>(intent.GetStringExtra("cabBookingResponse"));

            var eventArgs = new JobOfferTimeoutEventArgs(cabBookingResponse);

            // Shared state is updated before subscribers run, so handlers already see no open
            // request.
            AppGarvaTra.Current.HasOpenRequest = false;
            AppGarvaTra.Current.CurrentBookingResponse = eventArgs.CabBookingResponse;

            if (OnJobTimeOut != null)
                OnJobTimeOut(this, eventArgs);

            if (timeoutAction != null)
                timeoutAction(eventArgs);
            


        }
    }

    

    /// <summary>
    /// Has no attribute filter; MainActivity registers it with its own priority-300 filter.
    /// </summary>
    [BroadcastReceiver]
    public class JobAcceptedReceiver : BroadcastReceiver
    {
        public event EventHandler<JobAcceptedEventArgs> OnJobAccepted;
        public Action<JobAcceptedEventArgs> acceptAction;

        public override void OnReceive(Context context, Intent intent)
        {
            var cabBookingResponse =
                   JsonConvert.DeserializeObject<CabBookingResponse>(intent.GetStringExtra("cabBookingResponse"));

            var eventArgs = new JobAcceptedEventArgs(cabBookingResponse);

            AppGarvaTra.Current.HasOpenRequest = false;
            AppGarvaTra.Current.CurrentBookingResponse = eventArgs.CabBookingResponse;

            if (OnJobAccepted != null)
                OnJobAccepted(this, eventArgs);

            if (acceptAction != null)
                acceptAction(eventArgs);
        }
    }

    /// <summary>
    /// Priority 100 places it below the activity's priority-300 receiver for ordered delivery.
    /// Unlike JobAcceptedReceiver, it leaves AppGarvaTra.Current untouched.
    /// </summary>
    [BroadcastReceiver(Exported = false)]
    [IntentFilter(new[] { PasengerRecieverTypes.JobAccepted }, Priority = 100)]
    public class JobAcceptedNotificationReceiver : BroadcastReceiver
    {
        public event EventHandler<JobAcceptedEventArgs> OnJobAccepted;
        public Action<JobAcceptedEventArgs> acceptAction;

        public override void OnReceive(Context context, Intent intent)
        {
            var cabBookingResponse =
                   JsonConvert.DeserializeObject<CabBookingResponse>(intent.GetStringExtra("cabBookingResponse"));

            var eventArgs = new JobAcceptedEventArgs(cabBookingResponse);

            if (OnJobAccepted != null)
                OnJobAccepted(this, eventArgs);

            if (acceptAction != null)
                acceptAction(eventArgs);
        }
    }
}
