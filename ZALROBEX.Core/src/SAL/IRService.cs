/*
 * Loads IR preferences and the IR database file, and uploads an IR DataSet along with sound and
 * image attachments keyed by an IR_ID. Each call sends either ServerSettings.UserPassword or an
 * empty string, chosen by the server-version check against Global.ZALROBEXUseSOAPHeaderVersion.
 * GetIRPreference writes two flags into Global.AppState rather than returning data, so code that
 * reads those flags depends on it having run. UploadSound and UploadImg return nothing, so their
 * failures show only in the log.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class IRService
    {
        private ServiceProvider sp;
        public IRService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// Reads table 0 of the preference DataSet and sets each flag only when a row with that
        /// KeyName exists: a ValueName of "0" sets it true, anything else sets it false. For
        /// example, an IRDateOccured row with ValueName "1" sets IRSetDefaultOccurDate to false,
        /// while a missing IRDateEnded row leaves IRSetDefaultEndDate unchanged. A SiteId that
        /// Convert.ToInt32 cannot convert, or a null or table-less DataSet, throws into the general
        /// catch and returns false with a warning.
        /// </summary>
        public bool GetIRPreference(IContext context)
        {
            context.LogDebug("Get IR Preference");
            try
            {
                DataSet ds;
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    ds = sp.Service.GetDefaulPreferenceSetting(Convert.ToInt32(Global.AppState.SiteId), Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    ds = sp.Service.GetDefaulPreferenceSetting(Convert.ToInt32(Global.AppState.SiteId), Global.AppState.UserName, "");
                }
                DataRow[] drcfg = ds.Tables[0].Select("KeyName = 'IRDateOccured'");
                if (drcfg.Length > 0)
                    Global.AppState.IRSetDefaultOccurDate = (drcfg[0]["ValueName"].ToString() == "0") ? true : false;
                drcfg = ds.Tables[0].Select("KeyName = 'IRDateEnded'");
                if (drcfg.Length > 0)
                    Global.AppState.IRSetDefaultEndDate = (drcfg[0]["ValueName"].ToString() == "0") ? true : false;
                return true;
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "IRService.GetIRPreference");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return false;
            }
        }

        /// <summary>
        /// SiteId goes through Convert.ToInt64 here, not the Int32 conversion used in
        /// GetIRPreference. The file comes back as raw bytes, or as null on failure.
        /// </summary>
        public byte[] GetIRDBFile(IContext context)
        {
            context.LogDebug("Get IR DB");
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetIRDBFile(Convert.ToInt64(Global.AppState.SiteId), Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetIRDBFile(Convert.ToInt64(Global.AppState.SiteId), Global.AppState.UserName, "");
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
                context.LogException(e, "IRService.GetIRDBFile");
                return null;
            }
        }

        /// <summary>
        /// When Global.IsIncludeSOPInstructFeature is true, the password argument is prefixed with
        /// the user name and an underscore. For example, user "user1" with password "pw" sends
        /// "user1_pw", and in the empty-password case the argument is "user1_". Both catch paths
        /// show Breadcrumb.E_SearchTimeout and return null.
        /// </summary>
        public DataSet UploadIR(IContext context, DataSet ds)
        {
            context.LogDebug("Upload IR");
            try
            {
                if (Global.IsIncludeSOPInstructFeature == true)
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                    {
                        return sp.Service.UploadDIR(ds, Global.AppState.UserName, Global.AppState.UserName + "_" + ServerSettings.UserPassword);
                    }
                    else
                    {
                        return sp.Service.UploadDIR(ds, Global.AppState.UserName, Global.AppState.UserName + "_");
                    }
                }
                else
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                    {
                        return sp.Service.UploadDIR(ds, Global.AppState.UserName, ServerSettings.UserPassword);
                    }
                    else
                    {
                        return sp.Service.UploadDIR(ds, Global.AppState.UserName, "");
                    }
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "IRService.GetIRDBFile");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }

        /// <summary>
        /// Sound and IR_ID are passed unchanged; nothing is returned, so a failed upload is only
        /// logged.
        /// </summary>
        public void UploadSound(IContext context, byte[] Sound, long IR_ID)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    sp.Service.UploadSound(Sound, IR_ID, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    sp.Service.UploadSound(Sound, IR_ID, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "IRService.UploadSound");
            }
        }

        /// <summary>
        /// Sends fileName and description together with the image bytes for IR_ID; as with
        /// UploadSound, failures are only logged and never reach the caller.
        /// </summary>
        public void UploadImg(IContext context, string fileName, string description, byte[] Img, long IR_ID)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    sp.Service.UploadImg(fileName, description, Img, IR_ID, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    sp.Service.UploadImg(fileName, description, Img, IR_ID, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "IRService.UploadImg");
            }
        }
    }
}
