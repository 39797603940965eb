// Stand-in for Mono.Android: Android.Widget. Widgets keep their state and raise the app's handlers when
// the host clicks (PerformClick), checks (Checked, Toggle), types (Text), presses an editor action
// (OnEditorAction) or presses a list row (PerformItemClick).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>
    /// A view showing text; setting Text raises TextChanged, as typing does.
    /// </summary>
    public class TextView : View
    {
        private string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The text; a new text puts the cursor at its end and raises TextChanged.
        /// </summary>
        public string Text
        {
            get => text;
            set => Edit(0, text.Length, value ?? string.Empty);
        }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);
        public float TextSize { get; private set; } = 14f;
        public Typeface Typeface { get; private set; }
        public bool AllCaps { get; private set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public GravityFlags Gravity { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }
        public JustificationMode JustificationMode { get; set; }
        public string Error { get; set; }
        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public bool ShowSoftInputOnFocus { get; set; } = true;
        public bool CursorVisible { get; private set; } = true;
        public bool TextIsSelectable { get; private set; }
        public Layout Layout => new Layout(text);

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Replaces start..end with the replacement, puts the cursor after it and raises TextChanged.
        /// </summary>
        internal bool Edit(int start, int end, string replacement)
        {
            text = text.Substring(0, start) + replacement + text.Substring(end);
            SelectionStart = SelectionEnd = start + replacement.Length;
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, start, end - start, replacement.Length));
            return true;
        }

        public void SetText(int resid) => Text = Resources.GetString(resid);

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetCursorVisible(bool visible) => CursorVisible = visible;

        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;

        public void SetRawInputType(InputTypes type) => InputType = type;

        public void SetSelection(int index) => SetSelection(index, index);

        public void SetSelection(int start, int stop)
        {
            if (start < 0 || stop > text.Length || start > stop)
            {
                throw new Java.Lang.Exception("IndexOutOfBoundsException: setSpan (" + start + " ... " + stop + ") ends beyond length " + text.Length);
            }
            SelectionStart = start;
            SelectionEnd = stop;
        }

        public void SelectAll() => SetSelection(0, text.Length);

        public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs) => new BaseInputConnection(this, true);

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>
        /// The keyboard's action key (Done, Search ...): raises EditorAction.
        /// </summary>
        public virtual void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));

        /// <summary>
        /// Arguments of EditorAction.
        /// </summary>
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    /// <summary>
    /// An editable text view.
    /// </summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = FocusableInTouchMode = Clickable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : this(context)
        {
        }
    }

    /// <summary>
    /// A text view with suggestions.
    /// </summary>
    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Threshold { get; set; } = 2;

        public int DropDownBackgroundResource { get; private set; }

        public void SetDropDownBackgroundResource(int id) => DropDownBackgroundResource = id;
    }

    /// <summary>
    /// A push button.
    /// </summary>
    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = Focusable = true;
            Background = new ResourceDrawable(0);
        }

        public Button(Context context, IAttributeSet attrs) : this(context)
        {
        }
    }

    /// <summary>
    /// A two-state button; a click toggles it, and a change raises CheckedChange.
    /// </summary>
    public abstract class CompoundButton : Button
    {
        private bool isChecked;
        private bool broadcasting;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// A change raises CheckedChange, but not again from inside a CheckedChange handler.
        /// </summary>
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                if (broadcasting)
                {
                    return;
                }
                broadcasting = true;
                try
                {
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                    OnCheckedChanged(value);
                }
                finally
                {
                    broadcasting = false;
                }
            }
        }

        private protected virtual void OnCheckedChanged(bool value)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        /// <summary>
        /// Arguments of CheckedChange.
        /// </summary>
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    /// <summary>
    /// A check box.
    /// </summary>
    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A switch.
    /// </summary>
    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A radio button; a click only checks it, and its RadioGroup unchecks the others.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }

        private protected override void OnCheckedChanged(bool value)
        {
            if (value && Parent is RadioGroup group)
            {
                group.Check(Id);
            }
        }
    }

    /// <summary>
    /// A picture.
    /// </summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The image shown: a resource, a bitmap or a drawable.
        /// </summary>
        public object Image { get; private set; }

        public void SetImageResource(int resId) => Image = new ResourceDrawable(resId);

        public void SetImageBitmap(Bitmap bm) => Image = bm;

        public void SetImageDrawable(Drawable drawable) => Image = drawable;
    }

    /// <summary>
    /// A picture button.
    /// </summary>
    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = Focusable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : this(context)
        {
        }
    }

    /// <summary>
    /// A spinner or bar; only its visibility matters here.
    /// </summary>
    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// Lays children in a row or column.
    /// </summary>
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>
        /// Layout params of a LinearLayout child.
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>
    /// Rules of a RelativeLayout child.
    /// </summary>
    public enum LayoutRules
    {
        Above = 2,
        Below = 3,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterHorizontal = 14,
        CenterVertical = 15
    }

    /// <summary>
    /// Places children relative to each other.
    /// </summary>
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>
        /// Layout params of a RelativeLayout child: its rules, each with an anchor id (-1 for true).
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h)
            {
            }

            public Dictionary<LayoutRules, int> Rules { get; } = new Dictionary<LayoutRules, int>();

            public void AddRule(LayoutRules verb) => Rules[verb] = -1;

            public void AddRule(LayoutRules verb, int subject) => Rules[verb] = subject;
        }
    }

    /// <summary>
    /// Stacks children.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

        /// <summary>
        /// Layout params of a FrameLayout child.
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>
    /// A frame whose one child scrolls; nothing is laid out, so nothing scrolls.
    /// </summary>
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A group of radio buttons of which one at most is checked.
    /// </summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The id of the checked button, -1 for none.
        /// </summary>
        public int CheckedRadioButtonId { get; private set; } = -1;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// Checks the child with the id (-1 clears) and unchecks the others; a change raises CheckedChange.
        /// </summary>
        public void Check(int id)
        {
            if (id == CheckedRadioButtonId)
            {
                return;
            }
            CheckedRadioButtonId = id;
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton button)
                {
                    button.Checked = button.Id == id;
                }
            }
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public void ClearCheck() => Check(-1);

        /// <summary>
        /// Arguments of CheckedChange.
        /// </summary>
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    /// <summary>
    /// Items for an adapter view.
    /// </summary>
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Database.DataSetObserver observer);
    }

    /// <summary>
    /// Items for a list view.
    /// </summary>
    public interface IListAdapter : IAdapter
    {
    }

    /// <summary>
    /// Items for a spinner.
    /// </summary>
    public interface ISpinnerAdapter : IAdapter
    {
    }

    /// <summary>
    /// Base of list adapters; NotifyDataSetChanged tells the views showing it.
    /// </summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<Database.DataSetObserver> observers = new List<Database.DataSetObserver>();

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void RegisterDataSetObserver(Database.DataSetObserver observer) => observers.Add(observer);

        public void UnregisterDataSetObserver(Database.DataSetObserver observer) => observers.Remove(observer);

        public void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }
    }

    /// <summary>
    /// A list adapter over items of type T.
    /// </summary>
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] switch
        {
            Java.Lang.Object item => item,
            string item => item,
            _ => null
        };
    }

    /// <summary>
    /// Shows each item's text in a row made from a layout with a text view (android:id/text1).
    /// </summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private readonly IList items;

        public ArrayAdapter(Context context, int resource, IList objects)
        {
            this.context = context;
            this.resource = resource;
            items = objects;
        }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => items[position]?.ToString();

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            var text = row as TextView ?? row.FindViewById<TextView>(Android.Resource.Id.Text1);
            text.Text = items[position]?.ToString();
            return row;
        }
    }

    /// <summary>
    /// Items in groups for an expandable list view.
    /// </summary>
    public interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Database.DataSetObserver observer);
    }

    /// <summary>
    /// Base of expandable list adapters.
    /// </summary>
    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        private readonly List<Database.DataSetObserver> observers = new List<Database.DataSetObserver>();

        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        public void RegisterDataSetObserver(Database.DataSetObserver observer) => observers.Add(observer);

        public void UnregisterDataSetObserver(Database.DataSetObserver observer) => observers.Remove(observer);

        public void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }
    }

    /// <summary>
    /// A view whose children come from an adapter; pressing a row raises ItemClick.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// A press on the row at position (header rows count): raises ItemClick.
        /// </summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>
        /// Arguments of ItemClick.
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    /// <summary>
    /// An adapter view with a typed adapter.
    /// </summary>
    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract T Adapter { get; set; }
    }

    /// <summary>
    /// Base of scrolling lists.
    /// </summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        private IListAdapter adapter;
        private readonly Database.DataSetObserver observer;

        protected AbsListView(Context context) : base(context)
        {
            observer = new Database.DataSetObserver(OnDataSetChanged);
        }

        protected AbsListView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            observer = new Database.DataSetObserver(OnDataSetChanged);
        }

        /// <summary>
        /// The adapter; a new one (which drops the old one's rows), or a change it reports, makes the
        /// list bind its rows again.
        /// </summary>
        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                RemoveAllViews();
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                OnDataSetChanged();
            }
        }

        private void OnDataSetChanged() => RequestLayoutPass();

        public int CheckedItemPosition { get; private set; } = -1;

        public void ClearChoices() => CheckedItemPosition = -1;

        public void SmoothScrollToPositionFromTop(int position, int offset) => ScrolledToPosition = position;

        /// <summary>
        /// The row last scrolled to.
        /// </summary>
        public int ScrolledToPosition { get; private set; }
    }

    /// <summary>
    /// A vertical list with header views above the adapter's rows.
    /// </summary>
    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IList<View> HeaderViews { get; } = new List<View>();

        public void AddHeaderView(View v)
        {
            HeaderViews.Add(v);
            RequestLayoutPass();
        }

        /// <summary>
        /// Makes the rows: the header views, then every adapter row through GetView, which gets the
        /// row made before at that place to reuse.
        /// </summary>
        internal override void OnLayoutPass()
        {
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            var rows = HeaderViews.ToList();
            for (int i = 0; i < (Adapter?.Count ?? 0); i++)
            {
                rows.Add(Adapter.GetView(i, old.ElementAtOrDefault(rows.Count), this));
            }
            rows.Where(row => row != null).ToList().ForEach(AddView);
        }
    }

    /// <summary>
    /// A list of groups that open to show their children.
    /// </summary>
    public class ExpandableListView : ListView
    {
        private readonly HashSet<int> expanded = new HashSet<int>();

        public ExpandableListView(Context context) : base(context)
        {
        }

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IExpandableListAdapter ExpandableListAdapter { get; private set; }

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            ExpandableListAdapter = adapter;
            adapter?.RegisterDataSetObserver(new Database.DataSetObserver(RequestLayoutPass));
            RequestLayoutPass();
        }

        public bool ExpandGroup(int groupPos)
        {
            if (!expanded.Add(groupPos))
            {
                return false;
            }
            RequestLayoutPass();
            return true;
        }

        /// <summary>
        /// Makes the rows: each group, followed by its children when it is expanded.
        /// </summary>
        internal override void OnLayoutPass()
        {
            RemoveAllViews();
            var adapter = ExpandableListAdapter;
            for (int group = 0; group < (adapter?.GroupCount ?? 0); group++)
            {
                AddView(adapter.GetGroupView(group, IsGroupExpanded(group), null, this));
                int children = IsGroupExpanded(group) ? adapter.GetChildrenCount(group) : 0;
                for (int child = 0; child < children; child++)
                {
                    AddView(adapter.GetChildView(group, child, child == children - 1, null, this));
                }
            }
        }

        public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);
    }

    /// <summary>
    /// A window over the screen showing a content view.
    /// </summary>
    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow(View contentView, int width, int height, bool focusable)
        {
            ContentView = contentView;
            Width = width;
            Height = height;
            Focusable = focusable;
        }

        public View ContentView { get; }
        public int Width { get; }
        public int Height { get; }
        public bool Focusable { get; }
        public bool IsShowing { get; private set; }
        public View Anchor { get; private set; }

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            Anchor = parent;
            IsShowing = true;
            Host.AppHost.Shown(ContentView).OfType<AbsListView>().ToList().ForEach(list => list.RequestLayoutPass());
            Host.Overlays.Shown(this);
        }

        public void Dismiss() => IsShowing = false;
    }

    /// <summary>
    /// How long a toast shows.
    /// </summary>
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>
    /// A short message over the screen.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }
        public ToastLength Duration { get; }
        public bool IsShown { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            IsShown = true;
            Host.Overlays.Shown(this);
        }
    }

    /// <summary>
    /// A date picker's limits.
    /// </summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public long MinDate { get; set; }
    }
}

namespace Android.Database
{
    /// <summary>
    /// Told when an adapter's data changes.
    /// </summary>
    public class DataSetObserver : Java.Lang.Object
    {
        private readonly Action changed;

        public DataSetObserver(Action changed)
        {
            this.changed = changed;
        }

        public virtual void OnChanged() => changed();
    }
}
