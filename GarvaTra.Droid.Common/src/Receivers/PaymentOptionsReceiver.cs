/*
 * Hears the payment option chosen on the payment options page and passes it on as an event.
 */
using System;
using Android.Content;
using GarvaTra.Droid.Common.Fragments.UI.PaymentOptions;

namespace GarvaTra.Droid.Common.Receivers
{
    public class PaymentOptionsReceiver : BroadcastReceiver
    {
        public event EventHandler<OnPaymentOptionsSelectedEventArgs> OnPaymentOptionsSelected;

        public override void OnReceive(Context context, Intent intent)
        {
            var option = (PaymentOptions)intent.GetIntExtra(PaymentOptionsReceiverExtras.Selected_Payment_Option, 0);
            if (OnPaymentOptionsSelected != null)
                OnPaymentOptionsSelected(this, new OnPaymentOptionsSelectedEventArgs { SelectedPaymentOptions = option });
        }
    }

    public class OnPaymentOptionsSelectedEventArgs : EventArgs
    {
        public PaymentOptions SelectedPaymentOptions { get; set; }
    }
}
