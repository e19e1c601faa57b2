/*
 * Keeps the connection settings in one name-to-value dictionary. It is loaded lazily from this
 * class's file and rewritten in full on every Set, all under one lock. Each property is a Get/Set
 * pair on a fixed key, and numbers and flags are stored as strings and parsed on read, with a
 * fallback when missing. SetWebRequestSettings and ResetTimeoutSettings copy values from a
 * separate admin file into these properties, reading it through GetAdminSettings on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    /// <summary>
    /// Where and how to reach the admin and data services. Every value is written at once to
    /// ServiceSettings.xml under Global.UserDataPath, so it outlives a restart: a DataServiceUrl
    /// read at start means set-up is done. Values are read again when UserDataPath changes.
    /// </summary>
    public class ServiceSettings
    {
        /// <summary>
        /// This class's own store; the admin reply is read from Constants.SettingsFile instead.
        /// </summary>
        const string SettingsFile = "ServiceSettings.xml";
        /// <summary>
        /// The fallback for both timeouts when a value is unset or unparsable, and the value
        /// SetWebRequestSettings writes when the admin file is missing.
        /// </summary>
        const int DefaultTimeout = 30000;

        /// <summary>
        /// Guards the cache, its path and the file write, so one Get or Set cannot interleave with
        /// another.
        /// </summary>
        static readonly object sync = new object();
        /// <summary>
        /// Null until the first Load; after that it holds the file's rows as name to value.
        /// </summary>
        static Dictionary<string, string> values;
        /// <summary>
        /// The UserDataPath the cache was loaded for; a different current path forces a reload.
        /// </summary>
        static string valuesPath;

        public static string DataServiceUrl { get { return Get("DataServiceUrl"); } set { Set("DataServiceUrl", value); } }
        public static string AdminServiceUrl { get { return Get("AdminServiceUrl"); } set { Set("AdminServiceUrl", value); } }
        public static int Timeout { get { return GetInt("Timeout", DefaultTimeout); } set { Set("Timeout", value.ToString()); } }
        public static int ConnectionTimeout { get { return GetInt("ConnectionTimeout", DefaultTimeout); } set { Set("ConnectionTimeout", value.ToString()); } }
        /// <summary>
        /// A missing value gives zero retries.
        /// </summary>
        public static int RetryTimes { get { return GetInt("RetryTimes", 0); } set { Set("RetryTimes", value.ToString()); } }
        /// <summary>
        /// True only for the exact text "True", which bool.ToString writes; any other text, or a
        /// missing key, reads as false.
        /// </summary>
        public static bool UseCustomHttpClient { get { return Get("UseCustomHttpClient") == bool.TrueString; } set { Set("UseCustomHttpClient", value.ToString()); } }

        /// <summary>
        /// The app account used before a user signs in, and its two key codes.
        /// </summary>
        public static string AppUserName { get { return Get("AppUserName"); } set { Set("AppUserName", value); } }
        public static string IOSPass { get { return Get("IOSPass"); } set { Set("IOSPass", value); } }
        public static string AndroidPass { get { return Get("AndroidPass"); } set { Set("AndroidPass", value); } }
        public static string CertSign { get { return Get("CertSign"); } set { Set("CertSign", value); } }

        /// <summary>
        /// Null until the admin reply or SetWebRequestSettings tells whether sign-in goes through
        /// an identity provider.
        /// </summary>
        public static bool? SSOEnabled
        {
            // Stored text that Convert.ToBoolean cannot parse throws FormatException here.
            get { string v = Get("SSOEnabled"); return v == null ? (bool?)null : Convert.ToBoolean(v); }
            // Setting null removes the key, so later reads give null again.
            set { Set("SSOEnabled", value?.ToString()); }
        }

        public static string ClientId { get { return Get("ClientId"); } set { Set("ClientId", value); } }
        public static string ClientSecret { get { return Get("ClientSecret"); } set { Set("ClientSecret", value); } }
        public static string Scope { get { return Get("Scope"); } set { Set("Scope", value); } }
        public static string ApplicationURL { get { return Get("ApplicationURL"); } set { Set("ApplicationURL", value); } }
        public static string AuthenticationURL { get { return Get("AuthenticationURL"); } set { Set("AuthenticationURL", value); } }
        public static string AccessTokenURL { get { return Get("AccessTokenURL"); } set { Set("AccessTokenURL", value); } }
        public static string ProfileURL { get { return Get("ProfileURL"); } set { Set("ProfileURL", value); } }
        public static string ProfileMethod { get { return Get("ProfileMethod"); } set { Set("ProfileMethod", value); } }
        public static string ProfileContentType { get { return Get("ProfileContentType"); } set { Set("ProfileContentType", value); } }
        public static string UserField { get { return Get("UserField"); } set { Set("UserField", value); } }
        public static string UserPattern { get { return Get("UserPattern"); } set { Set("UserPattern", value); } }

        /// <summary>
        /// Applies the admin reply saved in Settings.xml (timeouts, app account, key codes, SSO
        /// flag and identity provider, signature, pinned key, screenshot flag). Without that file the set-up defaults
        /// are used and SSO is off.
        /// </summary>
        public static void SetWebRequestSettings()
        {
            DataRow row = GetAdminSettings();
            if (row != null)
            {
                // Each assignment below rewrites the whole file through Set. The row must hold
                // every named column, or the indexer throws.
                Timeout = Convert.ToInt32(row["WebRequestTimeout"]);
                ConnectionTimeout = Convert.ToInt32(row["ConnectionTimeout"]);
                SSOEnabled = Convert.ToBoolean(row["SSOEnabled"]);
                AppUserName = Convert.ToString(row["AppUserName"]);
                IOSPass = Convert.ToString(row["AppUserKeyCode"]);
                AndroidPass = Convert.ToString(row["AppUserKeyCodeA"]);
                CertSign = Convert.ToString(row["CertSign"]);
                // The pinned key and the screenshot flag go to ServerSettings, not into this
                // class's file.
                ServerSettings.SupportedPublicKey = Convert.ToString(row["SupportedPublicKey"]);
                ServerSettings.DisableScreenShot = Convert.ToBoolean(row["DisableScreenShot"]);
                // The identity provider's settings; a reply without SSO leaves them out.
                foreach (string name in new[] { "ClientId", "ClientSecret", "Scope", "ApplicationURL", "AuthenticationURL", "AccessTokenURL", "ProfileURL", "ProfileMethod", "ProfileContentType", "UserField", "UserPattern" })
                    Set(name, row.Table.Columns.Contains(name) ? Convert.ToString(row[name]) : null);
            }
            else
            {
                // Only the timeouts, account and key codes are reset. CertSign, the pinned key and
                // the identity provider values keep whatever was stored before.
                Timeout = DefaultTimeout;
                ConnectionTimeout = DefaultTimeout;
                // A flag that is already stored is kept; only a flag that was never set becomes
                // false.
                SSOEnabled = SSOEnabled ?? false;
                AppUserName = "D3MAppSetup";
                IOSPass = "IOS_APP_KEY_PLACEHOLDER";
                AndroidPass = "ANDROID_APP_KEY_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Puts the data-call timeout back to the admin reply's WebRequestTimeout, or the default.
        /// </summary>
        public static void ResetTimeoutSettings()
        {
            DataRow row = GetAdminSettings();
            // Only the data-call timeout is reset; ConnectionTimeout keeps its value.
            Timeout = row != null ? Convert.ToInt32(row["WebRequestTimeout"]) : DefaultTimeout;
        }

        static DataRow GetAdminSettings()
        {
            // A new DataSet on each call, so the admin file is read from disk every time and not
            // cached.
            DataSet ds = new DataSet();
            XFile.OpenXML(Constants.SettingsFile, ref ds);
            // Only the first row of the first table is used; any further rows are ignored.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            return null;
        }

        static int GetInt(string name, int defaultValue)
        {
            int value;
            // For example, a stored "45000" gives 45000, while "" or "abc" gives defaultValue.
            return int.TryParse(Get(name), out value) ? value : defaultValue;
        }

        static string Get(string name)
        {
            lock (sync)
            {
                string value;
                // Load runs inside the lock, so the check of the cache and its reload cannot race
                // another caller.
                return Load().TryGetValue(name, out value) ? value : null;
            }
        }

        static void Set(string name, string value)
        {
            lock (sync)
            {
                Dictionary<string, string> current = Load();
                // Null removes the key instead of storing an empty value, so a later Get returns
                // null.
                if (value == null)
                    current.Remove(name);
                else
                    current[name] = value;

                // The table is rebuilt from the whole dictionary, so after a Set the file matches
                // the cache.
                DataTable table = new DataTable("ServiceSettings");
                table.Columns.Add("Name");
                table.Columns.Add("Value");
                foreach (KeyValuePair<string, string> item in current)
                {
                    table.Rows.Add(item.Key, item.Value);
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(table);
                XFile.SaveXML(ds, SettingsFile);
            }
        }

        static Dictionary<string, string> Load()
        {
            // Reloads on first use or when Global.UserDataPath no longer equals valuesPath; the
            // path is recorded before the read.
            if (values == null || valuesPath != Global.UserDataPath)
            {
                values = new Dictionary<string, string>();
                valuesPath = Global.UserDataPath;
                DataSet ds = new DataSet();
                XFile.OpenXML(SettingsFile, ref ds);
                // When the read leaves no table, the cache stays empty, so every Get returns null
                // and the typed getters return their defaults.
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // A repeated name keeps the last row's value, and a DBNull cell becomes an
                        // empty string through ToString.
                        values[row["Name"].ToString()] = row["Value"].ToString();
                    }
                }
            }
            return values;
        }
    }
}
