/*
 * Downloads the zipped post order only when the server's post-order date is newer than the date
 * held in the POInfo passed in, updating that object along the way. Three remote calls run in
 * order: PostOrderDate for the comparison, GetPostOrderLevel to set info.Level, and ZipPostOrder
 * to fetch the bytes. A null return means either that nothing newer exists or that a call failed,
 * so the return value alone cannot tell these apart.
 */
using System;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class POService
    {
        private ServiceProvider sp;
        public POService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// prevDate stays null until the date check passes, so a failure in PostOrderDate restores
        /// nothing. Equal dates count as up to date: when info.DateUpdated equals the server date,
        /// null comes back and no further call is made. A null info throws at the comparison and
        /// ends in the general catch.
        /// </summary>
        public byte[] GetPostOrder(IContext context, POInfo info)
        {
            DateTime? prevDate = null;
            try
            {
                DateTime dt;
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    dt = sp.Service.PostOrderDate(Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    dt = sp.Service.PostOrderDate(Global.AppState.SiteId, Global.AppState.UserName, "");
                }

                if (info.DateUpdated >= dt)
                {
                    return null;
                }
                // info is changed before the level and zip calls. If a later call throws, the
                // previous date is put back, while info keeps whatever level was set.
                prevDate = info.DateUpdated;
                info.DateUpdated = dt;

                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    info.Level = sp.Service.GetPostOrderLevel(Convert.ToString(Global.AppState.SiteId), Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    info.Level = sp.Service.GetPostOrderLevel(Convert.ToString(Global.AppState.SiteId), Global.AppState.UserName, "");
                }
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    // The third argument is true when LastSiteId differs from SiteId, and the user
                    // name is passed twice.
                    return sp.Service.ZipPostOrder(info.DateUpdated, Convert.ToString(Global.AppState.SiteId), Global.AppState.LastSiteId != Global.AppState.SiteId,
                        Global.AppState.UserName, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.ZipPostOrder(info.DateUpdated, Convert.ToString(Global.AppState.SiteId), Global.AppState.LastSiteId != Global.AppState.SiteId,
                        Global.AppState.UserName, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                if (prevDate.HasValue) info.DateUpdated = prevDate.Value;
                context.LogDebug(e.Status.ToString());
                return null;
            }
            catch (Exception e)
            {
                if (prevDate.HasValue) info.DateUpdated = prevDate.Value;
                context.LogDebug(e.ToString());
                context.LogException(e, "POService.GetPostOrder");
                return null;
            }
        }
    }
}
