// Stand-in for the Android platform (Mono.Android): the phone's build, process and debug facts (a release build of Android 8).
using System;

namespace Android.OS
{
    public static class Build
    {
        public static string Manufacturer { get { return "Stand-in"; } }
        public static string Model { get { return "Device"; } }
        public static string Serial { get { return "0000000000"; } }
        public static string Tags { get { return "release-keys"; } }

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.O; } }
            public static string Release { get { return "8.0.0"; } }
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26
    }

    public static class Process
    {
        /// <summary>Raised when the app kills its own process; the host ends on it.</summary>
        public static event Action Killed;

        public static int MyPid() { return System.Diagnostics.Process.GetCurrentProcess().Id; }

        /// <summary>
        /// The pid is ignored, so any pid ends this process, unlike Android, which kills only the
        /// process named.
        /// </summary>
        public static void KillProcess(int pid)
        {
            if (Killed != null) { Killed(); } else { Environment.Exit(0); }
        }
    }

    public static class Debug
    {
        public static bool IsDebuggerConnected { get { return System.Diagnostics.Debugger.IsAttached; } }
    }

    public static class StrictMode
    {
        /// <summary>
        /// The policy is dropped, so no VM checks run, unlike Android, which applies it.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() { return new VmPolicy(); }
            }
        }
    }
}

namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        public static ActivityManager FromContext(Android.Content.Context context) { return new ActivityManager(); }

        /// <summary>The processes running: only this app.</summary>
        public System.Collections.Generic.IList<RunningAppProcessInfo> RunningAppProcesses
        {
            get { return new[] { new RunningAppProcessInfo { ProcessName = Android.Content.PM.PackageManager.AppInfo.PackageName } }; }
        }

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public string ProcessName { get; set; }
        }
    }
}
