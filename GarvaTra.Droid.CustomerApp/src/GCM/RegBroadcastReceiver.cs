/*
 * Forwards each received broadcast intent unchanged to whoever set the Receive handler, passing
 * the context as the sender; when no handler is set, the broadcast is ignored.
 */
using System;
using Android.Content;
using Android.OS;

namespace GarvaTra.Droid.CustomerApp.GCM
{
	public class RegBroadcastReceiver : BroadcastReceiver
	{
		public EventHandler<RegBroadcastReceiverEventArgs> Receive { get; set; }

		public override void OnReceive(Context context, Intent intent)
		{
			if (this.Receive != null)
				this.Receive(context, new RegBroadcastReceiverEventArgs(intent));
		}
	}

	public class RegBroadcastReceiverEventArgs : EventArgs
	{
		public Intent Intent { get; private set; }

		public RegBroadcastReceiverEventArgs(Intent intent)
		{
			this.Intent = intent;
		}
	}
}
