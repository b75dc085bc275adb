/*
 * Integer identifiers for navigation destinations; each value must stay distinct from the others
 * so that destinations can be told apart.
 */
namespace GarvaTra.Droid.Common.Navigation
{
    public static class Locations
    {
        public const int CurrentJobComponentFragment = 90000;
        public const int CurrentJobWaypointsFragment = 90001;
        public const int CurrentJobPaymentOptionsFragment = 90101;
        public const int CurrentJobCompleteFragment = 90201;
        public const int CurrentJobFinalOverviewFragment = 90301;
        public const int DutyFragmentFragment = 90400;
        public const int CurrentJobs = 90500;
    }
}
