/*
 * Fetches site inspection data and per-checkpoint entity and evidence details, and runs entity and
 * evidence searches by type id and term. Each method chooses between sending
 * ServerSettings.UserPassword and an empty string using the server-version check against
 * Global.ZALROBEXUseSOAPHeaderVersion. ServiceProvider uses that same check to decide whether to
 * attach an AuthHeader. Every failure returns null, but only the two search methods also show
 * Breadcrumb.E_SearchTimeout, so the fetch methods fail silently apart from logging.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class InspectionService
    {
        /// <summary>
        /// Shared provider; Service is read from it on each call, and disposal is left to its
        /// owner.
        /// </summary>
        private ServiceProvider sp;
        public InspectionService(ServiceProvider sp)
        {
            this.sp = sp;
        }
        /// <summary>
        /// Sends only checkPointId plus credentials; neither site id nor user id goes with this
        /// call.
        /// </summary>
        public DataSet GetEntityInfo(IContext context, int checkPointId)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetEntityInfo(checkPointId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetEntityInfo(checkPointId, Global.AppState.UserName, "");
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
                context.LogException(e, "InspectionService.GetEntityInfo");
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetEntityInfo for evidence: checkPointId in, DataSet out, or null on a
        /// caught failure.
        /// </summary>
        public DataSet GetEvidenceInfo(IContext context, int checkPointId)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetEvidenceInfo(checkPointId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetEvidenceInfo(checkPointId, Global.AppState.UserName, "");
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
                context.LogException(e, "InspectionService.GetEvidenceInfo");
                return null;
            }
        }

        /// <summary>
        /// Sends Global.AppState.SiteId as stored, with no conversion, unlike the IR calls that
        /// convert it.
        /// </summary>
        public DataSet GetInspectionData(IContext context)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetInspectionData(Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetInspectionData(Global.AppState.SiteId, Global.AppState.UserName, "");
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
                context.LogException(e, "InspectionService.GetInspectionData");
                return null;
            }
        }
        /// <summary>
        /// term is forwarded unchanged, so an empty or null term reaches the service as it is. Both
        /// catch paths warn with E_SearchTimeout whatever the cause.
        /// </summary>
        public DataSet SearchEntity(IContext context, int typeId, string term)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.SearchEntity(Global.AppState.SiteId, typeId, term, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.SearchEntity(Global.AppState.SiteId, typeId, term, Global.AppState.UserName, "");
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
                context.LogException(e, "InspectionService.SearchEntity");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }
        /// <summary>
        /// Same flow as SearchEntity, sending typeId and term to the remote SearchEvidence; returns
        /// null with a warning on any caught failure.
        /// </summary>
        public DataSet SearchEvidence(IContext context, int typeId, string term)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.SearchEvidence(Global.AppState.SiteId, typeId, term, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.SearchEvidence(Global.AppState.SiteId, typeId, term, Global.AppState.UserName, "");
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
                context.LogException(e, "InspectionService.SearchEvidenceS");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }
    }
}
