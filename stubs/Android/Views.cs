/*
 * Stand-in for Android.Views: views and view groups that keep their state and raise their events,
 * the layout and menu inflaters (reading the app's Resources/layout and Resources/menu files),
 * options menus, the window and touch events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using GarvaTra.Stubs.Android;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4 }

    [Flags]
    public enum SoftInput { StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

    [Flags]
    public enum GravityFlags { Left = 3, Right = 5, Start = 8388611, End = 8388613 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = x;
            RawY = y;
        }

        public MotionEventActions Action { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float GetX() => RawX;
        public float GetY() => RawY;
        /// <summary>The page a horizontal fling over a pager ends on (the launcher's "swipe").</summary>
        internal int SwipeToPage { get; set; } = -1;
    }

    public class View : Java.Lang.Object
    {
        EventHandler click;
        IOnClickListener clickListener;
        ViewStates visibility;

        public View(Context context) { Context = context; }
        /// <summary>
        /// The attributes are ignored in this stub. Android applies the XML attributes, such as id
        /// and visibility, when it builds the view.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }
        public virtual bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public bool IsFocused { get; private set; }
        internal int BackgroundColor { get; private set; }

        public event EventHandler Click
        {
            add { clickListener = null; click += value; }
            remove { click -= value; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;

        public bool HasOnClickListeners => click != null || clickListener != null;

        public void SetOnClickListener(IOnClickListener listener)
        {
            click = null;
            clickListener = listener;
        }

        /// <summary>A tap: touch listeners first, then the view's own click.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled) return false;
            if (click != null) { click(this, EventArgs.Empty); return true; }
            if (clickListener != null) { clickListener.OnClick(this); return true; }
            return false;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// In this stub a view always takes focus and always returns true, whether or not it is
        /// focusable, enabled or shown. Android returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            if (!IsFocused)
            {
                Device.Current.Focus(this);
                IsFocused = true;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            }
            return true;
        }

        public virtual void ClearFocus()
        {
            if (IsFocused)
            {
                IsFocused = false;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
            }
        }

        internal void LoseFocus() => ClearFocus();

        /// <summary>
        /// In this stub a visible view with no parent counts as shown. Android's IsShown also needs
        /// the view to be attached to a window, so a detached view gives false there.
        /// </summary>
        public bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.Parent)
                    if (v.Visibility != ViewStates.Visible) return false;
                return true;
            }
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color.ToArgb();
        public void Invalidate() { }

        /// <summary>How the screen names this kind of view.</summary>
        internal virtual string Kind => GetType().Name;
        /// <summary>What the screen shows of this view's state, if anything.</summary>
        internal virtual string State => null;

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        internal IReadOnlyList<View> Children => children;
        /// <summary>The children the screen shows; a pager shows its current page only.</summary>
        internal virtual IEnumerable<View> ShownChildren => children;

        public virtual void AddView(View child)
        {
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        public virtual void RemoveViews(int start, int count)
        {
            foreach (var child in children.Skip(start).Take(count).ToList())
                RemoveView(child);
        }

        public virtual void RemoveAllViews() => RemoveViews(0, children.Count);

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var child in children)
            {
                var found = child.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        internal override string Kind => null;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        /// <summary>Builds the views of Resources/layout/NAME.xml, NAME being the layout id's name.</summary>
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Device.Current.Layouts.Inflate(context, resource);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
        void SetShowAsActionFlags(ShowAsAction actionEnum);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool isChecked);
        bool IsVisible { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        int Size();
        IMenuItem GetItem(int index);
        void Clear();
    }

    /// <summary>A menu of items, from code or from Resources/menu/NAME.xml.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> items = new List<MenuItem>();

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        /// <summary>
        /// The group id and order are ignored here, so items stay in the order they were added.
        /// Android sorts menu items by their order value.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public void Clear() => items.Clear();
        internal IEnumerable<MenuItem> Visible => items.Where(i => i.IsVisible);
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string title)
        {
            ItemId = id;
            TitleFormatted = title;
        }

        public int ItemId { get; }
        public string TitleFormatted { get; }
        public bool IsVisible { get; private set; } = true;
        public bool IsChecked { get; private set; }
        /// <summary>
        /// This stub drops icon and show-as-action settings. Android keeps them on the item and
        /// uses them to place it in the app bar.
        /// </summary>
        public IMenuItem SetIcon(int iconRes) => this;
        public IMenuItem SetShowAsAction(ShowAsAction actionEnum) => this;
        public void SetShowAsActionFlags(ShowAsAction actionEnum) { }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public override string ToString() => TitleFormatted;
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu) => Device.Current.Layouts.InflateMenu(menuRes, menu);
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }
}
