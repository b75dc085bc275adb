/*
 * The stand-in Android device: runs the app's own code on one UI thread and does Android's part
 * plainly (activity and service lifecycles, broadcasts, dialogs, toasts, notifications,
 * preferences and files in a data directory, a device clock with alarms, location fixes, GCM).
 * The launcher and the tests drive it through Commands and read it through Screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace GarvaTra.Stubs.Android
{
    public class DeviceOptions
    {
        /// <summary>Where preferences, files, the log and GCM ids are kept.</summary>
        public string DataDirectory;
        /// <summary>The Resource classes whose ids name layouts, views, strings and colours.</summary>
        public Type[] ResourceClasses = new Type[0];
        /// <summary>The app's assemblies: activities, receivers and services are looked up there.</summary>
        public Assembly[] Assemblies = new Assembly[0];
        /// <summary>No active network, as on a phone without a connection.</summary>
        public bool Offline;
    }

    public partial class Device
    {
        static Device current;
        readonly List<Activity> stack = new List<Activity>();
        readonly Dictionary<Activity, int> lifecycle = new Dictionary<Activity, int>();
        readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        readonly List<(IServiceConnection connection, Service service)> bindings = new List<(IServiceConnection, Service)>();
        readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        readonly List<string> events = new List<string>();
        readonly List<(int id, Notification notification)> notifications = new List<(int, Notification)>();
        int startId;
        View focused;

        public static Device Current => current ?? throw new InvalidOperationException("The device has not been started.");
        internal static Device CurrentOrNull => current;

        public UiThread Ui { get; }
        public ResourceTable Table { get; }
        public Layouts Layouts { get; }
        public Resources Resources { get; } = new Resources();
        public Context App { get; }
        public string DataDirectory { get; }
        public Assembly[] Assemblies { get; }
        public Broadcasts Broadcasts { get; }
        public DeviceClock Clock { get; }
        public FusedLocations Locations { get; } = new FusedLocations();
        public GcmState Gcm { get; }
        public DialogStack Dialogs { get; } = new DialogStack();
        public bool ScreenOn { get; set; } = true;
        public bool ScreenLocked { get; set; }
        public bool Killed { get; private set; }
        public bool Offline { get; }
        public IReadOnlyList<Activity> Activities => stack;
        public Activity Top => stack.LastOrDefault();

        Device(DeviceOptions options)
        {
            DataDirectory = Path.GetFullPath(options.DataDirectory);
            Directory.CreateDirectory(DataDirectory);
            Offline = options.Offline;
            Assemblies = options.Assemblies;
            Ui = new UiThread();
            Ui.Unhandled += ReportCrash;
            Table = new ResourceTable(options.ResourceClasses);
            Layouts = new Layouts(this);
            Broadcasts = new Broadcasts(true);
            Clock = new DeviceClock();
            Gcm = new GcmState(DataDirectory);
            App = new Application();
        }

        /// <summary>
        /// Starts the device on a data directory: the app's files and Environment.SpecialFolder.Personal
        /// (its "files" folder, as the app's own files folder on Android) are kept there, and the app's
        /// resource ids are brought up to date.
        /// </summary>
        public static Device Start(DeviceOptions options)
        {
            current = new Device(options);
            Environment.SetEnvironmentVariable("HOME", current.DataDirectory);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateDirectory(Path.Combine(current.DataDirectory, "files")).FullName);
            // The phone is set up for the UK.
            var locale = System.Globalization.CultureInfo.GetCultureInfo("en-GB");
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = locale;
            current.Ui.Invoke(() => System.Globalization.CultureInfo.CurrentCulture = locale);
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            return current;
        }

        public IEnumerable<Type> AppTypes => Assemblies.SelectMany(a => a.GetTypes());

        /// <summary>A class of the app or of the device, by full or simple name.</summary>
        public Type FindType(string name) =>
            AppTypes.Concat(typeof(Device).Assembly.GetTypes()).FirstOrDefault(t => t.FullName == name)
            ?? AppTypes.FirstOrDefault(t => t.Name == name);

        #region Events the screen reports

        internal void Event(string text)
        {
            lock (events) events.Add(text);
        }

        internal List<string> TakeEvents()
        {
            lock (events)
            {
                var taken = events.ToList();
                events.Clear();
                return taken;
            }
        }

        public void Toast(string text) => Event($"toast: \"{text}\"");

        public void Sound(string name) => Event($"sound: {name}");

        public void ReportCrash(Exception ex)
        {
            Event($"!! unhandled {ex.GetType().Name}: {ex.Message}");
            Log("E", "AndroidRuntime", ex.ToString());
        }

        public static int Log(string level, string tag, string message)
        {
            var device = current;
            if (device == null) return 0;
            lock (device.events)
                File.AppendAllText(Path.Combine(device.DataDirectory, "log.txt"), $"{DateTime.Now:HH:mm:ss.fff} {level}/{tag}: {message}{Environment.NewLine}");
            // Always gives 0, where Android's Log methods return the number of bytes written.
            return 0;
        }

        public void Notify(int id, Notification notification)
        {
            lock (notifications)
            {
                notifications.RemoveAll(n => n.id == id);
                notifications.Add((id, notification));
            }
            Event($"notification: \"{notification.Title}\"" + (string.IsNullOrEmpty(notification.Text) ? "" : $" \"{notification.Text}\""));
        }

        internal List<Notification> Notifications
        {
            get { lock (notifications) return notifications.Select(n => n.notification).ToList(); }
        }

        /// <summary>The user taps notification N (1 is the oldest shown).</summary>
        public void Tap(int n)
        {
            Notification notification;
            lock (notifications)
            {
                if (n < 1 || n > notifications.Count) throw new CommandException($"there is no notification {n}");
                notification = notifications[n - 1].notification;
                if (notification.AutoCancel) notifications.RemoveAt(n - 1);
            }
            notification.ContentIntent?.Send();
        }

        #endregion

        #region Activities

        static ActivityAttribute Attribute(Type t) => t.GetCustomAttribute<ActivityAttribute>();

        public Type MainLauncher => AppTypes.FirstOrDefault(t => Attribute(t)?.MainLauncher == true);

        public void StartActivity(Context from, Intent intent)
        {
            if (Killed) return;
            if (intent.Component == null)
            {
                // An intent without a component is only recorded as an event here and starts
                // nothing, whereas Android resolves it to an activity whose intent filter matches
                // it, or throws ActivityNotFoundException when none does.
                Event("opened: " + intent);
                return;
            }
            var launch = new Intent(intent);
            Ui.Post(_ => Launch(launch), null);
        }

        void Launch(Intent intent)
        {
            var type = intent.Component;
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                foreach (var a in stack.ToList()) Destroy(a);
            var existing = stack.LastOrDefault(a => a.GetType() == type);
            if (existing != null && ((intent.Flags & ActivityFlags.ClearTop) != 0 || (Attribute(type)?.LaunchMode == LaunchMode.SingleTop && existing == Top)))
            {
                foreach (var a in stack.Skip(stack.IndexOf(existing) + 1).ToList()) Destroy(a);
                existing.Intent = intent;
                existing.PerformNewIntent(intent);
                Resume(existing);
                return;
            }
            var previous = Top;
            if (previous != null) Pause(previous);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            stack.Add(activity);
            lifecycle[activity] = 1;
            activity.PerformCreate(null);
            if (!activity.finished) Resume(activity);
            if (previous != null && !previous.finished)
            {
                if (Attribute(previous.GetType())?.NoHistory == true || (previous.Intent?.Flags & ActivityFlags.NoHistory) != 0)
                    Destroy(previous);
                else
                    Stop(previous);
            }
        }

        int State(Activity a) => lifecycle.TryGetValue(a, out var s) ? s : 0;

        void Resume(Activity a)
        {
            if (State(a) == 1)
            {
                if (a.stopped) a.PerformRestart();
                a.PerformStart();
                lifecycle[a] = 2;
            }
            if (State(a) == 2 && !a.finished)
            {
                a.PerformResume();
                lifecycle[a] = 3;
            }
        }

        void Pause(Activity a)
        {
            if (State(a) == 3)
            {
                a.PerformPause();
                lifecycle[a] = 2;
            }
        }

        void Stop(Activity a)
        {
            Pause(a);
            if (State(a) == 2)
            {
                // As on Android, an activity saves its state before it stops.
                a.PerformSaveInstanceState(new Bundle());
                a.PerformStop();
                a.stopped = true;
                lifecycle[a] = 1;
            }
        }

        void Destroy(Activity a)
        {
            a.finished = true;
            var wasTop = a == Top;
            Pause(a);
            stack.Remove(a);
            if (wasTop && Top != null) Resume(Top);
            Stop(a);
            if (State(a) == 1)
            {
                a.PerformDestroy();
                lifecycle.Remove(a);
            }
            Broadcasts.UnregisterAll(a);
            Dialogs.DismissOf(a);
        }

        public void Finish(Activity a)
        {
            if (a.finished) return;
            a.finished = true;
            Ui.Post(_ => Destroy(a), null);
        }

        public void FinishAll()
        {
            foreach (var a in stack.ToList()) Finish(a);
        }

        /// <summary>The back key: closes the top dialog, else the top activity handles it.</summary>
        public void Back()
        {
            var dialog = Dialogs.Top;
            if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Cancel();
                return;
            }
            Top?.PerformBackPressed();
        }

        public ComponentName TopComponent() =>
            Top == null ? new ComponentName("com.android.launcher", "Launcher") : new ComponentName(Table.PackageName, Top.GetType().FullName);

        internal void Focus(View view)
        {
            var previous = focused;
            focused = view;
            if (previous != null && previous != view) previous.LoseFocus();
        }

        internal View FindInDialogs(int id) => Dialogs.Showing.Select(d => d.Content?.FindViewById(id)).FirstOrDefault(v => v != null);

        /// <summary>The process ends: nothing of the app runs any more.</summary>
        public void KillApp()
        {
            Killed = true;
            lock (notifications) notifications.Clear();
            Event("the app's process ended");
            Ui.Post(_ =>
            {
                stack.Clear();
                services.Clear();
                bindings.Clear();
            }, null);
        }

        #endregion

        #region Services

        Service EnsureService(Type type)
        {
            if (!services.TryGetValue(type, out var service))
            {
                service = (Service)Activator.CreateInstance(type);
                services[type] = service;
                service.OnCreate();
            }
            return service;
        }

        public ComponentName StartService(Intent intent)
        {
            if (Killed || intent.Component == null) return null;
            Ui.Post(_ => EnsureService(intent.Component).OnStartCommand(intent, StartCommandFlags.None, ++startId), null);
            return new ComponentName(Table.PackageName, intent.Component.FullName);
        }

        public bool StopService(Intent intent)
        {
            if (intent.Component == null || !services.TryGetValue(intent.Component, out var service)) return false;
            StopService(service);
            return true;
        }

        internal void StopService(Service service) => Ui.Post(_ =>
        {
            if (bindings.Any(b => b.service == service)) return;
            if (services.Remove(service.GetType())) service.OnDestroy();
        }, null);

        public bool BindService(Intent intent, IServiceConnection connection, Bind flags)
        {
            if (Killed || intent.Component == null) return false;
            Ui.Post(_ =>
            {
                if (!services.ContainsKey(intent.Component) && (flags & Bind.AutoCreate) == 0) return;
                var service = EnsureService(intent.Component);
                bindings.Add((connection, service));
                connection.OnServiceConnected(new ComponentName(Table.PackageName, intent.Component.FullName), service.OnBind(intent));
            }, null);
            return true;
        }

        public T RunningService<T>() where T : Service => services.Values.OfType<T>().FirstOrDefault();

        #endregion

        #region System services and preferences

        public Java.Lang.Object SystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.NotificationService: return new NotificationManager();
                case Context.AlarmService: return new AlarmManager();
                case Context.ConnectivityService: return new global::Android.Net.ConnectivityManager();
                case Context.LayoutInflaterService: return new LayoutInflater(context);
                case Context.KeyguardService: return new KeyguardManager();
                case Context.PowerService: return new PowerManager();
                case Context.ActivityService: return new ActivityManager();
                default: return null;
            }
        }

        public ISharedPreferences Preferences(string name)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var prefs))
                    preferences[name] = prefs = new SharedPreferences(Path.Combine(DataDirectory, "shared_prefs", name + ".json"));
                return prefs;
            }
        }

        #endregion
    }
}
