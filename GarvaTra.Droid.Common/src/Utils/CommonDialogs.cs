/*
 * Dialogs shared by the booking screens: a standard alert, a yes/no confirmation and the
 * no-connection notice. Each is shown on the activity's UI thread.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;

namespace GarvaTra.Droid.Common.Utils
{
    public static class CommonDialogs
    {
        /// <summary>
        /// Shows the Common_StandardAlertModal layout; onDismiss runs however the dialog closes.
        /// </summary>
        public static void ShowStandardAlertModal(Activity activity, string header, string message, Action onDismiss)
        {
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity);
                View layout = activity.LayoutInflater.Inflate(Resource.Layout.Common_StandardAlertModal, null);
                layout.FindViewById<TextView>(Resource.Id.txtHeader_StandardAlertModal).Text = header;
                layout.FindViewById<TextView>(Resource.Id.txtMessage_StandardAlertModal).Text = message;
                builder.SetView(layout);
                var alert = builder.Create();
                alert.DismissEvent += (sender, e) =>
                {
                    if (onDismiss != null)
                        onDismiss();
                };
                layout.FindViewById<Button>(Resource.Id.btnOk_StandardAlertModal).Click += (s, e) => alert.Dismiss();
                alert.Show();
            });
        }

        /// <summary>
        /// The action runs only after Yes; No just closes the dialog.
        /// </summary>
        public static void DoConfirmationAction(Activity activity, string title, string message, Action action)
        {
            activity.RunOnUiThread(() =>
            {
                var alert = new Android.Support.V7.App.AlertDialog.Builder(activity);
                alert.SetTitle(title);
                alert.SetMessage(message);
                alert.SetPositiveButton("Yes", (b, e) => action());
                alert.SetNegativeButton("No", (b, e) => { });
                alert.Show();
            });
        }

        public static void ShowNoInternetModal(Activity activity)
        {
            ShowStandardAlertModal(activity, "No Internet Connection", "Please check you have an active internet connection", null);
        }
    }
}
