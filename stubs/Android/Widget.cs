/*
 * Stand-in for Android.Widget: text, buttons, compound buttons and radio groups, layouts, lists,
 * spinners and expandable lists over their adapters, and toasts. Each keeps its state and raises
 * its events; the stand-in device draws them as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using GarvaTra.Stubs.Android;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is ignored in this stub. Android shows the toast for a short or long time,
        /// as chosen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public void Show() => Device.Current.Toast(text);
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? "";
                // In this stub TextChanged is raised only when the text actually changes. Android
                // raises its text-change callbacks on every SetText, even when the text is the
                // same.
                if (old != text)
                    TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string Hint { get; set; }
        public event EventHandler TextChanged;
        public void SetText(string value) => Text = value;
        /// <summary>
        /// Text colour is ignored in this stub. Android applies it to the drawn text.
        /// </summary>
        public void SetTextColor(Android.Graphics.Color color) { }
        internal override string State => "\"" + Text + "\"";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override string State => "\"" + Text + "\"" + (Enabled ? "" : " (disabled)");
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this);
            }
        }

        public void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            if (!Enabled) return false;
            if (this is RadioButton) Checked = true; else Toggle();
            base.PerformClick();
            return true;
        }

        internal override string State => "\"" + Text + "\" " + (Checked ? "[x]" : "[ ]") + (Enabled ? "" : " (disabled)");

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The image is ignored in this stub. Android loads the drawable and shows it.
        /// </summary>
        public void SetImageResource(int resId) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId => Children.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;

        public void Check(int id)
        {
            var button = Children.OfType<RadioButton>().FirstOrDefault(r => r.Id == id);
            if (button != null) button.Checked = true;
        }

        internal void ChildChecked(CompoundButton button)
        {
            if (!button.Checked) return;
            foreach (var other in Children.OfType<RadioButton>().Where(r => r != button))
                other.Checked = false;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    #region Adapters

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    /// <summary>Lets a list hear that its adapter's data changed.</summary>
    public interface IObservedAdapter
    {
        event EventHandler DataSetChanged;
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter, IObservedAdapter
    {
        public event EventHandler DataSetChanged;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool HasStableIds => false;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? new Java.Lang.Boxed(this[position]);
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly IList items;
        readonly Context owner;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            owner = context;
            items = objects;
        }

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object ?? new Java.Lang.Boxed(items[position]);
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The layout passed as textViewResourceId is ignored here, and each row is a plain
            // TextView holding the item's string. Android inflates that layout for each row.
            var view = convertView as TextView ?? new TextView(owner);
            view.Text = Convert.ToString(items[position]);
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly IList<T> items;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, (IList)objects.ToList())
        {
            items = objects;
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }

        public override int Count => items.Count;
        public new T GetItem(int position) => items[position];
    }

    public interface IExpandableListAdapter
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter, IObservedAdapter
    {
        public event EventHandler DataSetChanged;

        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region Adapter views

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal abstract IAdapter RawAdapter { get; }
        bool rowsStale = true;

        /// <summary>Rebuilds the rows from the adapter when it or its data changed.</summary>
        internal virtual void LayoutRows()
        {
            if (!rowsStale) return;
            rowsStale = false;
            var old = Children.ToList();
            RemoveAllViews();
            var adapter = RawAdapter;
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++)
                AddView(adapter.GetView(i, i < old.Count ? old[i] : null, this));
        }

        internal void MarkStale() => rowsStale = true;

        protected void Observe(object oldAdapter, object newAdapter)
        {
            if (oldAdapter is IObservedAdapter o) o.DataSetChanged -= OnDataSetChanged;
            if (newAdapter is IObservedAdapter n) n.DataSetChanged += OnDataSetChanged;
            rowsStale = true;
        }

        void OnDataSetChanged(object sender, EventArgs e) => rowsStale = true;

        /// <summary>The row a touch at this height falls on: rows are 100 units tall.</summary>
        public int PointToPosition(int x, int y) => y < 0 || y / 100 >= ChildCount ? -1 : y / 100;

        internal bool PerformItemClick(int position)
        {
            LayoutRows();
            if (ItemClick == null || position < 0 || position >= ChildCount) return false;
            ItemClick(this, new ItemClickEventArgs(this, GetChildAt(position), position, position));
            return true;
        }

        internal bool PerformItemLongClick(int position)
        {
            if (ItemLongClick == null || position < 0 || position >= ChildCount) return false;
            var args = new ItemLongClickEventArgs(true, this, GetChildAt(position), position, position);
            ItemLongClick(this, args);
            return args.Handled;
        }

        protected void RaiseItemSelected(int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, position < ChildCount ? GetChildAt(position) : null, position, position));

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual T Adapter
        {
            get => adapter;
            set
            {
                Observe(adapter, value);
                adapter = value;
                OnAdapterSet();
            }
        }

        internal override IAdapter RawAdapter => adapter;
        internal virtual void OnAdapterSet() { }
    }

    public class AbsListView : AdapterView<IListAdapter>
    {
        public AbsListView(Context context) : base(context) { }
        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override string State => RawAdapter == null ? "(no adapter)" : $"({RawAdapter.Count} rows)";
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => Adapter != null && SelectedItemPosition >= 0 && SelectedItemPosition < Adapter.Count ? Adapter.GetItem(SelectedItemPosition) : null;

        internal override void OnAdapterSet()
        {
            SelectedItemPosition = -1;
            // As on Android, the first row is selected when the list is laid out.
            if (Adapter != null && Adapter.Count > 0)
                Device.Current.Ui.Post(_ => { if (SelectedItemPosition < 0) SetSelection(0); }, null);
        }

        public void SetSelection(int position)
        {
            // In this stub every call sets the selection and raises ItemSelected at once, even for
            // the position already selected. Android reports the selection after layout, and only
            // when it changes.
            SelectedItemPosition = position;
            RaiseItemSelected(position);
        }

        internal override void LayoutRows() { }
        internal override string State => SelectedItem == null ? "(nothing selected)" : $"\"{SelectedItem}\" ({Adapter.Count} items)";
    }

    public class ExpandableListView : ListView
    {
        IExpandableListAdapter adapter;
        readonly HashSet<int> expanded = new HashSet<int>();

        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<GroupClickEventArgs> GroupClick;

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            Observe(this.adapter, adapter);
            this.adapter = adapter;
            expanded.Clear();
        }

        public IExpandableListAdapter ExpandableListAdapter => adapter;

        public bool ExpandGroup(int groupPos) { MarkStale(); return expanded.Add(groupPos); }
        public bool CollapseGroup(int groupPos) { MarkStale(); return expanded.Remove(groupPos); }
        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

        /// <summary>A tap on a group row: its listeners, else it opens or closes.</summary>
        internal void ClickGroup(int groupPosition)
        {
            var args = new GroupClickEventArgs(groupPosition) { Handled = false };
            GroupClick?.Invoke(this, args);
            if (args.Handled) return;
            if (IsGroupExpanded(groupPosition)) CollapseGroup(groupPosition); else ExpandGroup(groupPosition);
        }

        internal override void LayoutRows()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (int g = 0; g < adapter.GroupCount; g++)
            {
                AddView(adapter.GetGroupView(g, IsGroupExpanded(g), null, this));
                if (!IsGroupExpanded(g)) continue;
                var n = adapter.GetChildrenCount(g);
                for (int c = 0; c < n; c++)
                    AddView(adapter.GetChildView(g, c, c == n - 1, null, this));
            }
        }

        internal override string State => adapter == null ? "(no adapter)" : $"({adapter.GroupCount} groups)";

        public class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(int groupPosition) { GroupPosition = groupPosition; }
            public int GroupPosition { get; }
            public bool Handled { get; set; }
        }
    }

    #endregion
}
