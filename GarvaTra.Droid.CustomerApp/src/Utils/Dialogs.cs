/*
 * Static helpers for alerts, confirmations, sounds and booking notifications. The dialog methods
 * move their work onto the activity's UI thread, so they can be called from receivers or
 * background code. The custom alert also plays the default notification sound when it appears. The
 * horn uses one shared MediaPlayer field, released and replaced on each call.
 */
using System;
using Android.App;
using GarvaTra.Droid.CustomerApp;
using Android.Widget;
using Android.Content;
using Android.Views;

using Android.Media;
using Android.Net;

using Android.Graphics;

using Android.Content.Res;

namespace GarvaTra.Droid.CustomerApp.Utils
{
	public static class Dialogs
	{
		private static MediaPlayer _player;

		public static void ShowStandardAlertModal(Activity activity, string header, string message, Action onDismiss = null)
		{
			activity.RunOnUiThread(() =>
				{
					AlertDialog.Builder builder = new AlertDialog.Builder (activity);
					LayoutInflater inflater = activity.LayoutInflater;
					View layout = inflater.Inflate (Resource.Layout.ConfirmationModal, null);

					var titleView = layout.FindViewById<TextView>(Resource.Id.modalHeader);
					titleView.Text = header;
					var messageView = layout.FindViewById<TextView> (Resource.Id.modalMessage);
					messageView.Text = message;
					builder.SetView (layout);
					var alert = builder.Create ();
					alert.Show ();

					PlayNotificationSound(activity);

					// Runs onDismiss however the dialog closes, whether by the close button, the
					// back key or a tap outside, because each of these ends in dismissal.
					alert.DismissEvent += (sender, e) => 
					{
						if(onDismiss != null)
							onDismiss();
					};

					var closeButton = layout.FindViewById<Button> (Resource.Id.buttonClosed);
					closeButton.Click += (s, e) => alert.Dismiss();
				});
		}

		/// <summary>
		/// An alert whose OK button runs onOk with the message shown; closing it otherwise does not.
		/// </summary>
		public static void ShowStandardAlertModalWithOK(Activity activity, string header, string message, Action<string> onOk)
		{
			activity.RunOnUiThread(() =>
				{
					View layout = activity.LayoutInflater.Inflate (Resource.Layout.standard_alert_modal_ok, null);
					layout.FindViewById<TextView>(Resource.Id.txtHeader_StandardAlertModalOk).Text = header;
					layout.FindViewById<TextView>(Resource.Id.txtMessage_StandardAlertModalOk).Text = message;
					var alert = new AlertDialog.Builder (activity).SetView (layout).Create ();
					layout.FindViewById<Button> (Resource.Id.btnOk_StandardAlertModalOK).Click += (s, e) =>
					{
						alert.Dismiss();
						if (onOk != null)
							onOk(message);
					};
					alert.Show ();
				});
		}

		public static void PlayNotificationSound(Context context)
		{
			// Uses the user's default notification tone, played through a Ringtone rather than the
			// shared player.
			Android.Net.Uri notificationUri = RingtoneManager.GetDefaultUri (RingtoneType.Notification);
			Ringtone ringTone = RingtoneManager.GetRingtone(context, notificationUri);
			ringTone.Play();
		}

		public static void PlayHorn(Context context)
		{
			// Creates a new player from the bundled horn sound on each call, and the field keeps
			// only the latest one, so the previous one is released first.
			if (_player != null)
				_player.Release();
			_player = MediaPlayer.Create(context, Resource.Raw.car_horn);
			_player.Start();
		}

		public static void SendLocalNotification(Context context, string header, string msg, PendingIntent pendingIntent = null)
		{
			var icon = BitmapFactory.DecodeResource(context.Resources,Droid.CustomerApp.Resource.Drawable.car_icon_large);

			var alarmSound = RingtoneManager.GetDefaultUri (RingtoneType.Notification);
			// Build the notification:
			var builder = new Notification.Builder(Android.App.Application.Context)
				.SetAutoCancel(true)
				.SetPriority((int)NotificationPriority.Max)
				.SetVibrate(new long[] {0}) // This is a must apparently to make the heads up notification work
				.SetSound(alarmSound)
				.SetContentTitle(header)
				.SetSmallIcon(Droid.CustomerApp.Resource.Drawable.status_warning)
				.SetContentText(msg);

			// Without an intent, tapping the notification only clears it, because of auto-cancel.
			if (pendingIntent != null)
				builder.SetContentIntent (pendingIntent);

			// Get the notification manager:
			var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
			// The fixed id 0 means each new notification replaces the previous one rather than
			// stacking.
			notificationManager.Notify (0,builder.Build());
		}

		public static void DoConfirmationAction(Activity activity, string title, string message, Action action)
		{
			activity.RunOnUiThread (() => {
				var alert = new Android.Support.V7.App.AlertDialog.Builder(activity);

				alert.SetTitle (title);
				alert.SetMessage(message);

				// The action runs on the UI thread only after Yes; No just closes the dialog.
				alert.SetPositiveButton ("Yes", (b, e) => action());
				alert.SetNegativeButton ("No", (b, e) => {});
				alert.Show();
			});
		}


	}
}
