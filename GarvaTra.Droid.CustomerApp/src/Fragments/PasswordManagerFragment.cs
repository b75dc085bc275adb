/*
 * Checks the new password locally, then asks RemoteAuthService to change it and reports the result
 * in a toast. The length rule is checked first, so a password that is both too short and
 * mismatched reports only the length; the server is called only when both checks pass, with the
 * progress bar shown around the await.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Constants;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Lib.Progress;
using TinyIoC;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// Changes the passenger's password: the old one, and the new one typed twice.
	/// </summary>
	public class PasswordManagerFragment : Android.Support.V4.App.Fragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.f_passwordmanagerfragment, container, false);
			var progress = view.FindViewById<GarvaTraProgressBar>(Resource.Id.passwordmanager_progressbar);
			progress.Hide(Activity);
			view.FindViewById<Button>(Resource.Id.passwordmanager_btnsubmit).Click += async (sender, e) =>
			{
				var oldPassword = view.FindViewById<EditText>(Resource.Id.passwordmanager_oldpassword).Text;
				var password = view.FindViewById<EditText>(Resource.Id.passwordmanager_password).Text;
				var repeated = view.FindViewById<EditText>(Resource.Id.passwordmanager_password2).Text;
				string message;
				if (password.Length < AppConstants.PasswordLengthCustomer)
				{
					message = string.Format("The new password must be at least {0} characters long.", AppConstants.PasswordLengthCustomer);
				}
				else if (password != repeated)
				{
					message = "The new passwords do not match.";
				}
				else
				{
					progress.Show(Activity);
					// The old password is not checked locally; a wrong one comes back as a false
					// result.
					var updated = await TinyIoCContainer.Current.Resolve<RemoteAuthService>().UpdatePassword(oldPassword, password);
					progress.Hide(Activity);
					// A false result is reported as a likely wrong current password.
					message = updated ? "Password Updated" : "Password not updated. Check your current password and try again.";
				}
				Toast.MakeText(Activity, message, ToastLength.Long).Show();
			};
			return view;
		}
	}
}
