/*
 * Part of the stand-in Android device: the screen as text. It shows the top activity with its
 * visible views (id name, kind, text, state), its options menu, open dialogs with their buttons,
 * the notifications, and what happened since the last look (toasts, sounds, opened addresses).
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace GarvaTra.Stubs.Android
{
    public partial class Device
    {
        /// <summary>Lists rebuild their rows from their adapters before anything reads them.</summary>
        internal static void LayOut(View view)
        {
            if (view is AdapterView list) list.LayoutRows();
            if (view is ViewGroup group)
                foreach (var child in group.Children.ToList()) LayOut(child);
        }

        internal IEnumerable<View> Roots()
        {
            var roots = new List<View>();
            if (Top?.contentView != null) roots.Add(Top.contentView);
            roots.AddRange(Dialogs.Showing.Select(d => d.Content).Where(v => v != null));
            return roots;
        }

        /// <summary>The options menu the top activity would show now.</summary>
        internal Menu OptionsMenu()
        {
            var menu = new Menu();
            if (Top != null) Top.PerformCreateOptionsMenu(menu);
            return menu;
        }

        public string Screen()
        {
            var text = new StringBuilder();
            Ui.Invoke(() => Draw(text));
            return text.ToString();
        }

        void Draw(StringBuilder s)
        {
            foreach (var root in Roots()) LayOut(root);
            if (Killed)
                s.AppendLine("(the app's process has ended)");
            else if (Top == null)
                s.AppendLine("(no activity: the home screen)");
            else
            {
                var title = (Top as AppCompatActivity)?.SupportActionBar?.Title ?? Top.Title ?? Top.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
                s.AppendLine($"== {Top.GetType().Name}" + (string.IsNullOrEmpty(title) ? "" : $" \"{title}\""));
                if (Top.contentView != null) DrawView(s, Top.contentView, 1);
                var menu = OptionsMenu().Visible.Select(i => i.TitleFormatted).ToList();
                if (menu.Count > 0) s.AppendLine("  menu: " + string.Join(" | ", menu));
            }
            foreach (var dialog in Dialogs.Showing)
            {
                s.AppendLine("-- dialog" + (string.IsNullOrEmpty(dialog.Heading) ? "" : $": {dialog.Heading}"));
                if (!string.IsNullOrEmpty(dialog.Message)) s.AppendLine($"  \"{OneLine(dialog.Message)}\"");
                if (dialog.Content != null) DrawView(s, dialog.Content, 1);
                var buttons = dialog.Buttons.Select(b => $"[{b.label}]").ToList();
                if (buttons.Count > 0) s.AppendLine("  buttons: " + string.Join(" ", buttons));
            }
            var shown = Notifications;
            for (int i = 0; i < shown.Count; i++)
                s.AppendLine($"notification {i + 1}: \"{shown[i].Title}\"" + (string.IsNullOrEmpty(shown[i].Text) ? "" : $" \"{shown[i].Text}\""));
            foreach (var e in TakeEvents())
                s.AppendLine("* " + e);
        }

        /// <summary>A line break in a text is shown as \n, so each view stays on one line.</summary>
        static string OneLine(string text) => text.Replace("\r", "").Replace("\n", "\\n");

        void DrawView(StringBuilder s, View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible) return;
            var name = Table.IdName(view.Id);
            var kind = view.Kind;
            var state = view.State;
            var line = name != null || (kind != null && state != null && state != "\"\"");
            if (line)
            {
                s.Append(new string(' ', depth * 2)).Append(name ?? "-").Append(' ').Append(kind ?? view.GetType().Name);
                if (state != null) s.Append(' ').Append(OneLine(state));
                s.AppendLine();
            }
            if (view is ViewGroup group)
                foreach (var child in group.ShownChildren.ToList())
                    DrawView(s, child, line ? depth + 1 : depth);
        }
    }
}
