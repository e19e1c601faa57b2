/*
 * Posts the given DataSet through UpdateXps with the app state's user name and a password picked
 * by the server-version test, returning the server's answer. Any exception becomes false.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class XpsService
    {
        ServiceProvider sp;

        public XpsService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// Uploads the stored records. Failures return false without a warning, so the records
        /// stay for the next sync.
        /// </summary>
        public bool UpdateXps(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    // The stored password is sent only when the test is false; otherwise the
                    // argument is blank.
                    return sp.Service.UpdateXps(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UpdateXps(data, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                // Here only the WebException status is logged; the general catch adds a
                // LogException entry.
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "XpsService.UpdateXps");
                return false;
            }
        }
    }
}
