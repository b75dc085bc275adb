/*
 * Holds whether a payment key exists and the key's string value.
 */
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;

namespace GarvaTra.Droid.Common.Fragments.UI.PaymentCardSetup
{
    public class PaymentCardSetupModel
    {
        public bool HasPaymentKey { get; set; }
        public string PaymentKey { get; set; }
    }
}
