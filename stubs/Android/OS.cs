/*
 * Stand-in for Android.OS: bundles, binders, the device clock, the process, the power manager and
 * the looper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarvaTra.Stubs.Android;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle other)
        {
            foreach (var kv in other.values)
                values[kv.Key] = kv.Value;
        }

        internal void Put(string key, object value) => values[key] = value;
        internal object GetValue(string key) => values.TryGetValue(key, out var v) ? v : null;

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public ICollection<string> KeySet() => values.Keys.ToList();
        public int Size() => values.Count;

        public Java.Lang.Object Get(string key)
        {
            var v = GetValue(key);
            return v == null ? null : v as Java.Lang.Object ?? new Java.Lang.Boxed(v);
        }

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);

        T Read<T>(string key, T defaultValue)
        {
            var v = GetValue(key);
            if (v is T t) return t;
            if (v == null) return defaultValue;
            // A value of another type is converted, so a stored string "5" reads as 5 through
            // GetInt; Android instead logs a type warning and returns the default.
            try { return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture); }
            catch (Exception) { return defaultValue; }
        }

        /// <summary>
        /// Any stored value is turned into text, where Android gives null for a value that is not a
        /// string.
        /// </summary>
        public string GetString(string key) => GetValue(key) is object v ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public Bundle GetBundle(string key) => GetValue(key) as Bundle;
        public Java.Lang.Object GetSerializable(string key) => Get(key);

        public override string ToString() => "{" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public static class SystemClock
    {
        /// <summary>Milliseconds of device time since boot; the launcher's "advance" moves it on.</summary>
        public static long ElapsedRealtime() => Device.Current.Clock.ElapsedMilliseconds;
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the app on the device: every activity, service and receiver goes.</summary>
        public static void KillProcess(int pid) => Device.Current.KillApp();
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsScreenOn => Device.Current.ScreenOn;
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }
}
