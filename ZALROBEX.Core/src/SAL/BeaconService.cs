/*
 * Sends a beacon log DataSet to the remote service for the current user and reports success as a
 * bool; any exception is logged through the caller's context and turned into false rather than
 * rethrown.
 */
using System;
using System.Data;

using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;


namespace ZALROBEX.Core.SAL
{
    public class BeaconService
    {
        ServiceProvider sp;

        public BeaconService(ServiceProvider sp)
        {
            this.sp = sp;
        }



        public bool UpdateBeaconLog(IContext context, DataSet data)
        {
            try
            {
                // When VersionCompare returns true for the server version an empty password is
                // sent; otherwise the stored ServerSettings.UserPassword goes along.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    return this.sp.Service.UploadBeaconLog(data, Global.AppState.UserName, "");
                }
                else
                {
                    return this.sp.Service.UploadBeaconLog(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
                return false;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "BeaconService.UpdateBeaconLog");
                return false;
            }
        }


    }
}
