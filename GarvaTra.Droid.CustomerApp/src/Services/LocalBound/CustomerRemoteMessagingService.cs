/*
 * An Android IntentService that runs in the foreground and hands bound clients a ServiceBinder
 * wrapping itself. It tracks one open cab booking. StartBookingTerminator arms a wakeup alarm
 * aimed at BookingTerminatorReceiver, a BookingTerminatorEventArgs from the event aggregator
 * cancels that alarm, and TerminateBooking raises JobOfferTimeout. A second alarm, aimed at
 * ServiceTerminationReceiver, turns duty off through DriverService and then kills the process. The
 * service also starts GCM setup when the stored instance id is missing or the passenger service
 * does not report it as registered.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Newtonsoft.Json;
using Android.Runtime;
using Android.Widget;
using System.Threading.Tasks;
using TinyIoC;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Core;
using GarvaTra.Core.Events;
using GarvaTra.Core.Events.Customer;
using GarvaTra.Core.Models;
using System.Security.Cryptography;
using Android.Support.V4.App;
using Android.Locations;
using Android.Views;
using Android.Media;
using Android.Graphics;

namespace GarvaTra.Droid.CustomerApp.Services.LocalBound
{
	[Service]
	public class CustomerRemoteMessagingService : IntentService
	{
		readonly string logTag = "CustomerSignalRService";

		/// <summary>
		/// Action of the ordered broadcast that RoundTrip sends, with the message under the "msg"
		/// extra.
		/// </summary>
		public const string CustomerSignalRMessageReceivedAction = "garvatra.droid.customerapp.intent.action.MessageReceived";

		protected bool updating;

		/// <summary>
		/// Raised only by TerminateBooking and carries openBooking, which is null when only
		/// HasOpenRequest let the event through.
		/// </summary>
		public event EventHandler<JobOfferTimeoutEventArgs> JobOfferTimeout;
		public override void OnCreate()
		{
			base.OnCreate();
			Log.Debug(logTag, "OnCreate called in MainAppService");
		}

		protected override void OnHandleIntent(Intent intent)
		{
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			base.OnStartCommand(intent, flags, startId);

			Android.Util.Log.Debug (logTag, "CustomerSignalRService Started");

			Notification notification = new Notification (Resource.Drawable.icon_notification, "GarvaTra service is running");

			var splashIntent = new Intent(this, typeof(SplashActivity));

			PendingIntent pendingResult = PendingIntent.GetActivity(this, 0,
				splashIntent, 0);

			notification.SetLatestEventInfo(this, "GarvaTra is running!", "", pendingResult);

			// The notification uses id 64, and tapping it opens SplashActivity through
			// pendingResult.
			StartForeground(64, notification);

			// RedeliverIntent asks Android to restart the service after its process is killed and
			// to deliver the last intent again.
			return StartCommandResult.RedeliverIntent;
		}

		private bool AppIsCurrentlyRunning()
		{
			// Compares the package of the top activity in the most recent task with this app's
			// package, ignoring case.
			var manager = (ActivityManager)Application.GetSystemService(Android.Content.Context.ActivityService);
			var currentApp = manager.GetRunningTasks(1)[0].TopActivity;
			return currentApp.PackageName.ToLower().Equals(Application.PackageName.ToLower());
		}

		public void RoundTrip(string msg)
		{
			SendBroadcast(msg);
		}

		void SendBroadcast(string msg)
		{
			var intent = new Intent(CustomerSignalRMessageReceivedAction);
			intent.PutExtra("msg", msg);
			// A null permission means receivers need no permission to get the broadcast.
			SendOrderedBroadcast(intent, null);
		}

		/// <summary>
		/// The request the terminator waits on, or null when none is being waited on.
		/// </summary>
		CabBookingResponse openBooking;
		/// <summary>
		/// Because TerminateBooking sets this with |=, it stays true until StartBookingTerminator
		/// or CancelBookingTerminator clears it.
		/// </summary>
		bool openBookingTimedOut;
		/// <summary>
		/// Per instance, so the aggregator handler and the receiver are registered once per service
		/// object, while the static flag below spans all instances.
		/// </summary>
		bool terminatorBound;
		static bool terminationHandlerAdded;

		/// <summary>
		/// Gives an open booking request AppConstants.BookingTerminatorTimeout to find a driver; a
		/// BookingTerminatorEventArgs (an outcome shown) stops the wait, else JobOfferTimeout is
		/// raised while the request is still open. The server's pushed time-out ends it too.
		/// </summary>
		public void StartBookingTerminator(CabBookingResponse booking)
		{
			openBooking = booking;
			openBookingTimedOut = false;
			if (!terminatorBound)
			{
				terminatorBound = true;
				AppGarvaTra.Current.EventAggregator.Register<BookingTerminatorEventArgs>(e => CancelBookingTerminator());
				RegisterReceiver(new GarvaTra.Droid.CustomerApp.Receivers.BookingTerminatorReceiver(), new IntentFilter(GarvaTra.Droid.Common.Receivers.PasengerRecieverTypes.JobTimeOut));
			}
			var alarmManager = (AlarmManager)GetSystemService(AlarmService);
			// ElapsedRealtime counts milliseconds, so the timeout constant is added as
			// milliseconds. Setting the same PendingIntent again replaces any earlier booking
			// alarm.
			alarmManager.Set(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + GarvaTra.Core.Constants.AppConstants.BookingTerminatorTimeout, BookingTerminatorIntent());
		}

		void CancelBookingTerminator()
		{
			openBooking = null;
			openBookingTimedOut = false;
			((AlarmManager)GetSystemService(AlarmService)).Cancel(BookingTerminatorIntent());
		}

		PendingIntent BookingTerminatorIntent()
		{
			// Request code 0 and the same explicit intent each time give an equal PendingIntent,
			// so Cancel finds the alarm that StartBookingTerminator set.
			return PendingIntent.GetBroadcast(this, 0, new Intent(this, typeof(GarvaTra.Droid.CustomerApp.Receivers.BookingTerminatorReceiver)), 0);
		}

		/// <summary>
		/// Raises JobOfferTimeout while the request is open. A pushed time-out (timedOut) arrives with
		/// the request already closed by the GCM listener, so a request the terminator still waits on
		/// is opened again for the handler to end: now, or when the terminator fires if no screen
		/// listens yet.
		/// </summary>
		public void TerminateBooking(bool timedOut)
		{
			// For example, with openBooking set and timedOut true, the flag becomes true. With
			// openBooking null, the flag keeps its old value.
			openBookingTimedOut |= timedOut && openBooking != null;
			if ((AppGarvaTra.Current.HasOpenRequest || openBookingTimedOut) && JobOfferTimeout != null)
			{
				AppGarvaTra.Current.HasOpenRequest = true;
				JobOfferTimeout(this, new JobOfferTimeoutEventArgs(openBooking));
			}
		}

		public void StartTerminationAlarm()
		{
			SetTerminationAlarm(Application.BaseContext, GarvaTra.Core.Constants.AppConstants.SignalRServiceCustomerTerminationTimeSecs);
			// The handler goes on the static event once, so TerminateService runs once however
			// often the alarm is set.
			if (!terminationHandlerAdded)
			{
				terminationHandlerAdded = true;
				GarvaTra.Droid.CustomerApp.Receivers.ServiceTerminationReceiver.OnTerminateService += (sender, e) => {
					TerminateService();
				};
			}
		}

		/// <summary>
		/// Rebuilds the same intent and request code 0 as SetTerminationAlarm, so Cancel matches
		/// that alarm.
		/// </summary>
		public void CancelTerminationAlarm(Context context)
		{
			Intent intent = new Intent(context, typeof(GarvaTra.Droid.CustomerApp.Receivers.ServiceTerminationReceiver));

			PendingIntent sender = PendingIntent.GetBroadcast(context, 0, intent, 0);

			AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

			alarmManager.Cancel(sender);
		}

		static void SetTerminationAlarm(Context context, long seconds)
		{
			AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

			Intent intent = new Intent(context, typeof (GarvaTra.Droid.CustomerApp.Receivers.ServiceTerminationReceiver));

			PendingIntent sender = PendingIntent.GetBroadcast(context, 0, intent, 0);

			// For example, 300 seconds becomes 300000 ms after the current uptime.
			long alarmTime = SystemClock.ElapsedRealtime() + seconds * 1000;

			alarmManager.Set(AlarmType.ElapsedRealtimeWakeup, alarmTime, sender);
		}

		static void TerminateService()
		{
			var service = TinyIoCContainer.Current.Resolve<DriverService>();

			// ContinueWith runs whether SetDuty succeeds or faults, so the process is killed in
			// both cases.
			service.SetDuty(false).ContinueWith(task =>
				{
					Process.KillProcess(Process.MyPid());
				});
		}

		public override IBinder OnBind(Intent intent)
		{
			Log.Debug(logTag, "client bound to SignalRService");

			// Each bind gets a new binder around this same service instance.
			var serviceBinder = new ServiceBinder<CustomerRemoteMessagingService>(this);

			return serviceBinder;
		}

		public void StartUpdating()
		{
			if (updating)
			{
				Log.Debug(logTag, "SignalRService.StartUpdating, Already Updating");
				return;
			}
		}

		public void StopUpdating()
		{
			// StopSelf asks Android to stop the service, and updating is then cleared.
			StopSelf();

			updating = false;
		}

		public void InitGCM()
		{
			IsCurrentlyRegisteredWithGCM().ContinueWith(task =>
				{
					// A registration check that failed counts as not registered, so GCM setup still
					// runs.
					if(task.IsFaulted || !task.Result)
					{
						IIDRegistrationHelper.InitGCMServices(Android.App.Application.Context);
					}
				});
		}

		static async Task<bool> IsCurrentlyRegisteredWithGCM()
		{
			var storageService = TinyIoCContainer.Current.Resolve<GarvaTraPreferencesService>();

			// With no stored instance id, the result is false without any server call.
			if (!string.IsNullOrEmpty(storageService.InstanceIdKey))
			{
				return await TinyIoCContainer.Current.Resolve<PassengerService>().GetIsIIDGCMRegistered(storageService.InstanceIdKey);
			}
			return false;
		}
	}
}
