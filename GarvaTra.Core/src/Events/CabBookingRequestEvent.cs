/*
 * Carries a CabBookingRequest as event data for booking-request events; the constructor stores it
 * and the property stays settable afterwards.
 */
using GarvaTra.Core.Models;
using Newtonsoft.Json;
using System;

namespace GarvaTra.Core.Events
{
    public class CabBookingRequestEvent: EventArgs, ICabBookingRequestEvent
    {
        public CabBookingRequest CabBookingRequest { get; set; }

        public CabBookingRequestEvent(CabBookingRequest cabBookingRequest)
        {
            CabBookingRequest = cabBookingRequest;
        }
    }
}
