/*
 * Event data types for the customer side of a booking: job accepted and payment taken each carry
 * the CabBookingResponse given to the constructor, while the booking terminator event carries no
 * data, so raising it is the whole signal.
 */
using GarvaTra.Core.Models;
using Newtonsoft.Json;
using System;

namespace GarvaTra.Core.Events.Customer
{
    public class BookingTerminatorEventArgs : EventArgs
    {
        public BookingTerminatorEventArgs()
        {
        }
    }

    public class JobAcceptedEventArgs : EventArgs
    {
        public CabBookingResponse CabBookingResponse { get; set; }

        public JobAcceptedEventArgs(CabBookingResponse cabBookingResponse)
        {
            CabBookingResponse = cabBookingResponse;
        }
    }

    public class PaymentTakenEventArgs : EventArgs
    {
        public CabBookingResponse CabBookingResponse { get; set; }

        public PaymentTakenEventArgs(CabBookingResponse cabBookingResponse)
        {
            CabBookingResponse = cabBookingResponse;
        }
    }
}
