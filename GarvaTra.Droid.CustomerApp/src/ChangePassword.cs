/*
 * Changes the user's password. A submit tap copies the current password and the repeated new
 * password into fields, then checks that the two new-password boxes match and meet
 * AppConstants.PasswordLengthCustomer. Only then does it call RemoteAuthService.UpdatePassword. A
 * true result shows a toast and closes the activity, and any other outcome keeps the form open.
 */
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
using GarvaTra.Core.Constants;
using RegisterBindingModel = GarvaTra.Core.Models.AccountBindingModels.RegisterBindingModel;

namespace GarvaTra.Droid.CustomerApp
{
	[Activity(Label = "ChangePassword", Theme="@style/OrangeActionBarTheme")]
	public class ChangePassword : ActionBarActivityBase
	{
		/// <summary>
		/// Set by GetRegDetailsFromForm on each tap and read when the request is built.
		/// </summary>
		string oldPassword, newPassword;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			RequestedOrientation = ScreenOrientation.Portrait;
			SetContentView (Resource.Layout.ChangePasswordForm);

			this.Window.SetSoftInputMode (SoftInput.StateAlwaysHidden);

			var remoteAuthService = TinyIoCContainer.Current.Resolve<RemoteAuthService>();

			var submitButton = FindViewById<Button>(Resource.Id.submitChangePasswordButton);
			submitButton.Click += (sender, e) => {
				// Runs before validation so the fields hold this tap's values even if the check
				// fails.
				GetRegDetailsFromForm();
				if (passwordValid())
				{
					// The continuation runs off the UI thread, so both branches use RunOnUiThread.
					remoteAuthService.UpdatePassword(oldPassword, newPassword).ContinueWith(task =>  {
						// A false result or a failed request means the password is unchanged, and the
						// screen stays open so the user can retry.
						if(!task.IsFaulted && task.Result)
						{
							RunOnUiThread(() =>  {
									Toast.MakeText(this, "Password Updated", ToastLength.Long).Show();
									this.Finish();
							});
						} 
						else 
						{
							RunOnUiThread(() => {Toast.MakeText(this, "Password not updated. Check all details are correct and try again.", ToastLength.Long).Show(); });
						}
					});
				} else 
				{
					RunOnUiThread(() => {Toast.MakeText(this, "Password not updated. Check all details are correct and valid (6 char password minimum).", ToastLength.Long).Show(); });
				}
			};
		}

		private bool passwordValid()
		{
			var newPasswordText = FindViewById<EditText> (Resource.Id.newPasswordText);
			var repeatPasswordText = FindViewById<EditText> (Resource.Id.repeatNewPasswordText);

			var valid = newPasswordText.Text == repeatPasswordText.Text;
			// Only the first box is measured, but with equal boxes the repeated one that is sent
			// has the same length.
			var longEnough = newPasswordText.Text.Length >= AppConstants.PasswordLengthCustomer;

			return valid && longEnough;

		}

		private RegisterBindingModel GetRegDetailsFromForm()
		{

			var registerBindingModel = new RegisterBindingModel ();

			var current = FindViewById<EditText> (Resource.Id.currentPasswordText);
			var repeatPasswordText = FindViewById<EditText> (Resource.Id.repeatNewPasswordText);

			oldPassword = current.Text;
			// The repeated box is what gets sent, and passwordValid confirms it equals the first
			// box before any request.
			newPassword = repeatPasswordText.Text;

			return registerBindingModel;
		}

}
}
