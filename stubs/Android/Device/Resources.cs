/*
 * Part of the stand-in Android device: the app's resources. Ids and their names come from the
 * app's Resource classes; layouts, menus, strings, colours and arrays from the Resources folders
 * copied beside the app (Resources/layout, menu, values); the package from AndroidManifest.xml.
 * Layout files are turned into views by tag, as Android's inflater does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GarvaTra.Stubs.Android
{
    public class ResourceTable
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Dictionary<(string kind, string name), int> ids = new Dictionary<(string, string), int>();
        readonly Dictionary<int, (string kind, string name)> names = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        readonly Dictionary<string, string> colors = new Dictionary<string, string>();

        public string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public string PackageName { get; } = "garvatra.droid";
        public int VersionCode { get; } = 1;
        public string VersionName { get; } = "1.0";

        public ResourceTable(IEnumerable<Type> resourceClasses)
        {
            foreach (var resource in resourceClasses)
                foreach (var kind in resource.GetNestedTypes())
                    foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var value = (int)field.GetValue(null);
                        ids[(kind.Name, field.Name)] = value;
                        names[value] = (kind.Name, field.Name);
                    }
            var values = Path.Combine(Root, "values");
            if (Directory.Exists(values))
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)e.Attribute("name");
                        // String values are kept exactly as the XML text reads, so escapes such as
                        // \' or \n stay two characters and whitespace is not collapsed, unlike the
                        // compiled strings Android returns.
                        if (e.Name == "string") strings[name] = e.Value;
                        else if (e.Name == "color") colors[name] = e.Value;
                    }
            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                var root = XDocument.Load(manifest).Root;
                PackageName = (string)root.Attribute("package") ?? PackageName;
                VersionCode = int.Parse((string)root.Attribute(AndroidNs + "versionCode") ?? "1", CultureInfo.InvariantCulture);
                VersionName = (string)root.Attribute(AndroidNs + "versionName") ?? VersionName;
            }
        }

        public int Id(string kind, string name) =>
            ids.TryGetValue((kind, name), out var id) ? id : throw new CommandException($"no resource {kind}.{name}");

        public bool TryId(string kind, string name, out int id) => ids.TryGetValue((kind, name), out id);

        public string Name(int id) => names.TryGetValue(id, out var n) ? n.name : null;

        public string IdName(int id) => id != -1 && names.TryGetValue(id, out var n) && n.kind == "Id" ? n.name : null;

        string NameOf(int id, string kind) =>
            names.TryGetValue(id, out var n) && n.kind == kind ? n.name : throw new global::Android.Content.Res.Resources.NotFoundException($"no {kind} resource 0x{id:x8}");

        public string LayoutFile(int id) => FileOf("layout", NameOf(id, "Layout"));
        public string MenuFile(int id) => FileOf("menu", NameOf(id, "Menu"));

        string FileOf(string folder, string name)
        {
            var dir = Path.Combine(Root, folder);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
            return file ?? throw new global::Android.Content.Res.Resources.NotFoundException($"no file Resources/{folder}/{name}.xml");
        }

        public string String(int id)
        {
            var name = NameOf(id, "String");
            return strings.TryGetValue(name, out var s) ? s : throw new global::Android.Content.Res.Resources.NotFoundException($"no string \"{name}\" in Resources/values");
        }

        public global::Android.Graphics.Color Color(int id)
        {
            var name = NameOf(id, "Color");
            return colors.TryGetValue(name, out var c) ? global::Android.Graphics.Color.ParseColor(c) : throw new global::Android.Content.Res.Resources.NotFoundException($"no colour \"{name}\" in Resources/values");
        }

        /// <summary>A value as a layout writes it: "@string/name" or plain text.</summary>
        public string Text(string value) =>
            value != null && value.StartsWith("@string/") ? String(Id("String", value.Substring(8))) : value;
    }

    public class Layouts
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";
        static readonly string[] FrameworkNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
        readonly Device device;
        readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public Layouts(Device device) { this.device = device; }

        public View Inflate(Context context, int layoutId) => Build(context, XDocument.Load(device.Table.LayoutFile(layoutId)).Root);

        Type ViewType(string tag)
        {
            if (types.TryGetValue(tag, out var known)) return known;
            var candidates = device.Assemblies.Append(typeof(View).Assembly).SelectMany(a => a.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t));
            var type = tag.Contains('.')
                ? candidates.FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                : candidates.FirstOrDefault(t => t.Name == tag && FrameworkNamespaces.Contains(t.Namespace));
            return types[tag] = type ?? throw new InvalidOperationException($"Binary XML: no view class for <{tag}>");
        }

        View Build(Context context, XElement e)
        {
            if (e.Name.LocalName == "include")
                return Build(context, XDocument.Load(device.Table.LayoutFile(device.Table.Id("Layout", ((string)e.Attribute("layout")).Substring(8)))).Root);
            var type = ViewType(e.Name.LocalName);
            var attrs = new Attributes(e);
            // A view class with no (Context, IAttributeSet) constructor is still built here from
            // its (Context) one, whereas Android's inflater needs the two-argument constructor and
            // fails without it.
            var view = (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) is ConstructorInfo withAttrs
                ? withAttrs.Invoke(new object[] { context, attrs })
                : Activator.CreateInstance(type, context));
            var id = (string)e.Attribute(AndroidNs + "id");
            if (id != null) view.Id = device.Table.Id("Id", id.Substring(id.IndexOf('/') + 1));
            switch ((string)e.Attribute(AndroidNs + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if ((string)e.Attribute(AndroidNs + "enabled") == "false") view.Enabled = false;
            if (view is TextView text)
            {
                text.Text = device.Table.Text((string)e.Attribute(AndroidNs + "text")) ?? "";
                text.Hint = device.Table.Text((string)e.Attribute(AndroidNs + "hint"));
            }
            if (view is CompoundButton compound && (string)e.Attribute(AndroidNs + "checked") == "true") compound.Checked = true;
            var menu = (string)e.Attribute(AppNs + "menu");
            if (menu != null && view is global::Android.Support.Design.Widget.NavigationView nav)
                nav.InflateMenu(device.Table.Id("Menu", menu.Substring(6)));
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(context, child));
            return view;
        }

        /// <summary>Adds the items of Resources/menu/NAME.xml, those of groups and sub-menus included.</summary>
        public void InflateMenu(int menuId, IMenu menu)
        {
            // Every item lands flat in the given menu with group and order 0, where Android's
            // MenuInflater puts a sub-menu's items in a SubMenu and keeps groups and
            // orderInCategory; icons, showAsAction and checkable are ignored here.
            foreach (var item in XDocument.Load(device.Table.MenuFile(menuId)).Descendants("item"))
            {
                var id = (string)item.Attribute(AndroidNs + "id");
                var added = menu.Add(0, id == null ? 0 : device.Table.Id("Id", id.Substring(id.IndexOf('/') + 1)), 0, device.Table.Text((string)item.Attribute(AndroidNs + "title")));
                if ((string)item.Attribute(AndroidNs + "visible") == "false") added.SetVisible(false);
            }
        }

        class Attributes : IAttributeSet
        {
            readonly XElement element;

            public Attributes(XElement element) { this.element = element; }

            public string GetAttributeValue(string namespaceUri, string name) =>
                (string)element.Attribute(namespaceUri == null ? (XName)name : XNamespace.Get(namespaceUri) + name);
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
