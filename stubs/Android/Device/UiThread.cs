/*
 * Part of the stand-in Android device: the app's one UI thread, with the synchronisation context
 * that Android's main looper gives it (an await in a handler resumes on it), and a way to tell
 * when the app has nothing left to do.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace GarvaTra.Stubs.Android
{
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int running;
        static int httpInFlight, backgroundWork;
        static long lastActivity = Stopwatch.GetTimestamp();

        /// <summary>Raised on the UI thread with any exception a posted callback lets escape.</summary>
        public event Action<Exception> Unhandled;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
            HttpActivity.Listen();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            Touch();
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the action on the UI thread now when called from it, else posts it.</summary>
        public void Run(Action action)
        {
            if (IsCurrent)
                action();
            else
                Post(_ => action(), null);
        }

        public void Invoke(Action action) => Send(_ => action(), null);

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref running);
                try { callback(state); }
                catch (Exception ex) { Unhandled?.Invoke(ex); }
                finally
                {
                    Interlocked.Decrement(ref running);
                    Touch();
                }
            }
        }

        static void Touch() => Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());

        /// <summary>Marks work that runs off the UI thread (services, pushes) while it runs.</summary>
        public static IDisposable Background()
        {
            Interlocked.Increment(ref backgroundWork);
            Touch();
            return new Done(() => { Interlocked.Decrement(ref backgroundWork); Touch(); });
        }

        internal static void HttpStarted() { Interlocked.Increment(ref httpInFlight); Touch(); }
        internal static void HttpEnded() { Interlocked.Decrement(ref httpInFlight); Touch(); }

        bool Busy => queue.Count > 0 || Volatile.Read(ref running) > 0 || Volatile.Read(ref httpInFlight) > 0 || Volatile.Read(ref backgroundWork) > 0;

        /// <summary>
        /// Waits until the app has had nothing to do for quietMs: no UI work, no web request, no
        /// background work; at most timeoutMs.
        /// </summary>
        public void WaitIdle(int quietMs = 150, int timeoutMs = 20000)
        {
            var start = Stopwatch.StartNew();
            while (start.ElapsedMilliseconds < timeoutMs)
            {
                var quietFor = (Stopwatch.GetTimestamp() - Interlocked.Read(ref lastActivity)) * 1000 / Stopwatch.Frequency;
                if (!Busy && quietFor >= quietMs)
                    return;
                Thread.Sleep(10);
            }
        }

        sealed class Done : IDisposable
        {
            Action action;
            public Done(Action action) { this.action = action; }
            public void Dispose() { Interlocked.Exchange(ref action, null)?.Invoke(); }
        }
    }

    /// <summary>Counts the web requests in flight, from the HTTP stack's diagnostic events.</summary>
    static class HttpActivity
    {
        static int listening;

        public static void Listen()
        {
            if (Interlocked.Exchange(ref listening, 1) == 1)
                return;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<System.Collections.Generic.KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.Request")
                            UiThread.HttpStarted();
                        else if (e.Key == "System.Net.Http.Response")
                            UiThread.HttpEnded();
                    }), (name, a, b) => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => next(value);
        }
    }
}
