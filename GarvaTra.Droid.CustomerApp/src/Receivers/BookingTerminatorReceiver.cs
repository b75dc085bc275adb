using Android.Content;

namespace GarvaTra.Droid.CustomerApp.Receivers
{
	/// <summary>
	/// The booking terminator's alarm, or the server's pushed time-out: the open request has waited
	/// long enough for a driver.
	/// </summary>
	[BroadcastReceiver]
	public class BookingTerminatorReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			var service = AppGarvaTra.Current.RemoteMessageService;
			if (service != null)
				service.TerminateBooking(intent.Action == GarvaTra.Droid.Common.Receivers.PasengerRecieverTypes.JobTimeOut);
		}
	}
}
