// Stand-in for the Android platform (Mono.Android): what the phone's system does (activity stack, app folders,
// resources, dialogs, toasts, notifications), kept here for the host program (stubs/Device) to drive and show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public static class Platform
    {
        static string resourceDirectory, assetDirectory, dataDirectory;
        static Assembly appAssembly;
        static Type resourceType;

        /// <summary>The app assembly (holds the generated Resource class and the activities); found by search when unset.</summary>
        public static Assembly AppAssembly
        {
            get
            {
                if (appAssembly == null)
                {
                    appAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a != typeof(Platform).Assembly && FindResourceType(a) != null);
                }
                return appAssembly;
            }
            set { appAssembly = value; resourceType = null; }
        }

        /// <summary>Forgets everything the phone holds in memory (screens, dialogs, queued work, cached preferences and
        /// strings, device readings), as if the app's process had ended; folders and app assembly stay as set.</summary>
        public static void Reset()
        {
            lock (Activities) { Activities.Clear(); }
            Dialogs.Clear();
            Toasts.Clear();
            Notifications.Clear();
            OtherIntents.Clear();
            Crashes.Clear();
            ContextMenu = null;
            pendingLaunches = 0;
            lock (Receivers) { Receivers.Clear(); }
            lock (Services) { Services.Clear(); }
            lock (byName) { byName.Clear(); }
            application = null;
            Looper.MainLooper.Clear();
            ResetHooks?.Invoke();
        }

        /// <summary>Parts that keep process-wide state register here to be cleared by Reset.</summary>
        internal static event Action ResetHooks;

        internal static void OnReset(Action reset) { ResetHooks += reset; }

        /// <summary>The app's Resources folder (layout/, values/, menu/, xml/). Default: ZALROBEX/Resources found upwards from the app assembly or the current folder.</summary>
        public static string ResourceDirectory
        {
            get { return resourceDirectory ?? (resourceDirectory = FindUpwards(Path.Combine("ZALROBEX", "Resources"))); }
            set { resourceDirectory = value; }
        }

        /// <summary>The app's Assets folder. Default: Assets beside the Resources folder.</summary>
        public static string AssetDirectory
        {
            get { return assetDirectory ?? (ResourceDirectory == null ? null : Path.Combine(Path.GetDirectoryName(ResourceDirectory), "Assets")); }
            set { assetDirectory = value; }
        }

        /// <summary>The app's private data folder (files/, cache/, shared_prefs/). Default: ZALROBEX under the user's local data folder.</summary>
        public static string DataDirectory
        {
            get
            {
                if (dataDirectory == null)
                {
                    dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZALROBEX");
                }
                Directory.CreateDirectory(dataDirectory);
                return dataDirectory;
            }
            set { dataDirectory = value; }
        }

        static string FindUpwards(string relative)
        {
            var starts = new List<string> { Environment.CurrentDirectory };
            if (appAssembly != null && !string.IsNullOrEmpty(appAssembly.Location)) { starts.Insert(0, Path.GetDirectoryName(appAssembly.Location)); }
            starts.Add(Path.GetDirectoryName(typeof(Platform).Assembly.Location));
            foreach (string start in starts)
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, relative);
                    if (Directory.Exists(candidate)) { return candidate; }
                }
            }
            return null;
        }

        static Type FindResourceType(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null && t.GetNestedType("Id") != null);
            }
            catch (ReflectionTypeLoadException) { return null; }
        }

        // ---- resources: the generated Resource class maps names and ids ----

        static readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<int, string> extraIds = new Dictionary<int, string>();
        static int nextId = 0x7f7f0000;

        static Dictionary<string, int> Table(string kind)
        {
            lock (byName)
            {
                Dictionary<string, int> table;
                if (!byName.TryGetValue(kind, out table))
                {
                    table = new Dictionary<string, int>();
                    if (resourceType == null && AppAssembly != null) { resourceType = FindResourceType(AppAssembly); }
                    Type nested = resourceType == null ? null : resourceType.GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, kind, StringComparison.OrdinalIgnoreCase));
                    if (nested != null)
                    {
                        foreach (FieldInfo f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        {
                            if (f.FieldType == typeof(int)) { table[f.Name] = (int)f.GetValue(null); }
                        }
                    }
                    byName[kind] = table;
                }
                return table;
            }
        }

        /// <summary>The id of a resource by kind ("Id", "Layout", "String", "Menu", "Xml", "Drawable") and name; ids with no Resource entry get one made up.</summary>
        public static int GetResourceId(string kind, string name)
        {
            int id;
            // Resource names are case-sensitive (ListView and listView are two ids); a name in another case is taken when no exact one exists.
            if (Table(kind).TryGetValue(name, out id)) { return id; }
            var other = Table(kind).FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
            if (other.Key != null) { return other.Value; }
            if (kind == "Id")
            {
                lock (extraIds)
                {
                    var found = extraIds.FirstOrDefault(p => p.Value == name);
                    if (found.Value != null) { return found.Key; }
                    id = nextId++;
                    extraIds[id] = name;
                    return id;
                }
            }
            return 0;
        }

        /// <summary>The name of a resource id of the given kind, or null.</summary>
        public static string GetResourceName(string kind, int id)
        {
            foreach (var p in Table(kind)) { if (p.Value == id) { return p.Key; } }
            if (kind == "Id")
            {
                string name;
                lock (extraIds) { if (extraIds.TryGetValue(id, out name)) { return name; } }
                return Android.Resource.Id.NameOf(id);
            }
            return null;
        }

        /// <summary>Path of a resource file: kind folder (layout, menu, xml) and the name of the id.</summary>
        internal static string ResourceFile(string folder, string kind, int id)
        {
            string name = GetResourceName(kind, id);
            if (name == null) { throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x")); }
            string path = ResourceDirectory == null ? null : Path.Combine(ResourceDirectory, folder, name + ".xml");
            if (path == null || !File.Exists(path)) { throw new Android.Content.Res.Resources.NotFoundException(folder + "/" + name + ".xml"); }
            return path;
        }

        // ---- what the system keeps for the host to show ----

        /// <summary>The activities started and not destroyed, bottom first.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        /// <summary>Dialogs being shown, the front one last.</summary>
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        /// <summary>Toast texts shown since the host last cleared the list.</summary>
        public static readonly List<string> Toasts = new List<string>();
        /// <summary>Posted notifications by id.</summary>
        public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
        /// <summary>Intents no app screen handles (browser, dialer, settings): only recorded.</summary>
        public static readonly List<Intent> OtherIntents = new List<Intent>();
        /// <summary>Errors thrown by queued work (an Android app would have crashed).</summary>
        public static readonly List<Exception> Crashes = new List<Exception>();
        /// <summary>The context menu being shown, if any.</summary>
        public static ContextMenu ContextMenu { get; internal set; }

        /// <summary>The activity in front, or null.</summary>
        public static Activity Current
        {
            get { lock (Activities) { return Activities.LastOrDefault(a => !a.finished); } }
        }

        static Application application;

        /// <summary>The app's Application: its own subclass marked [Application] when it has one (made and told OnCreate on first use).</summary>
        public static Application Application
        {
            get
            {
                if (application == null)
                {
                    Type own = AppAssembly == null ? null : AppAssembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttributes(typeof(ApplicationAttribute), false).Length > 0);
                    if (own == null) { application = new Application(); }
                    else
                    {
                        // Xamarin apps give their Application a (IntPtr, JniHandleOwnership) constructor: it gets default values.
                        ConstructorInfo ctor = own.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).OrderBy(c => c.GetParameters().Length).First();
                        application = (Application)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                        application.OnCreate();
                    }
                }
                return application;
            }
        }

        /// <summary>Starts the app's launcher activity: the one marked [Activity(MainLauncher = true)].</summary>
        public static Activity StartMainActivity()
        {
            Type main = AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));
            if (main == null) { throw new InvalidOperationException("no [Activity(MainLauncher = true)] in " + AppAssembly.GetName().Name); }
            return Start(main);
        }

        /// <summary>Starts an activity as the launcher would, and runs the queued work.</summary>
        public static Activity Start(Type activityType, Intent intent = null)
        {
            Looper.PrepareMainLooper();
            intent = intent ?? new Intent(Application, activityType);
            intent.ComponentType = activityType;
            Launch(intent, null, -1);
            RunPending();
            return Current;
        }

        /// <summary>Runs queued work (RunOnUiThread, posts, due timers, pending screen changes); errors are kept in Crashes.</summary>
        public static int RunPending()
        {
            int ran = 0;
            while (true)
            {
                try { return ran + Looper.MainLooper.RunPending(); }
                catch (Exception e)
                {
                    ran++;
                    Crashes.Add(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
            }
        }

        /// <summary>The back key: closes a context menu or cancelable dialog, else goes to the front activity.</summary>
        public static void Back()
        {
            if (ContextMenu != null) { ContextMenu = null; return; }
            Dialog dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.cancelable) { dialog.Cancel(); }
                return;
            }
            Activity current = Current;
            if (current != null) { current.OnBackPressed(); }
        }

        /// <summary>The Home button: the front activity is paused and stopped, as when the user leaves the app.</summary>
        public static void Home()
        {
            Activity current = Current;
            if (current != null) { current.PerformPause(); current.PerformStop(); }
        }

        /// <summary>The app brought back (its icon tapped again): the front activity is restarted and resumed.</summary>
        public static void Return()
        {
            Activity current = Current;
            if (current != null && !current.resumed) { current.PerformResume(); }
        }

        // ---- activity stack ----

        internal static void Launch(Intent intent, Activity caller, int requestCode)
        {
            Type type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                if (type != null) { throw new ActivityNotFoundException("Unable to find explicit activity class " + type.FullName); }
                if (intent.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable && caller != null)
                {
                    Looper.MainLooper.Post(() => AskToEnableBluetooth(caller, requestCode), 0);
                    return;
                }
                OtherIntents.Add(intent);
                return;
            }
            Interlocked.Increment(ref pendingLaunches);
            Looper.MainLooper.Post(() => { Interlocked.Decrement(ref pendingLaunches); DoLaunch(type, intent, caller, requestCode); }, 0);
        }

        /// <summary>The system's prompt to turn Bluetooth on: the caller is paused behind it and gets the answer as its result.</summary>
        static void AskToEnableBluetooth(Activity caller, int requestCode)
        {
            caller.PerformPause();
            EventHandler<DialogClickEventArgs> answer = (s, e) =>
            {
                bool allow = e.Which == (int)DialogButtonType.Positive;
                if (allow) { Java.Interop.JavaStandIn.BluetoothEnabled = true; }
                caller.pendingResults.Add(Tuple.Create(requestCode, allow ? Result.Ok : Result.Canceled, (Intent)null));
                Looper.MainLooper.Post(() => { if (!caller.finished) { caller.PerformResume(); } }, 0);
            };
            new AlertDialog.Builder(caller).SetMessage("An app wants to turn on Bluetooth.")
                .SetPositiveButton("Allow", answer).SetNegativeButton("Deny", answer).SetCancelable(false).Show();
        }

        // Starts asked for and not yet made: a screen that finishes and starts another leaves the one below stopped.
        static int pendingLaunches;

        static void DoLaunch(Type type, Intent intent, Activity caller, int requestCode)
        {
            Activity prev = Current;
            if (prev != null && prev.GetType() == type && (intent.Flags & ActivityFlags.SingleTop) != 0)
            {
                DeliverNewIntent(prev, intent);
                return;
            }
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                foreach (Activity a in Activities.ToList().Where(x => x.GetType() == type)) { FinishBelowTop(a); }
            }
            if (prev != null) { prev.PerformPause(); }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.caller = requestCode >= 0 ? caller : null;
            activity.requestCode = requestCode;
            lock (Activities) { Activities.Add(activity); }
            activity.PerformCreate();
            if (!activity.finished)
            {
                activity.PerformStart();
                if (!activity.finished) { activity.PerformResume(); }
            }
            if (activity.finished)
            {
                Remove(activity);
                if (prev != null && !prev.finished) { prev.PerformResume(); return; }
            }
            if (prev != null)
            {
                prev.PerformStop();
                if (prev.finished || prev.NoHistory) { prev.finished = true; prev.PerformDestroy(); Remove(prev); }
            }
        }

        /// <summary>A new intent for a running screen (single-top start, NFC tag): paused, told, resumed.</summary>
        internal static void DeliverNewIntent(Activity activity, Intent intent)
        {
            bool wasResumed = activity.resumed;
            activity.PerformPause();
            activity.Intent = intent;
            activity.PerformNewIntent(intent);
            if (wasResumed) { activity.PerformResume(); }
        }

        static void FinishBelowTop(Activity a)
        {
            a.finished = true;
            a.PerformStop();
            a.PerformDestroy();
            Remove(a);
        }

        static void Remove(Activity a)
        {
            lock (Activities) { Activities.Remove(a); }
            Dialogs.RemoveAll(d => d.Context == a);
            if (ContextMenu != null && ContextMenu.Activity == a) { ContextMenu = null; }
        }

        internal static void Finish(Activity activity)
        {
            if (activity.finished) { return; }
            activity.finished = true;
            Looper.MainLooper.Post(() => DoFinish(activity), 0);
        }

        static void DoFinish(Activity activity)
        {
            if (activity.destroyed) { return; }
            bool wasResumed = activity.resumed;
            if (wasResumed) { activity.PerformPause(); }
            if (activity.caller != null) { activity.caller.pendingResults.Add(Tuple.Create(activity.requestCode, activity.resultCode, activity.resultData)); }
            Remove(activity);
            Activity next = Current;
            if (next != null && !next.resumed && pendingLaunches == 0 && (wasResumed || !Activities.Any(a => a.resumed)))
            {
                if (!next.started) { next.PerformStart(); }
                next.PerformResume();
            }
            activity.PerformStop();
            activity.PerformDestroy();
        }

        // ---- broadcasts and services ----

        internal static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();

        internal static void SendBroadcast(Context context, Intent intent)
        {
            Looper.MainLooper.Post(() =>
            {
                List<KeyValuePair<BroadcastReceiver, IntentFilter>> matching;
                lock (Receivers) { matching = Receivers.Where(r => r.Value.Matches(intent)).OrderByDescending(r => r.Value.Priority).ToList(); }
                foreach (var r in matching) { r.Key.OnReceive(r.Key.context ?? context, intent); }
            }, 0);
        }

        internal static Service StartService(Intent intent, bool start)
        {
            Type type = intent.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type)) { return null; }
            Service service;
            lock (Services)
            {
                if (!Services.TryGetValue(type, out service))
                {
                    service = (Service)Activator.CreateInstance(type);
                    Services[type] = service;
                    service.OnCreate();
                }
            }
            if (start) { service.OnStartCommand(intent, StartCommandFlags.None, ++service.startId); }
            return service;
        }

        internal static bool StopService(Type type)
        {
            Service service;
            lock (Services)
            {
                if (type == null || !Services.TryGetValue(type, out service)) { return false; }
                Services.Remove(type);
            }
            service.OnDestroy();
            return true;
        }
    }
}
