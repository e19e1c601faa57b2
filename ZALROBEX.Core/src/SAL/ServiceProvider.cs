/*
 * Creates and owns the WS instance that every service class here calls through, setting its URL
 * and timeout from ServiceSettings. When the server-version check against
 * Global.ZALROBEXUseSOAPHeaderVersion is true, it also attaches an AuthHeader with a user name and
 * password. Construction sets Global.g_IsWSOnCalling and Dispose clears it, so instances belong in
 * a using block. IsConnected probes the same URL through a separate short-lived instance, with
 * optional retries.
 */
using System;
using System.Net;
using System.Web.Services;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class ServiceProvider : IDisposable
    {
        protected WS ws;
        public ServiceProvider()
        {
            Global.g_IsWSOnCalling = true;
            ws = new WS();

            // Any exception during setup is swallowed, leaving the instance with whatever was set
            // before the failure.
            try
            {
                ws.Url = ServiceSettings.DataServiceUrl;
                ws.Timeout = ServiceSettings.Timeout;

                // The user name defaults to ServiceSettings.AppUserName and the password to
                // AesCrypto.Encrypt of ServiceSettings.IOSPass. A non-empty AppState user name
                // replaces the name, and the stored user password replaces the password only when
                // it is set and the name is not AppUserName. Example: AppState user "user1" with a
                // stored password sends both; no AppState user keeps both defaults.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == true)
                {
                    AuthHeader auth = new AuthHeader();
                    string tmpUserName = ServiceSettings.AppUserName;
                    string tmpPassword = AesCrypto.Encrypt(ServiceSettings.IOSPass);
                    if (string.IsNullOrEmpty(Global.AppState.UserName) == false)
                    {
                        tmpUserName = Global.AppState.UserName;
                    }
                    if (string.IsNullOrEmpty(ServerSettings.UserPassword) == false && tmpUserName != ServiceSettings.AppUserName)
                    {
                        tmpPassword = ServerSettings.UserPassword;
                    }
                    auth.UserName = tmpUserName;
                    auth.Password = tmpPassword;
                    auth.Version = "*";
                    ws.AuthHeaderValue = auth;
                    ws.UseDefaultCredentials = true;
                }
            }
            catch { }
        }

        public void Dispose()
        {
            if (ws != null)
            {
                ws.Dispose();
                ws = null;
            }
            Global.g_IsWSOnCalling = false;
        }

        public WS Service
        {
            get { return ws; }
        }

        /// <summary>
        /// Resets the shared timeout settings, then reapplies Timeout to this instance; this must
        /// run before Dispose, because ws is null afterwards.
        /// </summary>
        public void ResetTimeoutSettings()
        {
            ServiceSettings.ResetTimeoutSettings();
            ws.Timeout = ServiceSettings.Timeout;
        }

        public static bool IsConnected(IContext context)
        {
            return IsConnected(context, 0);
        }

        /// <summary>
        /// Connected only when GetWS returns exactly 42241; any other value returns false without a
        /// retry, while an exception retries. For example, retryTimes 2 allows up to three
        /// attempts. The finally clears Global.g_IsWSOnCalling even while a provider instance is
        /// alive.
        /// </summary>
        public static bool IsConnected(IContext context, int retryTimes)
        {
            context.LogDebug("Check network connection");

            Global.g_IsWSOnCalling = true;
            WS ws = new WS();
            try
            {
                ws.Url = ServiceSettings.DataServiceUrl;
                ws.Timeout = ServiceSettings.ConnectionTimeout;

                if (ws.GetWS() == 42241)
                    return true;
                return false;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return RetryConnection(context, retryTimes);
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                return RetryConnection(context, retryTimes);
            }
            finally
            {
                ws.Dispose();
                Global.g_IsWSOnCalling = false;
            }
        }

        private static bool RetryConnection(IContext context, int retryTimes)
        {
            if (retryTimes > 0)
            {
                return (IsConnected(context, retryTimes -= 1));
            }
            else
            {
                return false;
            }
        }

    }
}
