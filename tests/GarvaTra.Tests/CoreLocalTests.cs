/*
 * Runs Core's booking and driver-offer jobs against SQLite in a new temporary file per test,
 * deleted on Dispose. UrlService is built with null. BookingService writes through
 * DatabaseService, and DriverService takes both, so offers and bookings land in one file. Request
 * and Response build a booking and an accepted reply with a fixed pickup and driver. The tests
 * store these and read them back to check merging, filtering and ordering, and also check two
 * extension helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GarvaTra.Core.Extensions;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using GarvaTra.Core.Services;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;
using Booking = GarvaTra.Core.Persistence.Model.Booking;

namespace GarvaTra.Tests
{
    /// <summary>Core's jobs that need only the local database, each on a new temporary file.</summary>
    public class CoreLocalTests : IDisposable
    {
        readonly string path = Path.Combine(Path.GetTempPath(), "garvatra-" + Guid.NewGuid().ToString("N") + ".db3");
        readonly DatabaseService db;
        readonly BookingService bookings;
        readonly DriverService drivers;

        public CoreLocalTests()
        {
            db = new DatabaseService(new SQLitePlatformAndroid(), path);
            var url = new UrlService(null);
            bookings = new BookingService(db, url);
            drivers = new DriverService(url, db, bookings);
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        /// <summary>
        /// The guid defaults to a new one per call; no preBook means an immediate booking, and
        /// timeout is stored on the request as given.
        /// </summary>
        static CabBookingRequest Request(string guid = null, DateTime? preBook = null, int timeout = 60000)
        {
            return new CabBookingRequest
            {
                BookingIdGuid = guid ?? Guid.NewGuid().ToString(),
                CustomerName = "Ann Lee",
                BookingDate = DateTime.Now,
                PreBookDate = preBook,
                Timeout = timeout,
                PickUpAddress = new Address { Street = "1 High Street", Town = "Leeds", PostCode = "LS1 1AA", Lat = 53.8, Lng = -1.55 },
                Destinations = new List<Address> { new Address { Street = "Station Road", PostCode = "" } }
            };
        }

        /// <summary>
        /// Wraps the request as DriverAccepted with a full driver profile, whose names and vehicle
        /// fill the stored booking's DriverName, CabType and CabReg.
        /// </summary>
        static CabBookingResponse Response(CabBookingRequest request)
        {
            return new CabBookingResponse
            {
                CabBookingRequest = request,
                BookingResponseStatus = Core.Models.GarvaTraAPIResponses.Enums.BookingResponseStatus.DriverAccepted,
                ProfileDriverInfoResponse = new ProfileDriverInfoResponse
                {
                    FirstName = "Bob", LastName = "Smith", BadgeNumber = "B12", VehicleReg = "AB12 CDE",
                    VehicleColour = "Red", VehicleMake = "Ford", VehicleModel = "Focus"
                }
            };
        }

        [Fact]
        public async Task UpdateBookingStatus_CreatesUnknownBookingThenUpdatesIt_ConfirmedSetOnce()
        {
            var request = Request();
            // True means the booking was unknown and was created from the response.
            Assert.True(await bookings.UpdateBookingStatus(Response(request), false));

            var created = await bookings.GetBookingByGuid(request.BookingIdGuid);
            Assert.Equal("Bob Smith", created.DriverName);
            // CabType joins colour, make and model with spaces: Red Ford Focus.
            Assert.Equal("Red Ford Focus", created.CabType);
            Assert.Equal("Ann Lee", created.PassengerName);
            Assert.True(created.IsPassenger);
            Assert.Equal("1 High Street", created.PickupAddress.Street);
            var confirmed = created.Confirmed;

            var update = Response(request);
            update.ProfileDriverInfoResponse.VehicleReg = "XY99 ZZZ";
            // A second response for the same guid updates the stored row and returns false; Id and
            // Confirmed keep their first values while the registration is replaced.
            Assert.False(await bookings.UpdateBookingStatus(update, false));

            var updated = await bookings.GetBookingByGuid(request.BookingIdGuid);
            Assert.Equal(created.Id, updated.Id);
            Assert.Equal("XY99 ZZZ", updated.CabReg);
            Assert.Equal(confirmed, updated.Confirmed);
        }

        [Fact]
        public async Task RecentBookings_LastDayOnly_SplitByPassengerAndDriver_WithAddresses()
        {
            var passenger = Request();
            var driver = Request();
            await bookings.UpdateBookingStatus(Response(passenger), false);
            // The second argument puts this booking on the driver's side, which RecentBookings
            // below uses to split the two.
            await bookings.UpdateBookingStatus(Response(driver), true);
            // Rows inserted directly: one confirmed three days ago, outside the last day, and one
            // never confirmed; neither may appear.
            await db.Connection.InsertAsync(new Booking
            {
                BookingGuid = "old", IsPassenger = true, Confirmed = DateTime.Now.AddDays(-3), CreatedDate = DateTime.Now.AddDays(-3)
            });
            await db.Connection.InsertAsync(new Booking { BookingGuid = "unconfirmed", IsPassenger = true, CreatedDate = DateTime.Now });

            // RecentBookings(true, false) returns only the passenger's booking, with its pickup
            // address joined in.
            var forPassenger = await bookings.RecentBookings(true, false);
            Assert.Equal(new[] { passenger.BookingIdGuid }, forPassenger.Select(b => b.BookingGuid));
            Assert.Equal("LS1 1AA", forPassenger[0].PickupAddress.Postcode);

            var forDriver = await bookings.RecentBookings(false, true);
            Assert.Equal(new[] { driver.BookingIdGuid }, forDriver.Select(b => b.BookingGuid));
            // The driver's booking comes back without a pickup street.
            Assert.Null(forDriver[0].PickupAddress.Street);
        }

        [Fact]
        public async Task GetPassengerPendingBookings_FuturePreBookingsNotCancelled_LatestFirst()
        {
            var soon = Request(preBook: DateTime.Now.AddHours(2));
            var later = Request(preBook: DateTime.Now.AddDays(1));
            var past = Request(preBook: DateTime.Now.AddHours(-2));
            var cancelled = Request(preBook: DateTime.Now.AddHours(3));
            var immediate = Request();
            // Of the five, past lies behind now, cancelled is cancelled locally below, and
            // immediate has no pre-book date, so only soon and later remain.
            foreach (var r in new[] { soon, later, past, cancelled, immediate })
                await bookings.UpdateBookingStatus(Response(r), false);
            await bookings.SaveCancellationLocally(cancelled.BookingIdGuid);

            var pending = await bookings.GetPassengerPendingBookings(true);

            // Latest pre-book comes first: tomorrow before two hours from now.
            Assert.Equal(new[] { later.BookingIdGuid, soon.BookingIdGuid }, pending.Select(b => b.BookingGuid));
            Assert.Equal("Leeds", pending[0].PickupAddress.Town);
        }

        [Fact]
        public async Task SaveCancellationLocally_TrueOnceThenFalse_FalseForUnknown()
        {
            var request = Request();
            await bookings.UpdateBookingStatus(Response(request), false);

            // The first cancel returns true, a repeat returns false, and an unknown guid returns
            // false; the flag stays set.
            Assert.True(await bookings.SaveCancellationLocally(request.BookingIdGuid));
            Assert.False(await bookings.SaveCancellationLocally(request.BookingIdGuid));
            Assert.False(await bookings.SaveCancellationLocally("unknown"));
            Assert.True((await bookings.GetBookingByGuid(request.BookingIdGuid)).BookingCancelled);
        }

        [Fact]
        public async Task GetBookingByGuid_UnknownGivesNull()
        {
            Assert.Null(await bookings.GetBookingByGuid("missing"));
        }

        [Fact]
        public async Task SaveJobOffer_StoresOnce_DuplicateFalse_OfferExists()
        {
            var request = Request();
            Assert.False(await drivers.OfferExists(request.BookingIdGuid));

            // SaveJobOffer takes the request as JSON text or as an object; either way, a second
            // save of the same guid returns false.
            Assert.True(await drivers.SaveJobOffer(Newtonsoft.Json.JsonConvert.SerializeObject(request)));
            Assert.False(await drivers.SaveJobOffer(request));

            Assert.True(await drivers.OfferExists(request.BookingIdGuid));
            var offer = Assert.Single(await drivers.CurrentOffers());
            // Location is the pickup postcode, and Destination is the first destination's street.
            Assert.Equal("LS1 1AA", offer.Location);
            Assert.Equal("Station Road", offer.Destination);
        }

        [Fact]
        public async Task CurrentOffers_HidesTimedOutAndDeclined_DeclinedStillExists()
        {
            var open = Request();
            var declined = Request();
            // With Timeout 1 and the 20 ms pause below, this offer counts as timed out when
            // CurrentOffers runs.
            var timedOut = Request(timeout: 1);
            foreach (var r in new[] { open, declined, timedOut })
                await drivers.SaveJobOffer(r);
            await Task.Delay(20);

            // DeclineOffer returns 1 for the one row it marks.
            Assert.Equal(1, await drivers.DeclineOffer(declined.BookingIdGuid));

            Assert.Equal(new[] { open.BookingIdGuid }, (await drivers.CurrentOffers()).Select(o => o.BookingGuid));
            // A declined offer is hidden from CurrentOffers yet still exists, so saving it again
            // returns false.
            Assert.True(await drivers.OfferExists(declined.BookingIdGuid));
            Assert.False(await drivers.SaveJobOffer(declined));
        }

        [Fact]
        public void ToQueryString_JoinsPairs_EmptyAndNullGiveEmpty()
        {
            var args = new Dictionary<string, string> { { "a", "1" }, { "regId", "x y" } };
            // Pairs are joined as key=value with & between them, and the space in the value is
            // left as is; empty and null dictionaries give an empty string.
            Assert.Equal("a=1&regId=x y", args.ToQueryString());
            Assert.Equal("", new Dictionary<string, string>().ToQueryString());
            Assert.Equal("", ((IDictionary<string, string>)null).ToQueryString());
        }

        [Fact]
        public void AsCommaDelimited_SkipsEmptyParts()
        {
            // The empty Town is skipped, so only Street and PostCode remain, joined with a comma
            // and space; an address with nothing set gives an empty string.
            Assert.Equal("Station Road, LS1 1AA", new Address { Street = "Station Road", Town = "", PostCode = "LS1 1AA" }.AsCommaDelimited());
            Assert.Equal("", new Address().AsCommaDelimited());
        }
    }
}
