// Stand-in for the phone's main (UI) thread and its Looper loop: one thread runs the queued work with a
// SynchronizationContext, so `await` in the app comes back to it; the app's pending work is counted so
// the host can tell when the app is idle.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;

namespace Android.Host
{
    /// <summary>
    /// The UI thread, started once a process. Work still to come back counts as pending: async void
    /// methods under way, and tasks the app starts on the task scheduler of the UI thread with what
    /// they post back.
    /// </summary>
    internal static class UiThread
    {
        private static readonly object Gate = new object();
        private static int pending;

        /// <summary>
        /// Runs after each item of work (the host starts and ends activities there).
        /// </summary>
        internal static Action Pump { get; set; }

        internal static Action<Exception> Crashed { get; set; }

        /// <summary>
        /// Nothing queued, nothing running and nothing pending.
        /// </summary>
        internal static bool Idle => Looper.MainLooper.Idle && Volatile.Read(ref pending) == 0;

        internal static void Start()
        {
            lock (Gate)
            {
                if (Looper.MainLooper.Thread != null)
                {
                    return;
                }
                var thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new Context(Looper.MainLooper.Post));
                    new Task(() => Looper.MainLooper.Loop(() => Pump?.Invoke(), e => Crashed?.Invoke(e))).RunSynchronously(new Scheduler());
                }) { IsBackground = true, Name = "main" };
                Looper.MainLooper.Thread = thread;
                thread.Start();
            }
        }

        /// <summary>
        /// Runs work of a pool thread with the pool context, counted as pending until it ends.
        /// </summary>
        private static void OnPool(Action work)
        {
            Interlocked.Increment(ref pending);
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                SynchronizationContext.SetSynchronizationContext(Context.Pool);
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Crashed?.Invoke(e);
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                    Interlocked.Decrement(ref pending);
                }
            }, null);
        }

        /// <summary>
        /// The UI thread's context (posts to the Looper) or the pool's (posts to pool threads); both
        /// count async void methods as pending.
        /// </summary>
        private sealed class Context : SynchronizationContext
        {
            internal static readonly Context Pool = new Context(OnPool);

            private readonly Action<Action> post;

            public Context(Action<Action> post)
            {
                this.post = post;
            }

            public override void Post(SendOrPostCallback d, object state) => post(() => d(state));

            public override void OperationStarted() => Interlocked.Increment(ref pending);

            public override void OperationCompleted() => Interlocked.Decrement(ref pending);

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>
        /// The task scheduler current on the UI thread: a task the app starts there runs on the pool,
        /// counted as pending.
        /// </summary>
        private sealed class Scheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) => OnPool(() => TryExecuteTask(task));

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => !taskWasPreviouslyQueued && Looper.MainLooper.IsCurrentThread && TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks() => null;
        }
    }
}
