/*
 * Stand-in for the smaller Android namespaces the app uses: locations, URIs and connectivity,
 * sounds, colours and bitmaps, logging and view attributes, default preferences, the web view,
 * and the GCM client library's resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using GarvaTra.Stubs.Android;

namespace Android
{
    /// <summary>The framework's own resource ids (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
            public const int Text1 = 16908308;
        }

        public sealed class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
        /// <summary>
        /// Gives only latitude and longitude, to at most five decimals, while Android's toString
        /// also names the provider and more.
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.#####},{Longitude:0.#####}");
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Always true in this stub, while Android reports whether the network really is connected.
        /// </summary>
        public bool IsConnected => true;
    }

    /// <summary>The device is online unless it was started offline; then it has no active network.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.Current.Offline ? null : new NetworkInfo();
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public class Ringtone : Java.Lang.Object
    {
        public void Play() => Device.Current.Sound("notification sound");
    }

    public static class RingtoneManager
    {
        /// <summary>
        /// Uses the lowercased enum name, so the path ends in notification or alarm, whereas
        /// Android's default URIs end in notification_sound and alarm_alert.
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
        public static Ringtone GetRingtone(Context context, Android.Net.Uri uri) => new Ringtone();
    }

    public class MediaPlayer : Java.Lang.Object
    {
        string name;

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { name = Device.Current.Table.Name(resid) };
        public void Start() => Device.Current.Sound(name);
        public void Stop() { }
        public void Release() { }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b) { }

        public int ToArgb() => argb;
        /// <summary>
        /// Reads hex only, with the # optional, and puts FF alpha before six digits. Colour names,
        /// which Android accepts, throw a FormatException here.
        /// </summary>
        public static Color ParseColor(string colorString) => new Color(unchecked((int)uint.Parse(colorString.TrimStart('#').Length == 6 ? "FF" + colorString.TrimStart('#') : colorString.TrimStart('#'), NumberStyles.HexNumber)));

        public static Color Black => new Color(0, 0, 0);
        public static Color Orange => new Color(255, 165, 0);
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Gives an empty bitmap for any id and reads nothing.
        /// </summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap();
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The device's log, kept in the data directory as log.txt.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Device.Log("D", tag, msg);
        public static int Info(string tag, string msg) => Device.Log("I", tag, msg);
        public static int Warn(string tag, string msg) => Device.Log("W", tag, msg);
        public static int Error(string tag, string msg) => Device.Log("E", tag, msg);
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Device.Current.Preferences(context.PackageName + "_preferences");
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    /// <summary>Keeps the page it was asked to load and its JavaScript interfaces; the page loads at once.</summary>
    public class WebView : Android.Views.View
    {
        WebViewClient client;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public IDictionary<string, string> Headers { get; private set; }
        internal readonly Dictionary<string, Java.Lang.Object> Interfaces = new Dictionary<string, Java.Lang.Object>();

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => Interfaces[interfaceName] = obj;

        public void LoadUrl(string url) => LoadUrl(url, new Dictionary<string, string>());

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            Url = url;
            Headers = additionalHttpHeaders;
            Device.Current.Ui.Post(_ => client?.OnPageFinished(this, url), null);
        }

        internal override string Kind => "WebView";
        internal override string State => Url == null ? "(blank)" : Url + (Headers != null && Headers.ContainsKey("Authorization") ? " (with Authorization)" : "");
    }
}

namespace Gcm.Client
{
    /// <summary>The GCM client library's resource ids, assigned by the app's Resource.UpdateIdValues.</summary>
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name = 2131230777;
        }
    }
}
