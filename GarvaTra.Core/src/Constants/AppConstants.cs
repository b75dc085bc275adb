/*
 * Collects the fixed values the client shares: service addresses, SignalR client event names, user
 * role names, timings, search radii, password lengths, paging size, and fee and donation texts.
 * Members marked const are compiled into each caller, while the static string fields can be
 * reassigned at run time.
 */
namespace GarvaTra.Core.Constants
{
    public static class AppConstants
    {
        public const string GoogleAppId = "YOUR_GOOGLE_APP_ID";
        public const string SharedPrefsFilename = "GCMSharedPrefs";
        public const string GCMRegIdKey = "GCMRegId";
        /// <summary>
        /// By name both termination times are in seconds: 360 is 6 minutes for customers and 7200
        /// is 2 hours for drivers.
        /// </summary>
        public const int SignalRServiceCustomerTerminationTimeSecs = 360;
        public const int SignalRServiceDriverTerminationTimeSecs = 7200;

        public const int PasswordLengthDriver = 6;
        public const int PasswordLengthCustomer = 6;

        public const string EmailAssetBaseAddress = "https://assets.ride-booking.example/";

        public const string RegAdminEmail = "admin@ride-booking.example";

        public const bool CustomerMockLocations = false;
        public const int CustomerLocationUpdateInterval = 5000; // 5 secs
        public const int CustomerLocationUpdateFastestInterval = 5000; // 5 secs

        public const bool DriverMockLocations = false;
        public const int DriverLocationUpdateInterval = 10000; // 10 secs

        public const int CabPickUpRadiusMiles = 2;
        public const int PreBookAlertRadiusMiles = 10;

        public const int BookingLifecycleStage1Time = 10000;
        public const int BookingLifecycleStage2Time = 10000;
        /// <summary>
        /// Derived from stage 1 only: 10000 * 2 + 30 gives 20030, in the same unit as the stage
        /// times.
        /// </summary>
        public const int BookingTerminatorTimeout = BookingLifecycleStage1Time * 2 + 30;

        public const string DonationInfo = "A 10p donation will be made by GarvaTra to either your driver or a charity of your choice";
        public const string CharityInfo = "10p from each job goes to charity";

        public const int PageSize = 10;

        public const int MakePreBookingActiveWithMinsRemaining = 10;
        public const int LastPriorityOperator = 60;

        public const string CustomerBookingNumber = "01632960000";

        public const string PaymentsAccountCheckUrl = "https://api.ride-booking.example/payments/accountcheck";

        /// <summary>
        /// Unlike the const BaseAddress below, this is a writable static field that code can change
        /// at run time; it ends in a slash, so paths appended to it need none.
        /// </summary>
        public static string SignalRBaseAddress = "https://api.ride-booking.example/";

        // SignalR Client endpoints
        public static string SignalRClientEvent_onGarvaTraMessage = "onGarvaTraMessage";

        // Driver SignalR Client endpoints
        public static string SignalRClientEvent_onOfferJob = "offerJob";
        public static string SignalRClientEvent_onJobAlreadyAccepted = "jobAlreadyAccepted";
        public static string SignalRClientEvent_cancelJob = "cancelJob";

        // Customer SignalR Client endpoints
        public static string SignalRClientEvent_onJobTimedOut = "jobTimedOut";
        public static string SignalRClientEvent_onJobAccepted = "jobAccepted";

        // Card Fee
        public static readonly decimal CardFee = 0.038M;

        /// <summary>
        /// Ends in a slash; RemoteAuthService and FareService build request URLs by appending a
        /// relative path to it.
        /// </summary>
        public const string BaseAddress = "https://api.ride-booking.example/";

        public const string DriverRole = "Driver";

        public const string PassengerRole = "Passenger";

        public const string ControlRole = "Control";

        public static string Intent_Extra_RequiredCredits = "requiredCredits";
    }
}
