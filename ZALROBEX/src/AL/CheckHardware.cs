/*
 * Implements IHardwareSecurity as a set of independent device checks that read platform state on
 * each call and keep no fields. IsJailBreaked returns true on the first sign of root access. Those
 * signs are known root-tool files, an su binary in common directories or on PATH, a running
 * process with a root-manager name, or a package on IsHooked's fixed list. The other checks report
 * the build tags, the app's debuggable flag, an attached debugger, the installing package and
 * whether the lock screen is secured.
 */
using Android.App;
using Android.Content.PM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;
using Android.OS;


namespace ZALROBEX.AL
{
    public class CheckHardware : IHardwareSecurity
    {

        public CheckHardware()
        {

        }

        /// <summary>
        /// Checks run in order and stop at the first hit, so the process scan and the package scan
        /// in IsHooked only run when every file check before them has failed.
        /// </summary>
        public bool IsJailBreaked()
        {
            List<string> paths = new List<string>();
            paths.Add("/system/app/Superuser.apk");
            paths.Add("/system/etc/init.d/99SuperSUDaemon");
            paths.Add("/dev/com.koushikdutta.superuser.daemon/");
            paths.Add("/system/xbin/daemonsu");
            paths.Add("/system/xbin/busybox");
            
            foreach (var path in paths)
            {
                if (File.Exists(path)) { return true; }
            }

            var dirs = new List<string>();
            dirs.Add("/sbin");
            dirs.Add("/system/bin");


           

            dirs.Add("/system/xbin");
            dirs.Add("/data/local/xbin");
            dirs.Add("/data/local/bin");
            dirs.Add("/system/sd/xbin");
            dirs.Add("/system/bin/failsafe");
            dirs.Add("/data/local");

            foreach (var dir in dirs)
            {
                // Path.Combine joins each directory with the file name, so /system/xbin becomes
                // /system/xbin/su.
                if (File.Exists(Path.Combine(dir, "su"))) return true;
            }

            // PATH is a colon-separated list of directories, and each entry gets the same su
            // lookup as the fixed list above.
            var variable = System.Environment.GetEnvironmentVariable("PATH");

            foreach (var dir in variable.Split(':'))
            {
                if (File.Exists(Path.Combine(dir, "su"))) return true;
            }

            // Matching is by substring, so any running process whose name contains supersu or
            // superuser counts as a hit.
            var processes = Android.App.ActivityManager.FromContext(Application.Context).RunningAppProcesses;
            foreach (var process in processes)
            {
                if (process.ProcessName.Contains("supersu")) return true;
                if (process.ProcessName.Contains("superuser")) return true;
            }

            if (IsHooked())
            {
                return true;
            }

            return false;
        }

        public bool IsInEmulator()
        {
            var buildTags = Android.OS.Build.Tags;
            // Returns true only when the Build.Tags string contains test-keys.
            return buildTags.Contains("test-keys");
        }

        public bool IsDebuggable()
        {
            // Masks the app's flags with Debuggable; a set bit leaves a nonzero value, which gives
            // true.
            return (Application.Context.ApplicationContext.ApplicationInfo.Flags & ApplicationInfoFlags.Debuggable) > 0;
        }


        public bool IsDebuggerConnected()
        {
            return Android.OS.Debug.IsDebuggerConnected;
        }

        public bool IsHooked()
        {
            // Each installed package name is compared exactly against nine fixed names, and the
            // first match returns true.
            var installedAppPkgs = Android.App.Application.Context.PackageManager.GetInstalledApplications(PackageInfoFlags.MetaData);
            foreach (ApplicationInfo appInfo in installedAppPkgs)
            {
                if (appInfo.PackageName == "de.robv.android.xposed.installer")
                    return true;
                if (appInfo.PackageName == "com.saurik.substrate")
                    return true;
                if (appInfo.PackageName == "com.thirdparty.superuser")
                    return true;
                if (appInfo.PackageName == "eu.chainfire.supersu")
                    return true;
                if (appInfo.PackageName == "com.noshufou.android.su")
                    return true;
                if (appInfo.PackageName == "com.koushikdutta.superuser")
                    return true;
                if (appInfo.PackageName == "com.zachspong.temprootremovejb")
                    return true;
                if (appInfo.PackageName == "com.ramdroid.appquarantine")
                    return true;
                if (appInfo.PackageName == "com.topjohnwu.magisk")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Never returns null: a missing or empty installer name fails the first test and gives
        /// false before the list is consulted.
        /// </summary>
        public bool? InstalledFromStore()
        {
            string[] installer = { "com.android.vending", "com.google.android.feedback", "com.amazon.venezia", "com.sec.android.app.samsungapps" }; ;
            var source = Android.App.Application.Context.PackageManager.GetInstallerPackageName(Android.App.Application.Context.PackageName);

            return (!string.IsNullOrEmpty(source) && installer.Contains(source));
        }

        /// <summary>
        /// Returns KeyguardManager.IsKeyguardSecure, which is true when unlocking the device
        /// requires a credential.
        /// </summary>
        public bool GetCurrentLockLevel()
        {
            return (Android.App.Application.Context.GetSystemService(Android.Content.Context.KeyguardService) as KeyguardManager).IsKeyguardSecure;
        }
    }
}
