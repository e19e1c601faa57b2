/*
 * Wraps the sign-in calls, which run before or just after the user and site are known.
 * GetAssemblyVersion and IsUserValid send the caller's own name and password unchanged, and
 * GetInitialInfo and GetLocationWithScope take the site and user from their arguments.
 * CheckLicense and GetShiftTemplates read these from Global.AppState and the Password property.
 * Each failure logs the WebException status, or the full text plus LogException for other
 * exceptions. It then shows a connection or initial-info warning, except in GetLocationWithScope,
 * which stays silent.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    /// <summary>
    /// Sign-in calls: server version, user check, sites' initial info, licence, shift templates
    /// and scope locations. A failed call shows a warning and returns null, false or 0.
    /// </summary>
    public class AuthService
    {
        /// <summary>
        /// Shared by every method; only its Service proxy is used.
        /// </summary>
        ServiceProvider sp;

        public AuthService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// When the server takes credentials in the SOAP header, the password argument is sent
        /// empty; otherwise the stored password is sent.
        /// </summary>
        static string Password
        {
            get
            {
                // The test runs on every read, so it follows whatever server version
                // Global.AppState holds at the time of the call.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return ServerSettings.UserPassword;
                }
                return "";
            }
        }

        /// <summary>
        /// The server's version, or null when it cannot be had.
        /// </summary>
        public string GetAssemblyVersion(IContext context, string userName, string password)
        {
            try
            {
                // The name and password arguments are sent as given, without the version test that
                // the Password property makes.
                return sp.Service.GetAssemblyVersion(userName, password);
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AuthService.GetAssemblyVersion");
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return null;
            }
        }

        /// <summary>
        /// The user's id; zero or less means the user or password was refused.
        /// </summary>
        public int IsUserValid(IContext context, string siteId, string userName, string password, string deviceModel, string deviceId, bool fromSSOLogin)
        {
            try
            {
                int userId = sp.Service.IsUserValid(siteId, userName, password, deviceModel, deviceId, fromSSOLogin);
                // Zero and negative ids both count as a refusal and get the invalid-user warning.
                // The id is still returned, so the caller sees the server's value.
                if (userId <= 0)
                {
                    context.ShowWarning(CoreRes.String.InvalidUserOrPwd);
                }
                return userId;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                // -1 falls in the same zero-or-less range as a refusal, but the warning is the
                // connection failure, not the invalid user.
                return -1;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AuthService.IsUserValid");
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return -1;
            }
        }

        public DataSet GetInitialInfo(IContext context, int siteId, string userName)
        {
            context.LogDebug("Get initial info");
            try
            {
                // siteId and userName come from the arguments, while the password follows the
                // Password property.
                return sp.Service.GetInitialInfo(siteId, userName, Password);
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(CoreRes.String.FailGetInitialInfo);
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AuthService.GetInitialInfo");
                context.ShowWarning(CoreRes.String.FailGetInitialInfo);
                return null;
            }
        }

        /// <summary>
        /// Asks the server whether this user and device hold a licence. Only the server's yes
        /// passes; a refusal or a failed call ends the sign-in.
        /// </summary>
        public bool CheckLicense(IContext context)
        {
            try
            {
                if (sp.Service.CheckLicense(Global.AppState.UserId, Global.AppState.SiteId, DeviceInfo.DeviceID, Global.AppState.UserName, Password))
                {
                    return true;
                }
                // A refusal goes to LogException as a text instead of an exception. Its warning is
                // a fixed English string, not a CoreRes resource.
                context.LogException("Licence refused", "AuthService.CheckLicense");
                context.ShowWarning("There is no licence for this user and device.");
                return false;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AuthService.CheckLicense");
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return false;
            }
        }

        public bool GetShiftTemplates(IContext context, out DataSet shiftTemplateData)
        {
            // Set first because an out parameter must be assigned on every path; both failure
            // paths return false with it still null.
            shiftTemplateData = null;
            try
            {
                shiftTemplateData = sp.Service.GetShiftTemplates(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, Password);
                // True means only that the call returned; the server may still have sent back null
                // data.
                return true;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AuthService.GetShiftTemplates");
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return false;
            }
        }

        /// <summary>
        /// The site's locations with their scopes, or null on failure.
        /// </summary>
        public DataSet GetLocationWithScope(IContext context, int siteId, string userName, string password)
        {
            try
            {
                // The same rule as the Password property, applied to the argument: when the test
                // is true, the password is blanked before sending.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    password = "";
                }
                return sp.Service.GetLocationWithScope(siteId, userName, password);
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                // No warning on any failure; the caller only sees null.
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AuthService.GetLocationWithScope");
                return null;
            }
        }
    }
}
