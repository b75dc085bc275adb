/*
 * An indicator that listens to a ViewPager's page changes; SetViewPager attaches it, optionally at
 * a starting page, and NotifyDataSetChanged refreshes it.
 */
namespace GarvaTra.Droid.Common.Lib
{
    using Android.Support.V4.View;

    public interface PageIndicator : ViewPager.IOnPageChangeListener
    {
        void SetViewPager(ViewPager view);

        void SetViewPager(ViewPager view, int initialPosition);

        void SetCurrentItem(int item);

        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

        void NotifyDataSetChanged();
    }
}
