/*
 * The three payment methods a job can use: account, card or cash.
 */
namespace GarvaTra.Droid.Common.Fragments.UI.PaymentOptions
{
    public enum PaymentOptions
    {
        Account,
        Card,
        Cash
    }
}
