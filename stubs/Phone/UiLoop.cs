// Stands in for the Android main thread and its message queue: a single-threaded SynchronizationContext
// that runs what the app posts, one at a time, and counts the app's async void methods still running,
// so that the phone can tell when the work a command started is done.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Solmedex.Droid
{
    sealed class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int asyncVoids, running;
        long activity;

        public int ThreadId { get; private set; }
        public int AsyncVoids => Volatile.Read(ref asyncVoids);
        public long Activity => Interlocked.Read(ref activity);
        public bool Quiet => queue.Count == 0 && Volatile.Read(ref running) == 0;

        // Idle runs each time the queue runs dry (the renderer's part); Crashed gets what an item throws.
        public Action Idle;
        public Action<Exception> Crashed;

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref asyncVoids);
        public override void OperationCompleted() => Interlocked.Decrement(ref asyncVoids);
        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action action)
        {
            Interlocked.Increment(ref activity);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The phone is off.
            }
        }

        // Runs f on the loop and returns its result; a loop blocked for 10 s gives null.
        public T Invoke<T>(Func<T> f) where T : class
        {
            T result = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = f(); } finally { done.Set(); } });
                done.Wait(TimeSpan.FromSeconds(10));
            }
            return result;
        }

        public void Run()
        {
            ThreadId = Environment.CurrentManagedThreadId;
            SetSynchronizationContext(this);
            while (true)
            {
                if (!queue.TryTake(out var action))
                {
                    Do(Idle);
                    if (!queue.TryTake(out action, Timeout.Infinite))
                        return;
                }
                Do(action);
            }
        }

        void Do(Action action)
        {
            Interlocked.Increment(ref running);
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Crashed?.Invoke(e);
            }
            finally
            {
                Interlocked.Decrement(ref running);
                Interlocked.Increment(ref activity);
            }
        }

        public void Stop() => queue.CompleteAdding();
    }
}
