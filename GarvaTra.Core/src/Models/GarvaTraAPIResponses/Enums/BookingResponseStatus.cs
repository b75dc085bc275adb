/*
 * Booking response states with implicit ordinals, from NoDrivers at zero to NewBooking at eight.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses.Enums
{
    public enum BookingResponseStatus
    {
        NoDrivers,
        DriversAvailable,
        DriverAccepted,
        DriverDeclined,
        Timeout,
        Failed,
        PassengerOnBoard,
        Complete,
        NewBooking
    };
}
