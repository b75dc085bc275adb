/*
 * SQLite row for one received job offer, recording local arrival time, optional pre-book date,
 * location, destination, fare range, payment type, a timeout and whether it was declined. The
 * CabBookingRequest is kept as a plain string column, not an object, and the database assigns Id.
 */
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;
using Newtonsoft.Json;
using SQLite.Net.Attributes;
using System;

namespace GarvaTra.Core.Persistence
{
    public class CurrentOffer
    {
        public CurrentOffer()
        { }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime LocalTimeReceived { get; set; }

        public DateTime? PrebookDate { get; set; }

        public string BookingGuid { get; set; }

        public string Location { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string CabBookingRequest { get; set; }

        public int Timeout { get; set; }

        public bool Declined { get; set; }

        public string Destination { get; set; }

        public decimal FareEstimateFrom { get; set; }
        public decimal FareEstimateTo { get; set; }
        public PaymentType PaymentType { get; set; }
    }
}
