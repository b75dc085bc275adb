/*
 * Part of the stand-in Android device: the commands a person gives the phone, one a line (the
 * launcher's table: type, click, check, select, menu, nav, swipe, drag, date, time, back, push,
 * location, tap, js, advance, start, fragment, tokenrefresh, wait). Each runs on the UI thread;
 * then the device waits for the app to settle and the screen is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace GarvaTra.Stubs.Android
{
    public partial class Device
    {
        /// <summary>Commands that the phone's owner adds (the launcher's "signin").</summary>
        public Dictionary<string, Action<string[]>> ExtraCommands { get; } = new Dictionary<string, Action<string[]>>();

        /// <summary>Splits a command line into words; "double quotes" keep spaces.</summary>
        public static List<string> Words(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                    continue;
                }
                word.Append(c);
                any = true;
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        /// <summary>Runs one command and returns the screen after it (or the error).</summary>
        public string Run(string line)
        {
            var words = Words(line);
            if (words.Count == 0) return Screen();
            try
            {
                Execute(words[0], words.Skip(1).ToArray());
            }
            catch (CommandException ex)
            {
                Settle();
                return "? " + ex.Message + Environment.NewLine + Screen();
            }
            Settle();
            return Screen();
        }

        public void Settle()
        {
            Ui.WaitIdle();
            Clock.FireDue();
            Ui.WaitIdle();
        }

        void Execute(string command, string[] args)
        {
            if (ExtraCommands.TryGetValue(command, out var extra))
            {
                extra(args);
                return;
            }
            if (Killed && command != "screen" && command != "wait")
                throw new CommandException("the app is not running");
            switch (command)
            {
                case "screen":
                    break;
                case "wait":
                    Thread.Sleep(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 500);
                    break;
                case "type":
                    Need(args, 1, "type ID TEXT");
                    var field = Find<TextView>(args[0]);
                    OnUi(() =>
                    {
                        field.RequestFocus();
                        field.Text = string.Join(" ", args.Skip(1));
                        field.ClearFocus();
                    });
                    break;
                case "click":
                    Need(args, 1, "click ID or click \"Text\"");
                    Click(args[0]);
                    break;
                case "check":
                    Need(args, 2, "check ID on|off");
                    var box = Find<CompoundButton>(args[0]);
                    OnUi(() => box.Checked = args[1] == "on");
                    break;
                case "select":
                    Need(args, 2, "select ID N");
                    Select(Find<AdapterView>(args[0]), Number(args[1]));
                    break;
                case "menu":
                    Need(args, 1, "menu \"Title\"");
                    OnUi(() =>
                    {
                        var item = OptionsMenu().Visible.FirstOrDefault(i => i.TitleFormatted == args[0]) ?? throw new CommandException($"no menu item \"{args[0]}\"");
                        Top.PerformOptionsItemSelected(item);
                    });
                    break;
                case "nav":
                    Need(args, 1, "nav ID");
                    var nav = (Top?.contentView == null ? null : AllViews(Top.contentView).OfType<NavigationView>().FirstOrDefault()) ?? throw new CommandException("this screen has no navigation drawer");
                    var navItem = nav.Menu.FindItem(Table.Id("Id", args[0])) ?? throw new CommandException($"no drawer item {args[0]}");
                    OnUi(() => nav.Select(navItem));
                    break;
                case "swipe":
                    Need(args, 2, "swipe ID N");
                    var pager = Find<ViewPager>(args[0]);
                    // A single Up event carrying the target page replaces the swipe. On Android, a
                    // ViewPager changes page from a sequence of down, move and up events, and
                    // MotionEvent has no page field.
                    OnUi(() => pager.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, 0) { SwipeToPage = Number(args[1]) }));
                    break;
                case "drag":
                    Need(args, 3, "drag ID FROM TO");
                    Drag(Find<AdapterView>(args[0]), Number(args[1]), Number(args[2]));
                    break;
                case "date":
                    Need(args, 1, "date YYYY-MM-DD");
                    var date = DateTime.ParseExact(args[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    OnUi(() => (Dialogs.Top as DatePickerDialog ?? throw new CommandException("no date picker is open")).Pick(date));
                    break;
                case "time":
                    Need(args, 1, "time HH:MM");
                    var time = TimeSpan.ParseExact(args[0], "h\\:mm", CultureInfo.InvariantCulture);
                    OnUi(() => (Dialogs.Top as TimePickerDialog ?? throw new CommandException("no time picker is open")).Pick(time.Hours, time.Minutes));
                    break;
                case "back":
                    OnUi(Back);
                    break;
                case "push":
                    var data = Values(args);
                    CallAppService<global::Android.Gms.Gcm.GcmListenerService>(service => service.OnMessageReceived("gcm", data));
                    break;
                case "tokenrefresh":
                    Gcm.RefreshTokens();
                    CallAppService<global::Android.Gms.Gcm.Iid.InstanceIDListenerService>(service => service.OnTokenRefresh());
                    break;
                case "location":
                    Need(args, 2, "location LAT LNG");
                    Locations.Fix(double.Parse(args[0], CultureInfo.InvariantCulture), double.Parse(args[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Need(args, 1, "tap N");
                    OnUi(() => Tap(Number(args[0])));
                    break;
                case "js":
                    Need(args, 2, "js NAME METHOD");
                    CallJavaScriptInterface(args[0], args[1]);
                    break;
                case "advance":
                    Need(args, 1, "advance SECONDS");
                    Clock.Advance((long)(double.Parse(args[0], CultureInfo.InvariantCulture) * 1000));
                    break;
                case "start":
                    Need(args, 1, "start CLASS [key=value ...]");
                    var activity = FindType(args[0]) ?? throw new CommandException($"no activity {args[0]}");
                    var intent = new Intent(App, activity);
                    intent.PutExtras(Values(args.Skip(1)));
                    StartActivity(App, intent);
                    break;
                case "fragment":
                    Need(args, 1, "fragment CLASS [key=value ...]");
                    if (FindType(args[0]) == null) throw new CommandException($"no fragment {args[0]}");
                    var host = new Intent(App, typeof(FragmentHostActivity));
                    host.PutExtra(FragmentHostActivity.FragmentClass, args[0]);
                    host.PutExtra(FragmentHostActivity.FragmentArguments, Values(args.Skip(1)));
                    StartActivity(App, host);
                    break;
                default:
                    throw new CommandException($"unknown command \"{command}\"");
            }
        }

        static void Need(string[] args, int count, string usage)
        {
            if (args.Length < count) throw new CommandException("usage: " + usage);
        }

        static int Number(string text) =>
            int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : throw new CommandException($"\"{text}\" is not a whole number");

        /// <summary>key=value words as a bundle: true/false are booleans, whole numbers ints, @file the file's text.</summary>
        public static Bundle Values(IEnumerable<string> words)
        {
            var bundle = new Bundle();
            foreach (var word in words)
            {
                var eq = word.IndexOf('=');
                if (eq <= 0) throw new CommandException($"\"{word}\" is not key=value");
                var key = word.Substring(0, eq);
                var value = word.Substring(eq + 1);
                if (value == "true" || value == "false") bundle.PutBoolean(key, value == "true");
                else if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)) bundle.PutInt(key, n);
                else if (value.StartsWith("@")) bundle.PutString(key, File.ReadAllText(value.Substring(1)));
                else bundle.PutString(key, value);
            }
            return bundle;
        }

        void OnUi(Action action)
        {
            Exception error = null;
            Ui.Invoke(() =>
            {
                try { action(); }
                catch (CommandException ex) { error = ex; }
                catch (Exception ex) { ReportCrash(ex); }
            });
            if (error != null) throw error;
        }

        IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup group)
                foreach (var child in group.ShownChildren.ToList())
                    foreach (var v in Shown(child))
                        yield return v;
        }

        /// <summary>The views a person can reach now: those of the top dialog while one is open, else the activity's.</summary>
        List<View> ShownViews()
        {
            var views = new List<View>();
            Ui.Invoke(() =>
            {
                var dialog = Dialogs.Top;
                var root = dialog != null ? dialog.Content : Top?.contentView;
                if (root == null) return;
                LayOut(root);
                views.AddRange(Shown(root));
            });
            return views;
        }

        IEnumerable<T> FindAll<T>() where T : View => ShownViews().OfType<T>();

        static IEnumerable<View> AllViews(View view) =>
            new[] { view }.Concat(view is ViewGroup group ? group.Children.ToList().SelectMany(AllViews) : Enumerable.Empty<View>());

        T Find<T>(string idName) where T : View
        {
            if (!Table.TryId("Id", idName, out var id)) throw new CommandException($"no view id {idName}");
            var view = ShownViews().FirstOrDefault(v => v.Id == id) ?? throw new CommandException($"{idName} is not on the screen");
            return view as T ?? throw new CommandException($"{idName} is a {view.GetType().Name}, not a {typeof(T).Name}");
        }

        void Click(string target)
        {
            if (Table.TryId("Id", target, out _))
            {
                var view = Find<View>(target);
                OnUi(() => view.PerformClick());
                return;
            }
            var dialog = Dialogs.Top;
            var button = dialog?.Buttons.FirstOrDefault(b => b.label == target);
            if (button?.press != null)
            {
                OnUi(button.Value.press);
                return;
            }
            var labelled = ShownViews().OfType<TextView>().FirstOrDefault(v => v.Text == target && v.HasOnClickListeners)
                ?? throw new CommandException($"nothing on the screen says \"{target}\"");
            OnUi(() => labelled.PerformClick());
        }

        void Select(AdapterView list, int n)
        {
            OnUi(() =>
            {
                switch (list)
                {
                    case Spinner spinner:
                        if (spinner.Adapter == null || n < 0 || n >= spinner.Adapter.Count) throw new CommandException($"the spinner has no row {n}");
                        spinner.SetSelection(n);
                        break;
                    case ExpandableListView expandable:
                        if (expandable.ExpandableListAdapter == null || n < 0 || n >= expandable.ExpandableListAdapter.GroupCount) throw new CommandException($"the list has no group {n}");
                        expandable.ClickGroup(n);
                        break;
                    default:
                        if (!list.PerformItemClick(n)) throw new CommandException($"the list has no row {n} to pick");
                        break;
                }
            });
        }

        /// <summary>A long press on row FROM, a move over row TO, and a release.</summary>
        void Drag(AdapterView list, int from, int to)
        {
            OnUi(() =>
            {
                list.LayoutRows();
                if (from < 0 || from >= list.ChildCount || to < 0 || to >= list.ChildCount) throw new CommandException("no such rows");
                // Rows are taken as 100 units tall, so each event lands in the middle of a row;
                // for example, from 2 gives y 250. On Android, positions come from the real
                // heights of the laid-out rows.
                list.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, from * 100 + 50));
                list.PerformItemLongClick(from);
                var step = Math.Sign(to - from);
                for (int row = from; row != to; row += step)
                    list.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, 0, (row + step) * 100 + 50));
                list.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 0, to * 100 + 50));
            });
        }

        /// <summary>Play Services calls the app's service of this kind on a worker thread (a push, a token refresh).</summary>
        void CallAppService<T>(Action<T> call) where T : global::Android.App.Service
        {
            var type = AppTypes.FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new CommandException($"the app has no {typeof(T).Name}");
            T service = null;
            OnUi(() =>
            {
                // A new instance is created and OnCreate is called for each command, with no
                // OnStartCommand and no OnDestroy afterwards. Android instead runs one service
                // instance through its full lifecycle.
                service = (T)Activator.CreateInstance(type);
                service.OnCreate();
            });
            using (UiThread.Background())
            {
                try { call(service); }
                catch (Exception ex) { ReportCrash(ex); }
            }
        }

        void CallJavaScriptInterface(string name, string method)
        {
            var web = FindAll<WebView>().FirstOrDefault(w => w.Interfaces.ContainsKey(name)) ?? throw new CommandException($"no loaded page offers \"{name}\"");
            var target = web.Interfaces[name];
            var m = target.GetType().GetMethod(method);
            if (m == null || m.GetCustomAttribute<JavascriptInterfaceAttribute>() == null) throw new CommandException($"\"{name}\" has no JavaScript method {method}");
            OnUi(() => m.Invoke(target, null));
        }
    }

    /// <summary>An empty activity that shows one library fragment (the launcher's "fragment").</summary>
    public class FragmentHostActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        public const string FragmentClass = "fragment_class";
        public const string FragmentArguments = "fragment_arguments";
        public const int ContainerId = 0x7f0effff;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(new FrameLayout(this) { Id = ContainerId });
            var type = Device.Current.FindType(Intent.GetStringExtra(FragmentClass));
            var fragment = (global::Android.Support.V4.App.Fragment)Activator.CreateInstance(type);
            fragment.Arguments = Intent.Extras.GetBundle(FragmentArguments);
            SupportFragmentManager.BeginTransaction().Add(ContainerId, fragment).Commit();
            Title = type.Name;
        }
    }
}
