/*
 * Fetches the signed-in user's sites, sending the user name from Global.AppState and a password
 * chosen by the server-version test. It hands back the first table's default view. An empty answer
 * and a failed call both end in null with a warning, but the warning texts differ.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class SiteService
    {
        ServiceProvider sp;

        public SiteService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// The signed-in user's sites (Group_ID, Name, GroupTimeZoneID, GroupTimeZoneName), or null
        /// with a warning when there are none or the call fails.
        /// </summary>
        public DataView GetSites(IContext context)
        {
            context.LogDebug("Get sites");
            try
            {
                DataSet result;
                // The same test as the Password property in the other services: when false, the
                // stored password is sent; otherwise an empty one is.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    result = sp.Service.GetSites(Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    result = sp.Service.GetSites(Global.AppState.UserName, "");
                }
                // A null result, no table or no rows all count as no sites.
                if (result == null || result.Tables.Count == 0 || result.Tables[0].Rows.Count == 0)
                {
                    context.ShowWarning(CoreRes.String.NoSites);
                    return null;
                }
                // DefaultView is the table's single shared view, so a sort or filter set on it
                // stays on that table.
                return result.Tables[0].DefaultView;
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
                context.LogException(e, "SiteService.GetSites");
                context.ShowWarning(CoreRes.String.FailConnectWebService);
                return null;
            }
        }
    }
}
