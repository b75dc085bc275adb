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
	/// Tells the passenger a booking was cancelled, with its pickup and the reason given.
	/// </summary>
	public class CancellationFragment : Android.Support.V4.App.Fragment
	{
		public const string CancelBookingNoticeArg = "arg_CancelBookingNotice";

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.f_cancellation, container, false);
			var json = Arguments != null ? Arguments.GetString(CancelBookingNoticeArg) : null;
			var notice = json != null ? JsonConvert.DeserializeObject<CancelBookingNotice>(json) : null;
			var booking = notice != null ? notice.CabBookingResponse : AppGarvaTra.Current.CurrentBookingResponse;
			var street = view.FindViewById<TextView>(Resource.Id.cancellation_street);
			if (booking != null)
			{
				street.Text = "Your booking from " + booking.CabBookingRequest.PickUpAddress.AsCommaDelimited() + " was cancelled"
					+ (notice != null && !string.IsNullOrEmpty(notice.Reason) ? ": " + notice.Reason : ".");
			}
			// Back to the booking screen, through the navigation broadcast.
			view.FindViewById<Button>(Resource.Id.btnDismissView).Click += (sender, e) => Activity.SendBroadcast(new Intent(PasengerRecieverTypes.Navigation));
			return view;
		}
	}
}
