/*
 * Event data for a timed-out job offer, holding the CabBookingResponse passed to the constructor.
 */
using GarvaTra.Core.Models;
using System;

namespace GarvaTra.Core.Events
{
    public class JobOfferTimeoutEventArgs : EventArgs
    {
        public CabBookingResponse CabBookingResponse { get; set; }

        public JobOfferTimeoutEventArgs(CabBookingResponse cabBookingResponse)
        {
            CabBookingResponse = cabBookingResponse;
        }
    }
}
