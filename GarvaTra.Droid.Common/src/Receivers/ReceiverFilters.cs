/*
 * Broadcast action string that payment option receivers filter on.
 */
namespace GarvaTra.Droid.Common.Receivers
{
    public static class ReceiverFilters
    {
        public const string PaymentOptionsReceiverAction = "garvatra.droid.common.receivers.paymentoptionsreceiver";
    }
}
