/*
 * Drives the app through its screens with Phone, where Run takes text commands such as type,
 * click, nav and menu and returns the resulting screen as text. The screen text starts with "== "
 * and the activity's name. Each test opens its own Phone rather than joining the shared server
 * collection. Constructor arguments vary the setup: offline, an existing data directory to
 * simulate a restart, or an edit to the server's JSON state before start. Assertions look for
 * element ids, texts, toasts, menus and opened intents in that screen text.
 */
using System.IO;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>Signing in and out, as a new user would, through the launcher.</summary>
    public class SignInTests
    {
        /// <summary>
        /// Returns the screen shown after pressing login.
        /// </summary>
        internal static string SignIn(Phone phone, string user = ServerFixture.Passenger, string password = ServerFixture.PassengerPassword) =>
            phone.Run("type txtEnterUsername " + user, "type txtEnterPassword " + password, "click btnLogin");

        [Fact]
        public void SignIn_Passenger_OpensTheBookingScreen()
        {
            using (var phone = new Phone())
            {
                var screen = SignIn(phone);
                Assert.StartsWith("== MainActivity", screen);
                Assert.Contains("jobbookingfragment_Title TextView \"Pickup\"", screen);
                Assert.Contains("menu: Edit Profile | Change Password | Logout", screen);
            }
        }

        [Fact]
        public void SignIn_WrongOrEmpty_ShowsTheReason_LoginUsableAgain()
        {
            using (var phone = new Phone())
            {
                // Two failures in turn: a wrong password, then empty username and password after
                // closing the first error modal. Both must show the same message.
                foreach (var screen in new[] { SignIn(phone, password: "wrong"), phone.Run("click buttonClosed", "type txtEnterUsername", "type txtEnterPassword", "click btnLogin") })
                {
                    Assert.StartsWith("== LoginActivity", screen);
                    Assert.Contains("modalHeader TextView \"Login Failed\"", screen);
                    Assert.Contains("modalMessage TextView \"The user name or password is incorrect.\"", screen);
                    // Carriage returns are removed so the newline check holds with either line
                    // ending. The button must read exactly "Login" again.
                    Assert.Contains("btnLogin Button \"Login\"\n", screen.Replace("\r", ""));
                }
            }
        }

        [Fact]
        public void SignIn_Offline_AsksForAConnection()
        {
            using (var phone = new Phone(offline: true))
            {
                var screen = SignIn(phone);
                Assert.StartsWith("== LoginActivity", screen);
                // Offline, the app reports the missing connection in a toast.
                Assert.Contains("toast: \"Please check you have an active internet connection\"", screen);
            }
        }

        [Fact]
        public void SignIn_Driver_RefusedForLackingThePassengerRole()
        {
            using (var phone = new Phone())
            {
                // The driver's token lacks the Passenger role, so the app refuses it.
                var screen = SignIn(phone, ServerFixture.Driver, ServerFixture.DriverPassword);
                Assert.StartsWith("== LoginActivity", screen);
                Assert.Contains("toast: \"Login details not valid. Please enter valid details and try again.\"", screen);
            }
        }

        [Fact]
        public void Restart_SavedTokenGoesStraightIn_UnknownTokenBackToLogin()
        {
            using (var first = new Phone())
            {
                SignIn(first);
                // A new Phone on the same data directory acts as a restart, and the saved token
                // opens the main screen directly.
                first.Quit();
                using (var again = new Phone(first.DataDirectory))
                    Assert.StartsWith("== MainActivity", again.Screen);

                // Deleting the server's state file makes the server forget the token, so the
                // restarted app falls back to the login screen without the signed-in menu.
                File.Delete(Path.Combine(first.DataDirectory, "server", "state.json"));
                using (var forgotten = new Phone(first.DataDirectory))
                {
                    Assert.StartsWith("== LoginActivity", forgotten.Screen);
                    Assert.DoesNotContain("menu:", forgotten.Screen);
                }
            }
        }

        [Fact]
        public void NewerRequiredVersion_AsksToUpdate_OkOpensTheStoreAndCloses()
        {
            // Raises the required customer version above the server's default of 1, so the app
            // shows the update prompt at start.
            using (var phone = new Phone(serverState: state => state["AppVersions"]["CustomerAppVersion"] = 2))
            {
                Assert.Contains("txtHeader_StandardAlertModalOk TextView \"New Version Detected\"", phone.Screen);
                var screen = phone.Run("click btnOk_StandardAlertModalOK");
                Assert.Contains("opened: android.intent.action.VIEW market://details?id=garvatra.droid.customerapp", screen);
                // After opening the store, the app closes and leaves the home screen.
                Assert.StartsWith("(no activity: the home screen)", screen);
            }
        }

        [Fact]
        public void ForgotPassword_OpensItsAddress()
        {
            using (var phone = new Phone())
                Assert.Contains("opened: android.intent.action.VIEW https://portal.example//Account/ForgotPassword", phone.Run("click txtForgotPassword"));
        }

        [Fact]
        public void SignOut_FromDrawerAndMenu_BackToLogin_TokenForgotten()
        {
            using (var phone = new Phone())
            {
                SignIn(phone);
                // Two ways out: the drawer's logout item, then the menu's Logout.
                Assert.StartsWith("== LoginActivity", phone.Run("nav nav_sub_logout"));
                SignIn(phone);
                Assert.StartsWith("== LoginActivity", phone.Run("menu \"Logout\""));
                phone.Quit();
                // After the restart the login screen shows, so signing out also removed the saved
                // token.
                using (var again = new Phone(phone.DataDirectory))
                    Assert.StartsWith("== LoginActivity", again.Screen);
            }
        }
    }
}
