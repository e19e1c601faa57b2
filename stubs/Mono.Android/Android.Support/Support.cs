// Stand-in for the Android platform (Mono.Android): the support library's notification, permission, local broadcast and pull-to-refresh parts.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;

namespace Android.Support.V4.App
{
    /// <summary>
    /// A notification keeps only its title, text, content intent and inbox lines, and one static
    /// manager serves every From call. Permission results and local broadcasts come back by a post
    /// to the main looper rather than after a prompt or through another thread. A refresh starts on
    /// the host's tap.
    /// </summary>
    public class NotificationCompat : Java.Lang.Object
    {
        public abstract class Style : Java.Lang.Object
        {
        }

        public class InboxStyle : Style
        {
            internal readonly List<string> lines = new List<string>();
            internal string title;

            /// <summary>
            /// The big content title is stored but never read by the builder, so it does not reach
            /// the notification, unlike Android.
            /// </summary>
            public InboxStyle SetBigContentTitle(string title) { this.title = title; return this; }

            public InboxStyle AddLine(string line) { lines.Add(line); return this; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder(Context context, string channelId) { }

            /// <summary>
            /// The icon and the alert settings below are accepted and ignored, unlike Android,
            /// where they shape how the notification looks and alerts.
            /// </summary>
            public Builder SetSmallIcon(int icon) { return this; }
            public Builder SetAutoCancel(bool autoCancel) { return this; }
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) { return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSound(Android.Net.Uri sound) { return this; }
            public Builder SetVibrate(long[] pattern) { return this; }
            public Builder SetLights(int argb, int onMs, int offMs) { return this; }
            public Builder SetPriority(int priority) { return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }

            public Builder SetStyle(Style style)
            {
                var inbox = style as InboxStyle;
                notification.Lines = inbox == null ? null : inbox.lines;
                return this;
            }

            public Notification Build() { return notification; }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly NotificationManager manager = new NotificationManager();

        public static NotificationManagerCompat From(Context context) { return new NotificationManagerCompat(); }

        public void Notify(int id, Notification notification) { manager.Notify(id, notification); }

        public void Cancel(int id) { manager.Cancel(id); }

        public void CancelAll() { manager.CancelAll(); }
    }

    public static class ActivityCompat
    {
        /// <summary>Permissions are granted here: the answer comes back to the activity at once.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions.Length];
            new Android.OS.Handler().Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Broadcasts inside the app: receivers registered here get what is sent here, on the main loop.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static LocalBroadcastManager instance = new LocalBroadcastManager();

        static LocalBroadcastManager() { Platform.OnReset(() => instance = new LocalBroadcastManager()); }
        readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        public static LocalBroadcastManager GetInstance(Context context) { return instance; }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) { receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter)); }
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers) { receivers.RemoveAll(r => r.Key == receiver); }
        }

        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> matching = new List<BroadcastReceiver>();
            lock (receivers) { foreach (var r in receivers) { if (r.Value.Matches(intent)) { matching.Add(r.Key); } } }
            if (matching.Count == 0) { return false; }
            new Android.OS.Handler().Post(() => { foreach (var r in matching) { r.OnReceive(Platform.Application, intent); } });
            return true;
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>Pull-to-refresh: the host's "tap NAME" on it pulls.</summary>
    public class SwipeRefreshLayout : Android.Views.ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        public override bool HostTap(string name)
        {
            if (!Enabled || Refreshing) { return false; }
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
