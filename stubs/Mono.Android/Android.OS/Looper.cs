// Stand-in for the Android platform (Mono.Android): the main thread's message queue, drained by the host.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public class Looper : Java.Lang.Object
    {
        static Looper main;
        readonly List<KeyValuePair<DateTime, Action>> queue = new List<KeyValuePair<DateTime, Action>>();
        Thread thread;

        public static Looper MainLooper
        {
            get { lock (typeof(Looper)) { return main ?? (main = new Looper { thread = Thread.CurrentThread }); } }
        }

        public static Looper MyLooper() { return MainLooper.IsCurrentThread ? MainLooper : null; }

        /// <summary>Makes the calling thread the UI thread (the host calls it once at start), with a synchronization
        /// context that posts to the main looper, as Android's UI thread has.</summary>
        public static void PrepareMainLooper()
        {
            MainLooper.thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        public Thread Thread { get { return thread; } }

        public bool IsCurrentThread { get { return thread == Thread.CurrentThread; } }

        /// <summary>Raised (on any thread) when work is queued; the host uses it to know the app is busy.</summary>
        public static event EventHandler Posted;

        internal void Post(Action action, long delayMillis)
        {
            lock (queue) { queue.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(delayMillis), action)); }
            Posted?.Invoke(this, EventArgs.Empty);
        }

        internal void Clear() { lock (queue) { queue.Clear(); } }

        internal void Remove(Action action)
        {
            lock (queue) { queue.RemoveAll(p => p.Value == action); }
        }

        /// <summary>Time until the next queued item is due, or null when nothing is queued.</summary>
        public TimeSpan? NextDue
        {
            get
            {
                lock (queue)
                {
                    if (queue.Count == 0) { return null; }
                    DateTime first = DateTime.MaxValue;
                    foreach (var p in queue) { if (p.Key < first) { first = p.Key; } }
                    TimeSpan d = first - DateTime.UtcNow;
                    return d < TimeSpan.Zero ? TimeSpan.Zero : d;
                }
            }
        }

        /// <summary>Runs every queued item that is due, in order, including items they queue. Returns how many ran.</summary>
        public int RunPending()
        {
            int ran = 0;
            while (true)
            {
                Action next = null;
                lock (queue)
                {
                    DateTime now = DateTime.UtcNow;
                    int index = queue.FindIndex(p => p.Key <= now);
                    if (index >= 0) { next = queue[index].Value; queue.RemoveAt(index); }
                }
                if (next == null) { return ran; }
                ran++;
                next();
            }
        }
    }

    /// <summary>The UI thread's context: work posted to it runs on its looper; a send from another thread waits for it.</summary>
    class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;

        public LooperSynchronizationContext(Looper looper) { this.looper = looper; }

        public override void Post(SendOrPostCallback d, object state) { looper.Post(() => d(state), 0); }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() => { try { d(state); } finally { done.Set(); } }, 0);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() { return this; }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler() : this(Looper.MainLooper) { }

        public Handler(Looper looper) { this.looper = looper ?? Looper.MainLooper; }

        public Looper Looper { get { return looper; } }

        public bool Post(Action action) { looper.Post(action, 0); return true; }

        public bool PostDelayed(Action action, long delayMillis) { looper.Post(action, delayMillis); return true; }

        public void RemoveCallbacks(Action action) { looper.Remove(action); }
    }
}
