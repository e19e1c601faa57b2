// Stand-in for the Android platform (Mono.Android): the app's context (resources, folders, services, broadcasts).
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string KeyguardService = "keyguard";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";
        public const string VibratorService = "vibrator";
        public const string BluetoothService = "bluetooth";

        static Resources resources;
        static AssetManager assets;

        static Context() { Platform.OnReset(() => resources = null); }

        public virtual Resources Resources { get { return resources ?? (resources = new Resources()); } }

        public AssetManager Assets { get { return assets ?? (assets = new AssetManager()); } }

        public virtual Context ApplicationContext { get { return Platform.Application; } }

        public ApplicationInfo ApplicationInfo { get { return PackageManager.AppInfo; } }

        public string PackageName { get { return PackageManager.AppInfo.PackageName; } }

        public PackageManager PackageManager { get { return PackageManager.Instance; } }

        /// <summary>
        /// Always null, and SetTheme below ignores its argument, while Android returns a theme
        /// object for the context.
        /// </summary>
        public virtual Resources.Theme Theme { get { return null; } }

        public virtual void SetTheme(int resid) { }

        public Java.IO.File FilesDir { get { return Dir("files"); } }

        public Java.IO.File CacheDir { get { return Dir("cache"); } }

        public Java.IO.File GetDir(string name, FileCreationMode mode) { return Dir("app_" + name); }

        static Java.IO.File Dir(string name)
        {
            string path = Path.Combine(Platform.DataDirectory, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) { return Resources.GetString(resId); }

        public virtual Java.Lang.Object GetSystemService(string name) { return SystemServices.Get(name, this); }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return SharedPreferences.Open(name); }

        public virtual void StartActivity(Intent intent) { Platform.Launch(intent, null, -1); }

        public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

        public virtual ComponentName StartService(Intent service)
        {
            Looper.MainLooper.Post(() => Platform.StartService(service, true), 0);
            return service.ComponentType == null ? null : new ComponentName(this, service.ComponentType);
        }

        public virtual bool StopService(Intent name) { return Platform.StopService(name.ComponentType); }

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            Looper.MainLooper.Post(() =>
            {
                Service s = Platform.StartService(service, false);
                if (s != null && conn != null) { conn.OnServiceConnected(new ComponentName(this, service.ComponentType), s.OnBind(service)); }
            }, 0);
            return service.ComponentType != null;
        }

        /// <summary>
        /// Does nothing here. On Android, unbinding releases the binding and may let the bound
        /// service stop.
        /// </summary>
        public virtual void UnbindService(IServiceConnection conn) { }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            receiver.context = this;
            lock (Platform.Receivers) { Platform.Receivers.Add(new System.Collections.Generic.KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter)); }
            // Always null. Android returns the current sticky broadcast that matches the filter,
            // if there is one.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Platform.Receivers)
            {
                if (Platform.Receivers.RemoveAll(r => r.Key == receiver) == 0) { throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver); }
            }
        }

        public virtual void SendBroadcast(Intent intent) { Platform.SendBroadcast(this, intent); }

        /// <summary>
        /// The receiverPermission argument is ignored, so no receiver is filtered out by permission
        /// as on Android.
        /// </summary>
        public virtual void SendOrderedBroadcast(Intent intent, string receiverPermission) { Platform.SendBroadcast(this, intent); }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }

        /// <summary>
        /// The base context is dropped. Android's ContextWrapper passes its calls on to the context
        /// it wraps.
        /// </summary>
        public ContextWrapper(Context baseContext) { }
    }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { ClassName = type.FullName; PackageName = context.PackageName; }

        public string ClassName { get; private set; }

        public string PackageName { get; private set; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
