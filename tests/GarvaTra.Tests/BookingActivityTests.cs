/*
 * Drives BookingActivity's one-form booking and BookingConfirmationActivity on a Phone, signing in
 * through SignInTests and reading the server state back as JSON. Most tests start from
 * BookFromTheForm and pass the result to PushTests.Accepted, which writes an accepted copy to a
 * file; that file's path is then pushed as a CustomerJobAccepted message. The tests check how the
 * form waits for a driver and how that wait ends: a driver accepting, a pushed timeout or a local
 * one. They also check that each outcome is shown once, and cover the confirmation screen's driver
 * details, rebooking and cancelling.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>BookingActivity with its booking form, and BookingConfirmationActivity.</summary>
    public class BookingActivityTests
    {
        const string Booking = "start GarvaTra.Droid.CustomerApp.BookingActivity";

        /// <summary>Signed in, books from the form; returns the booking as the server keeps it.</summary>
        static JObject BookFromTheForm(Phone phone)
        {
            SignInTests.SignIn(phone);
            phone.Run(Booking, "type editTextStreet Park Row", "type editTextPostcode LS1 5HD", "click btnBookCab");
            // Single throws unless the server holds exactly one booking, so a second send from the
            // form would fail here.
            return (JObject)phone.ServerState()["Bookings"].Single()["Response"];
        }

        [Fact]
        public void LocationFix_ReachesTheFormAndTheLastKnownLocation()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                phone.Run(Booking);
                // The fix updates the label at once and is also saved to preferences as
                // LastKnownLocation_lat, compared here to 4 decimal places.
                Assert.Contains("locLabel TextView \"You are at 53.7951, -1.5476\"", phone.Run("location 53.7951 -1.5476"));
                var prefs = phone.Preferences();
                Assert.Equal(53.7951, (double)prefs["LastKnownLocation_lat"], 4);
                // btnLocation turns that fix into a street, expected here as New Station Street.
                Assert.Contains("editTextStreet EditText \"New Station Street\"", phone.Run("click btnLocation"));
            }
        }

        [Fact]
        public void Form_BooksThroughTheServer_ShowsProgress_ABookingExtraFillsIt()
        {
            using (var phone = new Phone())
            {
                var booking = BookFromTheForm(phone);
                Assert.Contains("-- dialog: [progress] Looking for cabs", phone.Screen);
                Assert.Equal("Park Row", (string)booking["CabBookingRequest"]["PickUpAddress"]["Street"]);

                // The server's copy is edited and written to the phone's data directory, then
                // passed as BookingResponse=@path, so the relaunched form fills its street from
                // it: Park Row becomes Kirkgate.
                booking["CabBookingRequest"]["PickUpAddress"]["Street"] = "Kirkgate";
                var file = Path.Combine(phone.DataDirectory, "rebook.json");
                File.WriteAllText(file, booking.ToString());
                Assert.Contains("editTextStreet EditText \"Kirkgate\"", phone.Run("back", Booking + " BookingResponse=@" + file));
            }
        }

        [Fact]
        public void JobAccepted_OnTop_ConfirmsThenOpensTheConfirmation()
        {
            using (var phone = new Phone())
            {
                // Accepted returns the path of a file holding the accepted booking; the @ form of
                // the push argument hands that file to the message.
                var file = PushTests.Accepted(phone, BookFromTheForm(phone));
                var confirmed = phone.Run("push type=CustomerJobAccepted cabBookingResponse=@" + file);
                Assert.StartsWith("== BookingActivity", confirmed);
                Assert.Contains("modalHeader TextView \"Booking confirmed!\"", confirmed);
                // Acceptance closes the Looking for cabs progress dialog while the form stays on
                // top.
                Assert.DoesNotContain("Looking for cabs", confirmed);

                var confirmation = phone.Run("click buttonClosed");
                Assert.StartsWith("== BookingConfirmationActivity", confirmation);
                Assert.Contains("txtName TextView \"Bob\"", confirmation);
                Assert.Contains("txtPlate TextView \"B1234\"", confirmation);
                Assert.Contains("txtVehicle TextView \"Silver Toyota Prius\"", confirmation);
                Assert.Contains("txtVehicleReg TextView \"YK19 ABC\"", confirmation);
                Assert.Contains("[marker \"Park Row\"", confirmation);
                // 21 is past the 15 plus 6 after which OpenRequest_NoDriverInTime sees the
                // no-drivers modal, so an accepted booking must not fall back to that timeout.
                Assert.DoesNotContain("No Drivers Available", phone.Run("advance 21"));
            }
        }

        [Fact]
        public void JobAccepted_AfterTheFormWasClosedAndOpenedAgain_ConfirmedOnce()
        {
            using (var phone = new Phone())
            {
                var file = PushTests.Accepted(phone, BookFromTheForm(phone));
                // The form is left and started anew before the push; Assert.Single over the screen
                // lines checks the modal appears once, not once per form instance that was ever
                // open.
                var confirmed = phone.Run("back", "back", Booking, "push type=CustomerJobAccepted cabBookingResponse=@" + file);
                Assert.Single(confirmed.Split('\n'), l => l.Contains("modalHeader TextView \"Booking confirmed!\""));
            }
        }

        [Fact]
        public void Confirmation_NoBookingYet_ThenOneNotStoredHere_MarksThePickup_CancelRefused()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                // With no booking yet, the confirmation screen still opens rather than failing.
                Assert.StartsWith("== BookingConfirmationActivity", phone.Run("start GarvaTra.Droid.CustomerApp.BookingConfirmationActivity"));

                // Built here with guid made-elsewhere and never sent through the form, so the
                // server state has no record of it; its pickup coordinates are what the marker
                // must show.
                var booking = new JObject
                {
                    ["BookingResponseStatus"] = 2,
                    ["CabBookingRequest"] = new JObject
                    {
                        ["BookingIdGuid"] = "made-elsewhere",
                        ["PickUpAddress"] = new JObject { ["Street"] = "Park Row", ["PostCode"] = "LS1 5HD", ["Lat"] = 53.7985, ["Lng"] = -1.5477 }
                    }
                };
                var file = PushTests.Accepted(phone, booking);
                phone.Run("back", "push type=CustomerJobAccepted cabBookingResponse=@" + file, "click buttonClosed");
                var confirmation = phone.Run("start GarvaTra.Droid.CustomerApp.BookingConfirmationActivity");
                Assert.Contains("[marker \"Park Row\" 53.7985,-1.5477]", confirmation);
                // Cancelling it is expected to be refused with a toast, since the server has no
                // booking with that guid.
                Assert.Contains("toast: \"Unable to Cancel Booking\"", phone.Run("click btnCancel", "type txtReasonReason Plans changed", "click btnSendReason"));
            }
        }

        [Fact]
        public void OpenRequest_NoDriverInTime_NoDriversAvailable()
        {
            using (var phone = new Phone())
            {
                BookFromTheForm(phone);
                // After 15 the form is still waiting, and 6 more pass the limit, so the local
                // timeout lies between 15 and 21.
                Assert.Contains("Looking for cabs", phone.Run("advance 15"));
                var timedOut = phone.Run("advance 6");
                Assert.Contains("modalHeader TextView \"Sorry! No Drivers Available.\"", timedOut);
                Assert.DoesNotContain("Looking for cabs", timedOut);
            }
        }

        [Fact]
        public void PushedTimeOut_EndsTheFormsWaitOnce()
        {
            using (var phone = new Phone())
            {
                var booking = BookFromTheForm(phone);
                // The status is set to 4 before the copy is pushed as User_JobTimedOut; advancing
                // 25 also passes the form's own timeout, and the no-drivers modal must still
                // appear only once.
                booking["BookingResponseStatus"] = 4;
                var file = Path.Combine(phone.DataDirectory, "timeout.json");
                File.WriteAllText(file, booking.ToString());
                var timedOut = phone.Run("push type=User_JobTimedOut cabBookingResponse=@" + file, "advance 25");
                Assert.Single(timedOut.Split('\n'), l => l.Contains("modalHeader TextView \"Sorry! No Drivers Available.\""));
                Assert.DoesNotContain("Looking for cabs", timedOut);
            }
        }

        [Fact]
        public void JobAccepted_NotOnTop_NotificationTapOpensTheConfirmation()
        {
            using (var phone = new Phone())
            {
                var file = PushTests.Accepted(phone, BookFromTheForm(phone));
                // Leaving the form for EditProfile means the acceptance arrives with the form not
                // on top, so a notification is posted instead of the modal.
                var notified = phone.Run("back", "menu \"Edit Profile\"", "push type=CustomerJobAccepted cabBookingResponse=@" + file);
                Assert.StartsWith("== EditProfile", notified);
                Assert.Contains("notification: \"GarvaTra Alert\" \"Your cab is on its way! Your drivers name is Bob\"", notified);
                // Notification 1 is the app's running notice, so the alert is number 2; tapping it
                // opens the confirmation.
                Assert.StartsWith("== BookingConfirmationActivity", phone.Run("tap 2"));
            }
        }

        [Fact]
        public void Confirmation_CancelAsksAReasonAndCancels_UseDetailsRebooks()
        {
            using (var phone = new Phone())
            {
                var file = PushTests.Accepted(phone, BookFromTheForm(phone));
                phone.Run("push type=CustomerJobAccepted cabBookingResponse=@" + file, "click buttonClosed");
                // Use Details returns to the form, filled from the accepted booking's pickup.
                Assert.StartsWith("== BookingActivity", phone.Run("click btnUseDetails"));
                Assert.Contains("editTextStreet EditText \"Park Row\"", phone.Screen);

                phone.Run("start GarvaTra.Droid.CustomerApp.BookingConfirmationActivity");
                Assert.Contains("-- dialog: Reason for Cancelling?", phone.Run("click btnCancel"));
                // The typed reason reaches the server with the cancel, and the app returns to
                // BookingActivity.
                var cancelled = phone.Run("type txtReasonReason Plans changed", "click btnSendReason");
                Assert.Contains("toast: \"This booking has been Cancelled\"", cancelled);
                Assert.StartsWith("== BookingActivity", cancelled);
                var booking = phone.ServerState()["Bookings"].Single();
                Assert.True((bool)booking["Cancelled"]);
                Assert.Equal("Plans changed", (string)booking["CancelReason"]);
            }
        }
    }
}
