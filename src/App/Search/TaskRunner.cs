using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// Runs work off the UI thread. The completion callbacks of Run come back on the thread that
    /// called Run when it has a synchronization context (the UI thread), else on a pool thread.
    /// </summary>
    static class TaskRunner
    {
        public static void Run<T>(Func<T> work, Action<T> completed)
        {
            TaskScheduler scheduler = CallerScheduler();
            Task.Run(work).ContinueWith(t => completed?.Invoke(t.Result), scheduler);
        }

        public static void Run(Action work, Action completed)
        {
            TaskScheduler scheduler = CallerScheduler();
            Task.Run(work).ContinueWith(t => completed?.Invoke(), scheduler);
        }

        /// <summary>
        /// Runs the action once after the delay in milliseconds.
        /// </summary>
        public static void Run(Action action, int delay)
        {
            TaskScheduler scheduler = CallerScheduler();
            Task.Delay(delay).ContinueWith(t => action(), scheduler);
        }

        /// <summary>
        /// Runs work on a pool thread with the given state and hands its result to completed on
        /// that same thread.
        /// </summary>
        public static void RunAsyncBlocking<TState, TResult>(Func<TState, TResult> work, Action<TResult> completed, TState state)
        {
            Task.Run(() => completed(work(state)));
        }

        /// <summary>
        /// Runs the action on the UI thread: at once when called there, else queued to it.
        /// </summary>
        public static void RunOnUiThread(Action action)
        {
            Form form = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (form != null && form.InvokeRequired)
            {
                form.BeginInvoke(action);
                return;
            }
            action();
        }

        private static TaskScheduler CallerScheduler()
        {
            return SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
        }
    }
}
