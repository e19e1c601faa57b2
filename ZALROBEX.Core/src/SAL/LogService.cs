/*
 * Uploads device, error and help logs and records a logout with the remote service, each method
 * returning a bool instead of throwing. The password argument is ServerSettings.UserPassword or an
 * empty string, chosen by the server-version check against Global.ZALROBEXUseSOAPHeaderVersion.
 * UploadDeviceLog and UpdateLogoutInfo return true whenever the call completes. UploadErrorLog and
 * UploadHelpLog pass on the service's own bool, so false from those two can mean either a
 * rejection or a caught failure.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class LogService
    {
        private ServiceProvider sp;
        public LogService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// Nothing UploadLog returns is read; true only means no exception was thrown.
        /// </summary>
        public bool UploadDeviceLog(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    sp.Service.UploadLog(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    sp.Service.UploadLog(data, Global.AppState.UserName, "");
                }
                return true;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "LogService.UploadDeviceLog");
                return false;
            }
        }

        /// <summary>
        /// Sends DeviceInfo.DeviceID with the user name. The password sits in the middle argument
        /// position rather than last, as in the other calls here. Uses whatever user name is in
        /// Global.AppState at call time.
        /// </summary>
        public bool UpdateLogoutInfo(IContext context)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    sp.Service.UpdateLogoutInfo(Global.AppState.UserName, ServerSettings.UserPassword, DeviceInfo.DeviceID);
                }
                else
                {
                    sp.Service.UpdateLogoutInfo(Global.AppState.UserName, "", DeviceInfo.DeviceID);
                }
                return true;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "LogService.UpdataLogoutInfo");
                return false;
            }
        }

        /// <summary>
        /// Returns ErrorLogUpdate's own bool directly, or false on any caught failure.
        /// </summary>
        public bool UploadErrorLog(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.ErrorLogUpdate(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.ErrorLogUpdate(data, Global.AppState.UserName, "");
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
                context.LogException(e, "LogService.UploadErrorLog");
                return false;
            }
        }

        /// <summary>
        /// Returns the service's UploadHelpLog bool; the general catch logs under
        /// "LogService.UpdateHelpLog".
        /// </summary>
        public bool UploadHelpLog(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.UploadHelpLog(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UploadHelpLog(data, Global.AppState.UserName, "");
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
                context.LogException(e, "LogService.UpdateHelpLog");
                return false;
            }
        }
    }
}
