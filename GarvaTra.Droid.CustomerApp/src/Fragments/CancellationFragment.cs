using GarvaTra.Core.Models;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// Tells the passenger a booking was cancelled, with its pickup and the reason given; without
	/// a notice, the current booking.
	/// </summary>
	public class CancellationFragment : BookingNoticeFragment<CancelBookingNotice>
	{
		public const string CancelBookingNoticeArg = "arg_CancelBookingNotice";

		protected override int Layout
		{
			get { return Resource.Layout.f_cancellation; }
		}

		protected override int MessageView
		{
			get { return Resource.Id.cancellation_street; }
		}

		protected override string Argument
		{
			get { return CancelBookingNoticeArg; }
		}

		protected override string Message(CancelBookingNotice notice)
		{
			var booking = notice != null ? notice.CabBookingResponse : AppGarvaTra.Current.CurrentBookingResponse;
			if (booking == null)
				return null;
			return "Your booking from " + booking.CabBookingRequest.PickUpAddress.AsCommaDelimited() + " was cancelled"
				+ (notice != null && !string.IsNullOrEmpty(notice.Reason) ? ": " + notice.Reason : ".");
		}
	}
}
