/*
 * Three payment methods with implicit ordinals from zero, Cash first.
 */
namespace GarvaTra.Core.Models.Enums
{
    public enum PaymentType
    {
        Cash,
        Card,
        Account
    }
}
