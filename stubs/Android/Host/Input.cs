// Stand-in for the user's touches and keys on the phone: the inputs of AppHost, each made the way the
// framework delivers it (a tap as touch down and up, typing as a text change, Back to the activity or
// the dialog on top).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android.Host
{
    public sealed partial class AppHost
    {
        /// <summary>
        /// Taps the view: the touch goes to it, or to the nearest clickable view round it.
        /// </summary>
        public void Click(string view) => Act(() => Tap(Find(view)));

        /// <summary>
        /// Types into a text view: it takes the focus, its text becomes the text and, as keys change
        /// the text, its error is cleared.
        /// </summary>
        public void Type(string view, string text) => Act(() =>
        {
            var field = Find(view) as TextView ?? throw new InvalidOperationException(view + " takes no text.");
            Usable(field);
            field.RequestFocus();
            field.Text = text;
            field.Error = null;
        });

        /// <summary>
        /// Presses the keyboard's action key (search, done ...) for a text view.
        /// </summary>
        public void KeyAction(string view, string action) => Act(() => ((TextView)Find(view)).OnEditorAction(Enum.Parse<ImeAction>(action, true)));

        /// <summary>
        /// Taps a check box, switch or radio button: to the state asked for, or over to the other one.
        /// </summary>
        public void Check(string view, bool? on = null) => Act(() =>
        {
            var button = Find(view) as CompoundButton ?? throw new InvalidOperationException(view + " cannot be checked.");
            if (on == null || button.Checked != on)
            {
                Tap(button);
            }
        });

        /// <summary>
        /// Presses the row of a list at the index (header rows count): ItemClick for a ListView (a
        /// search box's text names its suggestions), a tap on the row for a RecyclerView.
        /// </summary>
        public void Row(string list, int index) => Act(() =>
        {
            View found = Find(list);
            var group = found is AutoCompleteTextView { Parent: SearchView search } ? search.Suggestions : found as ViewGroup;
            View row = group?.GetChildAt(index) ?? throw new InvalidOperationException(list + " has no row " + index + ".");
            if (group is AbsListView listView)
            {
                int headers = (listView as ListView)?.HeaderViews.Count ?? 0;
                Usable(listView);
                listView.PerformItemClick(row, index, listView.Adapter != null && index >= headers ? listView.Adapter.GetItemId(index - headers) : index);
            }
            else
            {
                Tap(row);
            }
        });

        /// <summary>
        /// Swipes a row of a swipe-menu list open and presses the menu item (by index or title).
        /// </summary>
        public void Swipe(string list, int row, string item) => Act(() =>
        {
            dynamic swipeList = Find(list);
            dynamic menu = swipeList.OpenMenu(row);
            var titles = ((IEnumerable<dynamic>)menu.MenuItems).Select(m => (string)m.Title).ToList();
            int index = int.TryParse(item, out int number) ? number : titles.FindIndex(t => string.Equals(t, item, StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index >= titles.Count)
            {
                throw new InvalidOperationException("The swipe menu has no " + item + " (" + string.Join(", ", titles) + ").");
            }
            swipeList.ClickMenuItem(index);
        });

        /// <summary>
        /// Picks an options menu item (by title or id name): the activity, then its fragments, handle it.
        /// </summary>
        public void Menu(string item) => Act(() =>
        {
            Activity activity = Top();
            IMenuItem picked = ((MenuBuilder)activity.OptionsMenu)?.Items.FirstOrDefault(i =>
                string.Equals(i.TitleFormatted?.ToString(), item, StringComparison.OrdinalIgnoreCase) || Inflation.NameOf(i.ItemId) == "id/" + item)
                ?? throw new InvalidOperationException("The menu has no " + item + ".");
            if (!picked.IsEnabled)
            {
                throw new InvalidOperationException(item + " is disabled.");
            }
            Select(activity, picked);
        });

        private static bool Select(Activity activity, IMenuItem item) => activity.OnOptionsItemSelected(item) || MenuFragments(activity).Any(f => f.OnOptionsItemSelected(item));

        /// <summary>
        /// The action bar's Up arrow: the Home item to the activity and its fragments, then
        /// OnSupportNavigateUp.
        /// </summary>
        public void Up() => Act(() =>
        {
            var activity = Top() as AppCompatActivity;
            if (activity?.SupportActionBar?.DisplayHomeAsUpEnabled != true)
            {
                throw new InvalidOperationException("This screen has no Up arrow.");
            }
            if (!Select(activity, new MenuBuilder().Add(0, Android.Resource.Id.Home, 0, "Up")))
            {
                activity.OnSupportNavigateUp();
            }
        });

        /// <summary>
        /// Back: closes the dialog or focusable popup on top (a dialog that cannot be cancelled keeps
        /// it), else goes to the activity's OnBackPressed.
        /// </summary>
        public void Back() => Act(() =>
        {
            switch (OnTop.LastOrDefault(o => o is Dialog || o is PopupWindow))
            {
                case Dialog dialog:
                    if (dialog.Cancelable)
                    {
                        dialog.Dismiss();
                    }
                    break;
                case PopupWindow { Focusable: true } popup:
                    popup.Dismiss();
                    break;
                default:
                    Top().OnBackPressed();
                    break;
            }
        });

        /// <summary>
        /// Presses a button of the dialog on top, or a snackbar's action: by its text, or
        /// positive/negative/neutral.
        /// </summary>
        public void Button(string button) => Act(() =>
        {
            foreach (Java.Lang.Object overlay in OnTop.Reverse())
            {
                var choices = overlay switch
                {
                    Dialog dialog => new[] { -1, -2, -3 }.Select(w => (Name: ((DialogButtonKind)w).ToString(), Button: dialog.GetButton(w))),
                    Snackbar snackbar => new[] { ("action", snackbar.ActionButton) },
                    _ => Enumerable.Empty<(string Name, Android.Widget.Button Button)>()
                };
                var match = choices.FirstOrDefault(c => c.Button != null && (c.Name.Equals(button, StringComparison.OrdinalIgnoreCase) || c.Button.Text.Equals(button, StringComparison.OrdinalIgnoreCase)));
                if (match.Button != null)
                {
                    Tap(match.Button);
                    return;
                }
            }
            throw new InvalidOperationException("No dialog or snackbar button " + button + ".");
        });

        private enum DialogButtonKind
        {
            Positive = -1,
            Negative = -2,
            Neutral = -3
        }

        /// <summary>
        /// Sets the date picker dialog on top to the date and presses its OK; or, with a view (a
        /// calendar), selects the day there.
        /// </summary>
        public void Date(DateTime date, string view = null) => Act(() =>
        {
            if (view != null)
            {
                dynamic calendar = Find(view);
                calendar.SelectedDates = new List<Java.Lang.Long> { new Java.Lang.Long(new DateTimeOffset(date.Date).ToUnixTimeMilliseconds()) };
                return;
            }
            var picker = OnTop.OfType<DatePickerDialog>().LastOrDefault() ?? throw new InvalidOperationException("No date picker is open.");
            if (picker.DatePicker.MinDate > new DateTimeOffset(date.Date.AddDays(1)).ToUnixTimeMilliseconds())
            {
                throw new InvalidOperationException("The picker does not go before " + DateTimeOffset.FromUnixTimeMilliseconds(picker.DatePicker.MinDate).LocalDateTime.ToShortDateString() + ".");
            }
            picker.UpdateDate(date.Year, date.Month - 1, date.Day);
            Tap(picker.GetButton(-1));
        });

        /// <summary>
        /// Pulls a SwipeRefreshLayout down.
        /// </summary>
        public void Refresh(string view) => Act(() =>
        {
            if (!((SwipeRefreshLayout)Find(view)).PerformRefresh())
            {
                throw new InvalidOperationException(view + " does not refresh.");
            }
        });

        /// <summary>
        /// Swipes a ViewPager a page at a time towards the page, each swipe a touch that the pager
        /// may refuse (then it stays); or selects the tab of a TabLayout.
        /// </summary>
        public void Page(string view, int index)
        {
            for (bool moved = true; moved;)
            {
                moved = false;
                Act(() =>
                {
                    switch (Find(view))
                    {
                        case ViewPager pager:
                            int from = pager.CurrentItem;
                            if (from != index)
                            {
                                Usable(pager);
                                pager.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 200, 0, 0));
                                pager.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, index > from ? 0 : 400, 0, 0));
                                moved = pager.CurrentItem != from;
                            }
                            break;
                        case TabLayout tabs:
                            (tabs.GetTabAt(index) ?? throw new InvalidOperationException(view + " has no tab " + index + ".")).Select();
                            break;
                        default:
                            throw new InvalidOperationException(view + " has no pages.");
                    }
                });
            }
        }

        private Activity Top() => stack.LastOrDefault() ?? throw new InvalidOperationException("The app is closed.");

        /// <summary>
        /// A tap: touch down and up on the view or the nearest clickable one round it, which clicks it.
        /// </summary>
        private void Tap(View view)
        {
            View target = view;
            while (target != null && !target.Clickable)
            {
                target = target.Parent as View;
            }
            target ??= view;
            Usable(target);
            if (target.FocusableInTouchMode)
            {
                target.RequestFocus();
            }
            target.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
            target.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
        }

        /// <summary>
        /// Refuses a disabled view, and one in an activity whose window takes no touches.
        /// </summary>
        private void Usable(View view)
        {
            if (!view.Enabled)
            {
                throw new InvalidOperationException(Describe(view) + " is disabled.");
            }
            View root = view;
            while (root.Parent is View parent)
            {
                root = parent;
            }
            if (root == stack.LastOrDefault()?.ContentFrame && Top().Window.Flags.HasFlag(WindowManagerFlags.NotTouchable))
            {
                throw new InvalidOperationException("The screen takes no touches now.");
            }
        }

        /// <summary>
        /// The view shown with the id name, or of the type for a view without id ("name", or "name@n"
        /// for the n-th of them).
        /// </summary>
        public View Find(string view) => Run(() =>
        {
            string[] parts = view.Split('@');
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            return Windows().SelectMany(Shown).Where(v => Inflation.NameOf(v.Id) == "id/" + parts[0] || v.GetType().Name == parts[0]).ElementAtOrDefault(index)
                ?? throw new InvalidOperationException("No " + view + " on the screen.");
        });

        /// <summary>
        /// The roots the user can reach: the view of the dialog on top (a dialog keeps the screen
        /// below from touches), else the popups' views, the activity's content and its menu's action views.
        /// </summary>
        private IEnumerable<View> Windows()
        {
            if (OnTop.OfType<Dialog>().LastOrDefault() is Dialog dialog)
            {
                return new[] { dialog.View }.Where(v => v != null);
            }
            var roots = OnTop.OfType<PopupWindow>().Reverse().Select(p => p.ContentView).ToList();
            if (stack.LastOrDefault() is Activity activity)
            {
                roots.Add(activity.ContentFrame);
                roots.AddRange(((MenuBuilder)activity.OptionsMenu)?.Items.Select(i => i.ActionView).Where(v => v != null) ?? Enumerable.Empty<View>());
            }
            return roots;
        }

        /// <summary>
        /// The view and the views under it that show: not gone or invisible, and of a pager only the
        /// page shown.
        /// </summary>
        internal static IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return Enumerable.Empty<View>();
            }
            var children = view is ViewPager pager ? new[] { pager.CurrentPage }
                : view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt) : Enumerable.Empty<View>();
            return children.SelectMany(Shown).Prepend(view);
        }
    }
}
