/*
 * Validates admin sign-in input and loads the server settings the app runs with. GetWebServiceUrl
 * picks the admin service address, asks that service for a JSON array, writes the whole array to
 * Settings.xml and copies fields of its first element into the static ServiceSettings and
 * ServerSettings. On an empty or unreadable reply it fills in fixed defaults instead. A non-empty
 * data service URL is then probed for a connection and cleared if that fails. GetZalroBexVersion
 * reads the version from version.txt, and AdminSettings gives the shape of each reply element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZALROBEX.Core.BL
{
    public class AdminManager
    {
        public static bool ValidAdminUser(string userName, string password)
        {
            if (!string.IsNullOrEmpty(userName))
            {
                int at = userName.IndexOf('@');
                if (at < 1 || at == userName.Length - 1)
                {
                    return false;
                }
            }
            else if (!string.IsNullOrEmpty(password))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false when an empty reply follows a request that had credentials, or when the
        /// data service can't be reached. Otherwise it returns true, including the default path
        /// taken when both credentials are empty.
        /// </summary>
        public static bool GetWebServiceUrl(IContext context, string adminServiceUrl, string userName, string password)
        {
            // A null address means the admin service URL is read from the app setting
            // D3WebServiceUrl; the three-argument overload always takes this path.
            if (adminServiceUrl == null)
            {
                ServiceSettings.AdminServiceUrl = XFile.ReadAppSetting((IAssetFile)context, "D3WebServiceUrl");
            }
            else
            {
                ServiceSettings.AdminServiceUrl = adminServiceUrl;
            }
            string res = AdminService.GetWebServiceUrl(context, userName, password);

            // An empty reply counts as failure only when a user name or password was given; with
            // both empty the code goes on to the defaults below.
            if (res == "")
            {
                if (!(string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password)))
                {
                    return false;
                }
            }
            
            // The server version and SSO flag are reset before parsing so that no value from an
            // earlier call survives an empty or failed reply.
            Global.AppState.ZALROBEXServerVersion = "";
            ServiceSettings.SSOEnabled = null;
            if (!string.IsNullOrEmpty(res))
            {
                JArray MAdminObjects = null;
                try
                {
                    // The reply must be a JSON array. Only its first element feeds the settings
                    // below, while the full list is saved to Settings.xml when the converted first
                    // table has rows.
                    MAdminObjects = JArray.Parse(res);
                    var objAdminSettings = JsonConvert.DeserializeObject<List<AdminSettings>>(res);
                    DataSet settingXML = XFile.ConvertToDataSet(objAdminSettings);
                    if (settingXML.Tables.Count != 0 && settingXML.Tables[0].Rows.Count != 0)
                    {
                        XFile.SaveXML(settingXML, "Settings.xml");
                    }
                    // A missing token makes SelectToken return null and the ToString call throw,
                    // which sends control to the catch block. Fields assigned before the failing
                    // one keep their new values unless the catch overwrites them.
                    ServiceSettings.DataServiceUrl = Convert.ToString(MAdminObjects[0].SelectToken("URL").ToString());
                    ServiceSettings.SSOEnabled = Convert.ToBoolean(MAdminObjects[0].SelectToken("SSOEnabled").ToString());
                    ServiceSettings.Timeout = Convert.ToInt32(MAdminObjects[0].SelectToken("WebRequestTimeout").ToString());
                    ServiceSettings.ConnectionTimeout = Convert.ToInt32(MAdminObjects[0].SelectToken("ConnectionTimeout").ToString());
                    ServiceSettings.AppUserName = Convert.ToString(MAdminObjects[0].SelectToken("AppUserName").ToString());
                    ServiceSettings.IOSPass = Convert.ToString(MAdminObjects[0].SelectToken("AppUserKeyCode").ToString());
                    ServiceSettings.AndroidPass = Convert.ToString(MAdminObjects[0].SelectToken("AppUserKeyCodeA").ToString());
                    ServiceSettings.CertSign = Convert.ToString(MAdminObjects[0].SelectToken("CertSign").ToString());
                    ServerSettings.DisableScreenShot = Convert.ToBoolean(MAdminObjects[0].SelectToken("DisableScreenShot").ToString());
                    ServerSettings.SupportedPublicKey = Convert.ToString(MAdminObjects[0].SelectToken("SupportedPublicKey").ToString());
                }
                catch (Exception)
                {
                    // If the reply was not a JSON array, the raw reply text itself becomes the
                    // data service URL. If it was an array but a field was missing or malformed,
                    // the URL is cleared. Timeout, SSOEnabled and DisableScreenShot are reset only
                    // in that second case.
                    ServiceSettings.DataServiceUrl = MAdminObjects == null ? res : "";
                    if (MAdminObjects != null)
                    {
                        ServiceSettings.SSOEnabled = null;
                        ServiceSettings.Timeout = 30000;
                        ServerSettings.DisableScreenShot = false;
                    }
                    ServiceSettings.ConnectionTimeout = 30000;
                    ServiceSettings.AppUserName = "D3MAppSetup";
                    ServiceSettings.IOSPass = "IOS_APP_KEY_PLACEHOLDER";
                    ServiceSettings.AndroidPass = "ANDROID_APP_KEY_PLACEHOLDER";
                }
            }
            else
            {
                // Empty reply with empty credentials: defaults are set and DataServiceUrl is
                // empty, so the connection probe below is skipped and the method returns true.
                ServiceSettings.DataServiceUrl = "";
                ServiceSettings.Timeout = 30000;
                ServiceSettings.ConnectionTimeout = 30000;
                ServiceSettings.AppUserName = "D3MAppSetup";
                ServiceSettings.IOSPass = "IOS_APP_KEY_PLACEHOLDER";
                ServiceSettings.AndroidPass = "ANDROID_APP_KEY_PLACEHOLDER";
                ServerSettings.DisableScreenShot = false;
            }
            // Only a non-empty URL is probed. On failure it is cleared before the warning so the
            // stored setting does not keep an unreachable address.
            if (!string.IsNullOrEmpty(ServiceSettings.DataServiceUrl))
            {
                if (!ServiceProvider.IsConnected(context))
                {
                    ServiceSettings.DataServiceUrl = "";
                    context.ShowWarning(CoreRes.String.FailConnectWebService);
                    return false;
                }
            }
            return true;
        }
        public static bool GetWebServiceUrl(IContext context, string userName, string password)
        {
            return GetWebServiceUrl(context, null, userName, password);
        }
        public static string GetZalroBexVersion(IAssetFile assetFile)
        {
            string fileContent = XFile.GetFileContent(assetFile, "version.txt");
            // The version is the trimmed text after the first '=', so "Version=1.2" gives "1.2".
            // Empty text or text ending in '=' gives "*". Text with no '=' makes IndexOf return
            // -1, so the whole trimmed text is returned.
            if (fileContent.IndexOf("=") < fileContent.Length - 1)
            {
                return fileContent.Substring(fileContent.IndexOf("=") + 1).Trim();
            }
            else
            {
                return "*";
            }
        }
        public static string GetZalroBexVersion()
        {
            // Same parsing as the asset-file overload, but the file is read from
            // Global.CurrentPath.
            string fileContent = XFile.GetFileContent(Path.Combine(Global.CurrentPath, "version.txt"));
            if (fileContent.IndexOf("=") < fileContent.Length - 1)
            {
                return fileContent.Substring(fileContent.IndexOf("=") + 1).Trim();
            }
            else
            {
                return "*";
            }
        }
    }
    /// <summary>
    /// Shape of one element of the admin service reply, matched to JSON keys by name during
    /// deserialization. GetWebServiceUrl copies only some of these fields into settings; the rest
    /// are kept here only in Settings.xml.
    /// </summary>
    public class AdminSettings
    {
        public string URL { get; set; }
        public int WebRequestTimeout { get; set; }
        public int ConnectionTimeout { get; set; }
        public bool SSOEnabled { get; set; }
        public string AppUserName { get; set; }
        public string AppUserKeyCode { get; set; }
        public string AppUserKeyCodeA { get; set; }
        public string SupportedPublicKey { get; set; }
        public string CertSign { get; set; }
        public bool DisableScreenShot { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Scope { get; set; }
        public string ApplicationURL { get; set; }
        public string AuthenticationURL { get; set; }
        public string AccessTokenURL { get; set; }
        public string ProfileURL { get; set; }
        public string ProfileMethod { get; set; }
        public string ProfileContentType { get; set; }
        public string UserField { get; set; }
        public string UserPattern { get; set; }
    }
}
