using System.Globalization;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Receivers;
using Newtonsoft.Json;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// Confirms that the driver took the payment for a booking.
	/// </summary>
	public class PaymentTakenFragment : Android.Support.V4.App.Fragment
	{
		public const string CabBookingResponseArg = "arg_CabBookingResponse";

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.f_paymenttaken, container, false);
			var json = Arguments != null ? Arguments.GetString(CabBookingResponseArg) : null;
			if (json != null)
			{
				var booking = JsonConvert.DeserializeObject<CabBookingResponse>(json);
				view.FindViewById<TextView>(Resource.Id.paymenttaken_message).Text = string.Format(CultureInfo.InvariantCulture,
					"Payment received for your journey from {0} ({1}). Thank you for travelling with GarvaTra.",
					booking.CabBookingRequest.PickUpAddress.AsCommaDelimited(), booking.CabBookingRequest.PaymentType);
			}
			// Back to the booking screen, through the navigation broadcast.
			view.FindViewById<Button>(Resource.Id.btnDismissView).Click += (sender, e) => Activity.SendBroadcast(new Intent(PasengerRecieverTypes.Navigation));
			return view;
		}
	}
}
