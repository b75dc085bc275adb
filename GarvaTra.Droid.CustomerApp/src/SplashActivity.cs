/*
 * The launcher screen picks the first real activity from two shared flags after AppInit.Init has
 * run. By default it opens login. Pre-authorised and initialized leads to MainActivity.
 * Pre-authorised but not yet initialized leads to AppInitActivity, which waits for the services.
 * Without pre-authorisation it always goes to login, whatever IsInitialized says.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using GarvaTra.Droid.Common;
using GarvaTra.Droid.Common.Services;

namespace GarvaTra.Droid.CustomerApp
{
    [Activity(MainLauncher = true, Theme = "@style/BrandedLaunch", NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Init must run before Launch reads AppGarvaTra.Current.
            GarvaTra.Droid.Common.AppInit.Init();

            Launch();
        }

        private void Launch()
        {
            var intent = AppGarvaTra.GetAppLogin(this);

            if (AppGarvaTra.Current.IsInitialized && AppGarvaTra.Current.IsPreAuthorised)
            {
                intent = AppGarvaTra.GetAppStartingPoint(this);
            }

            if (!AppGarvaTra.Current.IsInitialized && AppGarvaTra.Current.IsPreAuthorised)
            {
                intent = AppGarvaTra.GetAppInit(this);
            }
            StartActivity(intent);
        }
    }
}
