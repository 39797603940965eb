// Stand-in for the Android support libraries (Xamarin.Android.Support.*): V4 fragments, pager and widgets,
// V7 AppCompat and RecyclerView, and the Design widgets. Only what the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    /// <summary>
    /// A part of a screen with its own view, hosted by a FragmentActivity through a FragmentManager.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        private FragmentManager childFragmentManager;

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Resources Resources => Activity?.Resources ?? throw new Java.Lang.Exception("Fragment " + GetType().Name + " not attached to a context.");
        public Bundle Arguments { get; set; }
        public Android.Views.View View { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public bool IsAdded { get; internal set; }
        public bool IsHidden { get; internal set; }

        /// <summary>
        /// The id of the container view the fragment was added to.
        /// </summary>
        public int ContainerId { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager => childFragmentManager ??= new FragmentManager(this);

        public string GetString(int resId) => Resources.GetString(resId);

        private bool created;

        /// <summary>
        /// The lifecycle state, as Activity.State: 0 no view, 1 view made, 2 started, 3 resumed.
        /// </summary>
        internal int State { get; private set; }

        /// <summary>
        /// The container given directly (a ViewPager's page); else it is found by ContainerId.
        /// </summary>
        internal ViewGroup Container { get; set; }

        /// <summary>
        /// Brings the fragment to the state: its view made and put into its container, or taken out,
        /// and the callbacks on the way; its child fragments follow.
        /// </summary>
        internal void MoveTo(int target)
        {
            if (State < 1 && target >= 1)
            {
                if (!created)
                {
                    created = true;
                    OnCreate(null);
                }
                Android.Views.View parentView = FragmentManager.Parent == null ? Activity.ContentFrame : FragmentManager.Parent.View;
                var container = Container ?? parentView?.FindViewById(ContainerId) as ViewGroup
                    ?? throw new Java.Lang.Exception("IllegalArgumentException: No view found for id 0x" + ContainerId.ToString("x") + " for fragment " + GetType().Name);
                View = OnCreateView(Activity.LayoutInflater, container, null);
                if (View != null && View.Parent == null)
                {
                    container.AddView(View);
                }
                if (View != null && IsHidden)
                {
                    View.Visibility = ViewStates.Gone;
                }
                State = 1;
                OnActivityCreated(null);
            }
            if (State < 2 && target >= 2)
            {
                State = 2;
                OnStart();
            }
            if (State < 3 && target >= 3)
            {
                State = 3;
                OnResume();
            }
            if (State > 2 && target < 3)
            {
                State = 2;
                OnPause();
            }
            if (State > 1 && target < 2)
            {
                State = 1;
                OnStop();
            }
            childFragmentManager?.MoveAll(target);
            if (State > 0 && target < 1)
            {
                State = 0;
                (View?.Parent as ViewGroup)?.RemoveView(View);
                View = null;
            }
        }

        /// <summary>
        /// Takes the view away and ends the fragment (OnDestroy).
        /// </summary>
        internal void Destroy()
        {
            MoveTo(0);
            if (created)
            {
                created = false;
                OnDestroy();
            }
        }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        /// <summary>
        /// The result comes back to this fragment's OnActivityResult through its activity.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityFromFragment(this, intent, requestCode);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }
    }

    /// <summary>
    /// An activity that hosts support fragments.
    /// </summary>
    public class FragmentActivity : Android.App.Activity
    {
        private readonly Dictionary<int, Fragment> fragmentRequests = new Dictionary<int, Fragment>();
        private FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager(this);

        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            fragmentRequests[requestCode] = fragment;
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Back pops the fragment back stack first; with nothing on it, the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// A result asked for by a fragment goes on to that fragment.
        /// </summary>
        protected internal override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            if (fragmentRequests.Remove(requestCode, out Fragment fragment))
            {
                fragment.OnActivityResult(requestCode, (int)resultCode, data);
            }
        }
    }

    /// <summary>
    /// Keeps the fragments of an activity (or of a parent fragment) and the back stack of committed
    /// transactions. Commit queues a transaction for the UI loop; ExecutePendingTransactions runs it now.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> added = new List<Fragment>();
        private readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        private readonly Queue<FragmentTransaction> pending = new Queue<FragmentTransaction>();

        internal FragmentManager(FragmentActivity host)
        {
            Host = host;
        }

        internal FragmentManager(Fragment parent)
        {
            Parent = parent;
        }

        internal FragmentActivity Host { get; }

        /// <summary>
        /// The fragment whose child fragments these are, or null for an activity's.
        /// </summary>
        public Fragment Parent { get; }

        public IList<Fragment> Fragments => added.AsReadOnly();

        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>
        /// The fragment last added to the container with the id.
        /// </summary>
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.ContainerId == id);

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Enqueue(transaction);
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
        }

        public bool ExecutePendingTransactions()
        {
            bool ran = pending.Count > 0;
            while (pending.TryDequeue(out FragmentTransaction transaction))
            {
                transaction.Run(this);
                if (transaction.AddedToBackStack)
                {
                    backStack.Add(transaction);
                }
            }
            return ran;
        }

        /// <summary>
        /// Adds the fragment and brings it to the state of its activity (or parent fragment).
        /// </summary>
        internal void Attach(Fragment fragment, int containerId, ViewGroup container = null)
        {
            fragment.Activity = Host ?? Parent.Activity;
            fragment.FragmentManager = this;
            fragment.ContainerId = containerId;
            fragment.Container = container;
            fragment.IsAdded = true;
            added.Add(fragment);
            fragment.MoveTo(Host?.State ?? Parent.State);
            InvalidateMenu(fragment);
        }

        /// <summary>
        /// Removes the fragment: its view goes; with destroy (not kept on the back stack) it ends.
        /// </summary>
        internal void Detach(Fragment fragment, bool destroy)
        {
            fragment.IsAdded = false;
            added.Remove(fragment);
            if (destroy)
            {
                fragment.Destroy();
            }
            else
            {
                fragment.MoveTo(0);
            }
            InvalidateMenu(fragment);
        }

        private void InvalidateMenu(Fragment fragment)
        {
            if (fragment.HasOptionsMenu)
            {
                fragment.Activity.OptionsMenu = null;
            }
        }

        /// <summary>
        /// Brings every fragment here to the state (the activity's lifecycle reaching them).
        /// </summary>
        internal void MoveAll(int state) => added.ToList().ForEach(f => f.MoveTo(state));

        internal void DestroyAll() => added.ToList().ForEach(f => f.Destroy());

        internal IEnumerable<Fragment> InContainer(int containerId) => added.Where(f => f.ContainerId == containerId).ToList();

        public void PopBackStack() => Looper.MainLooper.Post(() => PopBackStackImmediate());

        public bool PopBackStackImmediate() => PopBackStackImmediate(null, 0);

        /// <summary>
        /// Undoes back stack entries: the top one (name null), or those above the entry with the name,
        /// and that entry too with flags Inclusive (1).
        /// </summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            int index = name == null ? backStack.Count - 1 : backStack.FindLastIndex(t => t.BackStackName == name);
            if (index < 0)
            {
                return false;
            }
            if (name != null && (flags & (int)Android.App.PopBackStackFlags.Inclusive) == 0)
            {
                index++;
            }
            if (index >= backStack.Count)
            {
                return false;
            }
            for (int i = backStack.Count - 1; i >= index; i--)
            {
                backStack[i].Undo(this);
                backStack.RemoveAt(i);
            }
            return true;
        }
    }

    /// <summary>
    /// A set of fragment changes made at once, and undone at once when popped from the back stack.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action<FragmentManager>> operations = new List<Action<FragmentManager>>();
        private readonly List<Action<FragmentManager>> undo = new List<Action<FragmentManager>>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        internal string BackStackName { get; private set; }
        internal bool AddedToBackStack { get; private set; }

        private FragmentTransaction With(Action<FragmentManager> operation)
        {
            operations.Add(operation);
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => With(m =>
        {
            m.Attach(fragment, containerViewId);
            undo.Add(u => u.Detach(fragment, true));
        });

        /// <summary>
        /// Removes the fragments in the container and adds this one.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => With(m =>
        {
            foreach (Fragment old in m.InContainer(containerViewId))
            {
                m.Detach(old, !AddedToBackStack);
                undo.Add(u => u.Attach(old, containerViewId));
            }
            m.Attach(fragment, containerViewId);
            undo.Add(u => u.Detach(fragment, true));
        });

        public FragmentTransaction Hide(Fragment fragment) => With(m =>
        {
            Show(fragment, false);
            undo.Add(u => Show(fragment, true));
        });

        private static void Show(Fragment fragment, bool shown)
        {
            fragment.IsHidden = !shown;
            if (fragment.View != null)
            {
                fragment.View.Visibility = shown ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            BackStackName = name;
            return this;
        }

        /// <summary>
        /// Queues the transaction for the UI loop; returns -1 as it is not on the back stack yet.
        /// </summary>
        public int Commit()
        {
            manager.Enqueue(this);
            return -1;
        }

        internal void Run(FragmentManager m) => operations.ForEach(operation => operation(m));

        internal void Undo(FragmentManager m)
        {
            for (int i = undo.Count - 1; i >= 0; i--)
            {
                undo[i](m);
            }
        }
    }

    /// <summary>
    /// Pages of a ViewPager made from fragments.
    /// </summary>
    public abstract class FragmentStatePagerAdapter : V4.View.PagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            FragmentManager = fm;
        }

        /// <summary>
        /// The manager the page fragments are added to.
        /// </summary>
        public FragmentManager FragmentManager { get; }

        public abstract Fragment GetItem(int position);

        /// <summary>
        /// A page is the adapter's fragment, added to the manager with the pager as its container.
        /// </summary>
        internal override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            Fragment fragment = GetItem(position);
            FragmentManager.Attach(fragment, container.Id, container);
            return fragment;
        }

        internal override void DestroyItem(ViewGroup container, int position, Java.Lang.Object item) => FragmentManager.Detach((Fragment)item, true);

        internal override Android.Views.View PageView(Java.Lang.Object item) => ((Fragment)item).View;
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>
    /// Reads resources the same way on every platform version.
    /// </summary>
    public static class ContextCompat
    {
        /// <summary>
        /// The colour with the id, from the host's colour table.
        /// </summary>
        public static int GetColor(Context context, int id) => Colors.TryGetValue(id, out int argb) ? argb : throw new Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => new Android.Graphics.Drawables.ResourceDrawable(id);

        /// <summary>
        /// Colour resource id to ARGB, from the app's values/colors.xml.
        /// </summary>
        public static IDictionary<int, int> Colors { get; } = new Dictionary<int, int>();
    }
}

namespace Android.Support.V4.View
{
    /// <summary>
    /// Pages of a ViewPager; NotifyDataSetChanged tells the pager.
    /// </summary>
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public abstract int Count { get; }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);

        public void NotifyDataSetChanged()
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }

        internal virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;

        internal virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object item)
        {
        }

        internal virtual Android.Views.View PageView(Java.Lang.Object item) => item as Android.Views.View;
    }

    /// <summary>
    /// Shows one page of its adapter at a time; a swipe (a touch) or SetCurrentItem turns it.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        private readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        private IOnPageChangeListener onPageChangeListener;
        private PagerAdapter adapter;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        private readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();

        /// <summary>
        /// The pages; a new adapter starts at page 0.
        /// </summary>
        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                foreach (var page in pages)
                {
                    adapter.DestroyItem(this, page.Key, page.Value);
                }
                pages.Clear();
                adapter = value;
                CurrentItem = 0;
                adapter?.RegisterDataSetObserver(new DataSetObserver(RequestLayoutPass));
                RequestLayoutPass();
                AdapterChanged?.Invoke();
            }
        }

        /// <summary>
        /// Told when the pager gets another adapter (a TabLayout set up with it remakes its tabs).
        /// </summary>
        internal event Action AdapterChanged;

        /// <summary>
        /// The view of the page shown.
        /// </summary>
        internal Android.Views.View CurrentPage => pages.TryGetValue(CurrentItem, out var item) ? adapter.PageView(item) : null;

        /// <summary>
        /// Keeps the pages within OffscreenPageLimit of the current one, as a pager does: makes the
        /// missing ones, drops those further off or that the adapter reports gone.
        /// </summary>
        internal override void OnLayoutPass()
        {
            int count = adapter?.Count ?? 0;
            foreach (var page in pages.ToList())
            {
                if (page.Key >= count || Math.Abs(page.Key - CurrentItem) > OffscreenPageLimit || adapter.GetItemPosition(page.Value) == PagerAdapter.PositionNone)
                {
                    pages.Remove(page.Key);
                    adapter.DestroyItem(this, page.Key, page.Value);
                }
            }
            for (int i = Math.Max(0, CurrentItem - OffscreenPageLimit); i < Math.Min(count, CurrentItem + OffscreenPageLimit + 1); i++)
            {
                if (!pages.ContainsKey(i))
                {
                    pages[i] = adapter.InstantiateItem(this, i);
                }
            }
        }

        public int CurrentItem { get; private set; }
        public int OffscreenPageLimit { get; set; } = 1;
        public int PageMargin { get; set; }

        private float downX;

        /// <summary>
        /// A swipe: a touch that lifts more than 100 px left or right of where it went down turns
        /// to the next or the previous page.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                downX = e.GetX();
            }
            else if (e.Action == MotionEventActions.Up && Math.Abs(e.GetX() - downX) > 100)
            {
                SetCurrentItem(CurrentItem + (e.GetX() < downX ? 1 : -1), true);
            }
            return true;
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        public void SetOnPageChangeListener(IOnPageChangeListener listener) => onPageChangeListener = listener;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            item = Math.Clamp(item, 0, Math.Max((adapter?.Count ?? 1) - 1, 0));
            if (item == CurrentItem)
            {
                return;
            }
            CurrentItem = item;
            RequestLayoutPass();
            foreach (var listener in (onPageChangeListener == null ? listeners : listeners.Append(onPageChangeListener)).ToArray())
            {
                listener.OnPageSelected(item);
            }
        }

        /// <summary>
        /// Told when the shown page changes.
        /// </summary>
        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }

    /// <summary>
    /// Tab titles over a pager.
    /// </summary>
    public class PagerTabStrip : ViewGroup
    {
        public PagerTabStrip(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Menu item helpers.
    /// </summary>
    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>
    /// Pull to refresh: the host pulls with PerformRefresh, which raises Refresh.
    /// </summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>
        /// A pull: when enabled, shows the spinner and raises Refresh.
        /// </summary>
        public bool PerformRefresh()
        {
            if (!Enabled)
            {
                return false;
            }
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    /// <summary>
    /// A layout with a drawer.
    /// </summary>
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int StatusBarBackground { get; private set; }

        public void SetStatusBarBackground(int resId) => StatusBarBackground = resId;
    }

    /// <summary>
    /// A list adapter over the rows of a cursor.
    /// </summary>
    public abstract class CursorAdapter : BaseAdapter
    {
        protected CursorAdapter(Context context, ICursor c)
        {
            Context = context;
            Cursor = c;
        }

        protected Context Context { get; }

        public ICursor Cursor { get; }

        public override int Count => Cursor?.Count ?? 0;

        /// <summary>
        /// The cursor, moved to the row.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => Cursor != null && Cursor.MoveToPosition(position) ? (Java.Lang.Object)Cursor : null;

        public override long GetItemId(int position) => position;
    }

    /// <summary>
    /// Shows cursor columns in the views of a row layout.
    /// </summary>
    public class SimpleCursorAdapter : CursorAdapter
    {
        private readonly int layout;
        private readonly string[] from;
        private readonly int[] to;

        public SimpleCursorAdapter(Context context, int layout, ICursor c, string[] from, int[] to) : base(context, c)
        {
            this.layout = layout;
            this.from = from;
            this.to = to;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            Android.Views.View row = convertView ?? LayoutInflater.From(Context).Inflate(layout, parent, false);
            Cursor.MoveToPosition(position);
            for (int i = 0; i < from.Length; i++)
            {
                var text = row.FindViewById<TextView>(to[i]);
                text.Text = Cursor.GetString(Cursor.GetColumnIndex(from[i]));
            }
            return row;
        }
    }
}

namespace Android.Support.V7.App
{
    /// <summary>
    /// The action bar made from an activity's toolbar.
    /// </summary>
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(V7.Widget.Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        public V7.Widget.Toolbar Toolbar { get; }
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public bool DisplayShowHomeEnabled { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;

        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;
    }

    /// <summary>
    /// An activity with an action bar from a toolbar.
    /// </summary>
    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(V7.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);

        /// <summary>
        /// The Up button of the action bar; true when handled.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;
    }

    /// <summary>
    /// A dialog of the support library.
    /// </summary>
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// The support library's alert dialog.
    /// </summary>
    public class AlertDialog : AppCompatDialog
    {
        public AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Collects a dialog's parts and makes it.
        /// </summary>
        public class Builder : Android.App.DialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context)
            {
            }

            public Builder SetTitle(int titleId) => With(d => d.SetTitle(Context.GetString(titleId)));

            protected override AlertDialog Make() => new AlertDialog(Context);
        }
    }
}

namespace Android.Support.V7.Widget
{
    /// <summary>
    /// A toolbar used as the action bar.
    /// </summary>
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A switch of the support library.
    /// </summary>
    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A search box: its text view (id search_src_text) raises QueryTextChange as it is typed in;
    /// the host picks a suggestion with PerformSuggestionClick.
    /// </summary>
    public class SearchView : LinearLayout
    {
        private readonly AutoCompleteTextView queryText;
        private IOnSuggestionListener suggestionListener;

        public SearchView(Context context) : base(context)
        {
            queryText = new AutoCompleteTextView(context) { Id = Resources.GetIdentifier("search_src_text", "id", null) };
            queryText.TextChanged += (sender, e) => QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, queryText.Text));
            queryText.EditorAction += (sender, e) => QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, queryText.Text));
            AddView(queryText);
            Suggestions = new ListView(context);
            Suggestions.ItemClick += (sender, e) => PerformSuggestionClick(e.Position);
            AddView(Suggestions);
        }

        /// <summary>
        /// The drop-down under the text: a row per suggestion, made by SuggestionsAdapter.
        /// </summary>
        internal ListView Suggestions { get; }

        public SearchView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public string Query => queryText.Text;
        public bool Iconified { get; set; } = true;
        public Android.App.SearchableInfo SearchableInfo { get; private set; }
        public V4.Widget.CursorAdapter SuggestionsAdapter
        {
            get => (V4.Widget.CursorAdapter)Suggestions.Adapter;
            set => Suggestions.Adapter = value;
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetSearchableInfo(Android.App.SearchableInfo searchable) => SearchableInfo = searchable;

        public void SetOnSuggestionListener(IOnSuggestionListener listener) => suggestionListener = listener;

        /// <summary>
        /// Sets the query (raising QueryTextChange) and, with submit, raises QueryTextSubmit.
        /// </summary>
        public void SetQuery(string query, bool submit)
        {
            queryText.Text = query;
            if (submit)
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, query));
            }
        }

        /// <summary>
        /// A press on the suggestion row at position.
        /// </summary>
        public bool PerformSuggestionClick(int position) => suggestionListener?.OnSuggestionClick(position) ?? false;

        /// <summary>
        /// Told when a suggestion is picked.
        /// </summary>
        public interface IOnSuggestionListener : IJavaObject
        {
            bool OnSuggestionClick(int position);
            bool OnSuggestionSelect(int position);
        }

        /// <summary>
        /// Arguments of QueryTextChange.
        /// </summary>
        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }
            public string NewText { get; }
        }

        /// <summary>
        /// Arguments of QueryTextSubmit.
        /// </summary>
        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }
            public string Query { get; }
        }
    }

    /// <summary>
    /// A list whose rows come from an adapter through view holders.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        private Adapter adapter;
        private LayoutManager layoutManager;
        private readonly DataSetObserver observer;

        public RecyclerView(Context context) : base(context)
        {
            observer = new DataSetObserver(RequestLayoutPass);
        }

        public RecyclerView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public int ItemViewCacheSize { get; private set; } = 2;

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }
        }

        public LayoutManager GetLayoutManager() => layoutManager;

        public void SetAdapter(Adapter adapter)
        {
            this.adapter?.Observers.Remove(observer);
            this.adapter = adapter;
            holders.Clear();
            adapter?.Observers.Add(observer);
            RequestLayoutPass();
        }

        private readonly List<ViewHolder> holders = new List<ViewHolder>();

        /// <summary>
        /// Makes every row: the holder at a place is bound again when its view type still fits,
        /// else the adapter makes a new one (a new adapter makes all its holders).
        /// </summary>
        internal override void OnLayoutPass()
        {
            RemoveAllViews();
            int count = adapter?.ItemCount ?? 0;
            for (int i = 0; i < count; i++)
            {
                int type = adapter.GetItemViewType(i);
                if (i == holders.Count || holders[i].ItemViewType != type)
                {
                    ViewHolder made = adapter.OnCreateViewHolder(this, type);
                    made.ItemViewType = type;
                    holders.Insert(i, made);
                }
                holders[i].AdapterPosition = i;
                adapter.OnBindViewHolder(holders[i], i);
                AddView(holders[i].ItemView);
            }
            holders.RemoveRange(count, holders.Count - count);
        }

        public Adapter GetAdapter() => adapter;

        public void SetItemViewCacheSize(int size) => ItemViewCacheSize = size;

        public int GetChildAdapterPosition(Android.Views.View child) => HolderOf(child)?.AdapterPosition ?? -1;

        public int GetChildLayoutPosition(Android.Views.View child) => HolderOf(child)?.LayoutPosition ?? -1;

        private static ViewHolder HolderOf(Android.Views.View child) => ViewHolder.Of(child);

        /// <summary>
        /// Makes and binds the rows of the adapter.
        /// </summary>
        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<DataSetObserver> Observers = new List<DataSetObserver>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged()
            {
                foreach (var observer in Observers.ToArray())
                {
                    observer.OnChanged();
                }
            }

            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
        }

        /// <summary>
        /// A row view and its place in the adapter.
        /// </summary>
        public abstract class ViewHolder : Java.Lang.Object
        {
            private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Android.Views.View, ViewHolder> Holders = new System.Runtime.CompilerServices.ConditionalWeakTable<Android.Views.View, ViewHolder>();

            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView;
                Holders.AddOrUpdate(itemView, this);
            }

            internal static ViewHolder Of(Android.Views.View itemView) => Holders.TryGetValue(itemView, out ViewHolder holder) ? holder : null;

            public Android.Views.View ItemView { get; }

            /// <summary>
            /// The row's adapter position, set when the row is bound (-1 before).
            /// </summary>
            public int AdapterPosition { get; internal set; } = -1;

            public int LayoutPosition => AdapterPosition;

            internal int ItemViewType { get; set; }

            [Obsolete("Use AdapterPosition or LayoutPosition.")]
            public int Position => AdapterPosition;
        }

        /// <summary>
        /// Places the rows; can stop scrolling.
        /// </summary>
        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }

            public bool ItemPrefetchEnabled { get; set; } = true;

            public virtual bool CanScrollVertically() => false;

            /// <summary>
            /// Scrolls to the scroller's target row: with nothing drawn, the scroll is done when it starts.
            /// </summary>
            public void StartSmoothScroll(SmoothScroller smoothScroller)
            {
                smoothScroller.Start(this);
            }

            /// <summary>
            /// The row last scrolled to.
            /// </summary>
            public int ScrolledToPosition { get; internal set; }
        }

        /// <summary>
        /// Scrolls smoothly to a row.
        /// </summary>
        public abstract class SmoothScroller : Java.Lang.Object
        {
            public int TargetPosition { get; set; } = -1;

            internal void Start(LayoutManager layoutManager)
            {
                OnStart();
                layoutManager.ScrolledToPosition = TargetPosition;
            }

            protected virtual void OnStart()
            {
            }
        }
    }

    /// <summary>
    /// Rows in a vertical list.
    /// </summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        public override bool CanScrollVertically() => true;

        public void ScrollToPositionWithOffset(int position, int offset) => ScrolledToPosition = position;
    }

    /// <summary>
    /// A smooth scroller for linear lists.
    /// </summary>
    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        public const int SnapToStart = -1;
        public const int SnapToAny = 0;

        public LinearSmoothScroller(Context context)
        {
        }

        protected virtual int VerticalSnapPreference => SnapToAny;
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>
    /// A message bar at the bottom of the screen with an optional action button; pressing the action
    /// (ActionButton.PerformClick) runs it and closes the bar.
    /// </summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;

        private Snackbar(Android.Views.View view, string text, int duration)
        {
            View = view;
            Text = text;
            Duration = duration;
        }

        /// <summary>
        /// The view the bar was made for.
        /// </summary>
        public Android.Views.View View { get; }
        public string Text { get; }
        public int Duration { get; }
        public Button ActionButton { get; private set; }
        public bool IsShown { get; private set; }

        public static Snackbar Make(Android.Views.View view, string text, int duration) => new Snackbar(view, text, duration);

        public Snackbar SetAction(string text, Action<Android.Views.View> clickHandler)
        {
            ActionButton = new Button(View.Context) { Text = text };
            ActionButton.Click += (sender, e) =>
            {
                clickHandler?.Invoke(ActionButton);
                Dismiss();
            };
            return this;
        }

        public void Show()
        {
            IsShown = true;
            Host.Overlays.Shown(this);
        }

        public void Dismiss() => IsShown = false;
    }

    /// <summary>
    /// A row of tabs; the host selects one with Tab.Select().
    /// </summary>
    public class TabLayout : FrameLayout
    {
        private readonly List<Tab> tabs = new List<Tab>();
        private readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener>();
        private IOnTabSelectedListener selectedListener;

        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int TabCount => tabs.Count;

        public int SelectedTabPosition { get; private set; } = -1;

        public Tab NewTab() => new Tab(this);

        /// <summary>
        /// Adds a tab at the end; the first tab is selected.
        /// </summary>
        public void AddTab(Tab tab)
        {
            tab.Position = tabs.Count;
            tabs.Add(tab);
            if (SelectedTabPosition < 0)
            {
                tab.Select();
            }
        }

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Add(listener);

        public void SetOnTabSelectedListener(IOnTabSelectedListener listener) => selectedListener = listener;

        /// <summary>
        /// Makes a tab per page of the pager's adapter, again when the pager gets another adapter, and
        /// keeps the selected tab and the page together.
        /// </summary>
        public void SetupWithViewPager(V4.View.ViewPager viewPager)
        {
            Populate(viewPager.Adapter);
            viewPager.AdapterChanged += () => Populate(viewPager.Adapter);
            viewPager.AddOnPageChangeListener(new TabLayoutOnPageChangeListener(this));
            AddOnTabSelectedListener(new PagerTabListener(viewPager));
        }

        private void Populate(V4.View.PagerAdapter pager)
        {
            tabs.Clear();
            SelectedTabPosition = -1;
            for (int i = 0; i < (pager?.Count ?? 0); i++)
            {
                AddTab(NewTab().SetText(pager.GetPageTitleFormatted(i)?.ToString()));
            }
        }

        internal void Select(Tab tab)
        {
            var all = selectedListener == null ? listeners.ToArray() : listeners.Append(selectedListener).ToArray();
            if (tab.Position == SelectedTabPosition)
            {
                Array.ForEach(all, l => l.OnTabReselected(tab));
                return;
            }
            Tab previous = GetTabAt(SelectedTabPosition);
            SelectedTabPosition = tab.Position;
            if (previous != null)
            {
                Array.ForEach(all, l => l.OnTabUnselected(previous));
            }
            Array.ForEach(all, l => l.OnTabSelected(tab));
        }

        /// <summary>
        /// A tab.
        /// </summary>
        public sealed class Tab : Java.Lang.Object
        {
            private readonly TabLayout parent;

            internal Tab(TabLayout parent)
            {
                this.parent = parent;
            }

            public int Position { get; internal set; } = -1;
            public string Text { get; private set; }

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            /// <summary>
            /// Selects the tab, telling the listeners.
            /// </summary>
            public void Select() => parent.Select(this);
        }

        /// <summary>
        /// Told when a tab is selected, unselected or selected again.
        /// </summary>
        public interface IOnTabSelectedListener : IJavaObject
        {
            void OnTabReselected(Tab tab);
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
        }

        /// <summary>
        /// Selects the tab of the page a pager shows.
        /// </summary>
        public class TabLayoutOnPageChangeListener : Java.Lang.Object, V4.View.ViewPager.IOnPageChangeListener
        {
            private readonly TabLayout tabLayout;

            public TabLayoutOnPageChangeListener(TabLayout tabLayout)
            {
                this.tabLayout = tabLayout;
            }

            public void OnPageScrollStateChanged(int state)
            {
            }

            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public void OnPageSelected(int position)
            {
                if (position != tabLayout.SelectedTabPosition)
                {
                    tabLayout.GetTabAt(position)?.Select();
                }
            }
        }

        private sealed class PagerTabListener : Java.Lang.Object, IOnTabSelectedListener
        {
            private readonly V4.View.ViewPager viewPager;

            public PagerTabListener(V4.View.ViewPager viewPager)
            {
                this.viewPager = viewPager;
            }

            public void OnTabReselected(Tab tab)
            {
            }

            public void OnTabSelected(Tab tab) => viewPager.SetCurrentItem(tab.Position, true);

            public void OnTabUnselected(Tab tab)
            {
            }
        }
    }

    /// <summary>
    /// The app bar; tells listeners how far it is scrolled.
    /// </summary>
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context)
        {
        }

        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<OffsetChangedEventArgs> OffsetChanged;

        /// <summary>
        /// Scrolls the bar by the offset (0 shown, negative its height scrolled away).
        /// </summary>
        public void SetVerticalOffset(int verticalOffset) => OffsetChanged?.Invoke(this, new OffsetChangedEventArgs(this, verticalOffset));

        /// <summary>
        /// Arguments of OffsetChanged.
        /// </summary>
        public class OffsetChangedEventArgs : EventArgs
        {
            public OffsetChangedEventArgs(AppBarLayout appBarLayout, int verticalOffset)
            {
                AppBarLayout = appBarLayout;
                VerticalOffset = verticalOffset;
            }

            public AppBarLayout AppBarLayout { get; }
            public int VerticalOffset { get; }
        }
    }

    /// <summary>
    /// A round action button.
    /// </summary>
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A frame round an edit text with a floating hint.
    /// </summary>
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.V4.OS { internal sealed class NamespaceMarker { } }
namespace Android.Support.V4.Graphics.Drawable { internal sealed class NamespaceMarker { } }
namespace Android.Support.V7.Widget.Helper { internal sealed class NamespaceMarker { } }
