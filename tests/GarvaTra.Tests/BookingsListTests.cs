/*
 * Checks the passenger's bookings pager against bookings seeded straight into the server state.
 * The recent tab's rows expand to show the driver, and the pending tab lists pre-bookings with a
 * cancel button. TwoBookings builds both bookings for the first seeded account. It is passed to
 * Phone as the server-state hook, so each test signs in against the same two records.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>The passenger's bookings pager: recent and pending bookings from the server.</summary>
    public class BookingsListTests
    {
        /// <summary>A recent booking the seeded driver accepted, and one pre-booked for tomorrow.</summary>
        static void TwoBookings(JObject state)
        {
            // Accounts 0 and 1 act as passenger and driver; their UserGuid values link the
            // bookings to them.
            var passenger = state["Accounts"][0];
            var driver = state["Accounts"][1];
            // When accepted is true the booking gets status 2 with a driver and driver details,
            // otherwise status 1 with neither. A null preBook leaves PreBookDate empty.
            JObject Booking(string guid, DateTime? preBook, bool accepted) => new JObject
            {
                ["Created"] = DateTime.Now,
                ["Response"] = new JObject
                {
                    ["BookingResponseStatus"] = accepted ? 2 : 1,
                    ["StatusOk"] = true,
                    ["ProfileDriverInfoResponse"] = accepted ? new JObject { ["FirstName"] = "Bob", ["LastName"] = "Smith", ["BadgeNumber"] = "B1234", ["VehicleReg"] = "YK19 ABC" } : null,
                    ["CabBookingRequest"] = new JObject
                    {
                        ["BookingIdGuid"] = guid,
                        ["CustomerUserGuid"] = passenger["UserGuid"],
                        ["CustomerName"] = "Ann Lee",
                        ["DriverUserGuid"] = accepted ? driver["UserGuid"] : null,
                        ["BookingDate"] = DateTime.Now,
                        ["PreBookDate"] = preBook,
                        ["PickUpAddress"] = new JObject { ["Building"] = "12", ["Street"] = "Park Row", ["Town"] = "Leeds", ["PostCode"] = "LS1 5HD" },
                        ["Destinations"] = new JArray(new JObject { ["Street"] = "Otley Road", ["Town"] = "Leeds", ["PostCode"] = "LS6 3AA" })
                    }
                }
            };
            // Replaces any seeded bookings: recent-1 is accepted now, and pending-1 is pre-booked
            // a day ahead and not accepted.
            state["Bookings"] = new JArray(Booking("recent-1", null, true), Booking("pending-1", DateTime.Now.AddDays(1), false));
        }

        [Fact]
        public void TwoTabs_RecentWithItsDriver_PendingWithCancel()
        {
            using (var phone = new Phone(serverState: TwoBookings))
            {
                SignInTests.SignIn(phone);
                // Row 0 of the recent list is recent-1, which carries driver details; selecting it
                // expands the row.
                var recent = phone.Run("nav nav_bookings", "select recentbookings_expandablelistview 0");
                Assert.Contains("recentbookingsexpandable_streetname TextView \"Park Row\"", recent);
                Assert.Contains("recentbookingsexpandable_drivername TextView \"Bob Smith\"", recent);
                Assert.Contains("recentbookingsexpandable_badgenumber TextView \"B1234\"", recent);
                Assert.Contains("recentbookingsexpandable_regnumber TextView \"YK19 ABC\"", recent);

                // Swiping to page index 1 shows the pending tab.
                var pending = phone.Run("swipe bookingspagerfragment_viewpager 1");
                // The pending row joins building, street, town and postcode with commas, and its
                // second line begins with the pre-book date.
                Assert.Contains("pendingbookingsadapteritem_textline1 TextView \"12, Park Row, Leeds, LS1 5HD\"", pending);
                Assert.Contains("pendingbookingsadapteritem_textline2 TextView \"" + DateTime.Now.AddDays(1).ToString("dd/MM/yyyy"), pending);
                Assert.DoesNotContain("pendingbookingsfragment_noitems", pending);
            }
        }

        [Fact]
        public void BookAgain_OpensTheBookingFragmentFilledFromThatBooking()
        {
            using (var phone = new Phone(serverState: TwoBookings))
            {
                SignInTests.SignIn(phone);
                // Book again on the expanded recent row reopens the booking fragment on its pickup
                // page, and Next then shows the booking's destination.
                var rebook = phone.Run("nav nav_bookings", "select recentbookings_expandablelistview 0", "click recentbookingsexpandable_btnselectbooking");
                Assert.Contains("jobbookingfragment_Title TextView \"Pickup\"", rebook);
                Assert.Contains("address_address1 EditText \"Park Row\"", rebook);
                Assert.Contains("a_waypointsviewholder_textline1 TextView \"Otley Road\"", phone.Run("menu \"Next\""));
            }
        }

        [Fact]
        public void CancellingAPendingBooking_CancelsWithTheServer_AndLeavesTheList()
        {
            using (var phone = new Phone(serverState: TwoBookings))
            {
                SignInTests.SignIn(phone);
                var cancelled = phone.Run("nav nav_bookings", "swipe bookingspagerfragment_viewpager 1", "click pendingbookingsadapteritem_btn_cancel");
                Assert.Contains("toast: \"This booking has been Cancelled\"", cancelled);
                Assert.Contains("pendingbookingsfragment_noitems TextView \"You have no pending bookings\"", cancelled);
                // The server record for pending-1 is marked Cancelled.
                Assert.True((bool)phone.ServerState()["Bookings"].Single(b => (string)b["Response"]["CabBookingRequest"]["BookingIdGuid"] == "pending-1")["Cancelled"]);
            }
        }
    }
}
