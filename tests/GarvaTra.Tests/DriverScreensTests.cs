/*
 * Drives the driver-side fragments through the launcher, with the server seeded with one accepted
 * prebooked job, and checks both the screen text and the server's saved state after each click.
 * AcceptedJob edits the seed before the launcher first starts. Driver then signs in as the fixture
 * driver and writes the booking's response into a file, and that file's path becomes the
 * fragment's "@" argument. Job reads the single booking back from the saved state after an action.
 * Each test disposes its phone, which removes the job file along with the phone's data directory.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>
    /// DroidCommon's driver screens, shown as a driver app would: signed in as the seeded driver,
    /// each fragment shown with its arguments.
    /// </summary>
    public class DriverScreensTests
    {
        /// <summary>
        /// The job file's path is appended straight after the "@"; tests then add "
        /// arg_ViewType=..." after the path to pick which panel the fragment shows.
        /// </summary>
        const string CurrentJob = "fragment GarvaTra.Droid.Common.Fragments.UI.CurrentJob.CurrentJobFragment arg_CabBookingResponseArg=@";

        /// <summary>A card booking for three hours ahead, accepted by the seeded driver.</summary>
        static void AcceptedJob(JObject state)
        {
            // Replaces the seeded bookings with exactly one, so that Job's Single() holds. Account
            // 0 of the seed becomes the customer and account 1 the driver. Status 2 is the
            // accepted state the tests start from; later tests see it become 6 after passenger on
            // board and 7 after completion. PaymentType 1 shows as Card in the payment step, and
            // cash sets it to 0.
            state["Bookings"] = new JArray(new JObject
            {
                ["Created"] = DateTime.Now,
                ["Response"] = new JObject
                {
                    ["BookingResponseStatus"] = 2,
                    ["StatusOk"] = true,
                    ["CabBookingRequest"] = new JObject
                    {
                        ["BookingIdGuid"] = "job-1",
                        ["CustomerUserGuid"] = state["Accounts"][0]["UserGuid"],
                        ["CustomerName"] = "Ann Lee",
                        ["CustomerPhone"] = "07700900123",
                        ["DriverUserGuid"] = state["Accounts"][1]["UserGuid"],
                        ["BookingDate"] = DateTime.Now,
                        ["PreBookDate"] = DateTime.Now.AddHours(3),
                        ["Notes"] = "Ring the bell",
                        ["PaymentType"] = 1,
                        ["PickUpAddress"] = new JObject { ["Building"] = "12", ["Street"] = "Park Row", ["Town"] = "Leeds", ["PostCode"] = "LS1 5HD", ["Lat"] = 53.7985, ["Lng"] = -1.5477 },
                        ["Destinations"] = new JArray(new JObject { ["Street"] = "Otley Road", ["Town"] = "Leeds", ["PostCode"] = "LS6 3AA" })
                    }
                }
            });
        }

        /// <summary>A phone signed in as the driver, and the job as a file for the fragment's argument.</summary>
        static (Phone phone, string job) Driver()
        {
            // The seed is changed and written before the launcher starts, so the server loads the
            // accepted job on its first start.
            var phone = new Phone(serverState: AcceptedJob);
            // Signing in first makes the fragments act for the driver named in the booking's
            // DriverUserGuid.
            phone.Run("signin " + ServerFixture.Driver + " " + ServerFixture.DriverPassword);
            var job = Path.Combine(phone.DataDirectory, "job.json");
            // Only the Response object is written, and it is taken from the saved state file, so
            // the argument carries the same user GUIDs and values that the server holds.
            File.WriteAllText(job, phone.ServerState()["Bookings"][0]["Response"].ToString());
            return (phone, job);
        }

        /// <summary>
        /// Single() throws unless exactly one booking is saved, so an action that adds a booking
        /// fails the test here.
        /// </summary>
        static JToken Job(Phone phone) => phone.ServerState()["Bookings"].Single();

        [Fact]
        public void CurrentJob_ShowsTheBooking_PassengerOnBoard_CancelOrNot()
        {
            // The using covers the phone only; the job file lives inside its data directory and
            // goes when the phone is disposed.
            var (phone, job) = Driver();
            using (phone)
            {
                // Without a booking argument the view shows the driver's current booking.
                Assert.Contains("confirmPassengerName TextView \"Ann Lee\"", phone.Run("fragment GarvaTra.Droid.Common.Fragments.UI.CurrentJob.CurrentJobFragment", "wait"));

                // With the file argument, every detail field comes from the booking. The address
                // check is a prefix, with the street and town joined by a newline.
                var detail = phone.Run(CurrentJob + job);
                Assert.Contains("confirmPassengerName TextView \"Ann Lee\"", detail);
                Assert.Contains("confirmContactNum TextView \"07700900123\"", detail);
                Assert.Contains("confirmNotes TextView \"Ring the bell\"", detail);
                Assert.Contains("confirmAddress TextView \"Park Row\\nLeeds", detail);
                // The map marker is titled with the pickup street and placed at the pickup's
                // Lat/Lng.
                Assert.Contains("[marker \"Park Row\" 53.7985,-1.5477]", detail);
                Assert.Contains("currentjob_action_panel", detail);

                Assert.Contains("toast: \"Passenger On Board Confirmed\"", phone.Run("click btnPassengerOnBoard"));
                // Passenger on board moves the saved status from 2 to 6.
                Assert.Equal(6, (int)Job(phone)["Response"]["BookingResponseStatus"]);

                // The same btnCancel id opens the cancellation dialog and, inside the dialog,
                // confirms it.
                Assert.Contains("-- dialog: Booking Cancellation", phone.Run("click btnCancel"));
                Assert.Contains("toast: \"No action was taken\"", phone.Run("type editTextReason No show", "click btnNoCancel"));
                // Choosing not to cancel leaves Cancelled false even though a reason was typed.
                Assert.False((bool)Job(phone)["Cancelled"]);
                // The dialog is reopened and the reason typed again before confirming, and the
                // confirmed reason is saved as CancelReason.
                Assert.Contains("toast: \"Job Successfully Cancelled\"", phone.Run("click btnCancel", "type editTextReason No show", "click btnCancel"));
                Assert.Equal("No show", (string)Job(phone)["CancelReason"]);
            }
        }

        [Fact]
        public void CurrentJob_Reminder_ConfirmOrNot()
        {
            var (phone, job) = Driver();
            using (phone)
            {
                // The Reminder view swaps the action panel for the confirmation panel.
                var reminder = phone.Run(CurrentJob + job + " arg_ViewType=Reminder");
                Assert.Contains("currentjob_confirmation_action_panel", reminder);
                Assert.DoesNotContain("currentjob_action_panel", reminder);
                Assert.Contains("toast: \"Booking NOT Confirmed\"", phone.Run("click btnConfirmCancel"));
                // Declining saves PreBookConfirmed as false; confirming afterwards turns it true
                // on the same booking.
                Assert.False((bool)Job(phone)["PreBookConfirmed"]);
                Assert.Contains("toast: \"Booking Confirmed\"", phone.Run("click btnConfirm"));
                Assert.True((bool)Job(phone)["PreBookConfirmed"]);

                // Only the file's booking id is changed, so the server has no booking matching the
                // argument and the confirm call fails with a toast.
                File.WriteAllText(job, File.ReadAllText(job).Replace("job-1", "no-such-job"));
                Assert.Contains("toast: \"Failed to Confirm Booking\"", phone.Run(CurrentJob + job + " arg_ViewType=Reminder", "click btnConfirm"));
            }
        }

        [Fact]
        public void CurrentJob_CancellationAndAlertViews_ShowTheirPanels()
        {
            var (phone, job) = Driver();
            using (phone)
            {
                // Each view type shows its own panel and leaves out the others, as the
                // DoesNotContain checks show.
                var cancellation = phone.Run(CurrentJob + job + " arg_ViewType=Cancellation");
                Assert.Contains("currentjob_cancellation_panel", cancellation);
                Assert.DoesNotContain("currentjob_action_panel", cancellation);
                var alert = phone.Run(CurrentJob + job + " arg_ViewType=Alert");
                Assert.Contains("currentjob_alert_panel", alert);
                Assert.DoesNotContain("currentjob_cancellation_panel", alert);
            }
        }

        [Fact]
        public void CurrentJobComponent_StepsInOrder_TakesTheFare()
        {
            var (phone, _) = Driver();
            using (phone)
            {
                // With no argument, the component loads the driver's current booking over four
                // pages: route, payment (page 2), fare, and the final overview.
                var route = phone.Run("fragment GarvaTra.Droid.Common.Fragments.UI.CurrentJobComponent.CurrentJobComponentFragment");
                Assert.Contains("page 1 of 4", route);
                Assert.Contains("a_waypointsviewholder_textline1 TextView \"Otley Road\"", route);

                var payment = phone.Run("click currentjobwaypoints_btn_complete");
                // Card starts ticked because the booking's PaymentType is 1.
                Assert.Contains("currentjobpaymentoptions_card_radiobutton AppCompatRadioButton \"Card\" [x]", payment);
                Assert.Contains("currentjobpaymentoptions_account_radiobutton", payment);

                // Choosing cash and continuing lands on the fare page.
                var complete = phone.Run("click currentjobpaymentoptions_cash_radiobutton", "click currentjobpaymentoptions_btn_continue");
                Assert.Contains("page 3 of 4", complete);
                // An empty fare is refused with a toast, and the page does not advance.
                Assert.Contains("toast: \"Please enter the fare\"", phone.Run("click currentjobcomplete_btn_complete"));

                var overview = phone.Run("type fareprice_currentjobcompletefragment 12.50", "click currentjobcomplete_btn_complete");
                Assert.Contains("page 4 of 4", overview);
                // A typed fare of 12.50 is saved as AmountPaid 12.50 and shown with a pound sign.
                // The status becomes 7, and PaymentType becomes 0 for cash.
                Assert.Contains("currentjobfinaloverviewfragment_message_text TextView \"Job complete: £12.50 taken", overview);
                var booking = Job(phone);
                Assert.Equal(7, (int)booking["Response"]["BookingResponseStatus"]);
                Assert.Equal(0, (int)booking["Response"]["CabBookingRequest"]["PaymentType"]);
                Assert.Equal(12.50m, (decimal)booking["AmountPaid"]);
            }
        }

        [Fact]
        public void RecentNotifications_ShowTheDriversMessages_OrTheFailure()
        {
            // No serverState, so the default seed is used and no job is added.
            using (var phone = new Phone())
            {
                const string Recent = "fragment GarvaTra.Droid.Common.Fragments.UI.RecentNotifications.RecentNotificationsFragment";
                // Before sign-in the request fails with a connection toast, and the progress bar
                // is hidden again.
                var refused = phone.Run(Recent);
                Assert.Contains("toast: \"Failed to connect to the server\"", refused);
                Assert.DoesNotContain("recentnotifications_progressbar", refused);

                phone.Run("signin " + ServerFixture.Driver + " " + ServerFixture.DriverPassword);
                var screen = phone.Run(Recent);
                // Carriage returns are stripped so that the two-line match, text2 right after
                // text1 with a four-space indent, holds on any newline style.
                Assert.Contains("f_recentnotificationsfragmentlistitem_text1 TextView \"Device_Registration\"\n    f_recentnotificationsfragmentlistitem_text2 TextView \"Welcome to GarvaTra\"", screen.Replace("\r", ""));
            }
        }

        [Fact]
        public void OperatorBooking_PersonalDetailsFirst_DutySwitchFollowsTheServer()
        {
            var (phone, _) = Driver();
            using (phone)
            {
                // View type 0 opens the operator booking flow, which starts with the passenger's
                // personal details.
                var screen = phone.Run("fragment GarvaTra.Droid.Common.Fragments.UI.JobBooking.JobBookingFragment arg_JobBookingViewType=0");
                Assert.Contains("jobbookingfragment_Title TextView \"Passenger\"", screen);
                Assert.Contains("personaldetails_name EditText", screen);
                Assert.Contains("dutySwitchOperator SwitchCompat \"Off Duty\" [ ]", screen);

                // Switching duty on updates the screen and saves OperatorDuty on the driver's
                // server account.
                Assert.Contains("dutySwitchOperator SwitchCompat \"On Duty\" [x]", phone.Run("check dutySwitchOperator on"));
                Assert.True((bool)phone.Account(ServerFixture.Driver)["OperatorDuty"]);
            }
        }
    }
}
