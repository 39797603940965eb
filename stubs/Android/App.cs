// Stand-in for Mono.Android: Android.App (activities, the application, dialogs), Android.Manifest and the
// framework's Android.Resource ids. The host runs the lifecycle methods (protected internal here, so
// the app's protected overrides compile) and reads what the app asked for (started intents, results).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android
{
    /// <summary>
    /// The manifest's permission names (imported with using static; nothing of it is read).
    /// </summary>
    public static class Manifest
    {
    }

    /// <summary>
    /// The framework's resource ids (android.R) that the app names.
    /// </summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;
            public const int Home = 0x0102002c;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }
    }
}

namespace Android.Views
{
    /// <summary>
    /// A context with a theme.
    /// </summary>
    public class ContextThemeWrapper : ContextWrapper
    {
    }
}

namespace Android.App
{
    /// <summary>
    /// The result an activity hands back.
    /// </summary>
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    /// <summary>
    /// Flags of PopBackStack.
    /// </summary>
    [Flags]
    public enum PopBackStackFlags
    {
        None = 0,
        Inclusive = 1
    }

    /// <summary>
    /// Declares an activity in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    /// <summary>
    /// Declares the intents a component answers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    /// <summary>
    /// The app as a whole: its context, and what its code asked of the phone.
    /// </summary>
    public class Application : ContextWrapper
    {
        private static readonly Application Instance = new Application();

        public static Android.Content.Context Context => Instance;

        /// <summary>
        /// Activities the app asked to start, oldest first, with the asking context and request
        /// code (-1 without result); the host takes them from here.
        /// </summary>
        public static System.Collections.Concurrent.ConcurrentQueue<(Android.Content.Context From, Intent Intent, int RequestCode)> PendingStarts { get; } = new System.Collections.Concurrent.ConcurrentQueue<(Android.Content.Context, Intent, int)>();

        internal static List<(BroadcastReceiver Receiver, IntentFilter Filter, Android.Content.Context Context)> Receivers { get; } = new List<(BroadcastReceiver, IntentFilter, Android.Content.Context)>();

        /// <summary>
        /// Queues the start and wakes the UI loop, after whose current work the host starts it.
        /// </summary>
        internal static void Started(Android.Content.Context from, Intent intent, int requestCode)
        {
            PendingStarts.Enqueue((from, intent, requestCode));
            Looper.MainLooper.Post(() => { });
        }
    }

    /// <summary>
    /// The framework fragment manager; the app keeps its fragments in the support one, so it holds none.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<string> backStack = new List<string>();

        public int BackStackEntryCount => backStack.Count;

        public void PopBackStack()
        {
            if (backStack.Count > 0)
            {
                backStack.RemoveAt(backStack.Count - 1);
            }
        }
    }

    /// <summary>
    /// A screen. The host creates it from an Intent and calls its lifecycle methods; its views live
    /// under a content frame (android:id/content).
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        private readonly FrameLayout content;
        private MenuInflater menuInflater;

        public Activity()
        {
            content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
        }

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public Window Window { get; } = new Window();
        public FragmentManager FragmentManager { get; } = new FragmentManager();
        public MenuInflater MenuInflater => menuInflater ??= new MenuInflater(this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public ComponentName ComponentName => new ComponentName(GetType());
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Set by FinishAffinity: the activities below this one in the task finish too.
        /// </summary>
        public bool IsFinishingAffinity { get; private set; }

        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }

        /// <summary>
        /// The content frame that SetContentView fills.
        /// </summary>
        public FrameLayout ContentFrame => content;

        public View CurrentFocus => content.FocusedInWindow;

        /// <summary>
        /// Where the host has brought the lifecycle: 0 none or destroyed, 1 created or stopped, 2
        /// started or paused, 3 resumed (the fragments follow it).
        /// </summary>
        internal int State { get; set; }

        /// <summary>
        /// The options menu the host made (null until made, and again when a fragment with menu
        /// items comes or goes).
        /// </summary>
        internal IMenu OptionsMenu { get; set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// Back: finishes the activity unless overridden.
        /// </summary>
        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID)
        {
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
        }

        public void SetContentView(View view)
        {
            content.RemoveAllViews();
            content.AddView(view);
        }

        public View FindViewById(int id) => content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);

        public void StartActivityForResult(Intent intent, int requestCode) => Application.Started(this, intent, requestCode);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish() => IsFinishing = true;

        public void FinishAffinity()
        {
            IsFinishingAffinity = true;
            Finish();
        }

        /// <summary>
        /// Runs the action now on the UI thread, or queues it there from another thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action);
            }
        }
    }

    /// <summary>
    /// A window over an activity: a title, a message or a view, and buttons. The host reads IsShowing
    /// and presses a button (GetButton(...).PerformClick()), which runs its handler and closes it.
    /// </summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();

        public Dialog(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }
        public Window Window { get; } = new Window();
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Title { get; private set; }
        public string Message { get; internal set; }
        public View View { get; internal set; }

        public void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public virtual void Show()
        {
            IsShowing = true;
            Host.Overlays.Shown(this);
        }

        public void Hide() => IsShowing = false;

        public virtual void Dismiss() => IsShowing = false;

        /// <summary>
        /// The button of DialogButtonType which (-1 positive, -2 negative, -3 neutral), or null.
        /// </summary>
        public Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out Button button) ? button : null;

        internal void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (sender, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs((int)which));
                Dismiss();
            };
            buttons[(int)which] = button;
        }
    }

    /// <summary>
    /// A dialog with a message or a view and up to three buttons.
    /// </summary>
    public class AlertDialog : Dialog
    {
        public AlertDialog(Android.Content.Context context) : base(context)
        {
        }

        public void SetMessage(string message) => Message = message;

        public void SetView(View view) => View = view;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

        /// <summary>
        /// Collects a dialog's parts and makes it.
        /// </summary>
        public class Builder : DialogBuilder<Builder, AlertDialog>
        {
            public Builder(Android.Content.Context context) : base(context)
            {
            }

            public Builder(Android.Content.Context context, int themeResId) : base(context)
            {
            }

            protected override AlertDialog Make() => new AlertDialog(Context);
        }
    }

    /// <summary>
    /// Collects a dialog's parts (the setters) and makes the dialog (Create, Show).
    /// </summary>
    public abstract class DialogBuilder<TBuilder, TDialog> : Java.Lang.Object where TBuilder : DialogBuilder<TBuilder, TDialog> where TDialog : Dialog
    {
        private readonly List<Action<TDialog>> parts = new List<Action<TDialog>>();

        protected DialogBuilder(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        protected abstract TDialog Make();

        protected TBuilder With(Action<TDialog> part)
        {
            parts.Add(part);
            return (TBuilder)this;
        }

        public TBuilder SetView(View view) => With(d => d.View = view);
        public TBuilder SetMessage(string message) => With(d => d.Message = message);
        public TBuilder SetCancelable(bool cancelable) => With(d => d.SetCancelable(cancelable));
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Positive, text, handler));
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Negative, text, handler));

        public TDialog Create()
        {
            TDialog dialog = Make();
            parts.ForEach(part => part(dialog));
            return dialog;
        }

        public TDialog Show()
        {
            TDialog dialog = Create();
            dialog.Show();
            return dialog;
        }
    }

    /// <summary>
    /// Styles of a progress dialog.
    /// </summary>
    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1
    }

    /// <summary>
    /// A dialog with a message and a spinner.
    /// </summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Android.Content.Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }
        public ProgressDialogStyle Style { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
    }

    /// <summary>
    /// A dialog to pick a date: the host sets it with UpdateDate and presses the positive button,
    /// which raises DateSet. Months count from 0.
    /// </summary>
    public class DatePickerDialog : AlertDialog
    {
        private int year;
        private int month;
        private int dayOfMonth;

        public DatePickerDialog(Android.Content.Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            UpdateDate(year, monthOfYear, dayOfMonth);
            SetButton(DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(DatePicker, this.year, month, this.dayOfMonth)));
            SetButton(DialogButtonType.Negative, "Cancel", null);
        }

        public DatePicker DatePicker { get; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            this.year = year;
            this.month = month;
            this.dayOfMonth = dayOfMonth;
        }

        /// <summary>
        /// Arguments of DateSet.
        /// </summary>
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view;
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    /// <summary>
    /// The search service.
    /// </summary>
    public class SearchManager : Java.Lang.Object
    {
        public SearchableInfo GetSearchableInfo(ComponentName componentName) => new SearchableInfo(componentName);
    }

    /// <summary>
    /// How an activity is searched.
    /// </summary>
    public class SearchableInfo : Java.Lang.Object
    {
        internal SearchableInfo(ComponentName searchActivity)
        {
            SearchActivity = searchActivity;
        }

        public ComponentName SearchActivity { get; }
    }
}

namespace Android.Content
{
    /// <summary>
    /// The buttons of a dialog.
    /// </summary>
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }
}
