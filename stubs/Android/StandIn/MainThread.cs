// Stand-in only (no Android counterpart as such): the app's main (UI) thread. Work posted to it (Forms'
// BeginInvokeOnMainThread, await continuations on the main thread, timers, dialog answers) waits in one queue
// that the host drains, so the app's async flows run in a fixed order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
    public sealed class MainThread : SynchronizationContext
    {
        public static MainThread Instance { get; } = new MainThread();

        readonly object _lock = new object();
        readonly List<(long Due, SendOrPostCallback Callback, object State)> _queue = new List<(long, SendOrPostCallback, object)>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        int _ownerThreadId = -1;

        MainThread()
        {
        }

        public bool IsCurrent => Thread.CurrentThread.ManagedThreadId == _ownerThreadId;

        public override void Post(SendOrPostCallback d, object state) => PostDelayed(d, state, TimeSpan.Zero);

        public void Post(Action action) => Post(_ => action(), null);

        public void PostDelayed(SendOrPostCallback d, object state, TimeSpan delay)
        {
            lock (_lock)
            {
                _queue.Add((_clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds, d, state));
                Monitor.PulseAll(_lock);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Makes the calling thread the main thread, runs the action on it, then runs posted work until the app
        /// has been quiet for <paramref name="settle"/> (work posted later than that, e.g. a timer, waits).
        /// </summary>
        public void Run(Action action, TimeSpan? settle = null, TimeSpan? timeout = null)
        {
            var previous = Current;
            _ownerThreadId = Thread.CurrentThread.ManagedThreadId;
            SetSynchronizationContext(this);
            try
            {
                action?.Invoke();
                Drain(settle ?? TimeSpan.FromMilliseconds(200), timeout ?? TimeSpan.FromSeconds(60));
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        void Drain(TimeSpan settle, TimeSpan timeout)
        {
            var end = _clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            var quietSince = _clock.ElapsedMilliseconds;
            while (_clock.ElapsedMilliseconds < end)
            {
                (long Due, SendOrPostCallback Callback, object State) next = default;
                lock (_lock)
                {
                    var now = _clock.ElapsedMilliseconds;
                    var index = _queue.FindIndex(q => q.Due <= now);
                    if (index < 0)
                    {
                        if (now - quietSince >= settle.TotalMilliseconds)
                        {
                            return;
                        }
                        Monitor.Wait(_lock, 10);
                        continue;
                    }
                    next = _queue[index];
                    _queue.RemoveAt(index);
                }
                next.Callback(next.State);
                quietSince = _clock.ElapsedMilliseconds;
            }
            throw new TimeoutException("The main thread did not become idle.");
        }
    }
}
