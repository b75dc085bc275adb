/*
 * Stand-in for Android.Content (with .PM and .Res): contexts, intents, intent filters, broadcast
 * receivers, service connections, shared preferences, the package manager and resources. Each call
 * is carried out by the stand-in device (GarvaTra.Stubs.Android.Device).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using GarvaTra.Stubs.Android;

namespace Android.Content
{
    public enum Bind { None = 0, AutoCreate = 1 }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ClearTask = 0x00008000
    }

    public enum FileCreationMode { Private = 0 }

    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string KeyguardService = "keyguard";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        public virtual Resources Resources => Device.Current.Resources;
        public virtual string PackageName => Device.Current.Table.PackageName;
        public virtual PackageManager PackageManager => new PackageManager();
        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Java.Lang.Object GetSystemService(string name) => Device.Current.SystemService(this, name);

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void StartActivity(Intent intent) => Device.Current.StartActivity(this, intent);

        public virtual ComponentName StartService(Intent service) => Device.Current.StartService(service);

        public virtual bool StopService(Intent name) => Device.Current.StopService(name);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Device.Current.BindService(service, conn, flags);

        public virtual void SendBroadcast(Intent intent) => Device.Current.Broadcasts.Send(intent, false);

        /// <summary>
        /// The receiverPermission argument is ignored, so receivers are not filtered by permission
        /// as they are on Android.
        /// </summary>
        public virtual void SendOrderedBroadcast(Intent intent, string receiverPermission) => Device.Current.Broadcasts.Send(intent, true);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Current.Broadcasts.Register(this, receiver, filter);
            // Always returns null, while Android returns the current sticky intent that matches
            // the filter when there is one.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Device.Current.Broadcasts.Unregister(receiver);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.Current.Preferences(name);
    }

    public class ContextWrapper : Context
    {
        /// <summary>
        /// Returns the application context rather than the context this wrapper was built around,
        /// which is what Android returns.
        /// </summary>
        public virtual Context BaseContext => Android.App.Application.Context;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        public ComponentName(Context context, Type type) : this(context.PackageName, type.FullName) { }

        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The packageContext argument is ignored, and Component holds the Type itself, where
        /// Android's Intent stores a ComponentName built from the package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Component = other.Component;
            Flags = other.Flags;
            Extras = other.Extras == null ? null : new Bundle(other.Extras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        /// <summary>The class an explicit intent names.</summary>
        public Type Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        Bundle ExtrasToWrite => Extras ?? (Extras = new Bundle());

        public Intent PutExtra(string name, string value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, long value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, double value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { ExtrasToWrite.Put(name, value); return this; }
        public Intent PutExtras(Bundle extras)
        {
            foreach (var key in extras.KeySet())
                ExtrasToWrite.Put(key, extras.Get(key));
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add(Action);
            if (Data != null) parts.Add(Data.ToString());
            if (Component != null) parts.Add(Component.Name);
            if (Extras != null && Extras.Size() > 0) parts.Add(Extras.ToString());
            return string.Join(" ", parts);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public IntentFilter(string[] actions) { this.actions.AddRange(actions); }

        public int Priority { get; set; }
        public void AddAction(string action) => actions.Add(action);
        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public bool IsOrderedBroadcast { get; internal set; }

        /// <summary>Whether this receiver stopped the ordered broadcast it is handling.</summary>
        public bool AbortBroadcast { get; internal set; }

        public abstract void OnReceive(Context context, Intent intent);

        public void InvokeAbortBroadcast()
        {
            if (IsOrderedBroadcast)
                AbortBroadcast = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, Configurations = 0x4000 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The installed app's package, from its manifest.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Both arguments are ignored: any package name gives this app's own info, where
            // Android throws NameNotFoundException for a package that is not installed, and the
            // flags add no activities or configurations.
            var table = Device.Current.Table;
            return new PackageInfo { PackageName = table.PackageName, VersionCode = table.VersionCode, VersionName = table.VersionName };
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        public string GetString(int id) => Device.Current.Table.String(id);

        public Android.Graphics.Color GetColor(int id) => Device.Current.Table.Color(id);
    }
}
