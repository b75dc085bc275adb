/*
 * An empty marker attribute, and a cancellation body holding a booking ID and a reason.
 */
using System;

namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class RejectedAttribute : System.Attribute
    {
    }

    public class CancelBookingRequest
    {
        public string BookingId { get; set; }
        public string Reason { get; set; }
    }
}
