/*
 * Stand-in for Android.App: the application, activities, services, dialogs and pickers,
 * notifications, pending intents, alarms and the system managers the app asks for. Lifecycles and
 * effects are carried out by the stand-in device (GarvaTra.Stubs.Android.Device).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Stubs.Android;

namespace Android.App
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public int Priority { get; set; }
        public string[] Categories { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application's context on the device.</summary>
        public static Context Context => Device.Current.App;
    }

    public class Activity : ContextWrapper
    {
        internal View contentView;
        internal bool finished, stopped;
        readonly Window window = new Window();

        public Intent Intent { get; set; }
        public Window Window => window;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public ScreenOrientation RequestedOrientation { get; set; }
        public Application Application => (Application)Device.Current.App;
        public bool IsFinishing => finished;
        public string Title { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        // The device runs the lifecycle through these.
        internal virtual void PerformCreate(Bundle state) => OnCreate(state);
        internal virtual void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal virtual void PerformResume() => OnResume();
        internal virtual void PerformPause() => OnPause();
        internal virtual void PerformStop() => OnStop();
        internal virtual void PerformDestroy() => OnDestroy();
        internal void PerformSaveInstanceState(Bundle state) => OnSaveInstanceState(state);
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal virtual bool PerformCreateOptionsMenu(IMenu menu) => OnCreateOptionsMenu(menu);
        internal virtual bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);
        internal virtual void PerformBackPressed() => OnBackPressed();

        public void SetTitle(int resId) => Title = Resources.GetString(resId);

        public virtual void SetContentView(int layoutResId) => SetContentView(LayoutInflater.Inflate(layoutResId, null));

        public virtual void SetContentView(View view) => contentView = view;

        public View FindViewById(int id) => contentView?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => contentView?.FindViewById<T>(id);

        public void RunOnUiThread(Action action) => Device.Current.Ui.Run(action);

        public virtual void Finish() => Device.Current.Finish(this);

        public void FinishAffinity() => Device.Current.FinishAll();

        /// <summary>
        /// The body is empty in this stub, so the menu is not rebuilt. Android calls
        /// OnCreateOptionsMenu again after this.
        /// </summary>
        public void InvalidateOptionsMenu() { }

        /// <summary>The framework fragment manager: a fragment activity's own manager.</summary>
        public FragmentManager FragmentManager => new FragmentManager(((Android.Support.V4.App.FragmentActivity)this).SupportFragmentManager);
    }

    public enum StartCommandResult { Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { None = 0, Redelivery = 1, Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        public Application Application => (Application)Device.Current.App;

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }

        public void StopSelf() => Device.Current.StopService(this);

        /// <summary>
        /// This stub only posts the notification. Android also makes the service a foreground
        /// service.
        /// </summary>
        public void StartForeground(int id, Notification notification) => Device.Current.Notify(id, notification);

    }

    /// <summary>Each start is handled in turn on a worker thread, as Android's IntentService does.</summary>
    public abstract class IntentService : Service
    {
        readonly object queueLock = new object();
        System.Threading.Tasks.Task queue = System.Threading.Tasks.Task.CompletedTask;

        protected IntentService() { }
        /// <summary>
        /// The name is ignored in this stub. Android uses it to name the worker thread.
        /// </summary>
        protected IntentService(string name) { }

        protected abstract void OnHandleIntent(Intent intent);

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var work = UiThread.Background();
            lock (queueLock)
                queue = queue.ContinueWith(_ =>
                {
                    try { OnHandleIntent(intent); }
                    catch (Exception ex) { Device.Current.ReportCrash(ex); }
                    finally { work.Dispose(); }
                });
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent) => null;
    }

    public class Dialog : Java.Lang.Object
    {
        protected readonly Context context;
        internal View contentView;
        internal string title;
        bool showing;

        public Dialog(Context context) { this.context = context; }

        public Context Context => context;
        public bool IsShowing => showing;
        public event EventHandler DismissEvent;

        public void SetTitle(string title) => this.title = title;
        public virtual void SetContentView(View view) => contentView = view;
        public void SetContentView(int layoutResId) => SetContentView(new LayoutInflater(context).Inflate(layoutResId, null));
        public void SetCancelable(bool flag) => Cancelable = flag;
        public bool Cancelable { get; private set; } = true;
        public T FindViewById<T>(int id) where T : View => contentView?.FindViewById<T>(id);

        public virtual void Show()
        {
            if (showing) return;
            showing = true;
            Device.Current.Dialogs.Show(this);
        }

        public virtual void Dismiss()
        {
            if (!showing) return;
            showing = false;
            Device.Current.Dialogs.Dismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hide dismisses the dialog and raises DismissEvent in this stub. Android's Hide only
        /// hides it, and the dialog can be shown again later.
        /// </summary>
        public void Cancel() => Dismiss();
        public void Hide() => Dismiss();

        /// <summary>What the screen shows of this dialog.</summary>
        internal virtual string Heading => title;
        internal virtual string Message => null;
        internal virtual View Content => contentView;
        internal virtual IEnumerable<(string label, Action press)> Buttons => Enumerable.Empty<(string, Action)>();
    }

    /// <summary>Alert dialogs of Android.App and of the support library share this behaviour.</summary>
    public class AlertDialogBase : Dialog
    {
        internal string message;
        internal readonly List<(string label, EventHandler<DialogClickEventArgs> handler, int which)> buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();

        public AlertDialogBase(Context context) : base(context) { }

        public void SetMessage(string message) => this.message = message;
        public void SetView(View view) => contentView = view;

        internal override string Message => message;
        internal override IEnumerable<(string label, Action press)> Buttons =>
            buttons.Select(b => (b.label, (Action)(() =>
            {
                b.handler?.Invoke(this, new DialogClickEventArgs(b.which));
                Dismiss();
            })));
    }

    /// <summary>Builds an alert dialog of either library.</summary>
    public class AlertDialogBuilder<TDialog> : Java.Lang.Object where TDialog : AlertDialogBase
    {
        readonly TDialog dialog;

        protected AlertDialogBuilder(TDialog dialog) { this.dialog = dialog; }

        public AlertDialogBuilder<TDialog> SetTitle(string title) { dialog.SetTitle(title); return this; }
        public AlertDialogBuilder<TDialog> SetMessage(string message) { dialog.SetMessage(message); return this; }
        public AlertDialogBuilder<TDialog> SetView(View view) { dialog.SetView(view); return this; }
        public AlertDialogBuilder<TDialog> SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
        public AlertDialogBuilder<TDialog> SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add((text, handler, -1)); return this; }
        public AlertDialogBuilder<TDialog> SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add((text, handler, -2)); return this; }
        public AlertDialogBuilder<TDialog> SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add((text, handler, -3)); return this; }
        /// <summary>
        /// Create returns the same dialog instance every time in this stub. Android's
        /// Builder.Create builds a new dialog on each call.
        /// </summary>
        public TDialog Create() => dialog;
        public TDialog Show()
        {
            dialog.Show();
            return dialog;
        }
    }

    public class AlertDialog : AlertDialogBase
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder : AlertDialogBuilder<AlertDialog>
        {
            public Builder(Context context) : base(new AlertDialog(context)) { }
        }
    }

    public class ProgressDialog : AlertDialogBase
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The indeterminate argument is ignored in this stub. Android sets it on the dialog.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }

        internal override string Heading => "[progress] " + title;
    }

    public class DatePicker : Java.Lang.Object
    {
        public DateTime DateTime { get; set; } = DateTime.Now;
        public long MaxDate { get; set; }
        public long MinDate { get; set; }
    }

    public class DatePickerDialog : Dialog
    {
        readonly EventHandler<DateSetEventArgs> callback;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            callback = callBack;
            DatePicker.DateTime = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        public DatePicker DatePicker { get; } = new DatePicker();

        internal override string Heading => $"[date picker] {DatePicker.DateTime:yyyy-MM-dd}";

        /// <summary>The user picks a date: the launcher's "date YYYY-MM-DD".</summary>
        internal void Pick(DateTime date)
        {
            // MinDate and MaxDate are not checked when a date is picked in this stub. Android's
            // picker keeps the date within them.
            DatePicker.DateTime = date.Date;
            Dismiss();
            callback?.Invoke(this, new DateSetEventArgs(date.Year, date.Month - 1, date.Day));
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : Dialog
    {
        readonly EventHandler<TimeSetEventArgs> callback;
        int hour, minute;

        /// <summary>
        /// is24HourView is ignored in this stub. Android uses it to choose the clock format.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            callback = callBack;
            hour = hourOfDay;
            this.minute = minute;
        }

        internal override string Heading => $"[time picker] {hour:00}:{minute:00}";

        /// <summary>The user picks a time: the launcher's "time HH:MM".</summary>
        internal void Pick(int hourOfDay, int minuteOfHour)
        {
            hour = hourOfDay;
            minute = minuteOfHour;
            Dismiss();
            callback?.Invoke(this, new TimeSetEventArgs(hourOfDay, minuteOfHour));
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }

    public class Notification : Java.Lang.Object
    {
        public Notification() { }
        /// <summary>
        /// The icon is dropped and the ticker text becomes the Title in this stub. In Android the
        /// ticker text is a separate field from the content title.
        /// </summary>
        public Notification(int icon, string tickerText) { Title = tickerText; }

        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; set; }
        public bool AutoCancel { get; internal set; }

        public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            Title = contentTitle;
            Text = contentText;
            ContentIntent = contentIntent;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            /// <summary>
            /// The icon, priority, vibration pattern and sound are dropped in this stub. Android
            /// stores them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetPriority(int priority) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Notification Build() => notification;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => Device.Current.Notify(id, notification);
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x08000000, OneShot = 0x40000000, CancelCurrent = 0x10000000 }

    public class PendingIntent : Java.Lang.Object
    {
        enum Kind { Activity, Broadcast }

        readonly Kind kind;
        readonly int requestCode;

        PendingIntent(Kind kind, int requestCode, Intent intent)
        {
            this.kind = kind;
            this.requestCode = requestCode;
            Intent = intent;
        }

        public Intent Intent { get; }

        /// <summary>
        /// The flags are ignored in this stub, so UpdateCurrent, CancelCurrent and OneShot change
        /// nothing here, unlike in Android.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Activity, requestCode, intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(Kind.Broadcast, requestCode, intent);

        /// <summary>Two pending intents match when their kind, request code, action and class match.</summary>
        public override bool Equals(object obj) => obj is PendingIntent p && p.kind == kind && p.requestCode == requestCode
            && p.Intent.Action == Intent.Action && p.Intent.Component == Intent.Component;

        public override int GetHashCode() => HashCode.Combine(kind, requestCode, Intent.Action, Intent.Component);

        public void Send()
        {
            var device = Device.Current;
            switch (kind)
            {
                case Kind.Activity: device.StartActivity(device.App, Intent); break;
                default: device.Broadcasts.Send(Intent, false); break;
            }
        }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public class AlarmManager : Java.Lang.Object
    {
        /// <summary>
        /// The alarm type is ignored in this stub, so elapsed-realtime and wall-clock times are
        /// treated alike. Android reads the trigger time on the clock that the type names.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Device.Current.Clock.SetAlarm(triggerAtMillis, operation);
        public void Cancel(PendingIntent operation) => Device.Current.Clock.CancelAlarm(operation);
    }

    public class KeyguardManager : Java.Lang.Object
    {
        public bool InKeyguardRestrictedInputMode() => Device.Current.ScreenLocked;
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// maxNum is ignored in this stub, which always returns one task whose top is the device's
        /// top component.
        /// </summary>
        public IList<RunningTaskInfo> GetRunningTasks(int maxNum) => new List<RunningTaskInfo>
        {
            new RunningTaskInfo { TopActivity = Device.Current.TopComponent() }
        };

        public class RunningTaskInfo : Java.Lang.Object
        {
            public ComponentName TopActivity { get; set; }
        }
    }
}
