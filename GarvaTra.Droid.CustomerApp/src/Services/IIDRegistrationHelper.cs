/*
 * Starts GCM registration once Google Play Services is confirmed available. InitGCMServices
 * creates the shared registration receiver on first use and then starts RegistrationIntentService.
 * That service registers the receiver locally and fetches the token. Without Play Services an
 * alert dialog is shown instead.
 */
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using GarvaTra.Droid.Common.Services;
using TinyIoC;
using Android.Support.V7.App;
using GarvaTra.Core.Services;
using Android.Gms.Gcm.Iid;
using Android.Gms.Gcm;
using Android.App;
using GarvaTra.Droid.CustomerApp.GCM;

namespace GarvaTra.Droid.CustomerApp.Services
{
    public static class IIDRegistrationHelper
    {
        /// <summary>
        /// Set to true after the registration service is started; nothing here resets it.
        /// </summary>
        public static bool serviceStarted;
        /// <summary>
        /// Shared with RegistrationIntentService, which registers this instance for the
        /// registration-complete broadcast, so it has to exist before that service runs.
        /// </summary>
        public static RegBroadcastReceiver registrationBroadcastReceiver;

        public static void InitGCMServices(Context context)
        {
            if (IsPlayServicesAvailable(context))
            {
                // Created on the first call only; later calls, such as the one made on token
                // refresh, reuse the same receiver and its handler.
                if (registrationBroadcastReceiver == null)
                {
                    registrationBroadcastReceiver = new RegBroadcastReceiver();
                    registrationBroadcastReceiver.Receive += (object sender, RegBroadcastReceiverEventArgs e) =>
                    {
                        var sentToken = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences((Context)sender).GetBoolean(PreferenceKeys.SENT_TOKEN_TO_SERVER, false);
                    };
                }

                // Start IntentService to register this application with GCM.
                var intent = new Intent(context, typeof(RegistrationIntentService));
                context.StartService(intent);
                serviceStarted = true;
            }
            else
            {
                Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(context);
                builder.SetTitle("GarvaTra Application Requirements");
                builder.SetMessage("This app requires Google Play Services. Please install Google Play Services and re-launch GarvaTra.");
                builder.SetPositiveButton("Ok", (sender, args) =>
                {
                    Android.Widget.Toast.MakeText(context, "TODO: Close app", Android.Widget.ToastLength.Short).Show();
                });
                builder.Show();
            }
        }

        /// <summary>
        /// Only a Success result counts as available; user-recoverable errors also return false,
        /// and no resolution dialog is offered for them.
        /// </summary>
        public static bool IsPlayServicesAvailable(Context activity)
        {
            int resultCode = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(activity);
            if (resultCode != ConnectionResult.Success)
            {
                if (GooglePlayServicesUtil.IsUserRecoverableError(resultCode))
                {
                    // Not using 
                }
                return false;
            }
            return true;
        }
    }
}
