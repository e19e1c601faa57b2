// Stand-in for Firebase Cloud Messaging (Firebase.Messaging, Firebase.Iid): no push service behind it; once the app has its token, the messages the device host pushes (Phone.PushReceived) go to its messaging services.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Messaging
{
    /// <summary>
    /// The app's messaging service: started with each message, as Google Play services would start it.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        internal const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";
        private const string ExtraFrom = "from";
        private const string ExtraBody = "gcm.notification.body";

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent != null && intent.Action == MessagingEvent)
                OnMessageReceived(new RemoteMessage(intent.GetStringExtra(ExtraFrom), intent.GetStringExtra(ExtraBody)));
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// A push notification with this text arrives: every messaging service of the app is started with it.
        /// </summary>
        internal static void Deliver(string text)
        {
            StartAppServices(typeof(FirebaseMessagingService), MessagingEvent, intent =>
            {
                intent.PutExtra(ExtraFrom, "device host");
                intent.PutExtra(ExtraBody, text);
            });
        }

        /// <summary>
        /// Starts each of the app's services of this kind with an intent of this action.
        /// </summary>
        internal static void StartAppServices(Type kind, string action, Action<Intent> extras)
        {
            Context app = Platform.Application;
            var types = Platform.AppAssembly.GetTypes().Where(t => kind.IsAssignableFrom(t) && !t.IsAbstract).ToList();
            foreach (Type type in types)
            {
                var intent = new Intent(app, type);
                intent.SetAction(action);
                extras?.Invoke(intent);
                app.StartService(intent);
            }
        }
    }

    public class RemoteMessage
    {
        private readonly Notification notification;

        public RemoteMessage(string from, string body)
        {
            From = from;
            if (body != null)
                notification = new Notification(body);
        }

        public string From { get; private set; }

        /// <summary>
        /// The notification part, or null for a data-only message.
        /// </summary>
        public Notification GetNotification()
        {
            return notification;
        }

        public class Notification
        {
            internal Notification(string body)
            {
                Body = body;
            }

            public string Body { get; private set; }
        }
    }
}

namespace Firebase.Iid
{
    using Firebase.Messaging;

    /// <summary>
    /// The app's service told when this device's token is made or changes.
    /// </summary>
    public class FirebaseInstanceIdService : Service
    {
        internal const string InstanceIdEvent = "com.google.firebase.INSTANCE_ID_EVENT";

        public virtual void OnTokenRefresh()
        {
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent != null && intent.Action == InstanceIdEvent)
                OnTokenRefresh();
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }

    public class FirebaseInstanceId
    {
        private static readonly FirebaseInstanceId instance = new FirebaseInstanceId();
        private string token;

        public static FirebaseInstanceId Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// This device's token, made at first use: from then on pushes reach the app, and its instance
        /// id services are told.
        /// </summary>
        public string Token
        {
            get
            {
                if (token == null)
                {
                    token = Guid.NewGuid().ToString("N");
                    Phone.PushReceived += FirebaseMessagingService.Deliver;
                    FirebaseMessagingService.StartAppServices(typeof(FirebaseInstanceIdService), FirebaseInstanceIdService.InstanceIdEvent, null);
                }
                return token;
            }
        }
    }
}
