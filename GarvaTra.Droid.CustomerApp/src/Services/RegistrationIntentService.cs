/*
 * Performs GCM token registration as an IntentService, so each start intent is handled on a worker
 * thread, one at a time. It re-registers the shared receiver from IIDRegistrationHelper and
 * fetches the Instance ID token under a static lock. It then stores the instance id and token in
 * the preferences service and, for a signed-in user, sends them to the server. Success ends with a
 * local REGISTRATION_COMPLETE broadcast; any exception records SENT_TOKEN_TO_SERVER as false and
 * returns without broadcasting.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Support.V4.Content;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using Android.Util;
using TinyIoC;
using GarvaTra.Droid.Common.Services;
using Android.OS;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;

namespace GarvaTra.Droid.CustomerApp.Services
{
    [Service(Exported = false)]
    public class RegistrationIntentService : IntentService
    {
        /// <summary>
        /// Static, so token fetches from every instance of this service run one after another.
        /// </summary>
        static readonly object locker = new object();
        static readonly string[] TOPICS = { "global" };
        string GCM_Default_SenderId = "YOUR_GCM_SENDER_ID";
        
        public RegistrationIntentService()
            : base("RegistrationIntentService")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this);

            // Register the BroadcastReceiver for successful notification registration, once: an
            // earlier intent's registration is removed first.
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(IIDRegistrationHelper.registrationBroadcastReceiver);
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(IIDRegistrationHelper.registrationBroadcastReceiver, new IntentFilter(PreferenceKeys.REGISTRATION_COMPLETE));

            try
            {
                // [START get_token]
                Android.Util.Log.Info("RegistrationIntentService", "Calling InstanceID.GetToken");
                // Initially this call goes out to the network to retrieve the token, subsequent calls are local.
                lock (locker)
                {
                    var instanceID = InstanceID.GetInstance(Application.Context);
                    // Throws when the token cannot be obtained, for example with no network on the
                    // first fetch; the catch below handles that case.
                    var token = instanceID.GetToken(GCM_Default_SenderId, GoogleCloudMessaging.InstanceIdScope, null);

                    Android.Util.Log.Info("RegistrationIntentService", "GCM Registration Token received");
                    SendRegistrationToAppServer(instanceID, token.ToString());
                }
                // [END get_token]
            }
            catch (System.Exception e)
            {
                Android.Util.Log.Debug("RegistrationIntentService", "Failed to get a registration token");
                // Apply saves in the background, and the early return skips the completion
                // broadcast.
                sharedPreferences.Edit().PutBoolean(PreferenceKeys.SENT_TOKEN_TO_SERVER, false).Apply();
                return;
            }
            // Notify UI that registration has completed, so the progress indicator can be hidden.
            var registrationComplete = new Intent(PreferenceKeys.REGISTRATION_COMPLETE);
            // Reached only when the token was fetched; the server call started in
            // SendRegistrationToAppServer may still be running when this broadcast goes out.
            LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(registrationComplete); 
        }

        /// <summary>
        /// The instance id and token are always saved locally, but they go to the server only when
        /// an auth token exists; without one, GCMRegIdSentToServer is left as it was.
        /// </summary>
        void SendRegistrationToAppServer(InstanceID instanceID, string gcmToken)
        {            
            var instID = instanceID.Id;

            GarvaTraPreferencesService preferences = TinyIoCContainer.Current.Resolve<GarvaTraPreferencesService>();            
            preferences.InstanceIdKey = instID;
            preferences.GCMRegId = gcmToken;
            
            var driverService = TinyIoCContainer.Current.Resolve<DriverService>();
            
            if (!string.IsNullOrEmpty(preferences.AuthToken))
            {
                driverService.RegisterNotificationsToken(gcmToken, SourceApp.Passenger, MessageType.IIDGCMS, instID)
                    .ContinueWith(task =>
                    {
                        // The sent flag is set only when the task ran to completion; faulted or
                        // cancelled tasks are just logged with their status.
                        if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                        {
                            preferences.GCMRegIdSentToServer = true;
                            Android.Util.Log.Debug("GCM Registered.", "The device has been Registered.");
                        }
                        else
                        {
                            Android.Util.Log.Debug("GCM Not Registered.", task.Status.ToString());
                        }
                    });
            }
        }

        void Subscribe(string token)
        {
            GcmPubSub pubSub = GcmPubSub.GetInstance(this);
            pubSub.Subscribe(token, "/topics/global", null);
        }
    }
}
