/*
 * Drives the passenger app's password and profile screens through text commands on a Phone, then
 * checks the printed screen text for toasts, field values and which activity is shown. Each test
 * makes its own Phone and disposes it at the end, and the online tests sign in first through
 * SignInTests.SignIn. The first test also reads the account back from the server to confirm that
 * the new password reached it.
 */
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>The passenger's password and profile screens.</summary>
    public class AccountTests
    {
        [Fact]
        public void PasswordManager_ChecksAndChangesThePassword()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                // Fields keep what earlier Run calls typed, so each later step retypes only the
                // fields it changes; the old password typed here stays in place for the next two
                // checks.
                phone.Run("nav nav_sub_change_password", "type passwordmanager_oldpassword Passenger1");
                Assert.Contains("toast: \"The new password must be at least 6 characters long.\"", phone.Run("type passwordmanager_password abc", "type passwordmanager_password2 abc", "click passwordmanager_btnsubmit"));
                Assert.Contains("toast: \"The new passwords do not match.\"", phone.Run("type passwordmanager_password secret12", "type passwordmanager_password2 secret13", "click passwordmanager_btnsubmit"));
                // The new passwords are now secret12 and secret12, the first carried over from the
                // line above, so the wrong old password is the only thing left to refuse.
                Assert.Contains("toast: \"Password not updated. Check your current password and try again.\"", phone.Run("type passwordmanager_oldpassword wrong", "type passwordmanager_password2 secret12", "click passwordmanager_btnsubmit"));
                Assert.Contains("toast: \"Password Updated\"", phone.Run("type passwordmanager_oldpassword Passenger1", "click passwordmanager_btnsubmit"));
                // Reads the stored password from the server's account record rather than from the
                // phone.
                Assert.Equal("secret12", (string)phone.Account(ServerFixture.Passenger)["Password"]);
            }
        }

        [Fact]
        public void ChangePassword_UpdatesAndCloses_RefusalsToast()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                phone.Run("menu \"Change Password\"", "type currentPasswordText Passenger1", "type newPasswordText abc", "type repeatNewPasswordText abc");
                // The two new passwords match but are only three characters long, so this toast is
                // the length refusal.
                Assert.Contains("toast: \"Password not updated. Check all details are correct and valid (6 char password minimum).\"", phone.Run("click submitChangePasswordButton"));
                var wrongOld = phone.Run("type currentPasswordText wrong", "type newPasswordText secret12", "type repeatNewPasswordText secret12", "click submitChangePasswordButton");
                Assert.Contains("toast: \"Password not updated. Check all details are correct and try again.\"", wrongOld);
                var done = phone.Run("type currentPasswordText Passenger1", "click submitChangePasswordButton");
                Assert.Contains("toast: \"Password Updated\"", done);
                // After a successful change the printed screen begins with MainActivity, so the
                // change-password screen has closed.
                Assert.StartsWith("== MainActivity", done);
            }
        }

        [Fact]
        public void EditProfile_Offline_SaysTheProfileIsNotLoadedAndCloses()
        {
            using (var phone = new Phone(offline: true))
            {
                // With no sign-in and no network, the screen is opened directly by its class name
                // and its load from the server fails.
                var screen = phone.Run("start GarvaTra.Droid.CustomerApp.EditProfile");
                Assert.Contains("toast: \"Your profile could not be loaded. Please try again.\"", screen);
                Assert.DoesNotContain("EditProfile", screen);
            }
        }

        [Fact]
        public void EditProfile_FilledFromTheServer_UpdatedThere()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                var form = phone.Run("menu \"Edit Profile\"");
                Assert.Contains("fullNameText EditText \"Ann Lee\"", form);
                Assert.Contains("zipText EditText \"LS1 5HD\"", form);
                Assert.Contains("driverCommissionEarnt TextView \"£0.00 commission earned\"", form);

                var saved = phone.Run("type fullNameText Ann Leigh", "type mobileNumberText 07700900999", "click submitEditProfileButton");
                Assert.Contains("toast: \"Profile Updated\"", saved);
                Assert.StartsWith("== MainActivity", saved);
                // Opening the form again shows the saved name and number, so the values sent on
                // submit came back.
                var again = phone.Run("menu \"Edit Profile\"");
                Assert.Contains("fullNameText EditText \"Ann Leigh\"", again);
                Assert.Contains("mobileNumberText EditText \"07700900999\"", again);
            }
        }
    }
}
