// Stand-in for the phone's display: what the screen shows, as text (nothing is drawn).
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public sealed partial class AppHost
    {
        /// <summary>
        /// The screen as text: the foreground activity, its menu and its shown views (one a line,
        /// indented under their parent: id name or "-", type, text, state; list rows by index), then
        /// the overlays and the intents sent since the last input.
        /// </summary>
        public string Screen() => Run(() =>
        {
            var text = new StringBuilder();
            Activity activity = stack.LastOrDefault();
            if (activity == null)
            {
                text.AppendLine("(the app is closed)");
            }
            else
            {
                text.AppendLine("activity " + activity.GetType().FullName + (activity.Title == null ? "" : " \"" + activity.Title + "\""));
                var items = ((MenuBuilder)activity.OptionsMenu)?.Items ?? new IMenuItem[0];
                if (items.Count > 0)
                {
                    text.AppendLine("menu: " + string.Join(" | ", items.Select(i => i.TitleFormatted + (i.IsEnabled ? "" : " [disabled]"))));
                }
                Tree(text, activity.ContentFrame, 1);
                foreach (View actionView in items.Select(i => i.ActionView).Where(v => v != null))
                {
                    Tree(text, actionView, 1);
                }
            }
            foreach (Java.Lang.Object overlay in OnTop)
            {
                switch (overlay)
                {
                    case Dialog dialog:
                        var buttons = new[] { -1, -2, -3 }.Select(dialog.GetButton).Where(b => b != null).Select(b => " [" + b.Text + "]");
                        text.AppendLine(dialog.GetType().Name + Quote(dialog.Title) + Quote(dialog.Message) + string.Concat(buttons));
                        Tree(text, dialog.View, 1);
                        break;
                    case PopupWindow popup:
                        text.AppendLine("PopupWindow");
                        Tree(text, popup.ContentView, 1);
                        break;
                    case Snackbar snackbar:
                        text.AppendLine("Snackbar" + Quote(snackbar.Text) + (snackbar.ActionButton == null ? "" : " [" + snackbar.ActionButton.Text + "]"));
                        break;
                    case Toast toast:
                        text.AppendLine("Toast" + Quote(toast.Text));
                        break;
                }
            }
            foreach (Intent intent in SentIntents.Skip(intentsSeen))
            {
                var extras = intent.Extras?.Values.Select(e => " " + e.Key + "=" + (e.Value is string[] list ? string.Join(",", list) : e.Value));
                text.AppendLine("sent intent " + intent.Action + (intent.Data == null ? "" : " " + intent.Data) + (intent.Type == null ? "" : " type " + intent.Type) + string.Concat(extras ?? new string[0]));
            }
            return text.ToString();
        });

        private static string Quote(string text) => string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\"";

        /// <summary>
        /// Writes the view and its shown children; views with nothing to tell (no id, text, image or
        /// click) are left out and their children take their place. List rows come under "row n".
        /// </summary>
        private static void Tree(StringBuilder text, View view, int depth)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            bool rows = view is AdapterView || view is RecyclerView;
            bool told = rows || view.Id > 0 || view.HasOnClickListeners || view is TextView { Text.Length: > 0 } || view is ImageView { Image: not null };
            if (told)
            {
                text.Append(' ', depth * 2).AppendLine(Describe(view));
                depth++;
            }
            if (view is ViewPager pager)
            {
                Tree(text, pager.CurrentPage, depth);
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    if (rows)
                    {
                        text.Append(' ', depth * 2).AppendLine("row " + i);
                    }
                    Tree(text, group.GetChildAt(i), rows ? depth + 1 : depth);
                }
            }
        }

        /// <summary>
        /// One view: id name (or "-"), type, text (a password as stars) or hint, error, colour, image, scroll and state.
        /// </summary>
        private static string Describe(View view)
        {
            var line = new StringBuilder(Inflation.NameOf(view.Id)?.Substring(3) ?? "-").Append(' ').Append(view.GetType().Name);
            if (view is TextView field)
            {
                string shown = field.InputType.HasFlag(InputTypes.TextVariationPassword) ? new string('*', field.Text.Length) : field.Text;
                line.Append(shown.Length > 0 ? Quote(shown) : string.IsNullOrEmpty(field.Hint) ? "" : " hint" + Quote(field.Hint));
                line.Append(field.Error == null ? "" : " error" + Quote(field.Error));
                line.Append(field.CurrentTextColor == unchecked((int)0xFF000000) ? "" : " colour #" + field.CurrentTextColor.ToString("X8").Substring(2));
            }
            if (view is ImageView { Image: not null } image)
            {
                line.Append(" image ").Append(image.Image is ResourceDrawable drawable ? Inflation.NameOf(drawable.ResourceId) : image.Image.GetType().Name);
            }
            if (view is CompoundButton button)
            {
                line.Append(button.Checked ? " [checked]" : " [unchecked]");
            }
            if (view is ViewPager pager)
            {
                line.Append(" page " + pager.CurrentItem + " of " + (pager.Adapter?.Count ?? 0));
            }
            if (view is TabLayout tabs)
            {
                line.Append(" tabs: " + string.Join(" | ", Enumerable.Range(0, tabs.TabCount).Select(i => (i == tabs.SelectedTabPosition ? "*" : "") + tabs.GetTabAt(i).Text)));
            }
            line.Append(view is AbsListView { ScrolledToPosition: > 0 } list ? " scrolled to row " + list.ScrolledToPosition : "");
            line.Append(view is SwipeRefreshLayout { Refreshing: true } ? " [refreshing]" : "");
            line.Append(view.Enabled ? "" : " [disabled]").Append(view.IsFocused ? " [focused]" : "").Append(view.HasOnClickListeners ? " [clickable]" : "");
            return line.ToString();
        }
    }
}
