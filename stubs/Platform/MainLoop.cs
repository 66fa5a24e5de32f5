// Stand-in for the phone's main (UI) thread: one queue of work, run on the thread that installed it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Threading;

namespace veldeTec.Platform
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int operations, requests;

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

        public override void Post(SendOrPostCallback d, object state)
        {
            // A thread that has just had a request answered hands the answer back to the app with this post.
            if (HttpWatch.TakeAnswer())
                queue.Add((s => { try { d(s); } finally { AnswerTaken(); } }, state));
            else
                queue.Add((d, state));
        }

        internal void RequestSent() => Interlocked.Increment(ref requests);
        internal void AnswerTaken() => Interlocked.Decrement(ref requests);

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
        /// Runs the queued work until the app is idle: the queue is empty, no HTTP request of the app is in flight
        /// (from its send until its answer has run on this loop) and no async handler is still running, or an async
        /// handler waits on something (a dialog) and nothing has come for busyQuietMs.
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
                if (Volatile.Read(ref requests) > 0)
                {
                    last = clock.ElapsedMilliseconds;
                    continue;
                }
                var quiet = clock.ElapsedMilliseconds - last;
                if (Volatile.Read(ref operations) <= 0 ? quiet >= 120 : quiet >= busyQuietMs)
                    return;
            }
        }
    }

    /// <summary>
    /// Follows the app's HTTP requests through the System.Net.Http event source. RequestStart comes on the sending
    /// thread, inside PostAsync; RequestStop comes once the answer is read, on the thread that then posts the app's
    /// continuation to the main loop (or on the main thread itself, when the request ended there).
    /// </summary>
    sealed class HttpWatch : EventListener
    {
        static HttpWatch listener;
        [ThreadStatic] static bool answered;

        public static void Start()
        {
            if (listener == null) listener = new HttpWatch();
        }

        /// <summary>True once after this thread had a request answered: its next post hands the answer back.</summary>
        public static bool TakeAnswer()
        {
            var taken = answered;
            answered = false;
            return taken;
        }

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http") EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            var loop = SynchronizationContext.Current as MainLoop;
            if (e.EventName == "RequestStart") (loop ?? MainLoop.Current).RequestSent();
            else if (e.EventName == "RequestStop" && loop != null && loop.IsMainThread) loop.AnswerTaken();
            else if (e.EventName == "RequestStop") answered = true;
        }
    }
}
