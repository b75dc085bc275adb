/*
 * Books a cab through the paged booking fragment on a Phone, page by page: pickup, destinations,
 * date, payment and summary, with card payment adding a setup page. The static helpers Pickup,
 * AddDestination and ToSummary are the shared steps, and the booking-list tests in other files
 * reuse them. Each helper returns the screen dump after its last command, so callers can assert on
 * it. ToSummary chains sign-in, pickup, destinations and cash payment. Phone's server state
 * decides which payment buttons show and records what Book Now sends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>Booking a cab with the booking fragment, page by page, through the launcher.</summary>
    public class BookingTests
    {
        /// <summary>
        /// Fills the pickup by postcode only; the tests expect the default LS1 5HD to come back as
        /// Park Row in Leeds.
        /// </summary>
        internal static string Pickup(Phone phone, string postcode = "LS1 5HD") =>
            phone.Run("type address_postcode " + postcode, "click address_geocode_address_button");

        /// <summary>
        /// Opens the add-destination dialog, geocodes the postcode and confirms with Add, so each
        /// call appends one row to the list.
        /// </summary>
        internal static string AddDestination(Phone phone, string postcode) =>
            phone.Run("click fab_add_destination_address", "type address_postcode " + postcode, "click address_geocode_address_button", "click \"Add\"");

        /// <summary>Signed in, with a pickup, the given destinations and paying cash: the summary page.</summary>
        internal static string ToSummary(Phone phone, params string[] destinations)
        {
            SignInTests.SignIn(phone);
            Pickup(phone);
            phone.Run("menu \"Next\"");
            foreach (var d in destinations) AddDestination(phone, d);
            // The first Next leaves the destination page and the second leaves the date page with
            // its Immediately default; cash then completes the payment page and shows the summary.
            phone.Run("menu \"Next\"", "menu \"Next\"");
            return phone.Run("click paymentoptions_btn_cash");
        }

        [Fact]
        public void Pickup_TypedGeocodedFromLocationAndCleared()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                var found = Pickup(phone);
                Assert.Contains("address_address1 EditText \"Park Row\"", found);
                Assert.Contains("address_city EditText \"Leeds\"", found);
                Assert.Contains("address_notes EditText", found);

                // Before any location fix, the current-location button only shows a toast; after a
                // fix it fills the building and postcode from that fix.
                Assert.Contains("toast: \"Your current location is not known yet\"", phone.Run("click address_geocode_current_location_button"));
                var here = phone.Run("location 53.7951 -1.5476", "click address_geocode_current_location_button");
                Assert.Contains("address_buildingidentifier EditText \"Leeds Station\"", here);
                Assert.Contains("address_postcode EditText \"LS1 4DY\"", here);

                Assert.Contains("address_address1 EditText \"\"", phone.Run("click address_clear_button"));
            }
        }

        [Fact]
        public void Destinations_AddEditDeleteAndReorder()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                Pickup(phone);
                // The preselection info panel shows while the list is empty and is gone once
                // destinations exist.
                Assert.Contains("addresslistfragment_preselection_info_container", phone.Run("menu \"Next\""));
                AddDestination(phone, "LS6 3AA");
                var two = AddDestination(phone, "WF1 1HS");
                Assert.DoesNotContain("addresslistfragment_preselection_info_container", two);
                // Rows keep the order they were added in until dragged.
                Assert.True(two.IndexOf("3 Otley Road") < two.IndexOf("40 Kirkgate"));

                // Dragging row 1 to position 0 swaps the two rows.
                var dragged = phone.Run("drag dragList 1 0");
                Assert.True(dragged.IndexOf("40 Kirkgate") < dragged.IndexOf("3 Otley Road"));

                var edit = phone.Run("select dragList 1");
                Assert.Contains("buttons: [Update] [Cancel] [Delete]", edit);
                // The edit dialog for an existing row has Update, Cancel and Delete and no notes
                // field, unlike the pickup page.
                Assert.DoesNotContain("address_notes", edit);
                // Cancel discards what was typed.
                Assert.DoesNotContain("Elsewhere", phone.Run("type address_address1 Elsewhere", "click \"Cancel\""));
                // After the drag, row 1 is 3 Otley Road; updating its first line gives 3 Otley
                // Lane, so the building number is kept.
                Assert.Contains("\"3 Otley Lane\"", phone.Run("select dragList 1", "type address_address1 Otley Lane", "click \"Update\""));
                // After the drag, row 0 is Kirkgate; deleting it leaves one row.
                var deleted = phone.Run("select dragList 0", "click \"Delete\"");
                Assert.Contains("dragList DraggableListView (1 rows)", deleted);
                Assert.DoesNotContain("Kirkgate", deleted);
            }
        }

        [Fact]
        public void Date_LaterThroughThePickers_ShownInTheSummary()
        {
            using (var phone = new Phone())
            {
                ToSummary(phone, "LS6 3AA");
                // Swipe takes a zero-based page index, so 2 is the date page; 3 and 4 then pass
                // payment to reach the summary.
                phone.Run("swipe job_booking_viewpager 2");
                var later = DateTime.Now.AddDays(1);
                phone.Run("click btnDatePicker", "date " + later.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "time 15:30");
                var summary = phone.Run("swipe job_booking_viewpager 3", "swipe job_booking_viewpager 4");
                // The summary shows the picked date as dd/MM/yyyy, with seconds on the time.
                Assert.Contains("On: " + later.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " 15:30:00", summary);
            }
        }

        [Fact]
        public void Payment_ButtonsTheServerAllows_AccountNeedsADestination_CardAddsItsSetup()
        {
            // Setting AccountHolder to false on the first seeded account hides the account button.
            using (var noAccount = new Phone(serverState: state => state["Accounts"][0]["AccountHolder"] = false))
            {
                SignInTests.SignIn(noAccount);
                Pickup(noAccount);
                // Three Nexts with no destinations reach the payment page, because the destination
                // page accepts an empty list.
                var payment = noAccount.Run("menu \"Next\"", "menu \"Next\"", "menu \"Next\"");
                Assert.Contains("paymentoptions_btn_card Button", payment);
                Assert.DoesNotContain("paymentoptions_btn_account", payment);
            }

            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                Pickup(phone);
                phone.Run("menu \"Next\"", "menu \"Next\"", "menu \"Next\"");
                // Paying by account needs a destination, which this booking lacks, so an alert is
                // shown.
                Assert.Contains("\"You must select at least one destination when paying by acccount.\"", phone.Run("click paymentoptions_btn_account"));

                var card = phone.Run("click btnOk_StandardAlertModal", "click paymentoptions_btn_card");
                // Choosing card inserts a page, making six, and opens the setup page's web view
                // with an Authorization header.
                Assert.Contains("job_booking_viewpager ViewPager page 5 of 6", card);
                Assert.Contains("webview WebView https://payments.example/payments/accountcheck (with Authorization)", card);
                // Next stays on page 5 until the page's script calls PaymentSetupComplete through
                // the garvatra bridge.
                Assert.Contains("page 5 of 6", phone.Run("menu \"Next\""));
                Assert.Contains("toast: \"Payment Setup Complete!\"", phone.Run("js garvatra PaymentSetupComplete"));
                Assert.Contains("page 6 of 6", phone.Run("menu \"Next\""));
            }
        }

        [Fact]
        public void Summary_FareInPoundsWithVia_NoDestinationShowsTheNoSummaryPanel()
        {
            using (var phone = new Phone())
            {
                var summary = ToSummary(phone, "WF1 1HS", "LS6 3AA");
                Assert.Contains("bookingsummaryfragment_fare_estimate_label_origin TextView \"From: 12 Park Row\"", summary);
                // With destinations WF1 1HS then LS6 3AA, the last one is the To and earlier ones
                // follow via.
                Assert.Contains("bookingsummaryfragment_fare_estimate_label_destination TextView \"To: 3 Otley Road via 40 Kirkgate\"", summary);
                // The fare is shown in pounds as an estimate followed by a low-high range, each
                // with two decimals.
                Assert.Matches("bookingsummaryfragment_fare_estimate_price_text TextView \"£\\d+\\.\\d\\d \\(£\\d+\\.\\d\\d - £\\d+\\.\\d\\d\\)\"", summary);
            }
            using (var phone = new Phone())
            {
                var summary = ToSummary(phone);
                // With no destination, the summary shows the no-summary panel instead of the fare
                // panel.
                Assert.Contains("bookingsummaryfragment_nosummarypanel LinearLayout", summary);
                Assert.DoesNotContain("bookingsummaryfragment_summarypanel", summary);
            }
        }

        [Fact]
        public void Next_RefusesAnInvalidPage_SwipingPastOneGoesBack()
        {
            using (var phone = new Phone())
            {
                SignInTests.SignIn(phone);
                var next = phone.Run("menu \"Next\"");
                // Next on an empty pickup stays on page 1 of 5 and shows a toast.
                Assert.Contains("job_booking_viewpager ViewPager page 1 of 5", next);
                Assert.Contains("toast: \"Please enter a pickup address\"", next);
                // Swiping to index 1 from an invalid page is turned back to page 1.
                Assert.Contains("job_booking_viewpager ViewPager page 1 of 5", phone.Run("swipe job_booking_viewpager 1"));
            }
        }

        [Fact]
        public void BookNow_YesSendsTheBooking_NoSendsNothing()
        {
            using (var phone = new Phone())
            {
                ToSummary(phone, "LS6 3AA");
                Assert.Contains("\"Confirm booking for 12 Park Row?\"", phone.Run("menu \"Book Now\""));
                // Answering No leaves the server with no bookings.
                phone.Run("click \"No\"");
                Assert.Empty(phone.ServerState()["Bookings"]);

                var sent = phone.Run("menu \"Book Now\"", "click \"Yes\"");
                Assert.Contains("progress_bar GarvaTraProgressBar", sent);
                Assert.Contains("toast: \"Booking request sent. Waiting for a driver...\"", sent);
                var booking = phone.ServerState()["Bookings"].Single()["Response"];
                // The pickup street reaches the server as Park Row followed by a comma and space,
                // and the destination carries its postcode.
                Assert.Equal("Park Row, ", (string)booking["CabBookingRequest"]["PickUpAddress"]["Street"]);
                Assert.Equal("LS6 3AA", (string)booking["CabBookingRequest"]["Destinations"][0]["PostCode"]);
            }
        }
    }
}
