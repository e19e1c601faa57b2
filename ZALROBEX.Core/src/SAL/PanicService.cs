/*
 * Sends a panic-log DataSet to the remote UpdatePanicData call and returns its bool, or false on
 * any caught failure. The password argument is the stored user password or an empty string, picked
 * by the server-version check against Global.ZALROBEXUseSOAPHeaderVersion.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class PanicService
    {
        private ServiceProvider sp;
        public PanicService(ServiceProvider sp)
        {
            this.sp = sp;
        }
        /// <summary>
        /// The general catch logs under the label "Panic.UpdateBeaconLog", which is the string to
        /// search for in the logs.
        /// </summary>
        public bool UpdatePanicLog(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.UpdatePanicData(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UpdatePanicData(data, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "Panic.UpdateBeaconLog");
                return false;
            }
        }
    }
}
