/*
 * Contract for an event that carries one settable cab booking request.
 */
using GarvaTra.Core.Models;

namespace GarvaTra.Core.Events
{
    public interface ICabBookingRequestEvent
    {
        CabBookingRequest CabBookingRequest { get; set; }
    }
}
