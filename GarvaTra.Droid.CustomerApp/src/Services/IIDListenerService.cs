/*
 * Handles a refresh of the GCM Instance ID token by rerunning the app's registration through
 * IIDRegistrationHelper, which starts RegistrationIntentService to fetch the new token and send it
 * to the server.
 */
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;


namespace GarvaTra.Droid.CustomerApp.Services
{
    [Service(Exported = true), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    public class IIDListenerService : InstanceIDListenerService
    {
        public override void OnTokenRefresh()
        {
            // Fetch updated Instance ID token and notify the app server
            IIDRegistrationHelper.InitGCMServices(Application.Context);
        }

        void RefreshAllTokens()
        {
        }
    }
}
