/*
 * Simulates server pushes: a booking made through the app is read back from the server state,
 * edited, saved as a file, and passed to the launcher's "push" command with a message type. Each
 * test then checks the screen that the push produces. The registration tests check that the token
 * is stored in preferences and on the server, and restart the launcher on the same data directory
 * to show that a second start reuses it.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>Booking outcomes the server pushes through GCM, and the push registration.</summary>
    public class PushTests
    {
        /// <summary>Books a cab through the app and returns the booking as the server keeps it.</summary>
        internal static JObject RealBooking(Phone phone)
        {
            // Books to this destination and then confirms with Book Now.
            BookingTests.ToSummary(phone, "LS6 3AA");
            phone.Run("menu \"Book Now\"", "click \"Yes\"");
            // Last() takes the booking just made. The returned object is parsed from the state
            // file, so later edits change only the copy that Save writes.
            return (JObject)phone.ServerState()["Bookings"].Last()["Response"];
        }

        /// <summary>The booking as accepted by the seeded driver, in a file for the push command.</summary>
        internal static string Accepted(Phone phone, JObject booking)
        {
            var driver = phone.Account(ServerFixture.Driver)["Profile"];
            // Status 2 marks the copy as accepted. The vehicle and badge details come from the
            // seeded driver's profile, while the names are set here.
            booking["BookingResponseStatus"] = 2;
            booking["ProfileDriverInfoResponse"] = new JObject
            {
                ["FirstName"] = "Bob", ["LastName"] = "Smith", ["BadgeNumber"] = driver["BadgeNumber"], ["VehicleReg"] = driver["VehicleReg"],
                ["VehicleColour"] = driver["VehicleColour"], ["VehicleMake"] = driver["VehicleMake"], ["VehicleModel"] = driver["VehicleModel"]
            };
            return Save(phone, "accepted.json", booking);
        }

        /// <summary>
        /// Files go inside the phone's data directory, so they are removed when the owning phone is
        /// disposed.
        /// </summary>
        static string Save(Phone phone, string name, JToken json)
        {
            var path = Path.Combine(phone.DataDirectory, name);
            File.WriteAllText(path, json.ToString());
            return path;
        }

        [Fact]
        public void Registration_TokenStoredAndSent_NextStartFindsItRegistered()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                var prefs = phone.Preferences();
                var account = phone.Account(ServerFixture.Passenger);
                // The instance id and token in the app's preferences match those on the server
                // account, and the sent flag is set.
                Assert.Equal((string)prefs["InstanceIdKey"], (string)account["InstanceId"]);
                Assert.Equal((string)prefs["GCMRegId"], (string)account["DeviceToken"]);
                Assert.True((bool)prefs["GCMRegIdSentToServer"]);

                // The first launcher must quit before a second one opens the same directory. The
                // second phone does not own the directory, so only the outer phone's Dispose
                // deletes it.
                phone.Quit();
                using (var again = new Phone(phone.DataDirectory))
                {
                    // The restarted app opens straight on the main activity, still signed in.
                    Assert.StartsWith("== MainActivity", again.Screen);
                    again.Quit();
                    var log = File.ReadAllText(Path.Combine(phone.DataDirectory, "phone", "log.txt"));
                    // The token-received line appears once across both starts, so the second start
                    // did not request a new token.
                    Assert.Single(log.Split('\n'), l => l.Contains("GCM Registration Token received"));
                }
            }
        }

        [Fact]
        public void TokenRefresh_SendsTheNewTokenToTheServer()
        {
            using (var first = new Phone())
            {
                SignInTests.SignIn(first);
                first.Quit();
                // Account reads the saved state file, which still works after Quit.
                var token = (string)first.Account(ServerFixture.Passenger)["DeviceToken"];
                using (var phone = new Phone(first.DataDirectory))
                {
                    // The wait gives the app time to send the refreshed token before the server
                    // state is read.
                    phone.Run("tokenrefresh", "wait 1000");
                    var refreshed = (string)phone.Account(ServerFixture.Passenger)["DeviceToken"];
                    Assert.NotEqual(token, refreshed);
                    Assert.Equal((string)phone.Preferences()["GCMRegId"], refreshed);
                }
            }
        }

        [Fact]
        public void JobAccepted_ConfirmsTheDriver_DetailCancelsWithTheServer()
        {
            using (var phone = new Phone())
            {
                var file = Accepted(phone, RealBooking(phone));
                var confirmed = phone.Run("push type=CustomerJobAccepted cabBookingResponse=@" + file);
                // The modal sentence is built from the driver's first name, vehicle colour, make
                // and registration in the pushed booking.
                Assert.Contains("modalMessage TextView \"Booking confirmed. Your driver Bob will arrive soon in a Silver Toyota registration YK19 ABC.\"", confirmed);

                // Closing the modal opens the booking detail, which shows the full driver and
                // vehicle fields.
                var detail = phone.Run("click buttonClosed");
                Assert.Contains("confirmDriverName TextView \"Bob Smith\"", detail);
                Assert.Contains("confirmBadgeNum TextView \"B1234\"", detail);
                Assert.Contains("confirmCabType TextView \"Silver Toyota Prius\"", detail);
                Assert.Contains("confirmCabReg TextView \"YK19 ABC\"", detail);
                // The marker title is the street followed by a comma and space, placed at the
                // pickup coordinates.
                Assert.Contains("[marker \"Park Row, \" 53.7985,-1.5477]", detail);

                Assert.Contains("toast: \"This booking has been Cancelled\"", phone.Run("click booking_detail_btn_cancel_job"));
                // Cancelling from the detail saves Cancelled on the server's only booking.
                Assert.True((bool)phone.ServerState()["Bookings"].Single()["Cancelled"]);
            }
        }

        [Fact]
        public void JobTimedOut_ShowsTheTimeOut_OpenRequestCleared()
        {
            using (var phone = new Phone())
            {
                var booking = RealBooking(phone);
                // Before the push, the open request shows a progress bar, which the timeout
                // removes.
                Assert.Contains("progress_bar GarvaTraProgressBar", phone.Screen);
                // The booking is sent unchanged, with no accepted status or driver info added.
                var timedOut = phone.Run("push type=User_JobTimedOut cabBookingResponse=@" + Save(phone, "timeout.json", booking));
                Assert.Contains("modalHeader TextView \"Booking timeout\"", timedOut);
                Assert.Contains("\"No drivers found. Please try again in a few minutes.\"", timedOut);
                Assert.DoesNotContain("progress_bar", timedOut);
            }
        }

        [Fact]
        public void PaymentTaken_ToastThenThePaymentTakenScreen()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run("push type=Passenger_PaymentTaken cabBookingResponse=@" + Accepted(phone, RealBooking(phone)));
                Assert.Contains("toast: \"Payment Received\"", screen);
                Assert.Contains("paymenttaken_message TextView \"Payment received for your journey from 12, Park Row, , Leeds, West Yorkshire, LS1 5HD (Cash).", screen);
            }
        }

        [Fact]
        public void JobCancelled_ShowsTheCancellationForThatBooking()
        {
            using (var phone = new Phone())
            {
                // The notice's BookingId does not match any booking; the cancellation text is
                // built from the embedded booking response and the reason.
                var notice = new JObject { ["BookingId"] = "x", ["Reason"] = "Driver unavailable", ["CabBookingResponse"] = RealBooking(phone) };
                var screen = phone.Run("push type=CustomerJobCancelled cancelBookingNotice=@" + Save(phone, "cancel.json", notice));
                Assert.Contains("cancellation_street TextView \"Your booking from 12, Park Row, , Leeds, West Yorkshire, LS1 5HD was cancelled: Driver unavailable\"", screen);
            }
        }

        [Fact]
        public void DeviceRegistration_ShowsTheWelcomeNotification()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                // The registration push shows a system notification with this title and text.
                Assert.Contains("notification: \"Welcome\" \"You are now registered for notifications\"", phone.Run("push type=Device_Registration"));
            }
        }
    }
}
