/*
 * Wraps the driver-side calls of a remote dispatch API and keeps incoming job offers in a local
 * database table. The set and get duty calls go through UrlService, raise DutyChanged or
 * OperatorDutyChanged with the server's reply, and then cache that reply in CurrentDuty or
 * CurrentOperatorDuty. Job offers arrive as CabBookingRequest objects or their JSON and are stored
 * once per booking guid as CurrentOffer rows. They are listed while their timeout lasts, and are
 * then either flagged as declined or accepted through BookingService, which deletes the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarvaTra.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarvaTra.Core.Extensions;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using GarvaTra.Core.Persistence.Model;
using GarvaTra.Core.Persistence;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;

namespace GarvaTra.Core.Services
{
    public class DriverService
    {
        #region Properties

        /// <summary>
        /// Performs every remote call in this class; the generic arguments give the request body
        /// type and the reply type.
        /// </summary>
        private readonly UrlService urlService;

        /// <summary>
        /// Gives access to the local connection that holds the CurrentOffer rows.
        /// </summary>
        private readonly DatabaseService dbService;

        /// <summary>
        /// Receives accepted offers and server booking states so the local booking records follow
        /// the server.
        /// </summary>
        private readonly BookingService bookingService;

        /// <summary>
        /// Cached duty flags from the last set or get call; ToggleDuty does not change them.
        /// </summary>
        public bool CurrentDuty, CurrentOperatorDuty;

        #endregion Properties

        #region Constructor

        public DriverService(
            UrlService _urlService,
            DatabaseService _dbService,
            BookingService _bookingService)
        {
            urlService = _urlService;
            dbService = _dbService;
            bookingService = _bookingService;
        }

        #endregion Constructor

        #region event handlers

        /// <summary>
        /// Carries the duty value the server returned, which can differ from the value that was
        /// requested.
        /// </summary>
        public event EventHandler<bool> DutyChanged;

        public event EventHandler<bool> OperatorDutyChanged;

        #endregion event handlers

        /// <summary>
        /// Sends the requested state, but the value that is reported and cached is the one in the
        /// server's reply.
        /// </summary>
        public async Task<bool> SetDuty(bool isOnDuty)
        {
                var updatedDuty = await urlService.LoadUrlAsync<DriverDutyRequest, DriverDutyRequest>(
                "https://system2.dispatch.example//api/cabgoapi/SetDriverDuty",
                                            new DriverDutyRequest { IsAvailable = isOnDuty });

                // Handlers run before CurrentDuty is assigned, so a handler that reads CurrentDuty
                // still sees the previous value.
                if (DutyChanged != null)
                    DutyChanged(this, updatedDuty.IsAvailable);

                CurrentDuty = updatedDuty.IsAvailable;

                return CurrentDuty;
            
        }

        /// <summary>
        /// Works like SetDuty, but for the operator duty flag and OperatorDutyChanged.
        /// </summary>
        public async Task<bool> SetOperatorDuty(bool isOnDuty)
        {
            var updatedDuty = await urlService
                .LoadUrlAsync<
                    DriverDutyRequest,
                    DriverDutyRequest>(
                        "https://system2.dispatch.example//api/cabgoapi/SetDriverOperatorDuty",
                        new DriverDutyRequest { IsAvailable = isOnDuty });

            if (OperatorDutyChanged != null)
                OperatorDutyChanged(this, updatedDuty.IsAvailable);

            CurrentOperatorDuty = updatedDuty.IsAvailable;

            return CurrentOperatorDuty;
        }

        /// <summary>
        /// Reads the server's duty state without changing it; listeners are still notified, so a UI
        /// can refresh from this call alone.
        /// </summary>
        public async Task<bool> GetDuty()
        {
            var updatedDuty = await urlService.LoadUrlAsync<bool, bool>(
                "https://system2.dispatch.example//api/cabgoapi/GetDriverDuty");

            if (DutyChanged != null)
                DutyChanged(this, updatedDuty);
            CurrentDuty = updatedDuty;
            return CurrentDuty;
        }

        public async Task<bool> GetOperatorDuty()
        {
            var updatedDuty = await urlService.LoadUrlAsync<bool, bool>(
                "https://system2.dispatch.example//api/cabgoapi/GetDriverOperatorDuty");

            if (OperatorDutyChanged != null)
                OperatorDutyChanged(this, updatedDuty);

            CurrentOperatorDuty = updatedDuty;

            return CurrentOperatorDuty;
        }

        /// <summary>
        /// The new state reaches callers only through DutyChanged and the return value; CurrentDuty
        /// keeps its old value.
        /// </summary>
        public async Task<bool> ToggleDuty()
        {
                // The reply is an object such as {"IsAvailableForWork":true}, read as an
                // ExpandoObject so IsAvailableForWork is resolved at run time.
                dynamic updatedDuty = await urlService.LoadUrlAsync<bool, System.Dynamic.ExpandoObject>(
                "https://system2.dispatch.example//api/cabgoapi/ToggleDriverDuty", true);

                // IsAvailableForWork is resolved at run time, so a reply without that member
                // throws here instead of returning a value.
                if (DutyChanged != null)
                    DutyChanged(this, updatedDuty.IsAvailableForWork);

                return updatedDuty.IsAvailableForWork;
          
        }

        public async Task<bool> GetIsGCMRegistered()
        {
            var isGCMRegistered = await urlService.LoadUrlAsync<bool, bool>(
                "https://system2.dispatch.example//api/cabgoapi/GetIsGCMRegistered");

            // CurrentDuty keeps the duty state that GetDuty and SetDuty set there.
            return isGCMRegistered;
        }

        public async Task<bool> GetIsIIDGCMRegistered(string iid)
        {
            var isIIDGCMRegistered = await urlService.LoadUrlAsync<IsIIDGCMRegisteredModel, bool>(
                "https://system2.dispatch.example//api/cabgoapi/GetIsIIDGCMRegistered",
                new IsIIDGCMRegisteredModel { InstanceId = iid });

            return isIIDGCMRegistered;
        }

        /// <summary>
        /// The body sent is just the value true; the reply list is returned as the service gives
        /// it.
        /// </summary>
        public async Task<List<CreditActionResponse>> GetDriverCreditActions()
        {
            return await urlService.LoadUrlAsync<bool, List<CreditActionResponse>>(
               "https://system2.dispatch.example//api/cabgoapi/GetDriverCreditActions", true);
        }

        [Obsolete("Use GetAccountBalances instead")]
        public async Task<int> GetDriverCreditTotal()
        {
            var result = await urlService.LoadUrlAsync<bool, int>(
                "https://system2.dispatch.example//api/cabgoapi/GetDriverCreditTotal", true);
            return result;
        }


        public async Task<AccountBalances> GetAccountBalances()
        {
            return await urlService.LoadUrlAsync<AccountBalances>(
                "https://system2.dispatch.example//api/cabgoapi/GetAccountBalances");
        }


        public async Task<int> DecrementDriverCredit()
        {
            var result = await urlService.LoadUrlAsync<bool, int>(
                "https://system2.dispatch.example//api/cabgoapi/DecrementDriverCredit", true);
            return result;
        }

        /// <summary>
        /// Sends the new total as the request body and returns the total that the server replies
        /// with.
        /// </summary>
        public async Task<int> SetDriverCreditTotal(int newTotal)
        {
            var result = await urlService.LoadUrlAsync<int, int>(
                "https://system2.dispatch.example//api/cabgoapi/SetDriverCreditTotal", newTotal);
            return result;
        }

        /// <summary>
        /// Passes no request body; the meaning of the third argument lies in UrlService.
        /// </summary>
        public async Task<List<string>> GetCouncilAreas()
        {
            return await urlService.LoadUrlAsync<List<string>, List<string>>(
                "https://system2.dispatch.example//api/cabgoapi/GetCouncilAreas", null, false);
        }

        public async Task SendLocation(Location location)
        {
            await urlService.LoadUrlAsync<Location, bool>(
                "https://system2.dispatch.example/api/cabgoapi/SendLocation", location);
        }

        public async Task RegisterNotificationsToken(string deviceToken, SourceApp app, MessageType type, string instanceId)
        {
            await
                urlService.LoadUrlAsync<NotificationsToken, bool>(
                    "https://system2.dispatch.example/api/cabgoapi/SendDeviceToken",
                    new NotificationsToken
                    {
                        DeviceToken = deviceToken,
                        App = app,
                        Type = type,
                        InstanceId = instanceId
                    });
        }

        /// <summary>
        /// Registers without an instance id by passing an empty string to the four-argument
        /// overload.
        /// </summary>
        public async Task RegisterNotificationsToken(string deviceToken, SourceApp app, MessageType type)
        {
            await RegisterNotificationsToken(deviceToken, app, type, "");
        }

        /// <summary>
        /// Saves a current booking to the database
        /// if an offer with the same id exists, it won't be saved
        /// </summary>
        /// <param name="bookingRequestJson">a json model (CabBookingRequest)</param>
        /// <returns></returns>
        public async Task<bool> SaveJobOffer(string bookingRequestJson)
        {
                // A JSON string that does not describe a CabBookingRequest can make
                // DeserializeObject throw here, outside the try block of the overload it calls.
                var bookingRequest = JsonConvert.DeserializeObject<CabBookingRequest>(bookingRequestJson);
                return await SaveJobOffer(bookingRequest);
        }

        /// <summary>
        /// Returns true only when a new row was inserted; a duplicate guid, a failed insert or any
        /// exception gives false.
        /// </summary>
        public async Task<bool> SaveJobOffer(CabBookingRequest bookingRequest)
        {
            try
            {
                //check if an offer exists already
                var existingOffer = await dbService.Connection.Table<CurrentOffer>()
                    .Where(c => c.BookingGuid == bookingRequest.BookingIdGuid)
                    .FirstOrDefaultAsync();

                //save the offer if it does not exist in the dbase
                if (existingOffer == null)
                {
                    var bookingRequestJson = JsonConvert.SerializeObject(bookingRequest);
                    // Destination uses the last destination's postcode, its street when that
                    // postcode is empty, or "" when there are no destinations; for destinations
                    // ending in {Street "High St", PostCode ""} it stores "High St".
                    var newOffer = new CurrentOffer
                    {
                        BookingGuid = bookingRequest.BookingIdGuid,
                        Location = bookingRequest.PickUpAddress.PostCode,
                        LocalTimeReceived = DateTime.Now,
                        Latitude = bookingRequest.PickUpAddress.Lat,
                        Longitude = bookingRequest.PickUpAddress.Lng,
                        Timeout = bookingRequest.Timeout,
                        Destination = bookingRequest.Destinations.Any() ?
                               (String.IsNullOrEmpty(bookingRequest.Destinations.Last().PostCode) ?
                                 bookingRequest.Destinations.Last().Street : bookingRequest.Destinations.Last().PostCode)
                                 : "",
                        FareEstimateFrom = bookingRequest.FareEstimateFrom,
                        FareEstimateTo = bookingRequest.FareEstimateTo,
                        PaymentType = bookingRequest.PaymentType,
                        CabBookingRequest = bookingRequestJson
                    };

                    // InsertAsync returns the number of rows added, so 1 means the offer was
                    // saved.
                    var count = await dbService.Connection.InsertAsync(newOffer);
                    return count > 0;
                }
                else
                {
                    //delete offers received more than an hour ago
                    await dbService.Connection.ExecuteAsync("delete from CurrentOffer where LocalTimeReceived < :date",
                        DateTime.Now.AddHours(-1));

                    // Offers older than one hour are cleared only on this duplicate path, never
                    // after a successful insert.
                    return false;
                }
            }
            catch (Exception)
            {
            }

            // Reached only when an exception is caught, for example when PickUpAddress or
            // Destinations is null.
            return false;

        }

        /// <summary>
        /// Counts declined offers too, because declining keeps the row.
        /// </summary>
        public async Task<bool> OfferExists(string bookingGuid)
        {
            var existingOffer = await dbService.Connection.Table<CurrentOffer>()
                    .Where(c => c.BookingGuid == bookingGuid)
                    .CountAsync();

            return existingOffer > 0;
        }

        public async Task<List<CurrentOffer>> CurrentOffers()
        {
            var allOffers = await dbService.Connection.Table<CurrentOffer>()
                .Where(x => !x.Declined)
                .ToListAsync();

            // Timeout is read as milliseconds from the local receive time: an offer received at
            // 10:00:00 with Timeout 30000 is listed until 10:00:30. Expired rows are left in the
            // table.
            return allOffers
                .Where(c => c.LocalTimeReceived.Ticks + TimeSpan.FromMilliseconds(c.Timeout).Ticks > DateTime.Now.Ticks)
                .ToList();
        }

        public async Task<CabBookingResponse> AcceptOffer(CurrentOffer offer)
        {
            var bookingResponse = new CabBookingResponse
            {
                CabBookingRequest = JsonConvert.DeserializeObject<CabBookingRequest>(offer.CabBookingRequest),
                BookingResponseStatus = BookingResponseStatus.DriverAccepted,
                Message = "",
                StatusOk = true
            };

            // BookingService may answer with a different status, for example when the booking is
            // no longer available.
            var updatedBooking = await bookingService.AcceptBooking(bookingResponse);

            // The local booking status is updated only while the reply still says DriverAccepted.
            if (updatedBooking.BookingResponseStatus == BookingResponseStatus.DriverAccepted)
                await bookingService.UpdateBookingStatus(updatedBooking, true);

            //delete the current offer
            await dbService.Connection.DeleteAsync(offer);

            // The offer row has already been deleted whatever status came back; if AcceptBooking
            // throws, the row stays.
            return updatedBooking;
        }

        /// <summary>
        /// Returns the number of rows updated: 0 when no offer has this guid, 1 when it was
        /// flagged.
        /// </summary>
        public async Task<int> DeclineOffer(string bookingGuid)
        {
            //find offer
            var offer = await dbService.Connection.Table<CurrentOffer>()
                .Where(c => c.BookingGuid == bookingGuid)
                .FirstOrDefaultAsync();

            // FirstOrDefaultAsync yields null when no offer has this guid; nothing is updated then.
            if (offer == null)
                return 0;
            // The row is flagged rather than deleted, so CurrentOffers hides it while SaveJobOffer
            // still treats the guid as known and will not store it again.
            offer.Declined = true;
            var result = await dbService.Connection.UpdateAsync(offer);
            return result;
        }

        /// <summary>
        /// Returns null when the server reports no current booking; otherwise the booking is read
        /// back from the local store after the server state is applied.
        /// </summary>
        public async Task<Booking> GetCurrentBooking()
        {
            var bookingResponse = await urlService.LoadUrlAsync<CabBookingResponse>(
                "https://system2.dispatch.example//api/cabgoapi/CurrentBooking");

            if (bookingResponse == null)
                return null;

            // Must run before the lookup below, so that GetBookingByGuid finds the booking with
            // the server's latest status.
            await bookingService.UpdateBookingStatus(bookingResponse, true);

            var bookRequest = bookingResponse.CabBookingRequest;
            return await bookingService.GetBookingByGuid(bookRequest.BookingIdGuid);
        }

        /// <summary>
        /// Sends only the booking id; the reply is read as loose JSON, and only its status is
        /// checked.
        /// </summary>
        public async Task<bool> PassengerOnBoard(string bookingId)
        {
            //call the webservice
            var reply = await urlService.LoadUrlAsync<PassengerOnBoardRequest, JObject>(
                "https://system2.dispatch.example//api/cabgoapi/PassengerOnBoard",
                new PassengerOnBoardRequest { BookingId = bookingId });

            //check if status is success; no reply or no status is a failure
            return reply.HasStatus("success");
        }

        public async Task<List<RecentMessage>> GetRecentMessages()
        {
            return await urlService.LoadUrlAsync<List<RecentMessage>>(
                "https://system2.dispatch.example//api/cabgoapi/RecentMessages");
        }
    }
}
