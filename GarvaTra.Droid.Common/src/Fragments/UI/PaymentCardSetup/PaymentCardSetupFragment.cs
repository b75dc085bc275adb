/*
 * Shows an account-check web page inside a WebView and reports, through IsValid, whether that page
 * signalled that card setup finished. InitWebView loads the page once with a bearer token from the
 * preferences service and shows the progress bar. It hides the bar when CustomWebViewClient raises
 * its page-finished event. The page's script calls PaymentSetupComplete or CompleteRetryTimeout on
 * the object registered as garvatra, and those set the flag IsValid returns. The view must be
 * inflated before InitWebView runs, because the WebView and progress bar are looked up in it.
 */
using Android.OS;

using Fragment = Android.Support.V4.App.Fragment;

using ImageView = Android.Widget.ImageView;

using Android.Webkit;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Droid.Common.Services;
using TinyIoC;
using Java.Interop;
using System;
using System.Collections.Generic;
using GarvaTra.Core.Models.Enums;

namespace GarvaTra.Droid.Common.Fragments.UI.PaymentCardSetup
{
    public class PaymentCardSetupFragment : UIViewPagerFragmentBase
    {
        public PaymentCardSetupModel Model { get; set; }

        Android.Views.View view;

        WebView webView;

        GarvaTraProgressBar garvaTraProgressBar;

        /// <summary>
        /// Guards InitWebView so the page and its JavaScript bridge are set up only once per
        /// fragment instance, even when the pager calls OnCreateView again.
        /// </summary>
        bool webViewInitalised = false;

        /// <summary>
        /// Changed only by the page's script callbacks: false until PaymentSetupComplete runs, and
        /// set back to false by CompleteRetryTimeout.
        /// </summary>
        bool setupComplete = false;
        public PaymentCardSetupFragment()
        {
            this.Model = new PaymentCardSetupModel();
        }
        public PaymentCardSetupFragment(PaymentCardSetupModel model)
        {
            this.Model = model;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override Android.Views.View OnCreateView(
            Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            this.HasOptionsMenu = true;

            // The inflated view is kept across OnCreateView calls, so the WebView found in it
            // keeps its loaded page.
            if (this.view == null)
            {
                this.view = inflater.Inflate(Resource.Layout.f_paymentcardsetupfragment, null);
            }

            this.garvaTraProgressBar = this.view.FindViewById<GarvaTraProgressBar>(Resource.Id.paymentcardsetup_progressbar);

            this.InitWebView();

            return this.view;
        }

        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add("Next")
                .SetIcon(Resource.Drawable.ic_navigate_next_white_24dp)
                .SetShowAsAction(Android.Views.ShowAsAction.Always);
        }
        void InitWebView()
        {

            if (!this.webViewInitalised)
            {
                this.ShowProgress();

                GarvaTraPreferencesService garvaTraPreferencesService = TinyIoCContainer.Current.Resolve<GarvaTraPreferencesService>();

                this.webView = this.view.FindViewById<WebView>(Resource.Id.webview);

                // Registers this fragment under the name garvatra, so the page's script can call
                // the methods marked Export and JavascriptInterface below.
                this.webView.AddJavascriptInterface(this, "garvatra");

                this.webView.Settings.JavaScriptEnabled = true;

                CustomWebViewClient client = new CustomWebViewClient();

                // Runs on every finished page load, not only the first, and each time hides the
                // progress bar.
                client.OnPageFinishedLoading += (object sender, EventArgs e) =>
                {
                    this.HideProgress();
                };

                this.webView.SetWebViewClient(client);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                // The token is read from preferences when the page is loaded, and the header
                // dictionary applies to this LoadUrl request.
                headers.Add("Authorization", $"Bearer {garvaTraPreferencesService.AuthToken}");

                this.webView.LoadUrl(
                    "https://payments.example/payments/accountcheck",
                    headers
                );

                this.webViewInitalised = true;
            }
        }
        void ShowProgress()
        {
            this.garvaTraProgressBar.Show(this.Activity);
        }
        void HideProgress()
        {
            this.garvaTraProgressBar.Hide(this.Activity);
        }
        /// <summary>
        /// Called from the page's script; marks setup complete so IsValid starts returning true.
        /// </summary>
        [Export, JavascriptInterface]
        public void PaymentSetupComplete()
        {
            this.setupComplete = true;

            Android.Widget.Toast.MakeText(this.Activity, $"Payment Setup Complete!", Android.Widget.ToastLength.Short).Show();
        }
        [Export, JavascriptInterface]
        public void CompleteRetryTimeout()
        {
            this.setupComplete = false;
            Android.Widget.Toast.MakeText(this.Activity, $"Payment Setup did not complete. Multiple retries resulted in a 'CompleteRetryTimeout'.", Android.Widget.ToastLength.Short).Show();
        }

        /// <summary>
        /// True only after the page has called PaymentSetupComplete and has not since called
        /// CompleteRetryTimeout.
        /// </summary>
        public override bool IsValid()
        {
            return this.setupComplete;
        }
    }
    public class CustomWebViewClient : WebViewClient
    {
        public event EventHandler OnPageFinishedLoading;

        /// <summary>
        /// Returning false keeps every navigation inside this WebView instead of handing it to
        /// another app.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            if (this.OnPageFinishedLoading != null)
            {
                this.OnPageFinishedLoading(this, null);
            }
        }
    }
}
