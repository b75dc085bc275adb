/*
 * SQLite row for a booking as the app stores it: passenger, driver and cab details, status, dates
 * and the raw CabBookingResponse JSON, which GetCabBookingResponse turns back into an object on
 * each call.
 */
using System;
using Newtonsoft.Json;
using SQLite.Net.Attributes;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;

namespace GarvaTra.Core.Persistence.Model
{
    public class Booking
    {
        public Booking()
        {
            // Gives each new instance a blank Address so PickupAddress is not null; because
            // PickupAddress is ignored by SQLite it is not filled from the table, and the stored
            // address has to be found by PickupAddressId.
            PickupAddress = new Address();
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [MaxLength(8)]
        public string BookingGuid { get; set; }

        public string PassengerName { get; set; }
        public string PassengerNumber { get; set; }
        public string DriverName { get; set; }

        public int PickupAddressId { get; set; }
        public DateTime? Confirmed { get; set; }

        public BookingResponseStatus BookingResponseStatus { get; set; }
        public bool BookingCancelled { get; set; }

        [Ignore]
        public Address PickupAddress { get; set; }

        public string ContactNumber { get; set; }
        public string Notes { get; set; }

        public string BadgeNumber { get; set; }
        public string CabType { get; set; }
        public string CabReg { get; set; }
        public DateTime? PreBookDate { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CabBookingResponseJson { get; set; }

        /// <summary>
        /// Parses CabBookingResponseJson afresh on every call, so changes to the returned object
        /// are not saved back; a null JSON string makes Json.NET throw.
        /// </summary>
        public CabBookingResponse GetCabBookingResponse()
        {
            return JsonConvert.DeserializeObject<CabBookingResponse>(CabBookingResponseJson);
        }

        public bool IsDriver  { get; set; }

        public bool IsPassenger { get; set; }
    }
}
