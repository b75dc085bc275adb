/*
 * The app's busy indicator: shown while a request runs and hidden when it ends, on the UI thread
 * of the activity given (or at once when there is none).
 */
namespace GarvaTra.Droid.Common.Lib.Progress
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    public class GarvaTraProgressBar : ProgressBar
    {
        public GarvaTraProgressBar(Context context) : base(context)
        {
        }

        public GarvaTraProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void Show(Activity activity)
        {
            SetVisibility(activity, ViewStates.Visible);
        }

        public void Hide(Activity activity)
        {
            SetVisibility(activity, ViewStates.Gone);
        }

        void SetVisibility(Activity activity, ViewStates state)
        {
            if (activity != null)
            {
                activity.RunOnUiThread(() => Visibility = state);
            }
            else
            {
                Visibility = state;
            }
        }
    }
}
