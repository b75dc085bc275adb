/*
 * Stand-in for the rest of the Android support and design libraries: the view pager and its
 * adapter, the drawer, local broadcasts, AppCompat activities with their action bar and alert
 * dialogs, the toolbar, compat widgets, the navigation view and the floating action button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using GarvaTra.Stubs.Android;

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event EventHandler Changed;

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object obj);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual int GetItemPosition(Java.Lang.Object obj) => PositionUnchanged;
        public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;
        readonly SortedDictionary<int, Java.Lang.Object> items = new SortedDictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        /// <summary>
        /// Any value is kept here, while Android raises a limit below 1 to 1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.Changed -= DataSetChanged;
                    adapter.StartUpdate(this);
                    foreach (var item in items.ToList())
                        adapter.DestroyItem(this, item.Key, item.Value);
                    adapter.FinishUpdate(this);
                    items.Clear();
                }
                adapter = value;
                current = 0;
                if (adapter != null)
                {
                    adapter.Changed += DataSetChanged;
                    Populate();
                }
            }
        }

        public int CurrentItem
        {
            get => current;
            set => SetCurrentItem(value, true);
        }

        /// <summary>
        /// smoothScroll is ignored and the page changes at once. Listeners and events hear only of
        /// page selection, never of scrolling or scroll state, which Android also reports.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            var changed = item != current;
            current = item;
            Populate();
            if (changed)
            {
                foreach (var l in listeners.ToList()) l.OnPageSelected(item);
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        /// <summary>
        /// Adds to the listeners instead of replacing the one set before, as Android does.
        /// </summary>
        public void SetOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        void DataSetChanged(object sender, EventArgs e)
        {
            adapter.StartUpdate(this);
            foreach (var item in items.ToList())
                if (item.Key >= adapter.Count || adapter.GetItemPosition(item.Value) == PagerAdapter.PositionNone)
                {
                    adapter.DestroyItem(this, item.Key, item.Value);
                    items.Remove(item.Key);
                }
            adapter.FinishUpdate(this);
            current = Math.Max(0, Math.Min(current, adapter.Count - 1));
            Populate();
        }

        /// <summary>Keeps the current page and its neighbours instantiated, as Android does.</summary>
        void Populate()
        {
            adapter.StartUpdate(this);
            int first = current - OffscreenPageLimit, last = current + OffscreenPageLimit;
            foreach (var item in items.ToList())
                if (item.Key < first || item.Key > last)
                {
                    adapter.DestroyItem(this, item.Key, item.Value);
                    items.Remove(item.Key);
                }
            for (int i = Math.Max(0, first); i <= Math.Min(last, adapter.Count - 1); i++)
                if (!items.ContainsKey(i))
                    items[i] = adapter.InstantiateItem(this, i);
            if (items.TryGetValue(current, out var primary))
                adapter.SetPrimaryItem(this, current, primary);
            adapter.FinishUpdate(this);
        }

        internal override IEnumerable<View> ShownChildren =>
            adapter != null && items.TryGetValue(current, out var item) ? Children.Where(c => adapter.IsViewFromObject(c, item)) : Enumerable.Empty<View>();

        internal override string Kind => "ViewPager";
        internal override string State => adapter == null ? "(no adapter)" : $"page {current + 1} of {adapter.Count}";

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => ev.SwipeToPage >= 0;

        /// <summary>A horizontal fling moves to the page it ends on.</summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.SwipeToPage < 0 || adapter == null) return false;
            SetCurrentItem(e.SwipeToPage, true);
            return true;
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            /// <summary>
            /// Only the position is kept and the offsets passed in are dropped, while Xamarin's
            /// event args expose them.
            /// </summary>
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Open { get; private set; }
        /// <summary>
        /// The gravity is ignored: one open flag stands for the whole layout, where Android opens
        /// the drawer on that side.
        /// </summary>
        public void OpenDrawer(int gravity) => Open = true;
        public void CloseDrawers() => Open = false;
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Broadcasts that stay inside the app, delivered on the UI thread.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        readonly Broadcasts broadcasts = new Broadcasts(false);

        public static LocalBroadcastManager GetInstance(Context context) => instance;

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => broadcasts.Register(Android.App.Application.Context, receiver, filter);
        public void UnregisterReceiver(BroadcastReceiver receiver) => broadcasts.Unregister(receiver);
        public bool SendBroadcast(Intent intent) => broadcasts.Send(intent, false);
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public bool DisplayHomeAsUp { get; private set; }
        /// <summary>
        /// Does nothing here, where Android swaps the up icon.
        /// </summary>
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; } = new ActionBar();
        internal Android.Support.V7.Widget.Toolbar Toolbar { get; private set; }

        /// <summary>
        /// ActionBar.Title and Toolbar.Title stay separate here, whereas on Android the action bar
        /// then drives the toolbar's title.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            Toolbar = toolbar;
            SupportActionBar = new ActionBar();
        }
    }

    public class ActionBarActivity : AppCompatActivity
    {
    }

    public class AlertDialog : AlertDialogBase
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder : AlertDialogBuilder<AlertDialog>
        {
            public Builder(Context context) : base(new AlertDialog(context)) { }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>The drawer's menu; picking an item raises NavigationItemSelected.</summary>
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IMenu Menu { get; } = new Android.Views.Menu();

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public void InflateMenu(int resId)
        {
            Menu.Clear();
            Device.Current.Layouts.InflateMenu(resId, Menu);
        }

        internal bool Select(IMenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            return args.Handled;
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
            {
                Handled = handled;
                MenuItem = menuItem;
            }

            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}
