/*
 * Sends the given DataSet through UpdateWifiInfo with the app state's user name and a password
 * chosen by the server-version test, and passes back the server's true or false. Every failure
 * turns into false.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class WifiService
    {
        ServiceProvider sp;

        public WifiService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// Uploads the stored records. Failures return false without a warning, so the records
        /// stay for the next sync.
        /// </summary>
        public bool UpdateWifiInfo(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    // When the test is false, the stored password goes with the call; otherwise an
                    // empty string does.
                    return sp.Service.UpdateWifiInfo(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UpdateWifiInfo(data, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                // A network failure logs only its status; other exceptions also go to
                // LogException.
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "WifiService.UpdateWifiInfo");
                return false;
            }
        }
    }
}
