/*
 * A row of tabs over a pager, one a page, labelled with the adapter's page titles; tapping a tab
 * shows its page.
 */
namespace GarvaTra.Droid.Common.Lib
{
    using Android.Content;
    using Android.Support.V4.View;
    using Android.Util;
    using Android.Widget;

    public class TabPageIndicator : HorizontalScrollView, PageIndicator
    {
        private ViewPager viewPager;
        private ViewPager.IOnPageChangeListener listener;
        /// <summary>
        /// Holds one TextView a page; the scroll view wraps this single child so a long row of tabs
        /// can scroll sideways.
        /// </summary>
        private readonly LinearLayout tabs;

        public TabPageIndicator(Context context) : this(context, null)
        {
        }

        public TabPageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            tabs = new LinearLayout(context);
            AddView(tabs);
        }

        public void SetViewPager(ViewPager view)
        {
            viewPager = view;
            viewPager.AddOnPageChangeListener(this);
            // The tabs are built at once from the pager's adapter, so the adapter must be set on
            // the pager before this call.
            NotifyDataSetChanged();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            // Only moves the pager; the tabs keep no selected state of their own.
            viewPager.CurrentItem = item;
        }

        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Builds one tab a page; the titles come from an adapter that is a TitleProvider.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            // Clearing first lets this run again after the adapter changes without doubling the
            // tabs.
            tabs.RemoveAllViews();
            var adapter = viewPager.Adapter;
            var titles = adapter as TitleProvider;
            for (int i = 0; i < adapter.Count; i++)
            {
                // Copied on each pass, because a for loop's i is one variable shared by every
                // handler, which would all see its final value, the page count.
                var position = i;
                // Without a TitleProvider the tabs are numbered from one, so page 0 is labelled
                // "1".
                var tab = new TextView(Context) { Text = titles != null ? titles.GetTitle(i) : (i + 1).ToString() };
                tab.Click += (sender, e) => viewPager.CurrentItem = position;
                tabs.AddView(tab);
            }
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
            // Selection only reaches the forwarded listener; the tabs look the same whatever page
            // is shown.
            if (listener != null)
                listener.OnPageSelected(position);
        }
    }
}
