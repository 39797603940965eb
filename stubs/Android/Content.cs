// Stand-in for Mono.Android: Android.Content, Android.Content.Res and Android.Content.PM.
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// The app's view of the phone: resources, system services, starting activities and broadcasts.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";
        public const string LayoutInflaterService = "layout_inflater";
        public const string SearchService = "search";
        public const string ConnectivityService = "connectivity";

        public virtual Resources Resources => Resources.System;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// The system services the app asks for, each made for this context.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            WindowService => new Android.Views.WindowManager(),
            LayoutInflaterService => Android.Views.LayoutInflater.From(this),
            SearchService => new Android.App.SearchManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            _ => null
        };

        public virtual void StartActivity(Intent intent) => Android.App.Application.Started(this, intent, -1);

        /// <summary>
        /// Delivers the intent at once to every registered receiver whose filter has its action.
        /// </summary>
        public virtual void SendBroadcast(Intent intent)
        {
            foreach (var (receiver, filter, context) in Android.App.Application.Receivers.ToArray())
            {
                if (filter.HasAction(intent.Action))
                {
                    receiver.OnReceive(context, intent);
                }
            }
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Android.App.Application.Receivers.Add((receiver, filter, this));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Android.App.Application.Receivers.RemoveAll(r => r.Receiver == receiver);
    }

    /// <summary>
    /// A context over another; the stand-in phone has one set of resources and services, so it adds nothing.
    /// </summary>
    public class ContextWrapper : Context
    {
    }

    /// <summary>
    /// Activity launch flags.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTask = 0x8000
    }

    /// <summary>
    /// What to start: a component (an activity type) or an action with data, plus extras.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// The activity type the intent names, or null for an action.
        /// </summary>
        public Type Component { get; }
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// A copy of the extras, or null when there are none (as on Android).
        /// </summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        private Intent Put(string name, object value)
        {
            (extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }
    }

    /// <summary>
    /// The actions a broadcast receiver listens to.
    /// </summary>
    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public bool HasAction(string action) => actions.Contains(action);
    }

    /// <summary>
    /// Receives broadcast intents.
    /// </summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>
    /// Declares a manifest receiver.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Names an activity class.
    /// </summary>
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Type type)
        {
            ClassName = type.FullName;
        }

        public string ClassName { get; }
    }

    /// <summary>
    /// A dialog the app can close.
    /// </summary>
    public interface IDialogInterface : Runtime.IJavaObject
    {
        void Dismiss();
    }

    /// <summary>
    /// A press on a dialog button: which is DialogButtonType as int (-1 positive, -2 negative, -3 neutral).
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    /// <summary>
    /// Key-value settings kept by the app.
    /// </summary>
    public interface ISharedPreferences : Runtime.IJavaObject
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        bool Contains(string key);
    }

    /// <summary>
    /// Changes to SharedPreferences, written by Commit or Apply.
    /// </summary>
    public interface ISharedPreferencesEditor : Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources by id: strings and the display; the host loads the string table.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        /// <summary>
        /// Resource id to text, from the app's values/strings.xml (and the framework's).
        /// </summary>
        public static IDictionary<int, string> Strings { get; } = new Dictionary<int, string>();

        /// <summary>
        /// "type/name" (for example "id/search_src_text") to resource id, from the app's Resource class.
        /// </summary>
        public static IDictionary<string, int> Identifiers { get; } = new Dictionary<string, int>();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage) => Identifiers.TryGetValue(defType + "/" + name, out int id) ? id : 0;

        public string GetString(int id) => Strings.TryGetValue(id, out string text) ? text : throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        /// <summary>
        /// Thrown for an id that names no resource.
        /// </summary>
        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// Activity screen orientations.
    /// </summary>
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    /// <summary>
    /// Activity launch modes.
    /// </summary>
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1
    }
}
