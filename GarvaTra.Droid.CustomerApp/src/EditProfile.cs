using System;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Content;
using GarvaTra.Droid.CustomerApp.Bases;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;
using TinyIoC;
using RegisterBindingModel = GarvaTra.Core.Models.AccountBindingModels.RegisterBindingModel;

namespace GarvaTra.Droid.CustomerApp
{
	[Activity(Label = "EditProfile", Theme="@style/OrangeActionBarTheme")]
	public class EditProfile : ActionBarActivityBase
	{
		RemoteAuthService remoteAuthService;
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			RequestedOrientation = ScreenOrientation.Portrait;
			SetContentView (Resource.Layout.EditProfileFormLayout);

			this.Window.SetSoftInputMode (SoftInput.StateAlwaysHidden);

			remoteAuthService = TinyIoCContainer.Current.Resolve<RemoteAuthService>();

			// The continuation runs on a thread-pool thread, so PutRegDetailsInForm marshals the
			// field writes back to the UI thread. A failed profile request closes the screen, so an
			// empty form is never sent.
			remoteAuthService.GetProfile().ContinueWith(task => {
				if (task.IsFaulted)
				{
					RunOnUiThread(() => {
						Toast.MakeText(this, "Your profile could not be loaded. Please try again.", ToastLength.Long).Show();
						this.Finish();
					});
					return;
				}
				var registerBindingModel = task.Result;
				PutRegDetailsInForm(registerBindingModel);
			});

			var submitButton = FindViewById<Button>(Resource.Id.submitEditProfileButton);
			submitButton.Click += (sender, e) => {
				var registerBindingModel = GetRegDetailsFromForm(); 

				remoteAuthService.UpdateProfile(registerBindingModel).ContinueWith (task => {
					// Toast and Finish must run on the UI thread, and the continuation does not.
					// A failed update keeps the screen open with the edits.
					RunOnUiThread(() => {
						if (task.IsFaulted)
						{
							Toast.MakeText(this, "Profile not updated. Please try again.", ToastLength.Long).Show();
							return;
						}
						Toast.MakeText(this, "Profile Updated", ToastLength.Long).Show();
						this.Finish();
					});
				});
			};

			GetCommission();
		}

		/// <summary>
		/// async void, so nothing awaits this and OnCreate returns before the balance arrives. A
		/// failed balance request leaves the commission unshown.
		/// </summary>
		async void GetCommission()
		{
			var commission = FindViewById<TextView>(Resource.Id.driverCommissionEarnt);

			var balance = new Core.Models.GarvaTraAPIResponses.AccountBalances();
			try
			{
				balance = await TinyIoCContainer.Current.Resolve<DriverService>().GetAccountBalances();
			}
			catch (System.Net.WebException)
			{
				return;
			}
			RunOnUiThread (() => {
				// "C" formats with the device's current culture, so the currency symbol and
				// separators follow the phone's locale.
				commission.Text = balance.TotalCash.ToString("C") + " commission earned";
			});
		}


		private void PutRegDetailsInForm(RegisterBindingModel model)
		{
			RunOnUiThread (() => {
				FindViewById<EditText> (Resource.Id.fullNameText).Text = model.Name;
				FindViewById<EditText> (Resource.Id.streetText).Text = model.HomeStreet;
				FindViewById<EditText> (Resource.Id.townText).Text = model.HomeTown;
				FindViewById<EditText> (Resource.Id.zipText).Text = model.HomePostcode;
				FindViewById<EditText> (Resource.Id.mobileNumberText).Text = model.MobileNumber;
				}
			);
		}

		/// <summary>
		/// Reads the five profile fields straight from the form with no checks, so blank fields are
		/// sent as they are.
		/// </summary>
		private RegisterBindingModel GetRegDetailsFromForm()
		{
			var fullName = FindViewById<EditText> (Resource.Id.fullNameText);
			var street = FindViewById<EditText> (Resource.Id.streetText);
			var town = FindViewById<EditText> (Resource.Id.townText);
			var postcode = FindViewById<EditText> (Resource.Id.zipText);
			var mobileNumber = FindViewById<EditText> (Resource.Id.mobileNumberText);


			var profile = new RegisterBindingModel ();

			profile.Name = fullName.Text;
			profile.MobileNumber = mobileNumber.Text;
			profile.HomeStreet = street.Text;
			profile.HomeTown = town.Text;
			profile.HomePostcode = postcode.Text;


			return profile;
		}
	}
}
