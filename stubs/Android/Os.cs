// Stand-in for Mono.Android: Android.Runtime, Android.OS, Android.Util, Android.Net, Android.Database,
// Android.Preferences and namespaces the app imports without using a type from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;

namespace Android.Runtime
{
    /// <summary>
    /// A managed peer of a Java object.
    /// </summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>
    /// How a peer constructor takes a Java reference.
    /// </summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    /// <summary>
    /// Marks a parameter bound from a Java int constant.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>
    /// JavaCast: with no Java side, the object already is of the asked type.
    /// </summary>
    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }
}

namespace Android.OS
{
    /// <summary>
    /// A string-keyed bag of values; reads of a missing key or another type give the default.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle source)
        {
            foreach (var pair in source.Values)
            {
                Values[pair.Key] = pair.Value;
            }
        }

        internal void Put(string key, object value) => Values[key] = value;

        private T Read<T>(string key, T defaultValue) => Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
    }

    /// <summary>
    /// The UI thread's queue: View.Post, RunOnUiThread from other threads, transactions, animators and
    /// the SynchronizationContext put work here, and the host's UI thread runs it in Loop.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly System.Collections.Concurrent.ConcurrentQueue<Action> queue = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        private readonly System.Threading.SemaphoreSlim signal = new System.Threading.SemaphoreSlim(0);
        private int running;

        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>
        /// The thread that runs the queue; until a host starts one, everything counts as on it.
        /// </summary>
        public System.Threading.Thread Thread { get; internal set; }

        internal bool IsCurrentThread => Thread == null || Thread == System.Threading.Thread.CurrentThread;

        /// <summary>
        /// Nothing queued and nothing running.
        /// </summary>
        internal bool Idle => running == 0 && queue.IsEmpty;

        internal void Post(Action action)
        {
            queue.Enqueue(action);
            signal.Release();
        }

        /// <summary>
        /// Runs the queued work as it comes, for ever; after each item afterEach runs. What escapes
        /// an item goes to crashed (on a phone the app would stop).
        /// </summary>
        internal void Loop(Action afterEach, Action<Exception> crashed)
        {
            while (true)
            {
                signal.Wait();
                System.Threading.Interlocked.Exchange(ref running, 1);
                if (queue.TryDequeue(out Action action))
                {
                    foreach (Action step in new[] { action, afterEach })
                    {
                        try
                        {
                            step();
                        }
                        catch (Exception e)
                        {
                            crashed(e);
                        }
                    }
                }
                System.Threading.Interlocked.Exchange(ref running, 0);
            }
        }
    }

    /// <summary>
    /// android.os.IBinder (window tokens).
    /// </summary>
    public interface IBinder : Runtime.IJavaObject
    {
    }

    /// <summary>
    /// Platform version codes.
    /// </summary>
    public enum BuildVersionCodes
    {
        O = 26,
        P = 28
    }

    /// <summary>
    /// android.os.Build; the stand-in reports Android 9.
    /// </summary>
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Util
{
    /// <summary>
    /// Units of TypedValue.ApplyDimension.
    /// </summary>
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    /// <summary>
    /// Screen size and density of the stand-in phone (1080 x 1920 at 420 dpi).
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 2.625f;
        public float ScaledDensity { get; set; } = 2.625f;
        public float Xdpi { get; set; } = 420f;
        public float Ydpi { get; set; } = 420f;
    }

    /// <summary>
    /// android.util.TypedValue unit conversion.
    /// </summary>
    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value
        };
    }

    /// <summary>
    /// The attributes of a view element in a layout file.
    /// </summary>
    public interface IAttributeSet : Runtime.IJavaObject
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>
    /// android.util.SparseArray: an int-keyed map.
    /// </summary>
    public class SparseArray<T> : Java.Lang.Object
    {
        private readonly SortedDictionary<int, T> items = new SortedDictionary<int, T>();

        public void Put(int key, T value) => items[key] = value;

        public T Get(int key) => items.TryGetValue(key, out var value) ? value : default;
    }
}

namespace Android.Net
{
    /// <summary>
    /// android.net.Uri kept as its text.
    /// </summary>
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Net
{
    /// <summary>
    /// The network service: the phone is online unless the host sets Online to false.
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public static bool Online { get; set; } = true;

        public NetworkInfo ActiveNetworkInfo => Online ? new NetworkInfo() : null;
    }

    /// <summary>
    /// The active network.
    /// </summary>
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo()
        {
        }

        public bool IsConnected => ConnectivityManager.Online;
    }
}

namespace Android.Database
{
    /// <summary>
    /// A cursor over rows of columns.
    /// </summary>
    public interface ICursor : Runtime.IJavaObject
    {
        int Count { get; }
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
    }

    /// <summary>
    /// An in-memory cursor filled with AddRow.
    /// </summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<Java.Lang.Object[]> rows = new List<Java.Lang.Object[]>();
        private int position = -1;

        public MatrixCursor(string[] columnNames)
        {
            columns = columnNames;
        }

        public int Count => rows.Count;

        public void AddRow(Java.Lang.Object[] columnValues) => rows.Add(columnValues);

        public bool MoveToPosition(int position)
        {
            this.position = Math.Clamp(position, -1, rows.Count);
            return position >= 0 && position < rows.Count;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        public string GetString(int columnIndex) => rows[position][columnIndex]?.ToString();
    }
}

namespace Android.Preferences
{
    /// <summary>
    /// The app's default SharedPreferences.
    /// </summary>
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Open("default_preferences");
    }

    /// <summary>
    /// SharedPreferences kept in memory and written as JSON to shared_prefs/ in the Personal folder (the same call the app makes for its SQLite file).
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();
        private readonly string path;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private SharedPreferences(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                {
                    values[pair.Key] = pair.Value.ValueKind switch
                    {
                        JsonValueKind.Number => pair.Value.TryGetInt32(out int number) ? number : pair.Value.GetInt64(),
                        JsonValueKind.True => true,
                        JsonValueKind.False => false,
                        _ => pair.Value.GetString()
                    };
                }
            }
        }

        internal static SharedPreferences Open(string name)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "shared_prefs", name + ".json");
            lock (Opened)
            {
                if (!Opened.TryGetValue(path, out var preferences))
                {
                    Opened[path] = preferences = new SharedPreferences(path);
                }
                return preferences;
            }
        }

        private T Read<T>(string key, T defaultValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
            }
        }

        public string GetString(string key, string defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public bool Contains(string key) => Read<object>(key, null) != null;
        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Write(Dictionary<string, object> changes, HashSet<string> removals, bool clear)
        {
            lock (values)
            {
                if (clear)
                {
                    values.Clear();
                }
                foreach (string key in removals)
                {
                    values.Remove(key);
                }
                foreach (var pair in changes)
                {
                    values[pair.Key] = pair.Value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly HashSet<string> removals = new HashSet<string>();
            private bool clear;

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key)
            {
                removals.Add(key);
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                owner.Write(changes, removals, clear);
                return true;
            }

            public void Apply() => Commit();
        }
    }
}

namespace Android.Media { internal sealed class NamespaceMarker { } }
namespace Android.Opengl { internal sealed class NamespaceMarker { } }
namespace Android.Webkit { internal sealed class NamespaceMarker { } }
namespace Android.Hardware { internal sealed class NamespaceMarker { } }
namespace Android.Provider { internal sealed class NamespaceMarker { } }
namespace Android.Net.Wifi { internal sealed class NamespaceMarker { } }
namespace Android.Icu.Text { internal sealed class NamespaceMarker { } }
