using System;
using Android.App;
using Android.OS;

namespace GarvaTra.Droid.CustomerApp.Bases
{
	/// <summary>
	/// An activity that waits for the app to finish initialising (its services bound) and then
	/// calls FinishedInitializing on the UI thread, once.
	/// </summary>
	public abstract class GarvaTraAppInitialiserActivityBase : Activity
	{
		bool waiting;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (!AppGarvaTra.Current.IsInitialized)
			{
				waiting = true;
				AppGarvaTra.Current.Initialized += OnInitialized;
			}
		}

		protected override void OnDestroy()
		{
			AppGarvaTra.Current.Initialized -= OnInitialized;
			base.OnDestroy();
		}

		void OnInitialized(object sender, EventArgs e)
		{
			AppGarvaTra.Current.Initialized -= OnInitialized;
			if (waiting)
			{
				waiting = false;
				RunOnUiThread(FinishedInitializing);
			}
		}

		protected abstract void FinishedInitializing();
	}
}
