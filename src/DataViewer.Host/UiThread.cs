/*
 * Runs one background thread that carries out queued actions in order. It is MAUI's dispatcher,
 * its dispatcher provider and that thread's SynchronizationContext, so awaits on the thread resume
 * there. Delayed dispatches and timer ticks join the same queue, so all their callbacks run on
 * this one thread.
 */
using Microsoft.Maui.Dispatching;
using System.Collections.Concurrent;

namespace DataViewer.Host
{
    /// <summary>
    /// The app's UI thread: runs queued work one at a time, and is the dispatcher and the
    /// synchronization context that awaits in the pages return to.
    /// </summary>
    class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        public UiThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                // The loop blocks while the queue is empty. The queue is never completed, so the
                // thread runs until the process ends; as a background thread it does not keep the
                // process alive.
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    // As on a platform, an exception nothing handles ends the app.
                    try { action(); }
                    catch (Exception e) { Console.Error.WriteLine(e); Environment.Exit(1); }
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        /// <summary>
        /// This is true on every thread except the UI thread, so callers there run work inline
        /// rather than queueing it.
        /// </summary>
        public bool IsDispatchRequired => Thread.CurrentThread != thread;

        public bool Dispatch(Action action)
        {
            queue.Add(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new Timer(this);

        public IDispatcher GetForCurrentThread() => this;

        public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));

        class Timer(UiThread ui) : IDispatcherTimer
        {
            System.Threading.Timer timer;

            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => timer != null;
            public event EventHandler Tick;

            public void Start()
            {
                // Disposing any running timer first makes Start a restart, not a second timer.
                Stop();
                timer = new System.Threading.Timer(_ => ui.Dispatch(() =>
                {
                    // A one-shot timer fires once, after Interval, and is stopped before Tick so
                    // handlers see IsRunning as false.
                    if (!IsRepeating)
                        Stop();
                    Tick?.Invoke(this, EventArgs.Empty);
                }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}
