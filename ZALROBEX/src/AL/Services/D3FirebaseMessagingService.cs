/*
 * Receives Firebase push messages and shows them as Android notifications. OnMessageReceived
 * ignores messages without a notification payload and passes the body to the dictionary overload.
 * That overload posts a notification under a fixed id that opens the home screen. The string
 * overload builds an inbox-style notification from Global.PushEvents, which it either adds to or
 * replaces depending on a server setting. It adds sound and vibration when the app is in the
 * background, and it numbers notifications from Global.AppState.NotificationId.
 */
using System.Collections.Generic;
using Android.App;
using Android.Support.V4.App;
using Android.Media;
using Android.Util;
using Firebase.Messaging;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Services
{
    [Android.App.Service(DirectBootAware = true, Exported = false, Enabled = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class D3FirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "D3FirebaseMsgService";

        internal static readonly string CHANNEL_ID = "D3_notification_channel";
        // A fixed id, so each notification posted from OnMessageReceived replaces the previous
        // one.
        internal static readonly int NOTIFICATION_ID = 100;

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            var notification = message.GetNotification();
            // Data-only messages have no notification payload and are not shown.
            if (notification == null)
            {
                return;
            }

            var text = notification.Body;

            Log.Debug(TAG, "Notification Message Body: " + text);
            // The empty dictionary adds no extras and selects the dictionary overload rather than
            // the string one.
            SendNotification(text, new Dictionary<string, string>());
        }

        void SendNotification(string title, string desc)
        {
            Log.Warn(TAG, "Create Notification: " + desc);

            var intent = new Android.Content.Intent(this, typeof(ZALROBEX.Screens.Home.FHome));

            // Build the notification:
            var builder = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetAutoCancel(true)
                .SetOnlyAlertOnce(true)
                .SetContentTitle(title)
                .SetContentText(desc);

            // Sound and vibration are added only when the app is in the background.
            if(ZALROBEXApp.IsBackground)
            {
                var alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                builder.SetSound(alarmSound);

                var vibrationTime = new List<long>();
                // The pattern alternates 500 ms pauses and 500 ms vibrations, one pair per count;
                // e.g. a count of 2 gives 500,500,500,500, and a count of 0 sets no pattern.
                for (int i = 0; i < ServerSettings.DspVibrationTime; i++)
                {
                    vibrationTime.Add(500);
                    vibrationTime.Add(500);
                }

                if(vibrationTime.Count > 0)
                    builder.SetVibrate(vibrationTime.ToArray());
            }

            var ev = new NotificationCompat.InboxStyle();
            // With the setting on, events build up in the global list and every earlier one is
            // shown again; with it off, the list holds only this message.
            if (ServerSettings.AllGCMPushMessagesInOne)
                Global.PushEvents.Add(desc);
            else
            {
                Global.PushEvents = new System.Collections.ArrayList();
                Global.PushEvents.Add(desc);
            }

            ev.SetBigContentTitle(title);

            //Add the Lines separateley    
            foreach (var dr in Global.PushEvents)
            {
                // Each stored event is split into separate inbox lines on newline characters, the
                // literal text \r\n and br tags, and empty pieces are dropped.
                var events = ((string)dr).Split(new string[] { "\n", "\\r\\n", "\n", "<br/>", "<br>" }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < events.Length; i++)
                {
                    ev.AddLine(events[i]);
                }
            }

            // Style the notification content:
            builder.SetStyle(ev);

            // The id this notification is posted under, read before the post-increment.
            var oldNotificationId = Global.AppState.NotificationId;


            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            // The post-increment gives each call a new id from the shared counter.
            notificationManager.Notify(Global.AppState.NotificationId++, builder.Build());
            // In accumulate mode, the previous combined notification is cancelled, e.g. posting as
            // 7 cancels 6.
            if (ServerSettings.AllGCMPushMessagesInOne)
                notificationManager.Cancel(oldNotificationId - 1);

        }

        void SendNotification(string messageBody, IDictionary<string, string> data)
        {
            var intent = new Android.Content.Intent(this, typeof(ZALROBEX.Screens.Home.FHome));
            // ClearTop removes any activities above an existing home screen in the task.
            intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
            if (data != null)
            {

                foreach (var key in data.Keys)
                {
                    // Every data entry is copied into the intent as a string extra.
                    intent.PutExtra(key, data[key]);
                }
            }

            // Immutable, since the system does not need to change this intent.
            var pendingIntent = PendingIntent.GetActivity(this, NOTIFICATION_ID, intent, PendingIntentFlags.Immutable);

            var notificationBuilder = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetContentTitle("D3 ZALROBEX Message")
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManagerCompat.From(this);

            notificationManager.Notify(NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
