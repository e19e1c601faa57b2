/*
 * These tests set up the core's static Global for each test: its paths go to a new temporary
 * folder and its AppState and initial info are reset. Dispose clears the initial info and deletes
 * the folder. InitialInfo builds a Settings table of key and value rows and wraps it in an
 * InitialInfoDataSet. A test assigns that to Global.g_InitialInfo, where AuthManager and
 * ServerSettings read it. TestContext records what the core reports, so tests can check warning
 * ids and the absence of errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Core jobs through the core's own code. Global is static, so the tests run one at a time in
    /// this class, each on a fresh data folder set up the way the app sets its paths.
    /// </summary>
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so Warnings and Errors start empty every time.
        /// </summary>
        readonly TestContext context = new TestContext();
        /// <summary>
        /// The Guid gives each test its own folder, so no test finds another test's database.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "zalrobex-tests-" + Guid.NewGuid().ToString("N"));

        public CoreTests()
        {
            // The folder must exist and the paths must be set before any core call, because the
            // core builds its database files from these Global values.
            Directory.CreateDirectory(folder);
            Global.UserDataPath = folder;
            Global.UserDatabaseFile = Path.Combine(folder, Constants.UserDatabaseName);
            Global.SystemDatabaseFile = Path.Combine(folder, Constants.SystemDatabaseName);
            // A fresh AppState and empty initial info keep versions and settings from a previous
            // test out of this one.
            Global.AppState = new AppState();
            Global.g_InitialInfo = null;
        }

        public void Dispose()
        {
            Global.g_InitialInfo = null;
            // The folder may still be in use if a database is open, and any delete failure is
            // ignored so that teardown never fails a test.
            try { Directory.Delete(folder, true); } catch { }
        }

        /// <summary>
        /// The arguments must come in key, value pairs: ("A", "1", "B", "2") gives two rows, A=1
        /// and B=2.
        /// </summary>
        static InitialInfoDataSet InitialInfo(params string[] keysAndValues)
        {
            DataTable settings = new DataTable("Settings");
            settings.Columns.Add("keyName");
            settings.Columns.Add("keyValue");
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                settings.Rows.Add(keysAndValues[i], keysAndValues[i + 1]);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(settings);
            // A separate context keeps messages from building the set out of the test's own lists.
            return new InitialInfoDataSet(new TestContext(), ds);
        }

        [Fact]
        public void NewUserDatabaseGetsItsTablesAndKeepsAWifiReading()
        {
            // The new folder has no database, so AddWifiInfo has to create it along with its
            // tables.
            Assert.False(File.Exists(Global.UserDatabaseFile));

            WifiData.AddWifiInfo(context, 5, "2024-05-01 10:00:00", "UTC", 7, 70, 3, 2,
                new List<WiFiInfo> { new WiFiInfo { SSID = "Gate", BSSID = "aa:bb", RSSI = -60 } });

            DBConnect db = new DBConnect(context);
            DataTable tables = db.ExecuteDataTable("select name from sqlite_master where type = 'table'");
            // The connection is closed and disposed before WifiData opens the file again.
            db.Close();
            db.Dispose();
            Assert.Contains(tables.Rows.Cast<DataRow>(), r => r["name"].ToString() == "AppState");
            Assert.Contains(tables.Rows.Cast<DataRow>(), r => r["name"].ToString() == "WifiData");

            DataSet stored = WifiData.GetWifiInfo(context);
            // The reading is taken from the set's last table.
            DataRow row = stored.Tables[stored.Tables.Count - 1].Rows[0];
            Assert.Equal("Gate", row["SSID"].ToString());
            Assert.Equal(-60, Convert.ToInt32(row["RSSI"]));
            // The 70 passed to AddWifiInfo comes back as RouteCheckpointID.
            Assert.Equal(70, Convert.ToInt64(row["RouteCheckpointID"]));
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void VersionCompareComparesDottedNumbers()
        {
            // The expected rule is that the first version is at least the second, compared number
            // by number: 10 > 9 makes "12.10.0" higher than "12.9.99", and a trailing ".0" changes
            // nothing.
            Assert.True(Util.VersionCompare("12.7.246", "12.7.246"));
            Assert.True(Util.VersionCompare("12.7.246.0", "12.7.246"));
            Assert.True(Util.VersionCompare("12.10.0", "12.9.99"));
            Assert.False(Util.VersionCompare("7.0.9", "7.0.18.0"));
            Assert.False(Util.VersionCompare("", "7.0.0.0"));
        }

        [Fact]
        public void CheckVersionRefusesAnAppBelowTheServerMinimum()
        {
            Global.g_InitialInfo = InitialInfo("Minimum_AVSOC_Support_Version", "8.0.0.0");
            Global.AppState.ZALROBEXServerVersion = "12.7.246";

            Global.AppState.ZalroBexVersion = "7.9.0.0";
            Assert.False(AuthManager.CheckVersion(context));
            Assert.Contains(4007, context.Warnings);

            Global.AppState.ZalroBexVersion = "12.8.0.0";
            Assert.True(AuthManager.CheckVersion(context));
            // When the check passes, the server's version is recorded as the version in use.
            Assert.Equal("12.7.246", Global.AppState.ZALROBEXCurrentUseVersion);
        }

        [Fact]
        public void LicenceCheckFollowsTheServerVersion()
        {
            Global.g_InitialInfo = InitialInfo("MobileLicenseCheck", "0");
            Global.AppState.ZALROBEXServerVersion = "7.0.18.0";
            Assert.True(AuthManager.LicenseCheckAvailable());

            Global.AppState.ZALROBEXServerVersion = "7.0.17.9";
            Assert.False(AuthManager.LicenseCheckAvailable());

            // With MobileLicenseCheck 1, the threshold is MobileLicenseCheckVersion, so 12.7.246
            // is below 13.0.0.0.
            Global.g_InitialInfo = InitialInfo("MobileLicenseCheck", "1", "MobileLicenseCheckVersion", "13.0.0.0");
            Global.AppState.ZALROBEXServerVersion = "12.7.246";
            Assert.False(AuthManager.LicenseCheckAvailable());

            // A server version of "*" makes the check available whatever the threshold.
            Global.AppState.ZALROBEXServerVersion = "*";
            Assert.True(AuthManager.LicenseCheckAvailable());
        }

        [Fact]
        public void ServerSettingsComeFromTheInitialInfo()
        {
            Global.g_InitialInfo = InitialInfo("ScanMode.Barcode", "5", "ServiceConnection.RetryTimes", "3", "EnableInspection", "1");

            Assert.Equal(5, ServerSettings.BarcodeScanMode);
            Assert.Equal(3, ServerSettings.ServiceConnectionRetryTimes);
            // The NFC scan mode key is not set, so it reads as 0; EnableInspection "1" reads as
            // true.
            Assert.Equal(0, ServerSettings.NfcScanMode);
            Assert.True(ServerSettings.EnableInspection);
        }
    }

    /// <summary>
    /// Records what the core shows and logs.
    /// </summary>
    class TestContext : IContext
    {
        /// <summary>
        /// Warnings holds the resource ids passed to ShowWarning(int), and Errors holds text from
        /// logged exceptions, text warnings and errors.
        /// </summary>
        public readonly List<int> Warnings = new List<int>();
        public readonly List<string> Errors = new List<string>();

        public string GetResourceString(int coreResId, params object[] args) { return ""; }
        public void LogException(Exception ex, string source) { Errors.Add(source + ": " + ex); }
        public void LogException(string error, string source) { Errors.Add(source + ": " + error); }
        public void ShowMessage(string message, params object[] args) { }
        public void ShowMessage(string message, Action action, params object[] args) { }
        /// <summary>
        /// A text warning goes to Errors, not Warnings, so Assert.Empty(context.Errors) fails on
        /// these too.
        /// </summary>
        public void ShowWarning(string message, params object[] args) { Errors.Add(message); }
        public void ShowWarning(int coreResId, params object[] args) { Warnings.Add(coreResId); }
        public void ShowError(string error, params object[] args) { Errors.Add(error); }
        public void LogDebug(string text) { }
        public void LogDebug(string format, params object[] args) { }
    }
}
