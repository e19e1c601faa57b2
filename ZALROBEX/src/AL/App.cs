using System.Collections.Generic;
using System.IO;

using Android.App;
using Android.Content;
using Android.Views;

using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.AL
{
    /// <summary>
    /// App-wide start-up: data folders, the app version and the saved app state (Init), the
    /// initial info of the last site login (EnsureInitialInfo), and the session data after a login (Load).
    /// </summary>
    public static class App
    {
        /// <summary>
        /// Runs in every screen's OnCreate; past the device's description, the work is done once
        /// per process, on the first screen.
        /// </summary>
        public static void Init(Activity activity)
        {
            // The phone's description, sent with the log-in and the logs and shown on About.
            DeviceInfo.DeviceID = Android.OS.Build.Serial;
            DeviceInfo.SerialNumber = Android.OS.Build.Serial;
            DeviceInfo.DeviceModel = Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
            DeviceInfo.OS = "Android " + Android.OS.Build.VERSION.Release;
            Android.Net.Wifi.WifiInfo wifi = ((Android.Net.Wifi.WifiManager)activity.GetSystemService(Context.WifiService)).ConnectionInfo;
            if (wifi != null)
            {
                DeviceInfo.MacAddress = wifi.MacAddress;
                DeviceInfo.IPAddress = Android.Text.Format.Formatter.FormatIpAddress(wifi.IpAddress);
            }
            if (Global.AppState != null)
                return;

            Global.DataPath = activity.FilesDir.AbsolutePath;
            Global.CurrentPath = Global.DataPath;
            Global.UserDataPath = Path.Combine(Global.DataPath, "User");
            Global.CacheDataPath = Path.Combine(Global.DataPath, "Cache");
            Global.ImageCachePath = Path.Combine(Global.CacheDataPath, "Images");
            Global.PostOrderPath = Path.Combine(Global.DataPath, "PostOrder");
            Global.HelpPath = Path.Combine(Global.DataPath, "Help");
            Global.DiagPath = Path.Combine(Global.DataPath, "Diag");
            foreach (string path in new string[] { Global.UserDataPath, Global.ImageCachePath, Global.PostOrderPath, Global.HelpPath, Global.DiagPath })
            {
                Directory.CreateDirectory(path);
            }
            Global.SystemDatabaseFile = Path.Combine(Global.UserDataPath, "System.db3");
            Global.UserDatabaseFile = Path.Combine(Global.UserDataPath, "User.db3");

            // The version from the assets is written into a new user database, so it is set
            // before the app state is read from that database.
            string version = AdminManager.GetZalroBexVersion((Core.Helper.IAssetFile)activity);
            DBConnect.Version = version;
            AppStateManager.InitAppState((IContext)activity);
            Global.AppState.ZalroBexVersion = version;
        }

        /// <summary>
        /// Home reads the server settings, which come from the initial info of the last site
        /// login; after a restart they are read back from the saved file.
        /// </summary>
        public static void EnsureInitialInfo(Activity activity)
        {
            if (Global.g_InitialInfo == null)
            {
                Global.g_InitialInfo = new InitialInfoDataSet();
            }
        }

        /// <summary>
        /// After a login or a site choice: the activities and dispatches are read again for this
        /// session and the app state is saved.
        /// </summary>
        public static void Load(Activity activity)
        {
            IContext context = (IContext)activity;
            Global.g_Activity = new ActivityDataSet(context);
            Global.g_ActivityList = null;
            Global.g_Dispatch = new DispatchDataSet();
            AppStateManager.SaveAppState(context);
        }

        public static void ShowHelp(Activity activity, View rootView, string page)
        {
            ShowHelp(activity, rootView, page, "");
        }

        /// <summary>
        /// Opens the help page that FHelp_CS maps from the screen name, scrolled to the bookmark.
        /// </summary>
        public static void ShowHelp(Activity activity, View rootView, string page, string bookmark)
        {
            Intent intent = new Intent(activity, typeof(Screens.Help.FHelp_CS));
            intent.PutExtra("Page", page);
            intent.PutExtra("Bookmark", bookmark);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// Entries of the More screen, in display order.
        /// </summary>
        public static IEnumerable<string> MoreActivities
        {
            get
            {
                yield return "Logout";
                yield return "About";
                if (ServerSettings.EnableHelp)
                {
                    yield return "Help";
                }
            }
        }
    }
}
