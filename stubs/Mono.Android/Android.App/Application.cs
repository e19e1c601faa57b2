// Stand-in for the Android platform (Mono.Android): the application, services, notifications, manifest attributes and system managers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Imitates Android's Application, Service, notification, PendingIntent, manifest-attribute and
    /// package-manager classes. Posted notifications and installed packages are kept in static
    /// collections that the host reads.
    /// </summary>
    public class Application : ContextWrapper
    {
        public Application() { }

        /// <summary>The application context.</summary>
        public static Context Context { get { return Platform.Application; } }

        public virtual void OnCreate() { }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3
    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0,
        Redelivery = 1,
        Retry = 2
    }

    /// <summary>A service: made on its first start or bind, kept until stopped (see Platform).</summary>
    public abstract class Service : ContextWrapper
    {
        internal int startId;

        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) { return false; }

        public virtual void OnDestroy() { }

        public void StopSelf() { Platform.StopService(GetType()); }

        public void StopSelf(int startId) { if (startId == this.startId) { StopSelf(); } }

        /// <summary>
        /// Both foreground calls do nothing, so no notification is posted. Android shows the given
        /// notification while the service runs in the foreground.
        /// </summary>
        public void StartForeground(int id, Notification notification) { }

        public void StopForeground(bool removeNotification) { }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public IList<string> Lines { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        public override string ToString() { return Title + (string.IsNullOrEmpty(Text) ? "" : ": " + Text); }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public NotificationImportance Importance { get; private set; }

        public string Description { get; set; }
    }

    /// <summary>Posted notifications live in Platform.Notifications for the host to show.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) { lock (Platform.Notifications) { Platform.Notifications[id] = notification; } }

        public void Cancel(int id) { lock (Platform.Notifications) { Platform.Notifications.Remove(id); } }

        public void CancelAll() { lock (Platform.Notifications) { Platform.Notifications.Clear(); } }

        /// <summary>
        /// Channels are dropped here; Android registers them with the system.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864,
        Mutable = 33554432
    }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }

        /// <summary>
        /// The request code and flags are ignored, and each call returns a new object wrapping the
        /// intent. Android uses them to match, reuse or update an existing pending intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent { Intent = intent }; }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent { Intent = intent }; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent { Intent = intent }; }
    }

    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>Whether the phone has a screen lock (the host may set it).</summary>
        public static bool Secure { get; set; } = true;

        public bool IsKeyguardSecure { get { return Secure; } }
    }

    // ---- manifest attributes: only read for MainLauncher, NoHistory and Label ----

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public UiOptions UiOptions { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool DirectBootAware { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; private set; }
        public string[] Categories { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataPaths { get; set; }
        public string DataScheme { get; set; }
        public int Priority { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        Sensor = 4
    }

    [Flags]
    public enum UiOptions
    {
        None = 0,
        SplitActionBarWhenNarrow = 1,
        ActionBarOverlay = 2
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128
    }

    [Flags]
    public enum ApplicationInfoFlags
    {
        Debuggable = 2,
        System = 1
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public ApplicationInfoFlags Flags { get; set; }
    }

    /// <summary>The phone's package list: only this app is installed (the host may add others).</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        internal static readonly ApplicationInfo AppInfo = new ApplicationInfo { PackageName = "com.d3.android.zalrobex" };

        public static readonly List<ApplicationInfo> Installed = new List<ApplicationInfo> { AppInfo };

        /// <summary>The store the app came from; null when it was side-loaded.</summary>
        public static string Installer { get; set; }

        public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags) { return Installed; }

        public string GetInstallerPackageName(string packageName) { return Installer; }
    }
}
