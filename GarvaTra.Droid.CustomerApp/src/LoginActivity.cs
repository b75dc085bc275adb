using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.CustomerApp.Bases;
using GarvaTra.Droid.CustomerApp.Utils;

namespace GarvaTra.Droid.CustomerApp
{
    /// <summary>
    /// Activity responsible for Logging into app
    /// </summary>
    [Activity(Theme = "@style/OrangeTheme", NoHistory=true)]
    public class LoginActivity : ActionBarActivityBase
    {
        private const string logTag = "GarvaTra.Droid.CustomerApp.LoginActivity";

        private bool hasAuth;

        private Core.Models.TokenResponseModel _loginResponse { get; set; }

        protected ProgressDialog progress;
        private Button btnLogin;

        /// <summary>
        ///  <see cref="AndroidActivity.OnStart"/>
        /// </summary>
        protected override void OnStart ()
        {
            base.OnStart ();

            // Runs on every start, including returns from the background, so the version is
            // checked again each time the activity becomes visible.
            CheckValidAppVersion();
        }

        private void CheckValidAppVersion()
        {
            try
            {
                // The continuation runs off the UI thread, so the dialog must be posted back with
                // RunOnUiThread; exceptions from the task do not reach the catch below, which only
                // covers starting the call.
                RemoteAuthService.GetVersionCode().ContinueWith(requiredVersion =>
                {
                    if (!HasLatestVersion(requiredVersion))
                    {
                        base.RunOnUiThread(new Action(() =>
                            {
                                // show dialog with force update option
                                Dialogs.ShowStandardAlertModalWithOK(this, "New Version Detected", "A new version of this App is available, please find this in the play store.", verMsg => {
                                    // Opens the store page for this package; FinishAffinity then
                                    // closes every activity in this task, so the user cannot carry
                                    // on with an outdated version.
                                    Intent intent = new Intent(Intent.ActionView);
                                    intent.SetData(Android.Net.Uri.Parse("market://details?id=" + this.PackageName));
                                    StartActivity(intent);

                                    // terminate app, make it perminant without forcing a crash!
                                    base.FinishAffinity();
                                });
                            }));
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(logTag, "OnStart > RemoteAuthService.GetVersionCode (): " + ex.Message);
            }
        }

        private bool HasLatestVersion(Task<Core.Models.GarvaTraAPIResponses.AppVersionsResponse> requiredVersion)
        {
            // Result rethrows a failed request as an AggregateException inside the continuation,
            // where nothing observes it.
            var versions = requiredVersion.Result;

            // Versions compare by VersionCode only; equal or newer counts as current, e.g.
            // installed 12 against required 12 passes.
            return PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Configurations).VersionCode >= versions.CustomerAppVersion;
        }

        /// <summary>
        ///  <see cref="AndroidActivity.OnCreate"/>
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            SetContentView(Resource.Layout.Login);
            RequestedOrientation = ScreenOrientation.Portrait;
            // One SetSoftInputMode call with both flags, since a second call would replace the
            // first rather than combine with it.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden | SoftInput.AdjustResize);

            this.FindViewById<Button>(Resource.Id.btnRegisterNow).Click += (sender, e) => RegisterNow();
            btnLogin = this.FindViewById<Button>(Resource.Id.btnLogin);
            btnLogin.Click += async (sender, e) =>  await DoLogin();

            this.FindViewById<TextView>(Resource.Id.txtForgotPassword).Click += (sender, e) => ForgotPassword();

            // Called last because it uses btnLogin, which must already be assigned.
            CheckPreAuthorised();
        }

        /// <summary>
        /// <see cref="AndroidActivity.OnDestroy"/>
        /// </summary>
        protected override void OnDestroy ()
        {
            // The termination alarm is only started when nobody signed in; after a successful
            // login the messaging service keeps running.
            if (!hasAuth) {
                // RemoteMessageService returns null until the service is bound, and this call does
                // not check for that.
                AppGarvaTra.Current.RemoteMessageService.StartTerminationAlarm ();
            }

            base.OnDestroy ();
        }

        private void RegisterNow()
        {
            var intent = new Intent(this, typeof(RegisterActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent);
        }

        private async Task DoLogin()
        {
            // With no connection, nothing is sent and the UI is left as it was.
            if (HasInternetConnection)
            {
                SetUIToLogginIn();

                try
                {
                    var username = FindViewById<EditText>(Resource.Id.txtEnterUsername).Text;
                    var password = FindViewById<EditText>(Resource.Id.txtEnterPassword).Text;

                    if (await LoginRemotely(username, password))
                    {
                        AcceptAuth(_loginResponse);
                    }
                    else
                    {
                        // DenyAuth dismisses the progress dialog, and ResetLoginUI dismisses it
                        // again; both must keep working when the dialog is already gone.
                        DenyAuth(_loginResponse);
                        ResetLoginUI();
                    }
                }
                catch (System.Net.WebException ex)
                {
                    ResetLoginUI();
                    HandleLoginException(ex);
                }
            }
            else
            {
                RunOnUiThread(() => Toast.MakeText(Android.App.Application.Context,
                    "Please check you have an active internet connection", ToastLength.Long).Show());
            }
        }

        private void ForgotPassword()
        {
            var uri = Android.Net.Uri.Parse("https://portal.example//Account/ForgotPassword");
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        private async Task<bool> LoginRemotely (string username, string password)
        {
            var tokenResponse = await RemoteAuthService.Login (username, password);
            _loginResponse = tokenResponse;
            return IsAuthenticated(_loginResponse);
        }

        /// <summary>
        /// Check that the response given indicates an authenticated user.
        /// </summary>
        /// <param name="tokenResponse">Token response.</param>
        /// <returns><c>true</c>, if authenticated was ised, <c>false</c> otherwise.</returns>
        private static bool IsAuthenticated (Core.Models.TokenResponseModel tokenResponse)
        {
            // Both rules are needed: a token must be present and the comma-separated roles must
            // include exactly "Passenger"; a null Roles throws.
            return (!string.IsNullOrEmpty (tokenResponse.AccessToken) && tokenResponse.Roles.Split (',').Contains ("Passenger"));
        }

        /// <summary>
        /// Check if we already have a saved valid oken from a previous time and if so, automatically put the
        /// user into the main page of the App.. If no valid token is found, then wait for the user to enter
        /// valid credentials which we check remotely; if they are remotely verified, then we save the 
        /// remotely valid token to storage so that the user can access when coming back to the Activity, for
        /// example.
        /// </summary>
        /// <returns>The pre authorised.</returns>
        private async void CheckPreAuthorised ()
        {
            // The progress dialog is shown while the saved token is checked, so the user cannot
            // press Login during the check.
            SetUIToLogginIn ();

            if (await IsPreAuthorised()) {
                AppGarvaTra.Current.IsPreAuthorised = true;
                // hasAuth is set before EnterApp so OnDestroy, which runs because of NoHistory,
                // does not start the termination alarm.
                hasAuth = true;
                EnterApp ();
            } else {
                hasAuth = false;
            }

            ResetLoginUI ();
        }

        private void SetUIToLogginIn()
        {
            btnLogin.Enabled = false;
            progress = ProgressDialog.Show(this, "Attempting to Login", "Please Wait...", true);
        }

        private void ResetLoginUI()
        {
            btnLogin.Enabled = true;
            if (progress != null)
            {
                progress.Dismiss();
            }
        }

        private async Task<bool> IsPreAuthorised ()
        {
            // Starts true and is cleared when there is no saved token or the server rejects it.
            var isAuth = true;

            //if token was saved, check it is still valid against remote server
            if (!string.IsNullOrEmpty(GarvaTraPreferences.AuthToken))
            {
                var response = await RemoteAuthService.IsAuthorised(GarvaTraPreferences.AuthToken);
                if (!response.Authorised)
                {
                    isAuth = false;
                }
            }
            else
            {
                isAuth = false;
            }

            return isAuth;
        }

        private void EnterApp ()
        {
            var intent = new Intent (this, typeof(AppInitActivity));
            // SetFlags replaces all flags on the intent, so AppInitActivity is kept out of the
            // back stack.
            intent.SetFlags(ActivityFlags.NoHistory);
            StartActivity (intent);
        }

        private void AcceptAuth (Core.Models.TokenResponseModel loginResponse)
        {
            hasAuth = true;

            //save token for future use
            GarvaTraPreferences.SaveTokenSettings(loginResponse);

            EnterApp ();
        }

        private void DenyAuth (Core.Models.TokenResponseModel loginResponse)
        {
            hasAuth = false;

            // A failed login also clears any saved token, so a stale login is not reused.
            GarvaTraPreferences.DeleteTokenSettings();

            progress.Dismiss();
            Toast.MakeText(Android.App.Application.Context,
                "Login details not valid. Please enter valid details and try again.", ToastLength.Long).Show();
        }
    }
}
