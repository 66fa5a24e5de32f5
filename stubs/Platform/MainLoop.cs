// Stand-in for the phone's main (UI) thread: one queue of work, run on the thread that installed it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace veldeTec.Platform
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int operations;

        public static new MainLoop Current { get; private set; }
        public Thread Thread { get; private set; }

        /// <summary>What the app let escape (an async void handler's exception), in order.</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Makes the calling thread the main thread.</summary>
        public static MainLoop Install()
        {
            HttpWatch.Start();
            Current = new MainLoop { Thread = Thread.CurrentThread };
            SetSynchronizationContext(Current);
            return Current;
        }

        public bool IsMainThread => Thread.CurrentThread == Thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>
        /// Runs the queued work until the app is idle: the queue is empty, no HTTP request is in flight
        /// and no async handler is still running, or an async handler waits on something (a dialog) and nothing has come for
        /// busyQuietMs.
        /// </summary>
        public void WaitIdle(int busyQuietMs = 1000, int maxMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            var last = clock.ElapsedMilliseconds;
            while (clock.ElapsedMilliseconds < maxMs)
            {
                if (queue.TryTake(out var work, 10))
                {
                    try { work.callback(work.state); }
                    catch (Exception ex) { Errors.Add(ex); Console.Error.WriteLine("unhandled: " + ex); }
                    last = clock.ElapsedMilliseconds;
                    continue;
                }
                var quiet = clock.ElapsedMilliseconds - last;
                if (HttpWatch.InFlight > 0)
                    continue;
                if (Volatile.Read(ref operations) <= 0 ? quiet >= 120 : quiet >= busyQuietMs)
                    return;
            }
        }
    }

    /// <summary>Counts the app's HTTP requests in flight, so that waiting for idle waits for their answers.</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight, started;
        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Start()
        {
            if (Interlocked.Exchange(ref started, 1) == 0)
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref inFlight);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
