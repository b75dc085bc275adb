/*
 * Kinds of screen the navigation flow can show, from cancellations to job history.
 */
namespace GarvaTra.Droid.Common.Enums
{
    public enum NavigationViewType
    {
        Cancellation,
        Offer,
        Reminder,
        BookingDetail,
        Alert,
        JobHistory
    }
}
