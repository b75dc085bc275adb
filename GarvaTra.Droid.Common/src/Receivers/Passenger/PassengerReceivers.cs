/*
 * Passenger broadcasts turned into events: a payment taken for a booking, and a request to book a
 * past booking again.
 */
using System;
using Android.Content;
using GarvaTra.Core.Events.Customer;
using GarvaTra.Core.Models;
using Newtonsoft.Json;

namespace GarvaTra.Droid.Common.Receivers.Passenger
{
    /// <summary>
    /// The booking travels as JSON in the "cabBookingResponse" extra.
    /// </summary>
    public class PaymentTakenReceiver : BroadcastReceiver
    {
        public event EventHandler<PaymentTakenEventArgs> OnPaymentTaken;

        public override void OnReceive(Context context, Intent intent)
        {
            var cabBookingResponse = JsonConvert.DeserializeObject<CabBookingResponse>(intent.GetStringExtra("cabBookingResponse"));
            if (OnPaymentTaken != null)
                OnPaymentTaken(this, new PaymentTakenEventArgs(cabBookingResponse));
        }
    }

    /// <summary>
    /// Raised with the id of the booking to book again, from the "bookingId" extra.
    /// </summary>
    public class BookAgainReceiver : BroadcastReceiver
    {
        public const string BookingIdExtra = "bookingId";

        public event EventHandler<string> OnBookAgain;

        public override void OnReceive(Context context, Intent intent)
        {
            if (OnBookAgain != null)
                OnBookAgain(this, intent.GetStringExtra(BookingIdExtra));
        }
    }
}
