/*
 * Sends schedule, activity and checkpoint updates to the remote service and loads activities, each
 * through the ServiceProvider given at construction. Every method builds the same argument list
 * twice, differing only in whether ServerSettings.UserPassword or an empty string is sent, chosen
 * by comparing the stored server version with Global.ZALROBEXUseSOAPHeaderVersion. The two
 * timestamped calls format the device's local clock as "yyyy-MM-dd HH:mm:ss", so no offset or time
 * zone travels with the value. UpdateScheduleByShiftTemplate reports failure as false plus a
 * warning, while the DataSet methods report it as null with no warning.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class GTService
    {
        /// <summary>
        /// Shared provider; calls read its Service property each time, and disposal is left to the
        /// owner.
        /// </summary>
        private ServiceProvider sp;
        public GTService(ServiceProvider sp)
        {
            this.sp = sp;
        }
        /// <summary>
        /// Returns true once the remote call completes without throwing; nothing the call returns
        /// is read. Both catch paths show Breadcrumb.E_GTTimeout, so the user sees the same warning
        /// even for failures that are not timeouts.
        /// </summary>
        public bool UpdateScheduleByShiftTemplate(IContext context, int shiftTemplateId)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {

                    sp.Service.UpdateScheduleByShiftTemplate(Global.AppState.UserId,
                            Global.AppState.SiteId, shiftTemplateId,
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    sp.Service.UpdateScheduleByShiftTemplate(Global.AppState.UserId,
                            Global.AppState.SiteId, shiftTemplateId,
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.AppState.UserName, "");

                }
                return true;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(Breadcrumb.E_GTTimeout);
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "GTService.UpdateScheduleByShiftTemplate");
                context.ShowWarning(Breadcrumb.E_GTTimeout);
                return false;
            }
        }

        /// <summary>
        /// Sends ds with locationPageID and returns the DataSet the service sends back, or null on
        /// failure. The "Update Activities" debug line is written before the try, so it appears
        /// even when the call then fails.
        /// </summary>
        public DataSet UpdateDA(IContext context, DataSet ds, long locationPageID)
        {
            context.LogDebug("Update Activities");
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.UpdateDA(ds,
                        Global.AppState.UserId,
                        Global.AppState.SiteId,
                        locationPageID,
                        Global.AppState.UserName,
                        ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UpdateDA(ds,
                        Global.AppState.UserId,
                        Global.AppState.SiteId,
                        locationPageID,
                        Global.AppState.UserName,
                        "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "GTService.UpdateDA");
                return null;
            }
        }

        /// <summary>
        /// Calls GetDA2 with ServerSettings.ShiftTemplateMode as read at call time, so a change to
        /// that setting takes effect on the next load; null means the load failed.
        /// </summary>
        public DataSet GetDA(IContext context, DataSet ds)
        {
            context.LogDebug("Load Activities");
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetDA2(Global.AppState.UserId, Global.AppState.SiteId,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ds, ServerSettings.ShiftTemplateMode, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetDA2(Global.AppState.UserId, Global.AppState.SiteId,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ds, ServerSettings.ShiftTemplateMode, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "GTService.GetDA");
                return null;
            }
        }

        /// <summary>
        /// Unlike the other methods here, sends only SiteId, not UserId, alongside the checkpoint
        /// DataSet. Returns the service's DataSet, or null on a caught failure.
        /// </summary>
        public DataSet UpdateCheckpoints(IContext context, DataSet ds)
        {
            context.LogDebug("Update checkpoints");
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.UpdateCheckPoints(ds, Global.AppState.SiteId,
                        Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UpdateCheckPoints(ds, Global.AppState.SiteId,
                        Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "GTService.UpdateCheckpoints");
                return null;
            }
        }
    }
}
