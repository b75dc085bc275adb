/*
 * Parts of the stand-in Android device: broadcast delivery (registered and manifest receivers,
 * ordered by priority), open dialogs, shared preferences in files, the device clock with its
 * alarms, the fused location provider, GCM ids, and Xamarin's resource id manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.OS;

namespace GarvaTra.Stubs.Android
{
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    public class Broadcasts
    {
        readonly bool withManifest;
        readonly List<(Context owner, BroadcastReceiver receiver, IntentFilter filter)> registered = new List<(Context, BroadcastReceiver, IntentFilter)>();

        public Broadcasts(bool withManifest) { this.withManifest = withManifest; }

        public void Register(Context owner, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (registered) registered.Add((owner, receiver, filter));
        }

        public void Unregister(BroadcastReceiver receiver)
        {
            // A receiver that was never registered is silently ignored here, whereas Android's
            // unregisterReceiver throws IllegalArgumentException.
            lock (registered) registered.RemoveAll(r => r.receiver == receiver);
        }

        internal void UnregisterAll(Context owner)
        {
            lock (registered) registered.RemoveAll(r => r.owner == owner);
        }

        /// <summary>Delivered on the UI thread; an explicit intent reaches its receiver class only.</summary>
        public bool Send(Intent intent, bool ordered)
        {
            var device = Device.Current;
            if (device.Killed) return false;
            var copy = new Intent(intent);
            device.Ui.Post(_ => Deliver(copy, ordered), null);
            return true;
        }

        void Deliver(Intent intent, bool ordered)
        {
            var device = Device.Current;
            if (device.Killed) return;
            if (intent.Component != null)
            {
                if (typeof(BroadcastReceiver).IsAssignableFrom(intent.Component))
                    ((BroadcastReceiver)Activator.CreateInstance(intent.Component)).OnReceive(device.App, intent);
                return;
            }
            List<(BroadcastReceiver receiver, int priority, Context context)> targets;
            lock (registered)
                targets = registered.Where(r => r.filter.HasAction(intent.Action)).Select(r => (r.receiver, r.filter.Priority, r.owner)).ToList();
            if (withManifest)
                foreach (var type in device.AppTypes.Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null))
                    foreach (var filter in type.GetCustomAttributes<IntentFilterAttribute>().Where(f => f.Actions.Contains(intent.Action)))
                        targets.Add(((BroadcastReceiver)Activator.CreateInstance(type), filter.Priority, device.App));
            foreach (var (receiver, _, context) in targets.OrderByDescending(t => t.priority).ToList())
            {
                receiver.IsOrderedBroadcast = ordered;
                receiver.AbortBroadcast = false;
                receiver.OnReceive(context, intent);
                if (ordered && receiver.AbortBroadcast) break;
            }
        }
    }

    public class DialogStack
    {
        readonly List<Dialog> showing = new List<Dialog>();

        public IReadOnlyList<Dialog> Showing { get { lock (showing) return showing.ToList(); } }
        public Dialog Top { get { lock (showing) return showing.LastOrDefault(); } }

        internal void Show(Dialog dialog)
        {
            lock (showing) showing.Add(dialog);
        }

        internal void Dismiss(Dialog dialog)
        {
            lock (showing) showing.Remove(dialog);
        }

        internal void DismissOf(Context owner)
        {
            foreach (var d in Showing.Where(d => d.Context == owner)) d.Dismiss();
        }
    }

    /// <summary>Shared preferences kept as a JSON file, read again on the next start.</summary>
    public class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public SharedPreferences(string path)
        {
            this.path = path;
            if (File.Exists(path))
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                    values[kv.Key] = kv.Value.ValueKind == JsonValueKind.String ? kv.Value.GetString()
                        : kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetDouble()
                        : (object)(kv.Value.ValueKind == JsonValueKind.True);
        }

        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        T Read<T>(string key, T defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var v) && v != null ? (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : defValue;
        }

        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);

        void Apply(Dictionary<string, object> changes, bool clear)
        {
            lock (values)
            {
                if (clear) values.Clear();
                foreach (var kv in changes)
                    if (kv.Value == null) values.Remove(kv.Key); else values[kv.Key] = kv.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                lock (changes) changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            public bool Commit()
            {
                lock (changes)
                {
                    prefs.Apply(changes, clear);
                    changes.Clear();
                    clear = false;
                }
                return true;
            }

            /// <summary>
            /// Writes the file at once, as Commit does, whereas Android's apply changes the values
            /// in memory at once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }

    /// <summary>Device time since boot, which the launcher can move on; alarms fire as it passes them.</summary>
    public class DeviceClock
    {
        readonly Stopwatch running = Stopwatch.StartNew();
        readonly Dictionary<PendingIntent, long> alarms = new Dictionary<PendingIntent, long>();
        long advanced = 60_000;

        public long ElapsedMilliseconds => running.ElapsedMilliseconds + System.Threading.Interlocked.Read(ref advanced);

        public void SetAlarm(long triggerAtMillis, PendingIntent operation)
        {
            lock (alarms) alarms[operation] = triggerAtMillis;
        }

        public void CancelAlarm(PendingIntent operation)
        {
            lock (alarms) alarms.Remove(operation);
        }

        public void Advance(long milliseconds)
        {
            System.Threading.Interlocked.Add(ref advanced, milliseconds);
            FireDue();
        }

        public void FireDue()
        {
            List<PendingIntent> due;
            lock (alarms)
            {
                var now = ElapsedMilliseconds;
                due = alarms.Where(a => a.Value <= now).OrderBy(a => a.Value).Select(a => a.Key).ToList();
                foreach (var d in due) alarms.Remove(d);
            }
            foreach (var d in due) d.Send();
        }
    }

    /// <summary>The fused location provider: the last fix, and the listeners that get each new one.</summary>
    public class FusedLocations : IFusedLocationProviderApi
    {
        readonly List<(GoogleApiClient client, ILocationListener listener)> listeners = new List<(GoogleApiClient, ILocationListener)>();

        public global::Android.Locations.Location Last { get; private set; }

        public global::Android.Locations.Location GetLastLocation(GoogleApiClient client) => Last;

        public void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener) => RequestLocationUpdates(client, request, listener, null);

        /// <summary>
        /// The looper argument is ignored: fixes always reach listeners on the UI thread, while
        /// Android calls back on the given looper.
        /// </summary>
        public void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener, Looper looper)
        {
            // Asking again with the same listener adds it a second time, so it gets each fix
            // twice, whereas Android replaces that listener's earlier request.
            lock (listeners) listeners.Add((client, listener));
        }

        public void RemoveLocationUpdates(GoogleApiClient client, ILocationListener listener)
        {
            lock (listeners) listeners.RemoveAll(l => l.listener == listener);
        }

        internal void RemoveClient(GoogleApiClient client)
        {
            lock (listeners) listeners.RemoveAll(l => l.client == client);
        }

        /// <summary>A new fix: kept as the last one and handed to every listener on the UI thread.</summary>
        public void Fix(double latitude, double longitude)
        {
            var location = new global::Android.Locations.Location("fused") { Latitude = latitude, Longitude = longitude, Time = DateTimeOffset.Now.ToUnixTimeMilliseconds() };
            Last = location;
            List<ILocationListener> targets;
            lock (listeners) targets = listeners.Select(l => l.listener).ToList();
            Device.Current.Ui.Post(_ => { foreach (var t in targets) t.OnLocationChanged(location); }, null);
        }
    }

    /// <summary>The instance id and tokens GCM gives this install, kept in gcm.json.</summary>
    public class GcmState
    {
        readonly string path;
        readonly Dictionary<string, string> values;

        public GcmState(string dataDirectory)
        {
            path = Path.Combine(dataDirectory, "gcm.json");
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public HashSet<string> Topics { get; } = new HashSet<string>();

        string Get(string key, Func<string> make)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out var v))
                {
                    values[key] = v = make();
                    File.WriteAllText(path, JsonSerializer.Serialize(values));
                }
                return v;
            }
        }

        public string InstanceId => Get("instanceId", () => Guid.NewGuid().ToString("N").Substring(0, 11));

        public string Token(string authorizedEntity, string scope) =>
            Get($"token:{authorizedEntity}:{scope}", () => InstanceId + ":" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('='));

        /// <summary>The tokens handed out are dropped: the next ask gets a new one, for the same instance id.</summary>
        public void RefreshTokens()
        {
            lock (values)
            {
                foreach (var key in values.Keys.Where(k => k.StartsWith("token:")).ToList())
                    values.Remove(key);
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Brings the app's resource ids up to date once, as Xamarin does for library projects.</summary>
    public static class ResourceIdManager
    {
        static bool done;

        public static void UpdateIdValues()
        {
            var device = GarvaTra.Stubs.Android.Device.CurrentOrNull;
            if (done || device == null) return;
            done = true;
            foreach (var assembly in device.Assemblies)
                foreach (var type in assembly.GetTypes().Where(t => t.Name == "Resource" && t.IsClass))
                    type.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
        }
    }
}
