/*
 * Runs the Core client services end to end against the server that the shared ServerFixture
 * starts: authentication, bookings, driver duty and credits, passenger options, fares, geocoding,
 * the remote API and request events. Each test makes its own accounts through fixture.NewAccount,
 * so tests can run against one server without sharing account state. Every Session owns its own
 * local database and token. Assertions check what the services return, what they store in that
 * local database and, in some tests, the server's State read directly. AcceptedBooking puts a
 * driver on duty, has a passenger book and has that driver accept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;
using GarvaTra.Core.Services;
using Newtonsoft.Json;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>Core's remote jobs, through its own services, against the stand-in server.</summary>
    [Collection("server")]
    public class RemoteJobsTests
    {
        /// <summary>
        /// xUnit injects the one ServerFixture instance that serves every class in the "server"
        /// collection.
        /// </summary>
        readonly ServerFixture fixture;

        public RemoteJobsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A null preBook gives an immediate booking and a date gives a pre-booking.
        /// GetPassengerBookingData_PendingAndRecentOfTheCaller relies on this split.
        /// </summary>
        static CabBookingRequest NewRequest(DateTime? preBook = null)
        {
            return new CabBookingRequest
            {
                BookingDate = DateTime.Now,
                PreBookDate = preBook,
                Timeout = 60000,
                PickUpAddress = new Address { Street = "12 Park Row", Town = "Leeds", PostCode = "LS1 5HD", Lat = 53.7985, Lng = -1.5477 },
                Destinations = new List<Address> { new Address { Street = "Otley Road", PostCode = "LS6 3AA", Lat = 53.8196, Lng = -1.5770 } }
            };
        }

        /// <summary>A passenger's booking, accepted by a new driver on duty.</summary>
        async Task<(Session passenger, Session driver, CabBookingResponse booking)> AcceptedBooking(DateTime? preBook = null)
        {
            // The driver goes on duty before the booking exists.
            // CreateBooking_StoredLocallyAndOnServer shows that this makes the booking come back
            // as DriversAvailable.
            var driver = await fixture.NewAccount(true);
            await driver.Drivers.SetDuty(true);
            var passenger = await fixture.NewAccount(false);
            var created = await passenger.Bookings.CreateBooking(NewRequest(preBook));
            var accepted = await driver.Bookings.AcceptBooking(created);
            // Checked here so that every caller starts from an accepted booking.
            Assert.Equal(BookingResponseStatus.DriverAccepted, accepted.BookingResponseStatus);
            return (passenger, driver, accepted);
        }

        #region RemoteAuthService

        [Fact]
        public async Task Login_Passenger_GivesAuthorisedPassengerToken()
        {
            // Uses the seeded account rather than a new one.
            var session = await Session.SignIn(ServerFixture.Passenger, ServerFixture.PassengerPassword);

            // Roles arrive as one comma-separated string, so it is split before testing
            // membership.
            Assert.Contains("Passenger", session.Token.Roles.Split(','));
            Assert.Equal(ServerFixture.Passenger, session.Token.Username);
            Assert.Equal("bearer", session.Token.TokenType);
            Assert.True(session.Token.ExpiresIn > 0);
            // The token just issued is checked against the server's own authorisation check.
            Assert.True((await session.Auth.IsAuthorised(session.Token.AccessToken)).Authorised);
        }

        [Fact]
        public async Task Login_WrongPassword_RefusedWithInvalidGrant()
        {
            // A refused sign-in reaches the caller as a WebException from the HTTP layer, not as a
            // result object.
            var ex = await Assert.ThrowsAsync<WebException>(() => Session.SignIn(ServerFixture.Passenger, "wrong"));

            var response = (HttpWebResponse)ex.Response;
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // The body carries the OAuth2 error code, so the test reads the raw response stream.
            Assert.Contains("invalid_grant", new StreamReader(response.GetResponseStream()).ReadToEnd());
        }

        [Fact]
        public async Task Login_Driver_RolesLackPassenger()
        {
            var session = await Session.SignIn(ServerFixture.Driver, ServerFixture.DriverPassword);

            // Comparing the whole array proves Driver is the only role. SignInTests relies on this
            // when the app refuses a driver.
            Assert.Equal(new[] { "Driver" }, session.Token.Roles.Split(','));
        }

        [Fact]
        public async Task Logout_TokenNoLongerAuthorised()
        {
            var session = await fixture.NewAccount(false);

            Assert.True(await session.Auth.Logout(session.Token.AccessToken));

            var check = await session.Auth.IsAuthorised(session.Token.AccessToken);
            Assert.False(check.Authorised);
            // Logging out a token that is already revoked reports false.
            Assert.False(await session.Auth.Logout(session.Token.AccessToken));
        }

        [Fact]
        public async Task GetVersionCode_GivesServersVersions()
        {
            // Built on empty settings, so no token is sent. The version check works before anyone
            // signs in.
            var versions = await new RemoteAuthService(new UrlService(new TestSettings())).GetVersionCode();

            // These are the server's default versions. SignInTests raises CustomerAppVersion above
            // this to trigger the update prompt.
            Assert.Equal(1, versions.CustomerAppVersion);
            Assert.Equal(1, versions.DriverAppVersion);
        }

        [Fact]
        public async Task Register_PassengerThenDuplicateRefused_DriverGetsDriverRole()
        {
            var passenger = await fixture.NewAccount(false);
            var driver = await fixture.NewAccount(true);

            // A freshly registered account carries exactly one role, with no comma-separated
            // extras.
            Assert.Equal("Passenger", passenger.Token.Roles);
            Assert.Equal("Driver", driver.Token.Roles);
            // Registers again with the email already in use and empty strings for the other
            // fields. The refusal message must name that email.
            var again = await passenger.Auth.RegisterPassenger("Pat", passenger.Token.Username, "", "", "", "", "secret1", "");
            Assert.False(again.StatusOk);
            Assert.Contains(passenger.Token.Username, again.Message);
        }

        [Fact]
        public async Task Profile_ReadThenUpdated()
        {
            var session = await fixture.NewAccount(false);
            var profile = await session.Auth.GetProfile();
            // The name is the one NewAccount registers passengers with.
            Assert.Equal("Pat Rider", profile.Name);

            profile.Name = "Patricia Rider";
            profile.MobileNumber = "07700900999";
            // The whole profile object read above is sent back with two fields changed.
            await session.Auth.UpdateProfile(profile);

            var updated = await session.Auth.GetProfile();
            Assert.Equal("Patricia Rider", updated.Name);
            Assert.Equal("07700900999", updated.MobileNumber);
            // The account's email is its sign-in username.
            Assert.Equal(session.Token.Username, updated.Email);
        }

        [Fact]
        public async Task UpdatePassword_OnlyWithRightOldPassword()
        {
            var session = await fixture.NewAccount(false);

            // NewAccount registers with "secret1", so only that old password is accepted.
            Assert.False(await session.Auth.UpdatePassword("wrong", "newsecret"));
            Assert.True(await session.Auth.UpdatePassword("secret1", "newsecret"));

            // A new sign-in with the new password proves the server stored the change.
            var again = await Session.SignIn(session.Token.Username, "newsecret");
            Assert.NotNull(again.Token.AccessToken);
        }

        #endregion

        #region BookingService

        [Fact]
        public async Task CreateBooking_StoredLocallyAndOnServer()
        {
            // A driver on duty is needed for the DriversAvailable status asserted below.
            var driver = await fixture.NewAccount(true);
            await driver.Drivers.SetDuty(true);
            var passenger = await fixture.NewAccount(false);

            var response = await passenger.Bookings.CreateBooking(NewRequest());

            Assert.Equal(BookingResponseStatus.DriversAvailable, response.BookingResponseStatus);
            // GetBookingByGuid reads the session's local database, so this shows CreateBooking
            // saved the booking there. A positive PickupAddressId shows the pickup address was
            // saved and linked to it.
            var local = await passenger.Bookings.GetBookingByGuid(response.CabBookingRequest.BookingIdGuid);
            Assert.True(local.PickupAddressId > 0);
            Assert.Equal("12 Park Row", local.PickupAddress.Street);
            // The stored response, rebuilt from the row, keeps the status and the same guid as the
            // row.
            Assert.Equal(BookingResponseStatus.DriversAvailable, local.GetCabBookingResponse().BookingResponseStatus);
            Assert.Equal(local.BookingGuid, local.GetCabBookingResponse().CabBookingRequest.BookingIdGuid);
            var current = await passenger.Bookings.GetCurrentBooking();
            Assert.Equal(local.BookingGuid, current.CabBookingRequest.BookingIdGuid);
            // NewRequest never sets CustomerName, so the name comes back filled in from the
            // passenger's account.
            Assert.Equal("Pat Rider", current.CabBookingRequest.CustomerName);
        }

        [Fact]
        public async Task AcceptBooking_FillsDriver_SecondDriverRefused()
        {
            var (passenger, driver, accepted) = await AcceptedBooking();

            // The driver details are those NewAccount registers for drivers.
            Assert.Equal("Dan", accepted.ProfileDriverInfoResponse.FirstName);
            Assert.Equal("YK20 XYZ", accepted.ProfileDriverInfoResponse.VehicleReg);
            Assert.Equal(BookingResponseStatus.DriverAccepted, (await passenger.Bookings.GetCurrentBooking()).BookingResponseStatus);
            var history = await driver.Bookings.GetDriverHistoryData();
            Assert.Contains(history.RecentJobs, j => j.CabBookingRequest.BookingIdGuid == accepted.CabBookingRequest.BookingIdGuid);

            // A second driver, not on duty, tries the already accepted booking. It gets Failed, so
            // an accepted booking can't be taken twice.
            var other = await fixture.NewAccount(true);
            Assert.Equal(BookingResponseStatus.Failed, (await other.Bookings.AcceptBooking(accepted)).BookingResponseStatus);
        }

        [Fact]
        public async Task CancelBooking_KnownOnce_UnknownRefused()
        {
            // No driver is on duty here, and the booking is still created.
            var passenger = await fixture.NewAccount(false);
            var booking = await passenger.Bookings.CreateBooking(NewRequest());

            Assert.True(await passenger.Bookings.CancelBooking(booking, "Changed my mind"));
            // The cancel also flags the local row, and the passenger then has no current booking.
            Assert.True((await passenger.Bookings.GetBookingByGuid(booking.CabBookingRequest.BookingIdGuid)).BookingCancelled);
            Assert.Null(await passenger.Bookings.GetCurrentBooking());
            // A second cancel of the same booking is refused. So is the overload taking a guid
            // string that the server never issued.
            Assert.False(await passenger.Bookings.CancelBooking(booking, "again"));
            Assert.False(await passenger.Bookings.CancelBooking("no-such-booking", "?"));
        }

        [Fact]
        public async Task GetPassengerBookingData_PendingAndRecentOfTheCaller()
        {
            var passenger = await fixture.NewAccount(false);
            var now = await passenger.Bookings.CreateBooking(NewRequest());
            // Next day, so this one counts as pending.
            var later = await passenger.Bookings.CreateBooking(NewRequest(DateTime.Now.AddDays(1)));

            var data = await passenger.Bookings.GetPassengerBookingData();

            // Each list must equal a one-element array. Since the server is shared, this proves
            // only the caller's own bookings are returned, and the immediate booking falls in
            // RecentJobs.
            Assert.Equal(new[] { now.CabBookingRequest.BookingIdGuid }, data.RecentJobs.Select(j => j.CabBookingRequest.BookingIdGuid));
            Assert.Equal(new[] { later.CabBookingRequest.BookingIdGuid }, data.PendingJobs.Select(j => j.CabBookingRequest.BookingIdGuid));
        }

        [Fact]
        public async Task PreBooking_AvailableThenAcceptedThenConfirmedByItsDriver()
        {
            var passenger = await fixture.NewAccount(false);
            // A pre-booking needs no driver on duty when it is made.
            var booking = await passenger.Bookings.CreateBooking(NewRequest(DateTime.Now.AddDays(1)));
            var guid = booking.CabBookingRequest.BookingIdGuid;
            var driver = await fixture.NewAccount(true);
            // Any driver, even one not on duty, sees the open pre-booking among AvailableJobs.
            Assert.Contains((await driver.Bookings.GetPrebookedJobs()).AvailableJobs, j => j.CabBookingRequest.BookingIdGuid == guid);

            await driver.Bookings.AcceptBooking(booking);

            // After acceptance the booking moves from AvailableJobs to AcceptedJobs for that
            // driver.
            var jobs = await driver.Bookings.GetPrebookedJobs();
            Assert.DoesNotContain(jobs.AvailableJobs, j => j.CabBookingRequest.BookingIdGuid == guid);
            Assert.Contains(jobs.AcceptedJobs, j => j.CabBookingRequest.BookingIdGuid == guid);
            // A different driver can't confirm it; only the one who accepted can.
            Assert.False(await (await fixture.NewAccount(true)).Bookings.ConfirmPreBooking(guid));
            Assert.True(await driver.Bookings.ConfirmPreBooking(guid));
        }

        [Fact]
        public async Task PassengerOnBoard_ThenTakePaymentOfAnAllowedType()
        {
            var (passenger, driver, accepted) = await AcceptedBooking();
            var guid = accepted.CabBookingRequest.BookingIdGuid;

            // The allowed types for this booking, in this order.
            Assert.Equal(new[] { PaymentType.Cash, PaymentType.Card }, await driver.Bookings.AvailablePaymentTypesForBooking(accepted));
            // Only the driver side may mark the passenger on board; the passenger's call answers
            // false.
            Assert.False(await passenger.Bookings.PassengerOnBoard(guid));
            Assert.True(await driver.Bookings.PassengerOnBoard(guid));
            // Account is not among the allowed types, so the payment is refused. An allowed type
            // succeeds once, and a second payment for the same booking is refused.
            Assert.False(await driver.Bookings.TakePayment(guid, PaymentType.Account, 12.50m));
            Assert.True(await driver.Bookings.TakePayment(guid, PaymentType.Card, 12.50m));
            Assert.False(await driver.Bookings.TakePayment(guid, PaymentType.Card, 12.50m));
            Assert.Equal(12.50m, (await driver.Drivers.GetAccountBalances()).TotalCash);
        }

        [Fact]
        public async Task CallNow_SendsPassengersLocation()
        {
            var passenger = await fixture.NewAccount(false);

            await passenger.Bookings.CallNow(53.8, -1.55);

            // Reads the server's State directly, by token, to confirm the coordinates were stored
            // against the caller.
            var account = fixture.Server.State.AccountByToken(passenger.Token.AccessToken);
            Assert.Equal((53.8, -1.55), (account.Latitude, account.Longitude));
        }

        [Fact]
        public async Task SavePreBookConfirmation_StoresPushedBookingForTheDriver()
        {
            // A pre-booking accepted by a driver; the passenger session isn't needed.
            var (_, driver, accepted) = await AcceptedBooking(DateTime.Now.AddDays(1));
            // A fresh Session has no token and an empty database, like a device receiving the
            // booking as a pushed message.
            var fresh = new Session();

            // The accepted response is serialised to JSON, the form SavePreBookConfirmation takes.
            var saved = await fresh.Bookings.SavePreBookConfirmation(JsonConvert.SerializeObject(accepted));

            var local = await fresh.Bookings.GetBookingByGuid(saved.CabBookingRequest.BookingIdGuid);
            // The saved row is marked as the driver's and takes the driver's registered name and
            // the pre-book date from the payload.
            Assert.True(local.IsDriver);
            Assert.Equal("Dan Driver", local.DriverName);
            Assert.NotNull(local.PreBookDate);
        }

        #endregion

        #region DriverService

        [Fact]
        public async Task Duty_SetGetAndToggle_RaiseDutyChanged()
        {
            var driver = await fixture.NewAccount(true);
            var seen = new List<bool>();
            // The handler records each value raised, in order.
            driver.Drivers.DutyChanged += (s, v) => seen.Add(v);

            Assert.True(await driver.Drivers.SetDuty(true));
            Assert.True(await driver.Drivers.GetDuty());
            Assert.False(await driver.Drivers.ToggleDuty());
            Assert.False(await driver.Drivers.GetDuty());

            // Four calls give four events: the SetDuty, both GetDuty reads and ToggleDuty each
            // raise DutyChanged. ToggleDuty from true returns the new value, false.
            Assert.Equal(new[] { true, true, false, false }, seen);
        }

        [Fact]
        public async Task OperatorDuty_SetAndGet_RaiseOperatorDutyChanged()
        {
            var driver = await fixture.NewAccount(true);
            var seen = new List<bool>();
            driver.Drivers.OperatorDutyChanged += (s, v) => seen.Add(v);

            Assert.True(await driver.Drivers.SetOperatorDuty(true));
            Assert.True(driver.Drivers.CurrentOperatorDuty);
            // SetOperatorDuty returns the resulting duty, so setting false returns false.
            Assert.False(await driver.Drivers.SetOperatorDuty(false));
            Assert.False(await driver.Drivers.GetOperatorDuty());

            // Three events for two sets and one GetOperatorDuty. Reading the CurrentOperatorDuty
            // property raises none.
            Assert.Equal(new[] { true, false, false }, seen);
        }

        [Fact]
        public async Task Credits_SetDecrementAndBalances()
        {
            var driver = await fixture.NewAccount(true);

            // Setting 5 returns the total and decrementing returns the new total, 4. The action
            // log then holds 5 followed by -1, and TotalCredits agrees with 4.
            Assert.Equal(5, await driver.Drivers.SetDriverCreditTotal(5));
            Assert.Equal(4, await driver.Drivers.DecrementDriverCredit());
            Assert.Equal(4, await driver.Drivers.GetDriverCreditTotal());
            Assert.Equal(new[] { 5, -1 }, (await driver.Drivers.GetDriverCreditActions()).Select(a => a.ActionValue));
            Assert.Equal(4, (await driver.Drivers.GetAccountBalances()).TotalCredits);
        }

        [Fact]
        public async Task CouncilAreas_AndSendLocation()
        {
            var driver = await fixture.NewAccount(true);

            // Leeds is the council area NewAccount registers drivers under.
            Assert.Contains("Leeds", await driver.Drivers.GetCouncilAreas());
            await driver.Drivers.SendLocation(new Location { Latitude = 53.81, Longitude = -1.57 });

            // The stored location is read from the server's State, found by the driver's email.
            var account = fixture.Server.State.AccountByEmail(driver.Token.Username);
            Assert.Equal(53.81, account.Latitude);
        }

        [Fact]
        public async Task RegisterNotificationsToken_ThenRegisteredForThatInstanceOnly()
        {
            var driver = await fixture.NewAccount(true);
            await driver.Drivers.SetDuty(true);
            // Before any token is registered, the account reports not registered.
            Assert.False(await driver.Drivers.GetIsGCMRegistered());

            await driver.Drivers.RegisterNotificationsToken("device-token", SourceApp.Driver, MessageType.IIDGCMS, "iid-1");

            Assert.True(await driver.Drivers.GetIsGCMRegistered());
            // The instance-id check matches only the id given at registration, "iid-1", not
            // another id.
            Assert.True(await driver.Drivers.GetIsIIDGCMRegistered("iid-1"));
            Assert.False(await driver.Drivers.GetIsIIDGCMRegistered("iid-2"));
            // Registering the token leaves the duty set above in place.
            Assert.True(driver.Drivers.CurrentDuty);
        }

        [Fact]
        public async Task AcceptOffer_AcceptsOnServer_StoresBookingAndDropsOffer()
        {
            var driver = await fixture.NewAccount(true);
            await driver.Drivers.SetDuty(true);
            var passenger = await fixture.NewAccount(false);
            var booking = await passenger.Bookings.CreateBooking(NewRequest());
            var guid = booking.CabBookingRequest.BookingIdGuid;
            // Stores the request locally as an offer, as a received offer would be.
            await driver.Drivers.SaveJobOffer(booking.CabBookingRequest);

            // Assert.Single proves the new session's database holds exactly this one offer before
            // it is accepted.
            var accepted = await driver.Drivers.AcceptOffer(Assert.Single(await driver.Drivers.CurrentOffers()));

            Assert.Equal(BookingResponseStatus.DriverAccepted, accepted.BookingResponseStatus);
            // Accepting removes the offer and stores the booking locally with the passenger's name
            // as the driver's current booking.
            Assert.False(await driver.Drivers.OfferExists(guid));
            var current = await driver.Drivers.GetCurrentBooking();
            Assert.Equal(guid, current.BookingGuid);
            Assert.Equal("Pat Rider", current.PassengerName);
            Assert.True(await driver.Drivers.PassengerOnBoard(guid));
            // The offer also appears among recent messages with type JobOffer.
            Assert.Contains(await driver.Drivers.GetRecentMessages(), m => m.Type == "JobOffer");
        }

        #endregion

        #region PassengerService, FareService, geocoder, RemoteApiService, UrlService

        [Fact]
        public async Task PassengerService_CharitiesPaymentTypesAndRegistration()
        {
            var passenger = await fixture.NewAccount(false);

            // FOOD01 is the referral code NewAccount registers passengers with.
            Assert.Contains(await passenger.Passengers.GetCharities(), c => c.ReferralCode == "FOOD01");
            // A new passenger may pay only cash. The seeded passenger also has Account, so the
            // types come from the account, not from a fixed list.
            Assert.Equal(new[] { PaymentType.Cash }, await passenger.Passengers.AvailablePaymentTypes());
            var seeded = await Session.SignIn(ServerFixture.Passenger, ServerFixture.PassengerPassword);
            Assert.Equal(new[] { PaymentType.Cash, PaymentType.Account }, await seeded.Passengers.AvailablePaymentTypes());
            Assert.False(await passenger.Passengers.GetIsIIDGCMRegistered("iid"));
        }

        [Fact]
        public async Task GetFares_FromStraightLineDistance()
        {
            var passenger = await fixture.NewAccount(false);
            var request = NewRequest();
            var waypoints = new List<Address> { request.PickUpAddress, request.Destinations[0] };

            // Built on the passenger's UrlService, so the fare request carries that session's
            // token.
            var fare = await new FareService(passenger.Url).GetFares(waypoints, DateTime.Now);

            // About 1.9 miles between Park Row and Otley Road: 3.00 + 2.00 a mile.
            Assert.InRange(fare.ActualFare, 6.6m, 6.9m);
            // The quote is a band, with the actual fare strictly inside it.
            Assert.True(fare.LowerFare < fare.ActualFare && fare.ActualFare < fare.UpperFare);
        }

        [Fact]
        public async Task Geocoder_AddressPostcodeCoordinatesAndNoMatch()
        {
            // Built on empty settings, so the geocoder sends no token.
            var geocoder = new GoogleGeocodeService(new UrlService(new TestSettings()));

            var location = await geocoder.GeocodeAddress("12 Park Row, Leeds");
            Assert.Equal(53.7985, location.lat);
            var address = await geocoder.GeocodeFormattedAddress("LS6 3AA");
            Assert.Equal(("Otley Road", " 3", "Leeds", "LS6 3AA"), (address.Street, address.Building, address.Town, address.PostCode));
            // A decimal comma in the phone's culture still sends "53.7951,-1.5476".
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            Address reverse;
            try
            {
                reverse = await geocoder.ReverseGeocodeAddress(53.7951, -1.5476);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(("Leeds Station", "New Station Street"), (reverse.Building, reverse.Street));
            // A formatted lookup with no match returns an address with a null Street. The plain
            // address lookup instead throws InvalidOperationException.
            Assert.Null((await geocoder.GeocodeFormattedAddress("Nowhere Lane")).Street);
            await Assert.ThrowsAsync<InvalidOperationException>(() => geocoder.GeocodeAddress("Nowhere Lane"));
        }

        [Fact]
        public async Task RemoteApiService_UserGuidAndRegId()
        {
            var passenger = await fixture.NewAccount(false);
            // RemoteApiService takes the token as an argument on each call rather than from
            // settings.
            var api = new RemoteApiService(passenger.Url);

            var guid = await api.GetUserGuid(passenger.Token.AccessToken);

            // The guid returned must equal the one the server's State holds for this account.
            Assert.Equal(fixture.Server.State.AccountByEmail(passenger.Token.Username).UserGuid, guid);
            Assert.True(await api.UpdateUserGCMRegId("reg-1", passenger.Token.AccessToken));
        }

        [Fact]
        public async Task UrlService_UnknownToken_RaisesAuthenticationErrorOrThrows()
        {
            // The session holds a token the server doesn't know. With no AuthenticationError
            // handler, the failure surfaces as a WebException.
            var session = new Session();
            session.Settings.AuthToken = "unknown";
            await Assert.ThrowsAsync<WebException>(() => session.Bookings.GetCurrentBooking());

            int raised = 0, started = 0, ended = 0;
            session.Url.AuthenticationError += () => raised++;
            session.Url.StartedRequest += () => started++;
            session.Url.EndedRequest += () => ended++;
            // With a handler subscribed, the same call returns null instead of throwing. The
            // handler fires once, and the single request raises one start and one end.
            Assert.Null(await session.Bookings.GetCurrentBooking());
            Assert.Equal(1, raised);
            Assert.Equal((1, 1), (started, ended));

            // With no reply, each status call answers false.
            Assert.False(await session.Bookings.CancelBooking("x", "?"));
            Assert.False(await session.Bookings.PassengerOnBoard("x"));
            Assert.False(await session.Bookings.TakePayment("x", PaymentType.Cash, 1m));
            Assert.False(await session.Bookings.ConfirmPreBooking("x"));
            Assert.False(await session.Drivers.PassengerOnBoard("x"));
            Assert.False(await session.Auth.UpdatePassword("a", "b"));
        }

        #endregion
    }
}
