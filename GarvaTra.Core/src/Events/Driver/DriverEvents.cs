/*
 * Event data types for the driver side: a job offer carries the CabBookingRequest, an offer
 * already taken carries the CabBookingResponse, and a cancellation carries a CancelBookingNotice
 * given either as an object or as JSON text.
 */
using GarvaTra.Core.Models;
using Newtonsoft.Json;
using System;

namespace GarvaTra.Core.Events.Driver
{
    public class JobOfferReceivedEventArgs: EventArgs
    {
        public CabBookingRequest CabBookingRequest { get; set; }

        public JobOfferReceivedEventArgs(CabBookingRequest cabBookingRequest)
        {
            CabBookingRequest = cabBookingRequest;
        }
    }

    public class JobOfferAlreadyTakenEventArgs : EventArgs
    {
        public CabBookingResponse CabBookingResponse { get; set; }

        public JobOfferAlreadyTakenEventArgs(CabBookingResponse cabBookingResponse)
        {
            CabBookingResponse = cabBookingResponse;
        }
    }

    public class JobCancelledEventArgs : EventArgs
    {
        public CancelBookingNotice CancelBookingNotice { get; set; }

        public JobCancelledEventArgs(CancelBookingNotice cancelBookingNotice)
        {
            CancelBookingNotice = cancelBookingNotice;
        }

        /// <summary>
        /// Parses with Json.NET: invalid JSON throws from the constructor, and the JSON literal
        /// null leaves CancelBookingNotice null.
        /// </summary>
        public JobCancelledEventArgs(string cancelBookingNoticeJson)
        {
            CancelBookingNotice = JsonConvert.DeserializeObject<CancelBookingNotice>(cancelBookingNoticeJson);
        }
    }
}
