/*
 * Stand-in for the booking web API, the fare API and Google's geocoder: every URL that the app's
 * services call, each answer worked out from the stored state and the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;
using GarvaTra.Core.Models.FareApiModels;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static GarvaTra.Core.Models.AccountBindingModels;

namespace GarvaTra.Stubs.ApiServer
{
    /// <summary>
    /// Answers the app's booking, fare and geocoding calls from the shared ServerState. Map
    /// registers each route. It reads the body and any bearer token, looks up the caller, and
    /// returns 401 for an unknown caller on a signed-in route. Otherwise, under a lock on the
    /// state, it runs the handler, saves the state and sends the result as JSON. Handlers change
    /// accounts, tokens and bookings in place and queue notices to other accounts, so each call
    /// sees the effects of the ones before it. A booking moves from RequestBooking through
    /// AcceptBooking and PassengerOnBoard to Complete at TakePayment. A cancelled or completed
    /// booking is no longer open to OpenBookingOf. Fares add a base charge to a per-mile charge
    /// over the great-circle miles between waypoints.
    /// </summary>
    public class Endpoints
    {
        /// <summary>One request as a handler sees it: the signed-in account, the body, the query.</summary>
        class Call
        {
            public Account Caller;
            public string Body;
            public HttpContext Context;
            public T Read<T>() => JsonConvert.DeserializeObject<T>(Body);
            public string Query(string name) => Context.Request.Query[name];
        }

        readonly WebApplication app;
        readonly ServerState state;

        Endpoints(WebApplication app, ServerState state)
        {
            this.app = app;
            this.state = state;
        }

        void Map(string verb, string path, bool authenticated, Func<Call, object> handler)
        {
            app.MapMethods(path, new[] { verb }, async (HttpContext ctx) =>
            {
                var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                var header = (string)ctx.Request.Headers["Authorization"];
                var token = header != null && header.StartsWith("Bearer ") ? header.Substring(7) : null;
                lock (state)
                {
                    var call = new Call { Caller = state.AccountByToken(token), Body = body, Context = ctx };
                    if (authenticated && call.Caller == null)
                        return Results.StatusCode(401);
                    var result = handler(call);
                    state.Save();
                    return result as IResult ?? Results.Content(JsonConvert.SerializeObject(result), "application/json");
                }
            });
        }

        static object Status(bool success, string ok = "success") => new { status = success ? ok : "failed" };

        public static void MapAll(WebApplication app, ServerState state)
        {
            var e = new Endpoints(app, state);
            e.MapAccounts();
            e.MapBookings();
            e.MapDrivers();
            e.MapFaresAndGeocoder();
        }

        #region Accounts

        void MapAccounts()
        {
            Map("POST", "/Token", false, c =>
            {
                var form = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(c.Body);
                var account = state.AccountByEmail(form["username"]);
                if ((string)form["grant_type"] != "password")
                    return Results.Content("{\"error\":\"unsupported_grant_type\"}", "application/json", null, 400);
                if (account == null || account.Password != (string)form["password"])
                    return Results.Content("{\"error\":\"invalid_grant\",\"error_description\":\"The user name or password is incorrect.\"}", "application/json", null, 400);
                var token = Guid.NewGuid().ToString("N");
                state.Tokens[token] = account.UserGuid;
                var issued = DateTime.UtcNow;
                return new JObject
                {
                    ["access_token"] = token,
                    ["token_type"] = "bearer",
                    ["expires_in"] = 1209599,
                    ["userName"] = account.Profile.Email,
                    ["roles"] = account.Roles,
                    [".issued"] = issued.ToString("R"),
                    [".expires"] = issued.AddSeconds(1209599).ToString("R")
                };
            });
            Map("POST", "/api/AccountApi/Logout", true, c =>
            {
                foreach (var t in state.Tokens.Where(t => t.Value == c.Caller.UserGuid).Select(t => t.Key).ToList())
                    state.Tokens.Remove(t);
                return new { };
            });
            Map("POST", "/api/GarvaTraApi/IsAuthorised", true, c => new IsAuthorisedResponse { Authorised = true, AuthDate = DateTime.Now.Ticks, Status = "OK" });
            Map("POST", "/api/AccountApi/GetVersionCode", false, c => state.AppVersions);
            Map("POST", "/api/AccountApi/Register", false, c =>
            {
                var model = c.Read<RegisterBindingModel>();
                if (string.IsNullOrWhiteSpace(model?.Email) || string.IsNullOrEmpty(model.Password))
                    return new RegisterResponse { StatusOk = false, Message = "An e-mail address and a password are required." };
                if (state.AccountByEmail(model.Email) != null)
                    return new RegisterResponse { StatusOk = false, Message = $"The e-mail address {model.Email} is already registered." };
                var password = model.Password;
                model.Password = null;
                state.Accounts.Add(new Account
                {
                    UserGuid = Guid.NewGuid().ToString(),
                    Password = password,
                    Roles = model.IsDriver ? "Driver" : "Passenger",
                    Profile = model
                });
                return new RegisterResponse { StatusOk = true, Message = "Registration successful." };
            });
            Map("GET", "/api/cabgoapi/GetProfile", true, c => c.Caller.Profile);
            Map("POST", "/api/cabgoapi/UpdateProfile", true, c =>
            {
                var p = c.Read<RegisterBindingModel>();
                p.Email = c.Caller.Profile.Email;
                p.Password = null;
                p.IsDriver = c.Caller.Profile.IsDriver;
                c.Caller.Profile = p;
                return Status(true, "ok");
            });
            Map("POST", "/api/cabgoapi/UpdatePassword", true, c =>
            {
                var body = JObject.Parse(c.Body);
                var ok = (string)body["oldpassword"] == c.Caller.Password && !string.IsNullOrEmpty((string)body["newpassword"]);
                if (ok)
                    c.Caller.Password = (string)body["newpassword"];
                return Status(ok, "ok");
            });
            Map("GET", "/api/appapi/GetUserGuid", true, c => c.Caller.UserGuid);
            Map("GET", "/api/cabgoapi/UpdateRegId", true, c =>
            {
                c.Caller.RegId = c.Query("regId");
                return !string.IsNullOrEmpty(c.Caller.RegId);
            });
            Map("GET", "/api/cabgoapi/GetCharities", false, c => state.Charities);
            Map("GET", "/api/cabgoapi/AvailablePaymentTypes", true, c => PassengerPaymentTypes(c.Caller));
        }

        #endregion

        #region Bookings

        static ProfileDriverInfoResponse DriverInfo(Account driver)
        {
            var names = (driver.Profile.Name ?? "").Split(new[] { ' ' }, 2);
            return new ProfileDriverInfoResponse
            {
                FirstName = names[0],
                LastName = names.Length > 1 ? names[1] : "",
                BadgeNumber = driver.Profile.BadgeNumber,
                VehicleReg = driver.Profile.VehicleReg,
                VehicleColour = driver.Profile.VehicleColour,
                VehicleMake = driver.Profile.VehicleMake,
                VehicleModel = driver.Profile.VehicleModel
            };
        }

        static List<PaymentType> PaymentTypes(IEnumerable<Account> drivers)
        {
            var types = new List<PaymentType> { PaymentType.Cash };
            if (drivers.Any(d => d.Profile.AcceptCardPayments))
                types.Add(PaymentType.Card);
            if (drivers.Any(d => d.Profile.AcceptAccountPayments))
                types.Add(PaymentType.Account);
            return types;
        }

        /// <summary>Cash always; card once the passenger's card is set up; account for account holders.</summary>
        static List<PaymentType> PassengerPaymentTypes(Account passenger)
        {
            var types = new List<PaymentType> { PaymentType.Cash };
            if (passenger.CardSetUp)
                types.Add(PaymentType.Card);
            if (passenger.AccountHolder)
                types.Add(PaymentType.Account);
            return types;
        }

        /// <summary>The booking, when the caller is its passenger or driver and it is still open.</summary>
        ServerBooking OpenBookingOf(Account caller, string guid)
        {
            var b = state.BookingByGuid(guid);
            var party = b != null && (b.Request.CustomerUserGuid == caller.UserGuid || b.Request.DriverUserGuid == caller.UserGuid);
            return party && !b.Cancelled && b.Response.BookingResponseStatus != BookingResponseStatus.Complete ? b : null;
        }

        ServerBooking DriversBooking(Account caller, string guid, params BookingResponseStatus[] allowed)
        {
            var b = OpenBookingOf(caller, guid);
            return b != null && b.Request.DriverUserGuid == caller.UserGuid && allowed.Contains(b.Response.BookingResponseStatus) ? b : null;
        }

        void MapBookings()
        {
            Map("POST", "/api/cabgoapi/RequestBooking", true, c =>
            {
                var request = c.Read<CabBookingRequest>();
                request.BookingIdGuid = string.IsNullOrEmpty(request.BookingIdGuid) ? Guid.NewGuid().ToString() : request.BookingIdGuid;
                request.CustomerUserGuid = c.Caller.UserGuid;
                request.CustomerName = string.IsNullOrEmpty(request.CustomerName) ? c.Caller.Profile.Name : request.CustomerName;
                request.CustomerPhone = string.IsNullOrEmpty(request.CustomerPhone) ? c.Caller.Profile.MobileNumber : request.CustomerPhone;
                request.DriverUserGuid = null;
                var drivers = state.Accounts.Where(a => a.IsDriver && a.Duty).ToList();
                var response = new CabBookingResponse
                {
                    CabBookingRequest = request,
                    BookingResponseStatus = drivers.Any() ? BookingResponseStatus.DriversAvailable : BookingResponseStatus.NoDrivers,
                    StatusOk = true,
                    Message = drivers.Any() ? $"{drivers.Count} driver(s) available" : "No drivers available"
                };
                state.Bookings.Add(new ServerBooking { Response = response, Created = DateTime.Now });
                foreach (var d in drivers)
                    state.Notify(d, "JobOffer", "New job from " + request.PickUpAddress?.AsCommaDelimited(), request);
                return response;
            });
            Map("POST", "/api/cabgoapi/AcceptBooking", true, c =>
            {
                var offered = c.Read<CabBookingResponse>();
                var b = state.BookingByGuid(offered.CabBookingRequest?.BookingIdGuid);
                if (!c.Caller.IsDriver || b == null || b.Cancelled || b.Request.DriverUserGuid != null
                    || b.Response.BookingResponseStatus == BookingResponseStatus.Complete)
                    return new CabBookingResponse { CabBookingRequest = offered.CabBookingRequest, BookingResponseStatus = BookingResponseStatus.Failed, Message = "The booking can't be accepted." };
                b.Request.DriverUserGuid = c.Caller.UserGuid;
                b.Response.BookingResponseStatus = BookingResponseStatus.DriverAccepted;
                b.Response.ProfileDriverInfoResponse = DriverInfo(c.Caller);
                b.Response.Message = "Driver accepted";
                state.Notify(state.AccountByGuid(b.Request.CustomerUserGuid), "CustomerJobAccepted", "Your booking was accepted", b.Response);
                return b.Response;
            });
            Map("GET", "/api/cabgoapi/CurrentBooking", true, c => state.Bookings
                .Where(b => OpenBookingOf(c.Caller, b.Request.BookingIdGuid) != null
                    && (c.Caller.IsDriver ? b.Request.DriverUserGuid : b.Request.CustomerUserGuid) == c.Caller.UserGuid)
                .OrderByDescending(b => b.Created).FirstOrDefault()?.Response);
            Map("POST", "/api/cabgoapi/CancelBooking", true, c =>
            {
                var request = c.Read<CancelBookingRequest>();
                var b = OpenBookingOf(c.Caller, request.BookingId);
                if (b == null)
                    return Status(false);
                b.Cancelled = true;
                b.CancelReason = request.Reason;
                var other = b.Request.CustomerUserGuid == c.Caller.UserGuid ? b.Request.DriverUserGuid : b.Request.CustomerUserGuid;
                state.Notify(state.AccountByGuid(other), "CustomerJobCancelled", "Booking cancelled: " + request.Reason,
                    new CancelBookingNotice { BookingId = request.BookingId, Reason = request.Reason, CabBookingResponse = b.Response });
                return Status(true);
            });
            Map("POST", "/api/cabgoapi/PassengerOnBoard", true, c =>
            {
                var b = DriversBooking(c.Caller, c.Read<PassengerOnBoardRequest>().BookingId, BookingResponseStatus.DriverAccepted);
                if (b != null)
                    b.Response.BookingResponseStatus = BookingResponseStatus.PassengerOnBoard;
                return Status(b != null);
            });
            Map("POST", "/api/cabgoapi/TakePayment", true, c =>
            {
                var payment = c.Read<TakePaymentRequest>();
                var b = DriversBooking(c.Caller, payment.BookingId, BookingResponseStatus.DriverAccepted, BookingResponseStatus.PassengerOnBoard);
                if (b == null || payment.Amount <= 0 || !PaymentTypes(new[] { c.Caller }).Contains(payment.PaymentType))
                    return Status(false);
                b.Response.BookingResponseStatus = BookingResponseStatus.Complete;
                b.Request.PaymentType = payment.PaymentType;
                b.AmountPaid = payment.Amount;
                c.Caller.Cash += payment.Amount;
                state.Notify(state.AccountByGuid(b.Request.CustomerUserGuid), "Passenger_PaymentTaken", $"Payment of £{payment.Amount:0.00} taken", b.Response);
                return Status(true);
            });
            Map("POST", "/api/cabgoapi/AvailablePaymentTypesForBooking", true, c =>
            {
                var b = state.BookingByGuid(c.Read<CabBookingResponse>().CabBookingRequest?.BookingIdGuid);
                var driver = b == null ? null : state.AccountByGuid(b.Request.DriverUserGuid ?? c.Caller.UserGuid);
                return driver == null ? new List<PaymentType>() : PaymentTypes(new[] { driver });
            });
            Map("POST", "/api/cabgoapi/ConfirmPreBooking", true, c =>
            {
                var b = OpenBookingOf(c.Caller, c.Read<ConfirmPreBookingRequest>().BookingGuid);
                var ok = b != null && b.Request.PreBookDate != null && b.Request.DriverUserGuid == c.Caller.UserGuid;
                if (ok)
                    b.PreBookConfirmed = true;
                return Status(ok);
            });
            Map("GET", "/api/cabgoapi/GetPassengerBookingsData", true, c =>
            {
                var mine = state.Bookings.Where(b => b.Request.CustomerUserGuid == c.Caller.UserGuid).ToList();
                return new PassengerBookingsData
                {
                    RecentJobs = mine.Where(b => !b.IsPending).OrderByDescending(b => b.Created).Select(b => b.Response).ToList(),
                    PendingJobs = mine.Where(b => b.IsPending).OrderBy(b => b.Request.PreBookDate).Select(b => b.Response).ToList()
                };
            });
            Map("GET", "/api/cabgoapi/GetDriverHistoryData", true, c => new DriverHistoryData
            {
                RecentJobs = state.Bookings.Where(b => b.Request.DriverUserGuid == c.Caller.UserGuid)
                    .OrderByDescending(b => b.Created).Select(b => b.Response).ToList()
            });
            Map("GET", "/api/cabgoapi/GetPrebookedJobs", true, c => new PreBookingResponse
            {
                AvailableJobs = state.Bookings.Where(b => b.IsPending && b.Request.DriverUserGuid == null).Select(b => b.Response).ToList(),
                AcceptedJobs = state.Bookings.Where(b => b.IsPending && b.Request.DriverUserGuid == c.Caller.UserGuid).Select(b => b.Response).ToList()
            });
            Map("POST", "/api/cabgoapi/UpdatePassengerLocation", true, c =>
            {
                var location = c.Read<UpdatePassengerLocationModel>();
                c.Caller.Latitude = location.Lat;
                c.Caller.Longitude = location.Lng;
                return true;
            });
        }

        #endregion

        #region Drivers

        void MapDuty(string name, Func<Account, bool> get, Action<Account, bool> set)
        {
            Map("POST", $"/api/cabgoapi/SetDriver{name}", true, c =>
            {
                set(c.Caller, c.Read<DriverDutyRequest>().IsAvailable);
                return new DriverDutyRequest { IsAvailable = get(c.Caller) };
            });
            Map("POST", $"/api/cabgoapi/GetDriver{name}", true, c => get(c.Caller));
        }

        int AddCredits(Account driver, int value)
        {
            driver.CreditActions.Add(new CreditActionResponse
            {
                Id = driver.CreditActions.Count + 1,
                DriverUserId = driver.UserGuid,
                ActionValue = value,
                TimeStamp = DateTime.Now
            });
            return driver.Credits;
        }

        void MapDrivers()
        {
            MapDuty("Duty", a => a.Duty, (a, v) => a.Duty = v);
            MapDuty("OperatorDuty", a => a.OperatorDuty, (a, v) => a.OperatorDuty = v);
            Map("POST", "/api/cabgoapi/ToggleDriverDuty", true, c =>
            {
                c.Caller.Duty = !c.Caller.Duty;
                return new { IsAvailableForWork = c.Caller.Duty };
            });
            Map("POST", "/api/cabgoapi/GetIsGCMRegistered", true, c => !string.IsNullOrEmpty(c.Caller.DeviceToken));
            Map("POST", "/api/cabgoapi/GetIsIIDGCMRegistered", true, c =>
                !string.IsNullOrEmpty(c.Caller.DeviceToken) && c.Caller.InstanceId == c.Read<IsIIDGCMRegisteredModel>().InstanceId);
            Map("POST", "/api/cabgoapi/SendDeviceToken", true, c =>
            {
                var token = c.Read<NotificationsToken>();
                c.Caller.DeviceToken = token.DeviceToken;
                c.Caller.InstanceId = token.InstanceId;
                return true;
            });
            Map("POST", "/api/cabgoapi/GetDriverCreditActions", true, c => c.Caller.CreditActions);
            Map("POST", "/api/cabgoapi/GetDriverCreditTotal", true, c => c.Caller.Credits);
            Map("GET", "/api/cabgoapi/GetAccountBalances", true, c => new AccountBalances { TotalCredits = c.Caller.Credits, TotalCash = c.Caller.Cash });
            Map("POST", "/api/cabgoapi/DecrementDriverCredit", true, c => c.Caller.Credits > 0 ? AddCredits(c.Caller, -1) : 0);
            Map("POST", "/api/cabgoapi/SetDriverCreditTotal", true, c => AddCredits(c.Caller, c.Read<int>() - c.Caller.Credits));
            Map("POST", "/api/cabgoapi/GetCouncilAreas", false, c => state.CouncilAreas);
            Map("POST", "/api/cabgoapi/SendLocation", true, c =>
            {
                var location = c.Read<Location>();
                c.Caller.Latitude = location.Latitude;
                c.Caller.Longitude = location.Longitude;
                return true;
            });
            Map("GET", "/api/cabgoapi/RecentMessages", true, c => c.Caller.Messages.OrderByDescending(m => m.Sent).ToList());
        }

        #endregion

        #region Fares and geocoder

        static double Miles(double lat1, double lng1, double lat2, double lng2)
        {
            double rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2)
                + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lng2 - lng1) / 2), 2);
            return 3958.8 * 2 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>
        /// Results here carry only formatted_address, geometry.location and the non-empty
        /// address_components, and address components get the same text in long_name and
        /// short_name. Google's Geocoding API results also carry place_id and types.
        /// </summary>
        static object GeocodeResult(Place p) => new
        {
            formatted_address = string.Join(", ", new[] { p.Premise, p.StreetNumber + " " + p.Route, p.Town, p.PostCode }.Where(s => !string.IsNullOrWhiteSpace(s))),
            geometry = new { location = new { lat = p.Lat, lng = p.Lng } },
            address_components = new[]
            {
                new { long_name = p.Premise, short_name = p.Premise, types = new[] { "premise" } },
                new { long_name = p.StreetNumber, short_name = p.StreetNumber, types = new[] { "street_number" } },
                new { long_name = p.Route, short_name = p.Route, types = new[] { "route" } },
                new { long_name = p.Town, short_name = p.Town, types = new[] { "postal_town" } },
                new { long_name = p.County, short_name = p.County, types = new[] { "administrative_area_level_2", "political" } },
                new { long_name = p.PostCode, short_name = p.PostCode, types = new[] { "postal_code" } }
            }.Where(a => !string.IsNullOrEmpty(a.long_name))
        };

        /// <summary>"lat,lng" gives the nearest place; other text the places whose postcode or street it names.</summary>
        List<Place> Geocode(string address)
        {
            var text = (address ?? "").ToLowerInvariant();
            var coordinates = Regex.Match(text, @"^\s*(-?\d+(?:\.\d+)?)\s*,\s*(-?\d+(?:\.\d+)?)\s*$");
            if (coordinates.Success)
            {
                double lat = double.Parse(coordinates.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                double lng = double.Parse(coordinates.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                // A "lat,lng" query returns only the single stored place nearest that point,
                // however far away it is, rather than a result for the point itself as Google's
                // geocoder would.
                return state.Gazetteer.OrderBy(p => Miles(lat, lng, p.Lat, p.Lng)).Take(1).ToList();
            }
            var squeezed = Regex.Replace(text, @"\s+", "");
            // Each stored place scores 2 when the query, with spaces removed, contains its
            // postcode, and 1 when the query contains its street name. For example, "1 High
            // Street, AB1 2CD" scores 3 for a place on High Street at AB1 2CD. Text that names no
            // stored postcode or street gives no places, unlike Google's geocoder, which resolves
            // any address it knows.
            return state.Gazetteer
                .Select(p => new { p, score = (squeezed.Contains(Regex.Replace(p.PostCode.ToLowerInvariant(), @"\s+", "")) ? 2 : 0)
                    + (text.Contains(p.Route.ToLowerInvariant()) ? 1 : 0) })
                .Where(x => x.score > 0 && text.Trim().Length > 0)
                .OrderByDescending(x => x.score).Select(x => x.p).ToList();
        }

        void MapFaresAndGeocoder()
        {
            Map("POST", "/api/fareapi/GetFares", true, c =>
            {
                var points = c.Read<GetFaresRequest>().Waypoints ?? new List<Address>();
                var miles = points.Zip(points.Skip(1), (a, b) => Miles(a.Lat, a.Lng, b.Lat, b.Lng)).Sum();
                var fare = Math.Round(state.Fares.BaseFare + state.Fares.PerMile * (decimal)miles, 2);
                return new FareResponse
                {
                    ActualFare = fare,
                    LowerFare = Math.Round(fare * (1 - state.Fares.Spread), 2),
                    UpperFare = Math.Round(fare * (1 + state.Fares.Spread), 2)
                };
            });
            // This route needs no key and reads only the address parameter. Google's Geocoding API
            // answers REQUEST_DENIED without a valid key and also honours parameters such as
            // region and components.
            Map("GET", "/maps/api/geocode/json", false, c =>
            {
                var places = Geocode(c.Query("address"));
                return new { results = places.Select(GeocodeResult), status = places.Any() ? "OK" : "ZERO_RESULTS" };
            });
        }

        #endregion
    }
}
