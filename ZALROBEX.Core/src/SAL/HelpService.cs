/*
 * Fetches help content as bytes and uploads user feedback in two steps. UploadFeedback sends the
 * feedback DataSet and returns an id, which UploadFeedbackFile then takes together with the file
 * bytes. Each method sends either the stored password or an empty string, depending on the
 * server-version check against Global.ZALROBEXUseSOAPHeaderVersion. Failures caught here become
 * null, -1 or false rather than exceptions.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class HelpService
    {
        private ServiceProvider sp;
        public HelpService(ServiceProvider sp)
        {
            this.sp = sp;
        }
        /// <summary>
        /// version is forwarded to GetAndroidHelp unchanged; null comes back on any caught failure.
        /// </summary>
        public byte[] GetHelpContent(IContext context, string version)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetAndroidHelp(version, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetAndroidHelp(version, Global.AppState.UserName, "");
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
                context.LogException(e, "HelpService.GetHelpContent");
                return null;
            }
        }

        /// <summary>
        /// -1 marks a caught failure, so callers must check for it before passing the id on to
        /// UploadFeedbackFile.
        /// </summary>
        public long UploadFeedback(IContext context, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.UploadFeedback(data, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UploadFeedback(data, Global.AppState.UserName, "");
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return -1;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "HelpService.UploadFeedback");
                return -1;
            }
        }

        /// <summary>
        /// Returns the service's own bool on success and false on any caught failure, so false
        /// alone does not tell a rejected upload from a network error.
        /// </summary>
        public bool UploadFeedbackFile(IContext context, long feedbackId, byte[] content)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.UploadFeedbackFile(feedbackId, content, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.UploadFeedbackFile(feedbackId, content, Global.AppState.UserName, "");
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
                context.LogException(e, "HelpService.UploadFeedbackFile");
                return false;
            }
        }
    }
}
