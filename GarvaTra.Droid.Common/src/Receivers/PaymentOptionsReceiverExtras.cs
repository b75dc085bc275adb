/*
 * Intent extra key under which the chosen payment option travels.
 */
namespace GarvaTra.Droid.Common.Receivers
{
    public static class PaymentOptionsReceiverExtras
    {
        public const string Selected_Payment_Option = "Selected_Payment_Option";
    }
}
