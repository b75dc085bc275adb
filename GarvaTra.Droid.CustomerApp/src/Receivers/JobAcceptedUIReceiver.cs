/*
 * Turns the "job accepted" broadcast into a booking event. The JSON extra is deserialized once,
 * and the same args go first to the event's subscribers, then to the callback field, then to the
 * app's event aggregator.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

using GarvaTra.Core.Events.Customer;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Receivers;

using Newtonsoft.Json;

namespace GarvaTra.Droid.CustomerApp.Receivers
{
	[BroadcastReceiver (Exported = false)]
	[IntentFilter (new[] { PasengerRecieverTypes.JobAccepted }, Priority = 200)]
	public class JobAcceptedUIReceiver : BroadcastReceiver
	{
		public event EventHandler<JobAcceptedEventArgs> OnJobAccepted;

		public Action<JobAcceptedEventArgs> acceptAction;

		public override void OnReceive (Context context, Intent intent)
		{
			var args = new JobAcceptedEventArgs(JsonConvert.DeserializeObject<CabBookingResponse>(intent.GetStringExtra ("cabBookingResponse")));

			if (OnJobAccepted != null)
				OnJobAccepted (this, args);

			if (acceptAction != null)
				acceptAction (args);
			AppGarvaTra.Current.EventAggregator.Raise(args);

			// If the broadcast was sent ordered, priority 200 lets this receiver run before
			// lower-priority receivers of the same action, and aborting it here keeps them from
			// seeing it.
			InvokeAbortBroadcast();
		}

	}


}
