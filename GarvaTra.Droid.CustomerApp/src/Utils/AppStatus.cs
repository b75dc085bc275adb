/*
 * Takes a snapshot of screen and app state in a CurrentAppStatus, so callers can decide whether a
 * job can be offered directly on screen. The singleton is built lazily and thread-safely on first
 * use, and each GetAppStatus call queries the system services afresh.
 */
using System;
using Android.App;
using Android.Content;

using Android.OS;



namespace GarvaTra.Droid.CustomerApp.Utils
{
	public sealed class AppStatus
	{
		static readonly Lazy<AppStatus> lazy = new Lazy<AppStatus>(() => new AppStatus());

		public static AppStatus Instance { get { return lazy.Value; } }

		private AppStatus()
		{
		}

		public CurrentAppStatus GetAppStatus()
		{
			return new CurrentAppStatus
			{
				ScreenLocked = IsScreenLocked(),
				ScreenOn = IsScreenOn(),
				DutyActivityRunningOnTop = IsDutyActivityRunning(),
				DutyActivityActive = BookingActivity.IsActive
			};
		}

		private bool IsScreenLocked()
		{
			KeyguardManager km = (KeyguardManager) Application.Context.GetSystemService(Context.KeyguardService);
			bool isKeyGuardRestricted = km.InKeyguardRestrictedInputMode ();
			return isKeyGuardRestricted;
		}

		private bool IsScreenOn()
		{
			PowerManager pm = (PowerManager) Application.Context.GetSystemService(Context.PowerService);
			bool isScreenOn = pm.IsScreenOn;
			return isScreenOn;
		}

		private bool IsDutyActivityRunning()
		{
			var am = (ActivityManager) Application.Context.GetSystemService(Context.ActivityService);
			var tasks = am.GetRunningTasks(1);
			// Compares package names without regard to case, giving true when the top activity of
			// the foremost task belongs to this app, whichever activity that is.
			bool isDutyRunning = tasks[0].TopActivity.PackageName.ToLower() == Application.Context.PackageName.ToLower();
			return isDutyRunning;
		}
	}

	public class CurrentAppStatus
	{
		public bool ScreenOn { get; set; }

		public bool ScreenLocked { get; set; }

		public bool DutyActivityRunningOnTop { get; set; }

		public bool DutyActivityActive { get; set; }

		public bool OfferJobDirectly()
		{
			// All four must hold. For example, with the screen on and unlocked and the booking
			// activity active but another app on top, the result is false.
			return ScreenOn && !ScreenLocked && DutyActivityActive && DutyActivityRunningOnTop;
		}
	}
}
