/*
 * Manages taxi bookings by pairing a local database, reached through the database service's
 * connection, with remote API calls made through the URL service. CreateBooking stores the pickup
 * address and a booking row keyed by a new GUID before posting the request. That GUID travels
 * inside the request, so later server responses can be matched back to the row by
 * UpdateBookingStatus, the cancel methods and SavePreBookConfirmation. The read methods filter
 * booking rows and then load each pickup address by its Id in a separate query. The remaining
 * methods forward a request to the server and return its reply, reducing status replies to a
 * success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarvaTra.Core.Models;
using GarvaTra.Core.Persistence.Model;
using GarvaTra.Core.Persistence;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarvaTra.Core.Extensions;

namespace GarvaTra.Core.Services
{
	public class BookingService
	{
		/// <summary>
		/// Every local read and write in this class goes through this service's Connection.
		/// </summary>
		private DatabaseService dbSvc;
		private UrlService urlSvc;

		public event EventHandler<Booking> BookingStatusChanged;

		public BookingService (DatabaseService _dbSvc, UrlService _urlSvc)
		{
			dbSvc = _dbSvc;
			urlSvc = _urlSvc;
		}
        
		/// <summary>
		/// Writes locally first, then posts the request and returns the server's reply, or null
		/// when the server gave none.
		/// </summary>
		public async System.Threading.Tasks.Task<CabBookingResponse> CreateBooking(CabBookingRequest bookingRequest)
		{
			#region Save booking information locally

			//Create the pickup address
			var pickupAddress = new Persistence.Address
			{
				Street = bookingRequest.PickUpAddress.Street,
				Town = bookingRequest.PickUpAddress.Town,
				County = bookingRequest.PickUpAddress.County,
				Postcode = bookingRequest.PickUpAddress.PostCode,
				lat = bookingRequest.PickUpAddress.Lat,
				lon = bookingRequest.PickUpAddress.Lng
			};
			// The booking refers to the address by Id, so the address is inserted first and its Id
			// is read just below.
			await dbSvc.Connection.InsertAsync(pickupAddress);

			var booking = new Booking
			{
				BookingGuid = Guid.NewGuid().ToString(),
				Notes = bookingRequest.Notes,
				BookingDate = bookingRequest.BookingDate,
				PickupAddressId = pickupAddress.Id,
				PickupAddress = pickupAddress,
				PassengerName = (bookingRequest.ProxyBooking_FirstName + " " + bookingRequest.ProxyBooking_LastName).Trim(),
				PassengerNumber = bookingRequest.ProxyBooking_Phone,
				IsPassenger = true,
				CreatedDate = DateTime.Now,
				PreBookDate = bookingRequest.PreBookDate
			};
			// The GUID is written back into the outgoing request, because later lookups match rows
			// on response.CabBookingRequest.BookingIdGuid.
			bookingRequest.BookingIdGuid = booking.BookingGuid;

			// The row is saved before the network call, so it stays in the database even when the
			// call returns nothing.
			await dbSvc.Connection.InsertAsync(booking);
			#endregion

			var cabBookingResponse = await urlSvc.LoadUrlAsync<CabBookingRequest, CabBookingResponse>("https://api.taxi-booking.example//api/cabgoapi/RequestBooking", bookingRequest, true);

			if (cabBookingResponse != null)
			{
				// The local row keeps the server's response, which GetCabBookingResponse reads back.
				booking.CabBookingResponseJson = JsonConvert.SerializeObject(cabBookingResponse);
				await dbSvc.Connection.UpdateAsync(booking);
				ProcessBookingResponse(cabBookingResponse);

				return cabBookingResponse;
			}

			// On a null reply the local row keeps no response JSON and no Confirmed time, so
			// RecentBookings will not list it.
			return null;
		}

		/// <summary>
		/// Creates or updates the local row for a server response and returns true only on the call
		/// that first sets Confirmed. For a row made by CreateBooking, the first call returns true
		/// and any later call returns false.
		/// </summary>
		public async Task<bool> UpdateBookingStatus(CabBookingResponse response, bool isDriver)
		{
			var booking = await dbSvc.Connection.Table<Persistence.Model.Booking>()
				.Where(b => b.BookingGuid == response.CabBookingRequest.BookingIdGuid)
				.FirstOrDefaultAsync();

			var isNew = false;
			// No row carries this GUID, for example a booking first seen by a driver, so a new row
			// is built here from the request inside the response. It is inserted at the end of the
			// method.
			if (booking == null)
			{
				var pickupAddress = new Persistence.Address
				{
					Street = response.CabBookingRequest.PickUpAddress.Street,
					Town = response.CabBookingRequest.PickUpAddress.Town,
					County = response.CabBookingRequest.PickUpAddress.County,
					Postcode = response.CabBookingRequest.PickUpAddress.PostCode,
					lat = response.CabBookingRequest.PickUpAddress.Lat,
					lon = response.CabBookingRequest.PickUpAddress.Lng
				};
				await dbSvc.Connection.InsertAsync(pickupAddress);

				booking = new Persistence.Model.Booking
				{
					BookingGuid = response.CabBookingRequest.BookingIdGuid,
					Notes = response.CabBookingRequest.Notes,
					BookingDate = response.CabBookingRequest.BookingDate,
					PickupAddressId = pickupAddress.Id,
					IsDriver = isDriver,
					IsPassenger = !isDriver,
					CreatedDate = DateTime.Now,
					PreBookDate = response.CabBookingRequest.PreBookDate,
					
				};
			}

			//Save the serialized booking responsse
			booking.CabBookingResponseJson = JsonConvert.SerializeObject(response);
			booking.BookingResponseStatus = response.BookingResponseStatus;

			// Confirmed is set once and never moved, which makes the return value a
			// first-confirmation flag.
			if(booking.Confirmed == null)
			{
				isNew = true;
				booking.Confirmed = DateTime.Now;
			}
			booking.DriverName = response.ProfileDriverInfoResponse.FirstName + " " + response.ProfileDriverInfoResponse.LastName;
			booking.BadgeNumber = response.ProfileDriverInfoResponse.BadgeNumber;
			booking.CabReg = response.ProfileDriverInfoResponse.VehicleReg;
			// Joins colour, make and model with spaces, e.g. "Blue", "Ford", "Focus" gives "Blue
			// Ford Focus".
			booking.CabType = string.Format("{0} {1} {2}",
				response.ProfileDriverInfoResponse.VehicleColour,
				response.ProfileDriverInfoResponse.VehicleMake,
				response.ProfileDriverInfoResponse.VehicleModel);

			// This replaces any passenger name stored by CreateBooking with the customer name the
			// server sent back.
			booking.PassengerName = response.CabBookingRequest.CustomerName;

			// A row read from the database has a positive Id, while a row built above still has
			// the default 0 and so is inserted.
			if (booking.Id > 0)
			{
				await dbSvc.Connection.UpdateAsync(booking);
			}
			else
			{
				await dbSvc.Connection.InsertAsync(booking);
			}

		    return isNew;
		}

	    private void ProcessBookingResponse(CabBookingResponse cabBookingResponse)
		{
			#region Go through all the possible outcomes from a cab booking response from the server
			switch (cabBookingResponse.BookingResponseStatus)
			{

			}
			#endregion
		}

		/// <summary>
		/// Posts the response back to the server and returns its reply unchanged, without touching
		/// the local database.
		/// </summary>
		public async Task<CabBookingResponse> AcceptBooking(CabBookingResponse cabBookingResponse)
		{
			var retVal = await urlSvc.LoadUrlAsync<CabBookingResponse, CabBookingResponse>("https://api.taxi-booking.example//api/cabgoapi/AcceptBooking", cabBookingResponse, true);

			return retVal;
		}

		/// <summary>
		/// Only changes the local row, with no server call. It returns false for an unknown GUID or
		/// a booking already marked cancelled.
		/// </summary>
		public async Task<bool> SaveCancellationLocally(string bookingGuid)
		{
			var booking = await dbSvc.Connection.Table<Persistence.Model.Booking>()
				.Where(b => b.BookingGuid == bookingGuid)
				.FirstOrDefaultAsync();
			
			if (booking != null && !booking.BookingCancelled)
			{
				booking.BookingCancelled = true;
				await dbSvc.Connection.UpdateAsync(booking);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both overloads reduce their argument to the booking GUID and defer to the string
		/// version.
		/// </summary>
		public async Task<bool> CancelBooking(Booking booking, string reason)
		{
			return await CancelBooking(booking.BookingGuid, reason);
		}

		public async Task<bool> CancelBooking(CabBookingResponse bookingResponse, string reason)
		{
			return await CancelBooking(bookingResponse.CabBookingRequest.BookingIdGuid, reason);
		}


		/// <summary>
		/// Asks the server first and marks the local row cancelled only after a "success" status.
		/// The method still returns true when no local row matches.
		/// </summary>
		public async Task<bool> CancelBooking(string bookingId, string reason)
		{
			var cancelRequest = new CancelBookingRequest
			{
				BookingId = bookingId,
				Reason = reason
			};

			var cancelResponse = await urlSvc.LoadUrlAsync<CancelBookingRequest, JObject>("https://api.taxi-booking.example//api/cabgoapi/CancelBooking", cancelRequest, true);

			// Reads the "status" field of the JSON reply; only the exact string "success" counts
			// as a successful cancellation, and no reply or no status is a failure.
			var success = cancelResponse.HasStatus("success");
			if (success)
			{
				var theBookingInDb = await dbSvc.Connection.Table<Persistence.Model.Booking>()
				.Where(c => c.BookingGuid == bookingId)
				.FirstOrDefaultAsync();

				if (theBookingInDb != null)
				{
					theBookingInDb.BookingCancelled = true;
					await dbSvc.Connection.UpdateAsync(theBookingInDb);
				}
			}
			return success;
		}

		/// <summary>
		/// Lists confirmed bookings created within the last 24 hours, newest first.
		/// </summary>
		public async Task<List<Booking>> RecentBookings(bool includeAddresses, bool forDriver)
		{
		    var theLastDay = DateTime.Now.AddDays(-1);
			var bookings = await dbSvc.Connection.Table<Persistence.Model.Booking>()
				.Where(b => b.Confirmed != null 
                    && (b.IsPassenger != forDriver 
                    || b.IsDriver == forDriver)
                    && b.CreatedDate > theLastDay)
				.OrderByDescending(c => c.CreatedDate)
				.ToListAsync();

			if(includeAddresses)
			{
				//Include the addresses if requested
				foreach (var b in bookings)
				{
					// Each address costs one query, and rows with PickupAddressId 0 keep a null
					// PickupAddress.
					if(b.PickupAddressId > 0)
					{
						b.PickupAddress = await dbSvc.Connection.Table<Persistence.Address>()
						   .Where(c => c.Id == b.PickupAddressId)
						   .FirstOrDefaultAsync();
					}
				}
			}
			return bookings;
		}

		/// <summary>
		/// Return a list of bookings, sorted by PreBookDate in descending order
		/// </summary>
		/// <param name="includeAddresses"></param>
		/// <returns></returns>
		public async Task<List<Booking>> GetPassengerPendingBookings(bool includeAddresses)
		{
			// Keeps uncancelled passenger bookings whose PreBookDate is still in the future, so
			// the furthest-off pickup comes first.
			var bookings = await dbSvc.Connection.Table<Persistence.Model.Booking>()
				.Where(b => b.IsPassenger == true && 
				b.PreBookDate != null && 
				b.PreBookDate > DateTime.Now &&
				!b.BookingCancelled)
				.OrderByDescending(c => c.PreBookDate)
				.ToListAsync();

			if (includeAddresses)
			{
				//Include the addresses if requested
				foreach (var b in bookings)
				{
					if (b.PickupAddressId > 0)
					{
						b.PickupAddress = await dbSvc.Connection.Table<Persistence.Address>()
						   .Where(c => c.Id == b.PickupAddressId)
						   .FirstOrDefaultAsync();
					}
				}
			}

			return bookings;
		}

		/// <summary>
		/// Returns null when no row has this GUID, and loads the pickup address only when the row
		/// points to one.
		/// </summary>
		public async Task<Booking> GetBookingByGuid(string guid)
		{
			var booking = await dbSvc.Connection.Table<Persistence.Model.Booking>()
						.Where(c => c.BookingGuid == guid).FirstOrDefaultAsync();

			if (booking != null && booking.PickupAddressId > 0)
			{
				booking.PickupAddress = await dbSvc.Connection.Table<Persistence.Address>()
					.Where(c => c.Id == booking.PickupAddressId)
					.FirstOrDefaultAsync();
			}

			return booking;
		}

		/// <summary>
		/// This and the next three methods fetch a server resource with no request body and return
		/// whatever the URL service yields.
		/// </summary>
		public async Task<CabBookingResponse> GetCurrentBooking()
		{
			var cabBookingResponse = await urlSvc.LoadUrlAsync<CabBookingResponse>("https://api.taxi-booking.example//api/cabgoapi/CurrentBooking", true);

			return cabBookingResponse;
		}

		public async Task<DriverHistoryData> GetDriverHistoryData()
		{
			var driverHistoryData = await urlSvc.LoadUrlAsync<DriverHistoryData>("https://api.taxi-booking.example//api/cabgoapi/GetDriverHistoryData", true);

			return driverHistoryData;
		}

		public async Task<PassengerBookingsData> GetPassengerBookingData()
		{
			var passengerBookingData = await urlSvc.LoadUrlAsync<PassengerBookingsData>("https://api.taxi-booking.example//api/cabgoapi/GetPassengerBookingsData", true);

			return passengerBookingData;
		}

		public async Task<PreBookingResponse> GetPrebookedJobs()
		{
			var preBookingJobs = await urlSvc.LoadUrlAsync<PreBookingResponse>("https://api.taxi-booking.example//api/cabgoapi/GetPrebookedJobs", true);

			return preBookingJobs;
		}

		/// <summary>
		/// Tells the server the passenger is on board and reports whether the reply status is
		/// exactly "success". No local row is updated.
		/// </summary>
		public async Task<bool> PassengerOnBoard(string bookingGuid)
		{
			var passengerOnBoardRequest = new PassengerOnBoardRequest
			{
				BookingId = bookingGuid
			};

			var retJObj = await urlSvc.LoadUrlAsync<PassengerOnBoardRequest, JObject>("https://api.taxi-booking.example//api/cabgoapi/PassengerOnBoard", passengerOnBoardRequest, true);

			var success = retJObj.HasStatus("success");

			return success;
		}

		/// <summary>
		/// Sends the passenger's coordinates and passes the server's boolean reply through as is.
		/// </summary>
		public async Task<bool> CallNow(double lat, double lng)
		{
			var location = new UpdatePassengerLocationModel
			{
				Lat = lat,
				Lng = lng
			};

			var ret = await urlSvc.LoadUrlAsync<UpdatePassengerLocationModel, bool>("https://api.taxi-booking.example//api/cabgoapi/UpdatePassengerLocation", location, true);
			return ret;
		}
		#region Payments

		/// <summary>
		/// Records nothing locally, so the success flag from the server is the only result.
		/// </summary>
		public async Task<bool> TakePayment(string bookingGuid, Models.Enums.PaymentType paymentType, decimal amount)
		{
			var paymentRequest = new TakePaymentRequest
			{
				BookingId = bookingGuid,
				PaymentType = paymentType,
				Amount = amount
			};

			var retJObj = await urlSvc.LoadUrlAsync<TakePaymentRequest, JObject>("https://api.taxi-booking.example//api/cabgoapi/TakePayment", paymentRequest, true);

			var success = retJObj.HasStatus("success");

			return success;
		}

		/// <summary>
		/// Sends the whole booking response and returns the server's list of payment types
		/// unchanged.
		/// </summary>
		public async Task<List<Models.Enums.PaymentType>> AvailablePaymentTypesForBooking(CabBookingResponse cabBookingResponse)
		{
			var retList = await urlSvc.LoadUrlAsync<CabBookingResponse, List<Models.Enums.PaymentType>>("https://api.taxi-booking.example//api/cabgoapi/AvailablePaymentTypesForBooking", cabBookingResponse, true);
			return retList;
		}

		#endregion

		#region PreBookings

		/// <summary>
		/// Server-only confirmation; the local row changes only when SavePreBookConfirmation later
		/// processes the driver's acceptance.
		/// </summary>
		public async Task<bool> ConfirmPreBooking(string bookingGuid)
		{
			var confirmRequest = new ConfirmPreBookingRequest
			{
				BookingGuid = bookingGuid
			};

			var jParsed = await urlSvc.LoadUrlAsync<ConfirmPreBookingRequest, JObject>("https://api.taxi-booking.example//api/cabgoapi/ConfirmPreBooking", confirmRequest, true);
			var success = jParsed.HasStatus("success");

			return success ;
		}

		/// <summary>
		/// In response to notification from FCN, the driver has accepted the pre-booking
		/// Save the acceptance and update teh booking accordingly
		/// </summary>
		/// <param name="cabBookingResponseJson"></param>
		/// <returns></returns>
		public async Task<CabBookingResponse> SavePreBookConfirmation(string cabBookingResponseJson)
		{
			// The JSON must hold a complete booking response, because UpdateBookingStatus reads
			// its request and driver details.
			var res = JsonConvert.DeserializeObject<CabBookingResponse>(cabBookingResponseJson);

			//The update booing status will take care of this
			await UpdateBookingStatus(res, true);
			return res;
		}

		#endregion
	}
}
