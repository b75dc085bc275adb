/*
 * Stand-in for the fragments of the Android support library (Android.Support.V4.App): fragment
 * activities, fragments with their lifecycle, dialog fragments, fragment managers with
 * transactions and a back stack, child fragment managers, and the state pager adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using GarvaTra.Stubs.Android;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    /// <summary>How far a fragment, or the host of a fragment manager, has come up.</summary>
    internal enum FragmentState { Initial, Created, ViewCreated, Started, Resumed }

    public class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager(this, null));

        internal override void PerformCreate(Bundle state)
        {
            base.PerformCreate(state);
            SupportFragmentManager.MoveTo(FragmentState.ViewCreated);
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            SupportFragmentManager.MoveTo(FragmentState.Started);
        }

        internal override void PerformResume()
        {
            base.PerformResume();
            SupportFragmentManager.MoveTo(FragmentState.Resumed);
        }

        internal override void PerformPause()
        {
            SupportFragmentManager.MoveTo(FragmentState.Started);
            base.PerformPause();
        }

        internal override void PerformStop()
        {
            SupportFragmentManager.MoveTo(FragmentState.ViewCreated);
            base.PerformStop();
        }

        internal override void PerformDestroy()
        {
            SupportFragmentManager.MoveTo(FragmentState.Initial);
            base.PerformDestroy();
        }

        /// <summary>The activity's items, then those of each fragment that shows a menu.</summary>
        internal override bool PerformCreateOptionsMenu(IMenu menu)
        {
            var show = base.PerformCreateOptionsMenu(menu);
            SupportFragmentManager.CreateOptionsMenu(menu, MenuInflater);
            return show;
        }

        internal override bool PerformOptionsItemSelected(IMenuItem item) =>
            base.PerformOptionsItemSelected(item) || SupportFragmentManager.OptionsItemSelected(item);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal FragmentState state;
        internal int containerId;
        FragmentManager children;

        public Bundle Arguments { get; set; }
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Resources Resources => Device.Current.Resources;
        public Fragment ParentFragment { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => children ?? (children = new FragmentManager(null, this));
        internal FragmentManager ChildrenIfAny => children;
        public bool HasOptionsMenu { get; set; }
        public bool MenuVisibility { get; private set; } = true;
        public virtual bool UserVisibleHint { get; set; } = true;
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id => containerId;
        public bool IsAdded => FragmentManager != null && FragmentManager.IsAdded(this);
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsShown;
        public LayoutInflater LayoutInflater => new LayoutInflater(Activity);

        public virtual void SetMenuVisibility(bool menuVisible) => MenuVisibility = menuVisible;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>
        /// Once the fragment is detached, Activity is null and this throws NullReferenceException;
        /// Android throws IllegalStateException instead.
        /// </summary>
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>Builds the fragment's view (a dialog fragment builds its dialog first).</summary>
        internal virtual View CreateView(ViewGroup container) => OnCreateView(new LayoutInflater(Activity), container, null);
        internal virtual void Started() { }
        internal virtual void ViewDestroyed() { }
    }

    public class DialogFragment : Fragment
    {
        bool dismissing;

        public Dialog Dialog { get; private set; }
        /// <summary>
        /// Neither ShowsDialog nor Cancelable is read here. The fragment always shows as a dialog,
        /// where Android embeds its view in the container when ShowsDialog is false.
        /// </summary>
        public bool ShowsDialog { get; set; } = true;
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void Dismiss()
        {
            if (dismissing) return;
            dismissing = true;
            Dialog?.Dismiss();
            FragmentManager?.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        internal override View CreateView(ViewGroup container)
        {
            dismissing = false;
            Dialog = OnCreateDialog(null);
            Dialog.DismissEvent += (s, e) => Dismiss();
            var view = base.CreateView(null);
            if (view != null)
                Dialog.SetContentView(view);
            // Returns null, so the fragment's View stays null even when content was built, while
            // on Android getView gives that content view.
            return null;
        }

        internal override void Started() => Dialog?.Show();

        internal override void ViewDestroyed()
        {
            dismissing = true;
            Dialog?.Dismiss();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        readonly FragmentActivity activity;
        readonly Fragment parent;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        FragmentState hostState;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            this.parent = parent;
            // A child manager made later starts where its fragment already is.
            if (parent != null) hostState = parent.state;
        }

        FragmentActivity Host => activity ?? parent.Activity;
        public int BackStackEntryCount => backStack.Count;
        internal bool IsAdded(Fragment f) => added.Contains(f);

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.containerId == id);

        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);

        #region Transactions

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            Device.Current.Ui.Post(_ => ExecutePendingTransactions(), null);
        }

        public bool ExecutePendingTransactions()
        {
            var any = pending.Count > 0;
            while (pending.Count > 0)
            {
                var t = pending[0];
                pending.RemoveAt(0);
                Execute(t);
            }
            return any;
        }

        internal void Execute(FragmentTransaction t)
        {
            foreach (var op in t.Ops)
            {
                switch (op.Kind)
                {
                    case OpKind.Add:
                        AddFragment(op.Fragment, op.ContainerId, op.Tag);
                        break;
                    case OpKind.Replace:
                        foreach (var old in added.Where(f => f.containerId == op.ContainerId && f != op.Fragment).ToList())
                        {
                            op.Removed.Add(old);
                            RemoveFragment(old, t.BackStackName != null || t.AddedToBackStack);
                        }
                        AddFragment(op.Fragment, op.ContainerId, op.Tag);
                        break;
                    case OpKind.Remove:
                        RemoveFragment(op.Fragment, t.AddedToBackStack);
                        break;
                    case OpKind.Hide:
                    case OpKind.Show:
                        op.Fragment.IsHidden = op.Kind == OpKind.Hide;
                        if (op.Fragment.View != null)
                            op.Fragment.View.Visibility = op.Fragment.IsHidden ? ViewStates.Gone : ViewStates.Visible;
                        break;
                }
            }
            if (t.AddedToBackStack)
                backStack.Add(t);
        }

        void AddFragment(Fragment f, int containerId, string tag)
        {
            if (added.Contains(f)) return;
            f.containerId = containerId;
            if (tag != null) f.Tag = tag;
            added.Add(f);
            MoveFragment(f, hostState);
        }

        void RemoveFragment(Fragment f, bool keepInstance)
        {
            if (!added.Remove(f)) return;
            MoveFragment(f, keepInstance ? FragmentState.Created : FragmentState.Initial);
        }

        void Reverse(FragmentTransaction t)
        {
            // Hide and Show steps are not undone on pop here, unlike Android, which shows a hidden
            // fragment again.
            foreach (var op in Enumerable.Reverse(t.Ops))
            {
                switch (op.Kind)
                {
                    case OpKind.Add:
                        RemoveFragment(op.Fragment, false);
                        break;
                    case OpKind.Replace:
                        RemoveFragment(op.Fragment, false);
                        foreach (var old in op.Removed)
                            AddFragment(old, old.containerId, null);
                        op.Removed.Clear();
                        break;
                    case OpKind.Remove:
                        AddFragment(op.Fragment, op.Fragment.containerId, null);
                        break;
                }
            }
        }

        public void PopBackStack() => Device.Current.Ui.Post(_ => PopBackStackImmediate(), null);

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (backStack.Count == 0) return false;
            var t = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            Reverse(t);
            return true;
        }

        /// <summary>Pops the entries above the one named; with PopBackStackInclusive that one too.</summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            var index = backStack.FindLastIndex(t => t.BackStackName == name);
            if (index < 0) return false;
            if ((flags & PopBackStackInclusive) == 0) index++;
            if (index >= backStack.Count) return false;
            while (backStack.Count > index)
                PopBackStackImmediate();
            return true;
        }

        #endregion

        #region States

        /// <summary>The host moved to a new state: its fragments follow.</summary>
        internal void MoveTo(FragmentState state)
        {
            hostState = state;
            ExecutePendingTransactions();
            foreach (var f in added.ToList())
                MoveFragment(f, state);
        }

        ViewGroup Container(int id)
        {
            if (id == 0) return null;
            var root = parent != null ? parent.View : activity.contentView;
            return root?.FindViewById(id) as ViewGroup ?? Device.Current.FindInDialogs(id) as ViewGroup;
        }

        void MoveFragment(Fragment f, FragmentState target)
        {
            while (f.state < target)
            {
                switch (f.state)
                {
                    case FragmentState.Initial:
                        f.Activity = Host;
                        f.FragmentManager = this;
                        f.ParentFragment = parent;
                        f.OnAttach(Host);
                        // No saved state is kept. OnCreate, OnViewCreated and OnActivityCreated
                        // always get null here, and this manager never calls OnSaveInstanceState
                        // or OnInflate.
                        f.OnCreate(null);
                        f.state = FragmentState.Created;
                        break;
                    case FragmentState.Created:
                        var container = Container(f.containerId);
                        var view = f.CreateView(container);
                        f.View = view;
                        if (view != null)
                        {
                            container?.AddView(view);
                            if (f.IsHidden) view.Visibility = ViewStates.Gone;
                            f.OnViewCreated(view, null);
                        }
                        f.OnActivityCreated(null);
                        f.state = FragmentState.ViewCreated;
                        f.ChildrenIfAny?.MoveTo(FragmentState.ViewCreated);
                        break;
                    case FragmentState.ViewCreated:
                        f.OnStart();
                        f.state = FragmentState.Started;
                        f.Started();
                        f.ChildrenIfAny?.MoveTo(FragmentState.Started);
                        break;
                    case FragmentState.Started:
                        f.OnResume();
                        f.state = FragmentState.Resumed;
                        f.ChildrenIfAny?.MoveTo(FragmentState.Resumed);
                        break;
                }
            }
            while (f.state > target)
            {
                switch (f.state)
                {
                    case FragmentState.Resumed:
                        f.ChildrenIfAny?.MoveTo(FragmentState.Started);
                        f.OnPause();
                        f.state = FragmentState.Started;
                        break;
                    case FragmentState.Started:
                        f.ChildrenIfAny?.MoveTo(FragmentState.ViewCreated);
                        f.OnStop();
                        f.state = FragmentState.ViewCreated;
                        break;
                    case FragmentState.ViewCreated:
                        f.ChildrenIfAny?.MoveTo(FragmentState.Created);
                        f.OnDestroyView();
                        f.ViewDestroyed();
                        f.View?.Parent?.RemoveView(f.View);
                        f.View = null;
                        f.state = FragmentState.Created;
                        break;
                    case FragmentState.Created:
                        f.ChildrenIfAny?.MoveTo(FragmentState.Initial);
                        f.OnDestroy();
                        f.OnDetach();
                        f.Activity = null;
                        f.FragmentManager = null;
                        f.state = FragmentState.Initial;
                        break;
                }
            }
        }

        #endregion

        #region Options menu

        IEnumerable<Fragment> MenuFragments => added.Where(f => f.state >= FragmentState.ViewCreated && !f.IsHidden && f.MenuVisibility);

        internal void CreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in MenuFragments.ToList())
            {
                if (f.HasOptionsMenu)
                    f.OnCreateOptionsMenu(menu, inflater);
                f.ChildrenIfAny?.CreateOptionsMenu(menu, inflater);
            }
        }

        internal bool OptionsItemSelected(IMenuItem item)
        {
            foreach (var f in MenuFragments.ToList())
            {
                if (f.HasOptionsMenu && f.OnOptionsItemSelected(item))
                    return true;
                if (f.ChildrenIfAny != null && f.ChildrenIfAny.OptionsItemSelected(item))
                    return true;
            }
            return false;
        }

        #endregion
    }

    internal enum OpKind { Add, Replace, Remove, Hide, Show }

    internal class Op
    {
        public OpKind Kind;
        public Fragment Fragment;
        public int ContainerId;
        public string Tag;
        public readonly List<Fragment> Removed = new List<Fragment>();
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        internal readonly List<Op> Ops = new List<Op>();
        internal bool AddedToBackStack;
        internal string BackStackName;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        FragmentTransaction With(OpKind kind, Fragment fragment, int containerId = 0, string tag = null)
        {
            Ops.Add(new Op { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => With(OpKind.Add, fragment, containerViewId);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(OpKind.Add, fragment, containerViewId, tag);
        public FragmentTransaction Add(Fragment fragment, string tag) => With(OpKind.Add, fragment, 0, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => With(OpKind.Replace, fragment, containerViewId);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(OpKind.Replace, fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => With(OpKind.Remove, fragment);
        public FragmentTransaction Hide(Fragment fragment) => With(OpKind.Hide, fragment);
        public FragmentTransaction Show(Fragment fragment) => With(OpKind.Show, fragment);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            BackStackName = name;
            return this;
        }

        /// <summary>
        /// Always returns 0, while Android returns the back stack entry's id, or a negative number
        /// when the transaction is not added to the back stack.
        /// </summary>
        public int Commit()
        {
            manager.Enqueue(this);
            return 0;
        }

        /// <summary>
        /// Same as Commit, because Commit here never checks for saved state; on Android Commit
        /// throws after the activity has saved its state.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();

        /// <summary>
        /// Runs at once and, if AddToBackStack was called, still records the entry, where Android's
        /// commitNow refuses a transaction added to the back stack.
        /// </summary>
        public void CommitNow() => manager.Execute(this);

        public void CommitNowAllowingStateLoss() => CommitNow();
    }

    /// <summary>Pages made by GetItem, added to the pager's container and removed when left behind.</summary>
    public abstract class FragmentStatePagerAdapter : PagerAdapter
    {
        readonly FragmentManager manager;
        readonly List<Fragment> fragments = new List<Fragment>();
        FragmentTransaction current;
        Fragment primary;

        protected FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (position < fragments.Count && fragments[position] != null)
                return fragments[position];
            current = current ?? manager.BeginTransaction();
            var fragment = GetItem(position);
            while (fragments.Count <= position) fragments.Add(null);
            fragment.SetMenuVisibility(false);
            fragment.UserVisibleHint = false;
            fragments[position] = fragment;
            current.Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
            current = current ?? manager.BeginTransaction();
            // No saved state is kept for a removed page, so coming back calls GetItem afresh,
            // whereas Android restores the page's saved instance state.
            if (position < fragments.Count) fragments[position] = null;
            if (obj == primary) primary = null;
            current.Remove((Fragment)obj);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
            var fragment = (Fragment)obj;
            if (fragment == primary) return;
            if (primary != null)
            {
                primary.SetMenuVisibility(false);
                primary.UserVisibleHint = false;
            }
            fragment?.SetMenuVisibility(true);
            if (fragment != null) fragment.UserVisibleHint = true;
            primary = fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            var t = current;
            current = null;
            t?.CommitNowAllowingStateLoss();
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object obj) => ((Fragment)obj).View == view;
    }
}

namespace Android.App
{
    /// <summary>The framework's own fragments, run by the same fragment manager as the support library's.</summary>
    public class Fragment : Android.Support.V4.App.Fragment
    {
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Android.Support.V4.App.FragmentManager manager;

        internal FragmentManager(Android.Support.V4.App.FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(manager.BeginTransaction());
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Android.Support.V4.App.FragmentTransaction transaction;

        internal FragmentTransaction(Android.Support.V4.App.FragmentTransaction transaction) { this.transaction = transaction; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) { transaction.Add(containerViewId, fragment); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { transaction.Replace(containerViewId, fragment); return this; }
        public int Commit() => transaction.Commit();
    }
}
