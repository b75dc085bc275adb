/*
 * Selects the booking form variant: operator, passenger, or card setup alone.
 */
namespace GarvaTra.Droid.Common.Fragments.UI.JobBooking
{
    public enum JobBookingViewType
    {
        Operator,
        Passenger,
        CardSetupOnly
    }
}
