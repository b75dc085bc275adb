namespace GarvaTra.Droid.CustomerApp.Events
{
	/// <summary>
	/// Navigation targets carried as "navItemId" by the navigation broadcast: Bookings opens the
	/// cancellation view of a booking, PaymentTaken the payment-taken view.
	/// </summary>
	public enum NavItems
	{
		Bookings = 10010,
		PaymentTaken = 10020
	}
}
