/*
 * Checks login input and signs a user in against the data service, leaving the result in
 * Global.AppState. ValidateUser only checks the typed fields. AuthenticateUser checks the service
 * URL and the network, then resets the per-login sync flags and fetches the server version if none
 * is cached. It stores the password in SecureStorage, validates the user and, when a site is
 * already chosen, loads initial info and checks version, license and shift templates. CheckVersion
 * and LicenseCheckAvailable read ServerSettings and Global.g_InitialInfo, so they run after
 * GetInitialInfo in that sequence. The licenseWarning field is shared static state that
 * LicenseNotification shows once.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using System.Data;
using Xamarin.Essentials;

namespace ZALROBEX.Core.BL
{
    public class AuthManager
    {
        /// <summary>
        /// Shared by every caller; AuthenticateUser empties it at the start of each attempt, and
        /// LicenseNotification empties it after showing it.
        /// </summary>
        private static string licenseWarning;

        /// <summary>
        /// A blank or whitespace user name always fails; a blank password fails only when fromSSO
        /// is false. For example, user "ann" with password "" passes with the default fromSSO true
        /// but fails with fromSSO false.
        /// </summary>
        public static bool ValidateUser(IContext context, string userName, string passWord = "",bool fromSSO = true)
        {
            if (userName.Trim() == "" || (!fromSSO && passWord.Trim() == ""))
            {
                context.ShowWarning(CoreRes.String.InvalidUserOrPwd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Password login: forwards with fromSSOLogin false.
        /// </summary>
        public static bool AuthenticateUser(IContext context, string userName, string password,out DataSet shiftTemplateData)
        {
            return AuthenticateUser(context, userName, password, false, out shiftTemplateData);
        }

        /// <summary>
        /// Returns false at the first failing step, usually after a warning. shiftTemplateData
        /// stays null unless the site branch reaches GetShiftTemplates.
        /// </summary>
        public static bool AuthenticateUser(IContext context, string userName, string password,bool fromSSOLogin, out DataSet shiftTemplateData)
        {
            shiftTemplateData = null;
            Global.AppState.UserName = userName;

            if (string.IsNullOrEmpty(ServiceSettings.DataServiceUrl))
            {
                context.ShowWarning(CoreRes.String.InvalidServiceUrl);
                return false;
            }

            // Passes 1 where SyncManager.SyncData passes ServiceSettings.RetryTimes for the same
            // parameter.
            if (!ServiceProvider.IsConnected(context, 1))
            {
                context.ShowWarning(CoreRes.String.NoNetwork);
                return false;
            }

            // Each login starts with IR initialisation pending and no sync marked OK;
            // SyncManager.SyncData skips IRManager.UpdataIR while NeedInitIR is true.
            Global.AppState.UserName = userName;
            Global.AppState.NeedInitIR = true;
            Global.AppState.IRSyncOK = false;
            Global.AppState.ActSyncOK = false;
            Global.AppState.DspSyncOK = false;
                        
            // Clears the last location sample so earlier samples are not carried into the new
            // session.
            Global.XpsLastLat = 0;
            Global.XpsLastLng = 0;
            Global.XpsSamplePreviousTime = System.DateTime.MinValue;
            licenseWarning = "";

            //get webservice version
            if (string.IsNullOrEmpty(ServiceSettings.AppUserName) || string.IsNullOrEmpty(Global.AppState.ZALROBEXServerVersion))
            {
                // Runs when either the app user name or the cached server version is missing.
                ServiceSettings.SetWebRequestSettings();
            }
            // The server version is fetched only once; later logins reuse the cached value until
            // something clears it.
            if (string.IsNullOrEmpty(Global.AppState.ZALROBEXServerVersion))
            {
                using (ServiceProvider sp = new ServiceProvider())
                {
                    // The header is created on first use and then filled for this call with the
                    // user name, the AES form of the password and version "*". GetAssemblyVersion
                    // receives the TripleDES form as an argument. A null version ends the login
                    // with no warning from this method.
                    if (sp.Service.AuthHeaderValue == null)
                    {
                        sp.Service.AuthHeaderValue = new Mws.AuthHeader();
                    }
                    sp.Service.AuthHeaderValue.UserName = userName;
                    sp.Service.AuthHeaderValue.Password = AesCrypto.Encrypt(password);
                    sp.Service.AuthHeaderValue.Version = "*";
                    AuthService service = new AuthService(sp);
                    string version = service.GetAssemblyVersion(context, Global.AppState.UserName, CUtils.EncryptTripleDES(password));
                    if (version == null)
                    {
                        return false;
                    }
                    Global.AppState.ZALROBEXServerVersion = version;
                }
            }

            // The stored password uses TripleDES when VersionCompare(server version,
            // ZALROBEXUseSOAPHeaderVersion) is false and AES when it is true. The same comparison
            // blanks serviceUserPassword below.
            if (!Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
            {
                SecureStorage.SetAsync("UserPassword", CUtils.EncryptTripleDES(password));
            }
            else
            {
                SecureStorage.SetAsync("UserPassword", AesCrypto.Encrypt(password));
            }

            using (ServiceProvider sp = new ServiceProvider())
            {
                context.LogDebug("UseCustomHttpClient={0}", ServiceSettings.UseCustomHttpClient);
                AuthService service = new AuthService(sp);

                context.LogDebug("Validate user");
                int userId = -1;
                string serviceUserPassword = ServerSettings.UserPassword;
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    serviceUserPassword = "";
                }
                // Any userId of zero or less counts as rejection, and the method stops before any
                // settings are loaded.
                userId = service.IsUserValid(context,"-1", Global.AppState.UserName, serviceUserPassword, DM.DeviceInfo.DeviceModel, DM.DeviceInfo.DeviceID,fromSSOLogin);

                if (userId <= 0)
                {
                    return false;
                }

                Global.AppState.UserId = userId;

                context.LogDebug("Get settings");
                // With no site chosen yet, or with SiteChooseAtNextLogon set, login succeeds after
                // user validation alone: no initial info, no version or license check, and no
                // shift templates.
                if (Global.AppState.SiteId > 0 && !ServerSettings.SiteChooseAtNextLogon)
                {

                    DataSet ds = service.GetInitialInfo(context, Global.AppState.SiteId, Global.AppState.UserName);
                    if (ds == null)
                        return false;

                    // Replaces the global initial info, then copies the retry count and the HTTP
                    // client choice from ServerSettings into ServiceSettings.
                    Global.g_InitialInfo = new InitialInfoDataSet(context, ds);
                    ServiceSettings.RetryTimes = ServerSettings.ServiceConnectionRetryTimes;
                    ServiceSettings.UseCustomHttpClient = ServerSettings.UseCustomHttpClient;

                    context.LogDebug("UseCustomHttpClient={0}", ServiceSettings.UseCustomHttpClient);

                    context.LogDebug("Verify version");
                    // Order is version check, then license check when LicenseCheckAvailable allows
                    // it, then shift templates. Any failure returns false before the initial info
                    // is saved.
                    if (!CheckVersion(context))
                        return false;

                    if (LicenseCheckAvailable())
                    {
                        context.LogDebug("Check license");
                        if (!service.CheckLicense(context))
                            return false;
                    }
                    context.LogDebug("Get shift template");
                    if (!service.GetShiftTemplates(context, out shiftTemplateData))
                        return false;
                }
            }

            // The same condition as above. It runs after the service provider is disposed, so
            // g_InitialInfo is the set loaded in that branch.
            if (Global.AppState.SiteId > 0 && !ServerSettings.SiteChooseAtNextLogon)
            {
                Global.g_InitialInfo.Save();

                // The login id comes from the first TVersion row; an empty TVersion table fails
                // the login after the info has already been saved.
                if (Global.g_InitialInfo.TVersion.Rows.Count == 0)
                {
                    context.ShowWarning(CoreRes.String.FailToGetLoginID);
                    return false;
                }

                Global.AppState.LoginId = Global.g_InitialInfo.TVersion.Rows[0]["LoginID"].ToString();

                // Entity data is cleared only on a full site login.
                EntityData.ClearData(context);
            }

            return true;
        }

        /// <summary>
        /// Needs both the client and the server version. A "*" on either side accepts at once and
        /// sets the version in use to "*". Otherwise both versions must pass VersionCompare against
        /// MinimumSupportVersion. The version in use becomes the client version when
        /// VersionCompare(server, client) is true, and the server version otherwise. Both branches
        /// return true.
        /// </summary>
        public static bool CheckVersion(IContext context)
        {
            if (string.IsNullOrEmpty(Global.AppState.ZalroBexVersion) || string.IsNullOrEmpty(Global.AppState.ZALROBEXServerVersion))
            {
                context.ShowWarning(CoreRes.String.InvalidVersion);
                return false;
            }
            // Cleared first, so every false return leaves it empty.
            Global.AppState.ZALROBEXCurrentUseVersion = "";

            if (Global.AppState.ZALROBEXServerVersion=="*" || Global.AppState.ZalroBexVersion =="*")
            {
                Global.AppState.ZALROBEXCurrentUseVersion = "*";
                return true;
            }


            string minVersion = ServerSettings.MinimumSupportVersion;
            if (!Util.VersionCompare(Global.AppState.ZalroBexVersion, minVersion))
            {
                context.ShowWarning(CoreRes.String.VersionNotSupported1, Global.AppState.ZalroBexVersion);
                return false;
            }

            if (!Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, minVersion))
            {
                context.ShowWarning(CoreRes.String.VersionNotSupported2, Global.AppState.ZALROBEXServerVersion);
                return false;
            }

            bool result = true;
            if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.AppState.ZalroBexVersion))
            {
                Global.AppState.ZALROBEXCurrentUseVersion = Global.AppState.ZalroBexVersion;
                result = true;
            }
            else
            {
                Global.AppState.ZALROBEXCurrentUseVersion = Global.AppState.ZALROBEXServerVersion;
                result = true;
            }

            return result;
        }

        
        /// <summary>
        /// With a concrete server version (not empty and not "*"), the result is
        /// VersionCompare(server version, licenseCheckVersion), and the MobileLicenseCheck flag is
        /// ignored. Otherwise the flag decides: "TRUE", "true" or "1" give true, while "yes" or a
        /// missing key gives false.
        /// </summary>
        public static bool LicenseCheckAvailable()
        {
            
            bool licenseCheckFlag = false;
            string licenseCheckVersion = Global.ZALROBEXLicenseCheckVersion;
            
            try
            {
                if (Global.g_InitialInfo != null)
                {
                    if (Global.g_InitialInfo.DSettings.ContainsKey("MobileLicenseCheck") && !string.IsNullOrEmpty(Global.g_InitialInfo.DSettings["MobileLicenseCheck"].ToString()))
                    {
                        licenseCheckFlag = Global.g_InitialInfo.DSettings["MobileLicenseCheck"].ToString().ToLower() == "true" || Global.g_InitialInfo.DSettings["MobileLicenseCheck"].ToString()=="1";
                    }

                    if (Global.g_InitialInfo.DSettings.ContainsKey("MobileLicenseCheckVersion") && !string.IsNullOrEmpty(Global.g_InitialInfo.DSettings["MobileLicenseCheckVersion"].ToString()))
                    {
                        // This overrides the built-in ZALROBEXLicenseCheckVersion. If reading the
                        // settings throws, the defaults are kept.
                        licenseCheckVersion = Global.g_InitialInfo.DSettings["MobileLicenseCheckVersion"].ToString();
                    }
                }
            }
            catch
            {
            }

            if (!string.IsNullOrEmpty(Global.AppState.ZALROBEXServerVersion) && Global.AppState.ZALROBEXServerVersion != "*")
            {
                return Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, licenseCheckVersion);
            }
            else
            {
                return licenseCheckFlag;
            }
            
        }

        /// <summary>
        /// Shows a pending license warning at most once, then clears it.
        /// </summary>
        public static void LicenseNotification(IContext context)
        {
            if (!string.IsNullOrEmpty(licenseWarning))
            {
                context.ShowWarning(licenseWarning);
                licenseWarning = "";
            }
        }
    }
}
