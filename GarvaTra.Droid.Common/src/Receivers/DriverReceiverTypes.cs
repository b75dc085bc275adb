/*
 * Broadcast intent action strings for the driver and passenger apps. A sender and its receiver
 * must use exactly the same string, so changing one value breaks delivery of that message without
 * any error.
 */
namespace GarvaTra.Droid.Common.Receivers
{
    public static class DriverReceiverTypes
    {
        /// <summary>
        /// Job lifecycle messages for the driver app, running from offer through reminder, timeout,
        /// acceptance and cancellation.
        /// </summary>
        public const string JobOffer = "com.norveza.cabgodriver.JobOffer";
        public const string JobReminder = "com.norveza.cabgodriver.JobReminder";
        public const string PreBookAlert = "com.norveza.cabgodriver.PreBookAlert";
        public const string JobOfferTimeout = "com.norveza.cabgodriver.JobOfferTimeout";
        public const string JobAccepted = "com.norveza.cabgodriver.JobAccepted";
        public const string JobCancelled = "com.norveza.cabgodriver.JobCancelled";
        public const string JobBookingTerminator = "com.norveza.cabgodriver.JobBookingTerminator";
        public const string Navigation = "com.norveza.cabgodriver.NavigationReceiver";
        public const string CurrentJobReceiver = "com.norveza.cabgodriver.CurrentJobReceiver";
        public const string ServiceTermination = "com.norveza.cabgodriver.ServiceTermination";// use this for stoping the service when the driver has come off duty running service
    }

    /// <summary>
    /// Passenger-side actions, kept apart from the driver set so each app's receivers match only
    /// their own broadcasts.
    /// </summary>
    public static class PasengerRecieverTypes
    {
        public const string ServiceTermination = "com.norveza.CustomerApp.ServiceTermination";
        public const string JobAccepted = "com.norveza.cabgocustomer.JobAccepted";
        public const string JobTimeOut = "com.norveza.cabgocustomer.JobTimeOut";
        public const string BookAgain = "com.norveza.cabgocustomer.BookAgain";
        public const string Navigation = "com.norveza.cabgocustomer.NavigationReceiver";
        public const string PaymentTaken = "com.norveza.cabgocustomer.PaymentTaken";
    }
}
