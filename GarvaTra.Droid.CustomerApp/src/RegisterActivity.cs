/*
 * Collects a passenger's registration details, checks them and sends them to
 * RemoteAuthService.RegisterPassenger; on success it opens LoginActivity with the entered email.
 * GetRegDetailsFromForm copies the form into fields before validation, and both IsValidForm and
 * the service call read those fields. The referral spinner is filled asynchronously from
 * PassengerService.GetCharities. NoHistory keeps this activity out of the back stack once it is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using TinyIoC;
using GarvaTra.Core.Services;
using GarvaTra.Droid.CustomerApp.Utils;
using static GarvaTra.Core.Models.AccountBindingModels;
using GarvaTra.Core.Models;
using Android.Support.V7.App;
using Android.Content.PM;
using GarvaTra.Core.Constants;

namespace GarvaTra.Droid.CustomerApp
{
    [Activity(NoHistory = true, Theme = "@style/OrangeTheme")]
    public partial class RegisterActivity : Android.Support.V7.App.ActionBarActivity
    {
        /// <summary>
        /// Set by GetServiceReferences; RegisterUser resolves its own local instance instead.
        /// </summary>
        private RemoteAuthService remoteAuthService;
        private string name;
        private string email;
        private string mobile;
        private string homeStreet;
        private string homeTown;
        private string homePostCode;
        private string customerPassword;
        private string customerConfPass;
        private string referral;
        private Button btnConfirmRegister;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            GetServiceReferences();
            SetContentView(Resource.Layout.RegisterActivity);
            this.RequestedOrientation = ScreenOrientation.Portrait;
            // One SetSoftInputMode call with both flags, since a second call would replace the
            // first.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden | SoftInput.AdjustPan);

            var mBtnRegister = FindViewById<Button>(Resource.Id.btnConfirmRegister);
            // The async handler lets the registration call run without blocking the UI thread.
            mBtnRegister.Click += async delegate
            {
                await RegisterUser();
            };

            var mTerms = FindViewById<TextView>(Resource.Id.txtTermsAndConditions);
            mTerms.Click += delegate
            {
                var uri = Android.Net.Uri.Parse("http://www.taxi-terms.example/home/terms-and-conditions.aspx");
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };

            // DROPDOWN HANDLING
            List<string> charities = new List<string>();
            var charityTask = TinyIoCContainer.Current.Resolve<PassengerService>().GetCharities();
            // The continuation runs on whatever scheduler ContinueWith picks by default; only the
            // adapter assignment is moved to the UI thread. If GetCharities faulted, r.Result
            // throws inside the continuation and the spinner stays empty.
            charityTask.ContinueWith((r) =>
            {
                var result = r.Result;
				charities = result.Select(x => x.Name).ToList ();
                var mRefDropDown = FindViewById<Spinner>(Resource.Id.ddlReferrals);
                mRefDropDown.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>((object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    // e.Position indexes the same list that backs the adapter, so they stay in
                    // step; GetRegDetailsFromForm recomputes referral on submit anyway.
                    referral = charities[e.Position];
                });

                RunOnUiThread(() =>
                {
                    var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, charities.ToArray());
                    mRefDropDown.Adapter = adapter;
                    mRefDropDown.Invalidate();
                });
            });
        }

        /// <summary>
        /// The form is read before validation so that IsValidForm checks the current text. Only
        /// WebException is caught, and the progress dialog is dismissed on every path that ends
        /// here.
        /// </summary>
        private async Task RegisterUser()
        {
            var regModel = GetRegDetailsFromForm();
            var progress = new ProgressDialog(this);
            progress.SetTitle("Please wait...");
            progress.SetMessage("Please wait while we register your details");
            progress.Show();

            if (IsValidForm())
            {
                var remoteAuthService = TinyIoC.TinyIoCContainer.Current.Resolve<RemoteAuthService>();
                try
                {
                    // The values passed come from the fields filled by GetRegDetailsFromForm;
                    // regModel supplies only the email for the login screen.
                    RegisterResponse result = await remoteAuthService.RegisterPassenger(name, email, homeStreet, homeTown, homePostCode, mobile, customerPassword,referral);
                    progress.Dismiss();
                    if(result.StatusOk)
                    {						
						// LoginActivity starts only after the user closes the success dialog, and
						// the email is passed as "regEmail".
						GarvaTra.Droid.CustomerApp.Utils.Dialogs.ShowStandardAlertModal(this, "Registration Successful", "You may now log in with your registration details.", () =>
						{
							Intent loginIntent = new Intent (this, typeof(LoginActivity));
							loginIntent.PutExtra ("regEmail", regModel.Email);
                            StartActivity(loginIntent);
	                    });	
                    }
                    else
                    {
                        progress.Dismiss();
                        GarvaTra.Droid.CustomerApp.Utils.Dialogs.ShowStandardAlertModal(this, "Registration Failed", result.Message, () =>
                        {

                        });
                    }                   
                }
                catch (System.Net.WebException ex)
                {
                    progress.Dismiss();
                    HandleLoginException(ex);

                }
            }
            else
            {
                progress.Dismiss();
            }
        }
        /// <summary>
        /// The checks run in order, and the first failure shows its own alert and returns false.
        /// For example, with terms ticked and the password "abc", the length alert appears and the
        /// confirmation match is never checked.
        /// </summary>
        private bool IsValidForm()
        {
            var mCheck = FindViewById<CheckBox>(Resource.Id.chkTerms);
            if (!mCheck.Checked)
            {
                GarvaTra.Droid.CustomerApp.Utils.Dialogs.ShowStandardAlertModal(this, "Incomplete Form: ", "You must accept the terms and conditions to register.", null);
                return false;
            }
            // The minimum comes from AppConstants.PasswordLengthCustomer, not from the number in
            // the message text.
            if (string.IsNullOrEmpty(customerPassword) || customerPassword.Length < AppConstants.PasswordLengthCustomer)
            {
                GarvaTra.Droid.CustomerApp.Utils.Dialogs.ShowStandardAlertModal(this, "Password too short: ", "Please ensure your password is at least 8 characters in length.",null);
                return false;
            }
            if (customerConfPass != customerPassword)
            {
                GarvaTra.Droid.CustomerApp.Utils.Dialogs.ShowStandardAlertModal(this, "Password Mismatch: ", "Please ensure your password and confirm password are identical.",null);
                return false;
            }
            return true;
        }
        private void GetServiceReferences()
        {
            remoteAuthService = TinyIoCContainer.Current.Resolve<RemoteAuthService>();
        }
        private void ProcessResponse(Task<bool> response)
        {
            if (response.Exception != null)
            {
                RunOnUiThread(() =>
                {
                    var alert = new Android.Support.V7.App.AlertDialog.Builder(this);
                    alert.SetTitle("Error!");
                    alert.SetMessage("Server Connection Has Failed");
                    alert.SetPositiveButton("Ok", (sender, e) =>
                    {
                    });
                    alert.Show();
                });
                return;
            }
            if (response.Result)
            {
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, "Successfully Registered", ToastLength.Short);
                    Finish();
                });
            }
        }
        /// <summary>
        /// Besides building the model, this overwrites the activity's fields, which later steps
        /// read.
        /// </summary>
        private RegisterBindingModel GetRegDetailsFromForm()
        {
            RegisterBindingModel mDetails = new RegisterBindingModel();
            name = FindViewById<TextView>(Resource.Id.etName).Text;
            homeStreet = FindViewById<TextView>(Resource.Id.etAddress).Text;
            homeTown = FindViewById<TextView>(Resource.Id.etTown).Text;
            homePostCode = FindViewById<TextView>(Resource.Id.etPostcode).Text;
            mobile = FindViewById<TextView>(Resource.Id.etMobile).Text;
            email = FindViewById<TextView>(Resource.Id.etEmail).Text;
            customerPassword = FindViewById<TextView>(Resource.Id.etRegPassword).Text;
            customerConfPass = FindViewById<TextView>(Resource.Id.etConfirmPassword).Text;
            btnConfirmRegister = FindViewById<Button>(Resource.Id.btnConfirmRegister);
            var mRefDropDown = FindViewById<Spinner>(Resource.Id.ddlReferrals);
            var mRefEditText = FindViewById<EditText>(Resource.Id.etRef);
            // Typed referral text wins over the spinner. With an empty text box and no spinner
            // selection, no referral is sent.
            referral = (!string.IsNullOrEmpty(mRefEditText.Text)) ? mRefEditText.Text : (mRefDropDown.SelectedItem != null ? mRefDropDown.SelectedItem.ToString() : "");
            // Typed referral text takes priority over the spinner; with an empty box and no
            // spinner selection, an empty referral is sent.
            mDetails.ReferralNumber = referral;
            mDetails.Name = name;
            mDetails.MobileNumber = mobile;
            mDetails.HomeStreet = homeStreet;
            mDetails.HomeTown = homeTown;
            mDetails.HomePostcode = homePostCode;
            mDetails.Email = email;
            // Taken from the confirmation field, which matches the password once IsValidForm has
            // passed.
            mDetails.Password = customerConfPass;
            mDetails.IsDriver = false;
            return mDetails;
        }
    }
}
