/*
 * Wraps the remote dispatch calls (dispatch packages, activity status, dispatch images) for the
 * logged-in user, taking user, site, device and server-version data from Global.AppState,
 * DeviceInfo and ServerSettings rather than from parameters. Each method picks its credential
 * argument from the server version and, for UpdateDP and GetDP, also from
 * Global.NewDispatchFeatureInZALROBEX, then forwards to sp.Service. Failures never propagate: a
 * WebException logs only its Status, any other exception is logged in full, and the method returns
 * false, null or -1.
 */
using System;
using System.Data;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;


namespace ZALROBEX.Core.SAL
{
    /// <summary>
    /// Dispatch calls. Throughout, when Util.VersionCompare returns true for the server version
    /// against ZALROBEXUseSOAPHeaderVersion, no stored password is sent; otherwise
    /// ServerSettings.UserPassword is sent.
    /// </summary>
    public class DspService
    {
        /// <summary>
        /// Holds the provider whose Service property carries every remote call; it is assigned only
        /// in the constructor.
        /// </summary>
        ServiceProvider sp;

        public DspService(ServiceProvider sp)
        {
            this.sp = sp;
        }


        /*
         *  UpdateDP
         */

        public bool UpdateDP(IContext context, DataSet DP, int OfficeID, long GroupID)
        {
            // The two-level branch yields four possible credential strings: the outer flag decides
            // whether the user name is prefixed, the inner version check whether the stored
            // password is included.
            try
            {
                // V3 changes
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                    {
                        // With the new dispatch feature the credential argument is the user name
                        // followed by an underscore; for user name "u1" this sends "u1_", and the
                        // branch below sends "u1_" plus the stored password.
                        return sp.Service.UpdateDP(DP, OfficeID, GroupID, Global.AppState.UserName, Global.AppState.UserName + "_");
                    }
                    else
                    {
                        return sp.Service.UpdateDP(DP, OfficeID, GroupID, Global.AppState.UserName, Global.AppState.UserName + "_" + ServerSettings.UserPassword);
                    }
                }
                // V2 changes
                else
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                    {
                        // Without the new dispatch feature no user-name prefix is added, so the
                        // credential argument is exactly what the class-level rule gives.
                        return sp.Service.UpdateDP(DP, OfficeID, GroupID, Global.AppState.UserName, "");
                    }
                    else
                    {
                        return sp.Service.UpdateDP(DP, OfficeID, GroupID, Global.AppState.UserName, ServerSettings.UserPassword);
                    }
                }
            }
            catch (System.Net.WebException webException)
            {
                // Network failures log only the WebExceptionStatus value, not the stack, and skip
                // LogException; the general catch below only sees other exception types.
                context.LogDebug(webException.Status.ToString());
                return false;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "DspService.UpdateDP");
                return false;
            }
        }


        /*
         *  GetDP
         */
        public DataSet GetDP(IContext context)
        {
            // Both returns hand the service's DataSet straight back, so a null or empty reply from
            // the server reaches the caller unchanged, just as the null returned on failure does.
            try
            {
                //V3 Changes
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                    {
                        // The request time is the device's local clock formatted as yyyy-MM-dd
                        // HH:mm:ss with a 24-hour clock, so 2:05:09 PM appears as 14:05:09 in the
                        // time part; the device model and ID are sent alongside.
                        return sp.Service.GetDP(Global.AppState.UserId, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.AppState.UserName, Global.AppState.UserName + "_", DeviceInfo.DeviceModel, DeviceInfo.DeviceID);
                    }
                    else
                    {
                        return sp.Service.GetDP(Global.AppState.UserId, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.AppState.UserName, Global.AppState.UserName + "_" + ServerSettings.UserPassword, DeviceInfo.DeviceModel, DeviceInfo.DeviceID);
                    }
                }
                //V2 changes
                else
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                    {
                        return sp.Service.GetDP(Global.AppState.UserId, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.AppState.UserName, "", DeviceInfo.DeviceModel, DeviceInfo.DeviceID);
                    }
                    else
                    {
                        return sp.Service.GetDP(Global.AppState.UserId, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Global.AppState.UserName, ServerSettings.UserPassword, DeviceInfo.DeviceModel, DeviceInfo.DeviceID);
                    }
                }

            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
                // Unlike UpdateDP and UpdateASD, a failed fetch is also surfaced to the user with
                // the NetworkFail warning before null is returned.
                context.ShowWarning(Constants.NetworkFail);
                return null;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "DspService.GetDP");
                context.ShowWarning(Constants.NetworkFail);
                return null;
            }
        }


        /*
         *  UpdateASD
         */
        public DataSet UpdateASD(IContext context, DataSet OfficerActivityStatusDS, DateTime PODate, bool fromSync)
        {
            try
            {
                // Both the current local time and PODate are formatted with the same pattern;
                // fromSync is forwarded unchanged, and on failure only logging happens, with no
                // warning shown.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    return sp.Service.UpdateASD(OfficerActivityStatusDS, Global.AppState.UserId, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), PODate.ToString("yyyy-MM-dd HH:mm:ss"), fromSync, Global.AppState.UserName, "");
                }
                else
                {
                    return sp.Service.UpdateASD(OfficerActivityStatusDS, Global.AppState.UserId, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), PODate.ToString("yyyy-MM-dd HH:mm:ss"), fromSync, Global.AppState.UserName, ServerSettings.UserPassword);
                }
            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
                return null;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "DspService.UpdateASD");
                return null;
            }
        }

        /*
         *  Update Dispatch
         */

        public bool UpdateDispatch(IContext context, DataSet dp)
        {
            try
            {
                // Calls the same remote UpdateDP as the UpdateDP method above, but fills its
                // second and third arguments with the current UserId and SiteId instead of
                // caller-supplied office and group IDs, and ignores the new-dispatch flag.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    return sp.Service.UpdateDP(dp, Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, "");
                }
                else
                {
                    return sp.Service.UpdateDP(dp, Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
                context.ShowWarning(Constants.NetworkFail);
                return false;
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "DspService.UpdateDispatch");
                context.ShowWarning(Constants.NetworkFail);
                return false;
            }
        }


        /*
         *  UploadDSPImg
         */
        public long UploadDSPImg(IContext context, string fileName, string description, byte[] Img, long EventID, string PP_GUID)
        {
            // The image bytes, file name, description, event ID and PP_GUID are passed through
            // untouched; only the credential arguments are chosen here.
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    return sp.Service.UploadDSPImg(fileName, description, Img, EventID, PP_GUID, Global.AppState.UserName, "");
                }
                else
                {
                    return sp.Service.UploadDSPImg(fileName, description, Img, EventID, PP_GUID, Global.AppState.UserName, ServerSettings.UserPassword);
                }

            }
            catch (System.Net.WebException webException)
            {
                context.LogDebug(webException.Status.ToString());
            }
            catch (Exception exception)
            {
                context.LogDebug(exception.ToString());
                context.LogException(exception, "DspService.UploadDSPImg");
            }
            // Both catch blocks fall through to here, so -1 is the single failure value; the
            // return alone does not tell a network error from any other exception.
            return -1;
        }
    }
}
