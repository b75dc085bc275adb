/*
 * A pager that ignores swipes while SwipeEnabled is off, so only code moves its pages.
 */
namespace GarvaTra.Droid.Common.CustomViews
{
    using Android.Content;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Views;

    /// <summary>
    /// Swiping is on by default in both constructors, so the pager behaves like a plain ViewPager
    /// until code turns SwipeEnabled off.
    /// </summary>
    public class NonSwipeViewPager : ViewPager
    {
        public bool SwipeEnabled { get; set; }

        public NonSwipeViewPager(Context context) : base(context)
        {
            SwipeEnabled = true;
        }

        public NonSwipeViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SwipeEnabled = true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return SwipeEnabled && base.OnTouchEvent(e);
        }

        /// <summary>
        /// Returning false here keeps the pager from claiming the touch stream, so its child views
        /// still get their taps and scrolls while swiping is off.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return SwipeEnabled && base.OnInterceptTouchEvent(ev);
        }
    }
}
