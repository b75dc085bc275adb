/*
 * Fare lookup request with its route and date, and the fare reply.
 */
using System;
using System.Collections.Generic;

namespace GarvaTra.Core.Models.FareApiModels
{
    public class GetFaresRequest
    {
        public GetFaresRequest()
        {
            // Starts empty so waypoints can be added straight away.
            Waypoints = new List<Address>();
        }
        public List<Address> Waypoints { get; set; }

        public DateTime JourneyDate { get; set; }
    }

    public class FareResponse
    {
        public decimal ActualFare { get; set; }
        public decimal LowerFare { get; set; }
        public decimal UpperFare { get; set; }
    }
}
