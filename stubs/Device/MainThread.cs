// Part of the phone stand-in: the app's one main thread. A queue that the thread which set the phone up runs,
// with a SynchronizationContext that posts to it, so that BeginInvokeOnMainThread, timers and the continuations
// of async commands all run there; it counts the async commands still running.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace TextPhone
{
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly HttpRequestWatch _requests = new HttpRequestWatch();

        readonly HashSet<Timer> _timers = new HashSet<Timer>();
        int _operations;

        public Thread Thread { get; private set; }

        /// <summary>
        /// Makes the calling thread the main thread.
        /// </summary>
        public void Attach()
        {
            Thread = Thread.CurrentThread;
            _operations = 0;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public void BeginInvoke(Action action) => _queue.Add(action);

        /// <summary>
        /// Calls back on this thread at each interval until the callback returns false. Running timers are held here,
        /// since one that nothing holds stops.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvoke(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                    _timers.Remove(timer);
                }
            }), null, interval, interval);
            _timers.Add(timer);
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        /// <summary>
        /// Runs the queue until nothing has come for the quiet time, no async command is still running (unless it
        /// waits for the user) and no HTTP request is under way; at most half a minute of waiting on them.
        /// </summary>
        public void Settle(int quietMilliseconds, Func<bool> waitingForUser)
        {
            var waited = 0;
            while (true)
            {
                if (_queue.TryTake(out var action, quietMilliseconds))
                {
                    action();
                    waited = 0;
                }
                else if ((Volatile.Read(ref _operations) <= 0 || waitingForUser()) && _requests.InFlight == 0 || (waited += quietMilliseconds) > 30000)
                    return;
            }
        }

        /// <summary>
        /// Runs the queue until the condition holds, or fails after the timeout.
        /// </summary>
        public void RunUntil(Func<bool> condition, int timeoutMilliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > timeoutMilliseconds)
                    throw new TimeoutException("The app did not get there in time");
                if (_queue.TryTake(out var action, 50))
                    action();
            }
        }

        /// <summary>
        /// Waits for the next piece of work and runs it.
        /// </summary>
        public void RunNext() => _queue.Take()();

        /// <summary>
        /// Counts the HTTP requests under way, from the events that HttpClient writes to its diagnostic listener.
        /// </summary>
        class HttpRequestWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            int _inFlight;

            public int InFlight => Volatile.Read(ref _inFlight);

            public HttpRequestWatch() => DiagnosticListener.AllListeners.Subscribe(this);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref _inFlight);
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref _inFlight);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
