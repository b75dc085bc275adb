/*
 * Supplies the layout, message view and argument key that BookingNoticeFragment uses to read a
 * CabBookingResponse from JSON in the arguments and build a payment confirmation.
 */
using System.Globalization;
using GarvaTra.Core.Models;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// Confirms that the driver took the payment for a booking.
	/// </summary>
	public class PaymentTakenFragment : BookingNoticeFragment<CabBookingResponse>
	{
		public const string CabBookingResponseArg = "arg_CabBookingResponse";

		protected override int Layout
		{
			get { return Resource.Layout.f_paymenttaken; }
		}

		protected override int MessageView
		{
			get { return Resource.Id.paymenttaken_message; }
		}

		protected override string Argument
		{
			get { return CabBookingResponseArg; }
		}

		protected override string Message(CabBookingResponse booking)
		{
			// With no booking passed, returning null leaves the layout's own text in place.
			if (booking == null)
				return null;
			// The payment type is printed in brackets after the comma-delimited pickup address.
			return string.Format(CultureInfo.InvariantCulture,
				"Payment received for your journey from {0} ({1}). Thank you for travelling with GarvaTra.",
				booking.CabBookingRequest.PickUpAddress.AsCommaDelimited(), booking.CabBookingRequest.PaymentType);
		}
	}
}
