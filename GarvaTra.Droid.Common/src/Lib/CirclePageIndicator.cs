/*
 * Dots under a pager, one a page, the current one filled; follows the pager's page changes.
 */
namespace GarvaTra.Droid.Common.Lib
{
    using Android.Content;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Views;

    public class CirclePageIndicator : View, PageIndicator
    {
        private ViewPager viewPager;
        private ViewPager.IOnPageChangeListener listener;
        /// <summary>
        /// Dot radius; SetRadius stores it and calls Invalidate so the view redraws at the new
        /// size.
        /// </summary>
        private float radius;

        public CirclePageIndicator(Context context) : base(context)
        {
        }

        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Kept in step with the pager: taken from its CurrentItem in SetViewPager, then set by
        /// SetCurrentItem and OnPageSelected, each followed by Invalidate.
        /// </summary>
        public int CurrentPage { get; private set; }

        public void SetRadius(float radius)
        {
            this.radius = radius;
            Invalidate();
        }

        public void SetViewPager(ViewPager view)
        {
            viewPager = view;
            // The indicator registers itself, so the pager's events arrive in the three OnPage
            // methods below.
            viewPager.AddOnPageChangeListener(this);
            CurrentPage = viewPager.CurrentItem;
            Invalidate();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            // The pager is set first because SetCurrentItem writes to viewPager and needs it in
            // place.
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            viewPager.CurrentItem = item;
            CurrentPage = item;
            Invalidate();
        }

        /// <summary>
        /// Only one listener is forwarded to; setting another replaces it, and null stops
        /// forwarding.
        /// </summary>
        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
        {
            this.listener = listener;
        }

        public void NotifyDataSetChanged()
        {
            Invalidate();
        }

        public void OnPageScrollStateChanged(int state)
        {
            if (listener != null)
                listener.OnPageScrollStateChanged(state);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            if (listener != null)
                listener.OnPageScrolled(position, positionOffset, positionOffsetPixels);
        }

        public void OnPageSelected(int position)
        {
            // State is updated before forwarding, so the listener already sees CurrentPage at the
            // new position.
            CurrentPage = position;
            Invalidate();
            if (listener != null)
                listener.OnPageSelected(position);
        }
    }
}
