// Stand-in for the phone around the app: Android's activity manager (activities made from Intents, their
// lifecycle, results and task), and the user's fingers: the input the device console and the tests give
// (click, type, check, rows, swipe menus, options menu, dialog buttons, dates, Back, Up).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;

namespace Android.Host
{
    /// <summary>
    /// Runs the app on the stand-in phone. Views are named by their id name ("login_button"; one
    /// without id by its type, "ListView"), with "@n" for the n-th (from 0) of several on the screen.
    /// Each input runs on the UI thread and returns once the app is idle; a view that is hidden,
    /// disabled or under a dialog cannot be used.
    /// </summary>
    public sealed partial class AppHost : IDisposable
    {
        private readonly Assembly app;
        private readonly List<Activity> stack = new List<Activity>();
        private readonly Dictionary<Activity, (Activity Caller, int RequestCode)> requests = new Dictionary<Activity, (Activity, int)>();
        private readonly List<(Activity Caller, int RequestCode, Result Code, Intent Data)> results = new List<(Activity, int, Result, Intent)>();
        private int intentsSeen;

        /// <summary>
        /// Makes the phone for the app's assembly. With a data folder, that folder is the home
        /// folder and its Documents the Personal folder, where the app keeps its SQLite file and
        /// SharedPreferences.
        /// </summary>
        public AppHost(Assembly app, string dataFolder = null)
        {
            if (dataFolder != null)
            {
                Directory.CreateDirectory(Path.Combine(dataFolder, "Documents"));
                Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(dataFolder));
            }
            this.app = app;
            Inflation.Load(app, Path.Combine(Path.GetDirectoryName(app.Location), "Resources"));
            UiThread.Crashed = e =>
            {
                Crashes.Add(e);
                Console.Error.WriteLine("The app stopped on: " + e);
            };
            UiThread.Pump = Pump;
            UiThread.Start();
        }

        /// <summary>
        /// How long an input waits for the app to become idle.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Exceptions that escaped the app's code (a phone would have stopped the app).
        /// </summary>
        public List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>
        /// Intents that leave the app (dial, send, view): recorded, not carried out.
        /// </summary>
        public List<Intent> SentIntents { get; } = new List<Intent>();

        /// <summary>
        /// The task's activities, bottom first.
        /// </summary>
        public IReadOnlyList<Activity> Activities => Run(() => stack.ToList());

        /// <summary>
        /// The activity on top, or null once the app has closed.
        /// </summary>
        public Activity Foreground => Run(() => stack.LastOrDefault());

        /// <summary>
        /// The overlays over the foreground activity (its own and those of no activity), oldest first.
        /// </summary>
        public IList<Java.Lang.Object> OverlaysShown => Run(() => OnTop.ToList());

        private IEnumerable<Java.Lang.Object> OnTop => Overlays.Over(stack.LastOrDefault());

        /// <summary>
        /// Starts an activity (by full class name; the app's MainLauncher one for null) with string
        /// extras, as a launcher or "am start" does.
        /// </summary>
        public void Start(string activityClass = null, IDictionary<string, string> extras = null)
        {
            Type type = activityClass == null
                ? app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                : app.GetType(activityClass, true);
            var intent = new Intent(Application.Context, type).AddFlags(ActivityFlags.NewTask);
            foreach (var extra in extras ?? new Dictionary<string, string>())
            {
                intent.PutExtra(extra.Key, extra.Value);
            }
            Act(() => Application.Context.StartActivity(intent));
        }

        /// <summary>
        /// Runs the work on the UI thread and returns its result (its exception is thrown here).
        /// </summary>
        public T Run<T>(Func<T> work)
        {
            if (Android.OS.Looper.MainLooper.IsCurrentThread)
            {
                return work();
            }
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Android.OS.Looper.MainLooper.Post(() =>
            {
                try
                {
                    done.SetResult(work());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            if (!((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(Timeout))
            {
                throw new TimeoutException("The UI thread did not answer within " + Timeout + ".");
            }
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action work) => Run(() =>
        {
            work();
            return 0;
        });

        /// <summary>
        /// Waits until the UI thread has nothing queued or running and the app no pending work (async
        /// methods, started tasks); false if that takes longer than the timeout.
        /// </summary>
        public bool WaitIdle(TimeSpan? timeout = null)
        {
            DateTime end = DateTime.UtcNow + (timeout ?? Timeout);
            for (int quiet = 0; DateTime.UtcNow < end; Thread.Sleep(10))
            {
                quiet = UiThread.Idle ? quiet + 1 : 0;
                if (quiet == 3)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An input: the toasts of the last one go, the work runs on the UI thread, then the app
        /// settles.
        /// </summary>
        private void Act(Action input)
        {
            Overlays.ClearToasts();
            intentsSeen = SentIntents.Count;
            Run(input);
            if (!WaitIdle())
            {
                throw new TimeoutException("The app is still busy after " + Timeout + ".");
            }
        }

        /// <summary>
        /// After each item of UI work: starts the asked activities, ends the finishing ones (with the
        /// task below one that called FinishAffinity), resumes the one on top and makes its menu.
        /// </summary>
        private void Pump()
        {
            for (bool changed = true; changed;)
            {
                changed = false;
                while (Application.PendingStarts.TryDequeue(out var start))
                {
                    Launch(start.From, start.Intent, start.RequestCode);
                    changed = true;
                }
                stack.Take(stack.FindLastIndex(a => a.IsFinishingAffinity) + 1).Where(a => !a.IsFinishing).ToList().ForEach(a => a.Finish());
                foreach (Activity finished in stack.Where(a => a.IsFinishing).Reverse().ToList())
                {
                    Close(finished);
                    changed = true;
                }
                Activity top = stack.LastOrDefault();
                if (top != null && top.State < 3)
                {
                    MoveTo(top, 2);
                    foreach (var result in results.Where(r => r.Caller == top).ToList())
                    {
                        results.Remove(result);
                        top.OnActivityResult(result.RequestCode, result.Code, result.Data);
                    }
                    MoveTo(top, 3);
                    changed = true;
                }
            }
            if (stack.LastOrDefault() is Activity shown && shown.OptionsMenu == null)
            {
                var menu = new MenuBuilder();
                shown.OptionsMenu = menu;
                shown.OnCreateOptionsMenu(menu);
                MenuFragments(shown).ToList().ForEach(f => f.OnCreateOptionsMenu(menu, shown.MenuInflater));
            }
        }

        /// <summary>
        /// Starts what an Intent names: an intent without a class leaves the app and is only
        /// recorded; NewTask with ClearTask ends the task first; a SingleTop activity already on top
        /// gets OnNewIntent; else a new activity goes on top, and the one below pauses and stops.
        /// </summary>
        private void Launch(Context from, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                SentIntents.Add(intent);
                return;
            }
            if (intent.Flags.HasFlag(ActivityFlags.NewTask | ActivityFlags.ClearTask))
            {
                Enumerable.Reverse(stack).ToList().ForEach(Close);
            }
            Activity top = stack.LastOrDefault();
            if (top?.GetType() == intent.Component && intent.Component.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == Content.PM.LaunchMode.SingleTop)
            {
                MoveTo(top, 2);
                top.OnNewIntent(intent);
                MoveTo(top, 3);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            if (requestCode >= 0 && from is Activity caller)
            {
                requests[activity] = (caller, requestCode);
            }
            if (top != null)
            {
                MoveTo(top, 2);
            }
            stack.Add(activity);
            MoveTo(activity, 3);
            if (top != null && stack.Contains(top))
            {
                MoveTo(top, 1);
            }
        }

        /// <summary>
        /// Ends an activity: lifecycle down to destroyed, its overlays closed, its result kept for
        /// the activity that asked for it.
        /// </summary>
        private void Close(Activity activity)
        {
            MoveTo(activity, 0);
            stack.Remove(activity);
            Overlays.CloseFor(activity);
            if (requests.Remove(activity, out var request))
            {
                results.Add((request.Caller, request.RequestCode, activity.ResultCode, activity.ResultData));
            }
        }

        /// <summary>
        /// Brings an activity to the state (Activity.State), its fragments along; the fragments
        /// committed in OnCreate are added right after it, as at OnStart on a phone.
        /// </summary>
        private static void MoveTo(Activity activity, int target)
        {
            var fragments = (activity as FragmentActivity)?.SupportFragmentManager;
            void Up(int state, Action callback)
            {
                activity.State = state;
                callback();
                fragments?.MoveAll(state);
            }
            void Down(int state, Action callback)
            {
                activity.State = state;
                fragments?.MoveAll(state);
                callback();
            }
            if (activity.State < 1 && target >= 1)
            {
                Up(1, () =>
                {
                    activity.OnCreate(null);
                    fragments?.ExecutePendingTransactions();
                });
            }
            if (activity.State < 2 && target >= 2)
            {
                Up(2, activity.OnStart);
            }
            if (activity.State < 3 && target >= 3)
            {
                Up(3, activity.OnResume);
            }
            if (activity.State > 2 && target < 3)
            {
                Down(2, activity.OnPause);
            }
            if (activity.State > 1 && target < 2)
            {
                Down(1, activity.OnStop);
            }
            if (activity.State > 0 && target < 1)
            {
                activity.State = 0;
                fragments?.DestroyAll();
                activity.OnDestroy();
            }
        }

        /// <summary>
        /// The shown fragments of the activity (and their children) that have options menu items.
        /// </summary>
        private static IEnumerable<Fragment> MenuFragments(Activity activity)
        {
            IEnumerable<Fragment> Shown(Android.Support.V4.App.FragmentManager manager) =>
                manager.Fragments.Where(f => f.State > 0 && !f.IsHidden).SelectMany(f => Shown(f.ChildFragmentManager).Prepend(f));
            return activity is FragmentActivity host ? Shown(host.SupportFragmentManager).Where(f => f.HasOptionsMenu).ToList() : Enumerable.Empty<Fragment>();
        }

        /// <summary>
        /// Ends every activity and closes every overlay.
        /// </summary>
        public void Dispose()
        {
            Run(() =>
            {
                Enumerable.Reverse(stack).ToList().ForEach(Close);
                Application.PendingStarts.Clear();
                Overlays.CloseFor(null);
            });
            WaitIdle(TimeSpan.FromSeconds(5));
            UiThread.Pump = null;
        }
    }
}
