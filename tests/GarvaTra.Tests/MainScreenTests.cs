/*
 * Signs in as the passenger and checks the main activity's toolbar and booking pager, the drawer,
 * the options menu, and the timer that ends the process after the app is left. The timing tests
 * move the clock with "advance", so 361 seconds crosses a 360-second limit and 300 does not.
 */
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>The main screen once signed in: toolbar, drawer, options menu, resume and leave.</summary>
    public class MainScreenTests
    {
        [Fact]
        public void Main_OpensTheBookingFragment_AndSetsTheToolbarTitle()
        {
            using (var phone = new Phone())
            {
                var screen = SignInTests.SignIn(phone);
                Assert.Contains("toolbar_title TextView \"The Title!!\"", screen);
                // The booking pager on the main screen has five pages.
                Assert.Contains("job_booking_viewpager ViewPager page 1 of 5", screen);
            }
        }

        [Fact]
        public void Drawer_OpensEachScreen()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                // Choosing the drawer item of the screen already shown keeps the postcode that was
                // just typed.
                Assert.Contains("address_postcode EditText \"LS1 5HD\"", phone.Run("type address_postcode LS1 5HD", "nav nav_book_cab"));
                Assert.Contains("bookingspagerfragment_viewpager ViewPager page 1 of 2", phone.Run("nav nav_bookings"));
                var cardSetup = phone.Run("nav nav_payment_method");
                Assert.Contains("job_booking_viewpager ViewPager page 1 of 1", cardSetup);
                // The payment-method screen reuses the booking pager with one page and loads a web
                // view that sends an Authorization header.
                Assert.Contains("webview WebView https://payments.example/payments/accountcheck (with Authorization)", cardSetup);
                Assert.Contains("passwordmanager_btnsubmit Button", phone.Run("nav nav_sub_change_password"));
                // Returning to booking shows the pickup step's title.
                Assert.Contains("jobbookingfragment_Title TextView \"Pickup\"", phone.Run("nav nav_book_cab"));
            }
        }

        [Fact]
        public void OptionsMenu_OpensProfileAndPassword()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                Assert.StartsWith("== EditProfile", phone.Run("menu \"Edit Profile\""));
                // Back from each options-menu screen returns to the main activity.
                Assert.StartsWith("== MainActivity", phone.Run("back"));
                Assert.StartsWith("== ChangePassword", phone.Run("menu \"Change Password\""));
                Assert.StartsWith("== MainActivity", phone.Run("back"));
            }
        }

        [Fact]
        public void Leaving_SetsTheTerminationAlarm_ResumingCancelsIt_TheEndSetsDutyOff()
        {
            // Account 0's Duty is seeded true so that the end of the test can see the app set it
            // to false.
            using (var phone = new Phone(serverState: state => state["Accounts"][0]["Duty"] = true))
            {
                SignInTests.SignIn(phone);
                // Leaving and then starting the activity again cancels the alarm, so 361 seconds
                // later the activity is still there.
                phone.Run("back", "start GarvaTra.Droid.CustomerApp.MainActivity");
                Assert.StartsWith("== MainActivity", phone.Run("advance 361"));

                // After back to the home screen, 361 seconds end the process. No notification 1 is
                // left, and the passenger's Duty is saved as false.
                Assert.StartsWith("(no activity: the home screen)", phone.Run("back"));
                var ended = phone.Run("advance 361");
                Assert.StartsWith("(the app's process has ended)", ended);
                Assert.DoesNotContain("notification 1", ended);
                Assert.False((bool)phone.Account(ServerFixture.Passenger)["Duty"]);
            }
        }
    
        [Fact]
        public void LeavingTheLoginScreenUnsigned_EndsTheAppAfter360Seconds()
        {
            using (var phone = new Phone())
            {
                // Unsigned, 300 seconds on the home screen do not end the process; 61 more, 361 in
                // all, do.
                Assert.StartsWith("(no activity: the home screen)", phone.Run("back", "advance 300"));
                Assert.StartsWith("(the app's process has ended)", phone.Run("advance 61"));
            }
        }
    }
}
