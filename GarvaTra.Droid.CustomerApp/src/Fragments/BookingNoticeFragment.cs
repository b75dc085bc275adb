using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.Common.Receivers;
using Newtonsoft.Json;

namespace GarvaTra.Droid.CustomerApp.Fragments
{
	/// <summary>
	/// A notice about a booking, passed as JSON in the fragment's arguments; its OK button goes
	/// back to the booking screen through the navigation broadcast.
	/// </summary>
	public abstract class BookingNoticeFragment<T> : Android.Support.V4.App.Fragment where T : class
	{
		protected abstract int Layout { get; }
		protected abstract int MessageView { get; }
		protected abstract string Argument { get; }

		/// <summary>The text to show, from the notice (null when none was passed).</summary>
		protected abstract string Message(T notice);

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Layout, container, false);
			var json = Arguments != null ? Arguments.GetString(Argument) : null;
			var message = Message(json != null ? JsonConvert.DeserializeObject<T>(json) : null);
			if (message != null)
				view.FindViewById<TextView>(MessageView).Text = message;
			view.FindViewById<Button>(Resource.Id.btnDismissView).Click += (sender, e) => Activity.SendBroadcast(new Intent(PasengerRecieverTypes.Navigation));
			return view;
		}
	}
}
