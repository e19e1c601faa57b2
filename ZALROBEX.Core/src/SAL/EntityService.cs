/*
 * Wraps three remote entity lookups (entity data, search results and search IRs) and returns null
 * on failure instead of throwing. Each method picks one of two call shapes by running
 * Util.VersionCompare on Global.AppState.ZALROBEXServerVersion against
 * Global.ZALROBEXUseSOAPHeaderVersion. When that check is false, ServerSettings.UserPassword goes
 * as an argument. When it is true, an empty string goes instead, which is the same case in which
 * the ServiceProvider constructor attaches an AuthHeader. User, site and name values are read from
 * Global.AppState at call time, so they must be filled before any call.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    public class EntityService
    {
        /// <summary>
        /// Provider whose Service property every call goes through; this class never disposes it,
        /// so its lifetime belongs to whoever passed it in.
        /// </summary>
        private ServiceProvider sp;
        public EntityService(ServiceProvider sp)
        {
            this.sp = sp;
        }
        /// <summary>
        /// A WebException is logged only by its Status value, with no LogException call, while any
        /// other exception is logged in full under "EntityService.GetData". Both paths return null,
        /// so callers must treat null as failure.
        /// </summary>
        public DataSet GetData(IContext context)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetEntityData(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetEntityData(Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, "");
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
                context.LogException(e, "EntityService.GetData");
                return null;
            }
        }
        /// <summary>
        /// Two version checks nest here. The outer one, against the literal "7.7.17", chooses
        /// GetEntitySearchResults2, which also receives entityTypeId, over GetEntitySearchResults,
        /// which does not. The inner one chooses password or empty string as elsewhere. So whenever
        /// the outer check is false, entityTypeId is never sent.
        /// </summary>
        public DataSet GetSearchResults(IContext context, int entityTypeId, DataSet data)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, "7.7.17"))
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                    {
                        return sp.Service.GetEntitySearchResults2(Global.AppState.UserId, Global.AppState.SiteId, entityTypeId, data, Global.AppState.UserName, ServerSettings.UserPassword);
                    }
                    else
                    {
                        return sp.Service.GetEntitySearchResults2(Global.AppState.UserId, Global.AppState.SiteId, entityTypeId, data, Global.AppState.UserName, "");
                    }
                }
                else
                {
                    if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                    {
                        return sp.Service.GetEntitySearchResults(Global.AppState.UserId, Global.AppState.SiteId, data, Global.AppState.UserName, ServerSettings.UserPassword);
                    }
                    else
                    {
                        return sp.Service.GetEntitySearchResults(Global.AppState.UserId, Global.AppState.SiteId, data, Global.AppState.UserName, "");
                    }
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
                context.LogException(e, "EntityService.GetSearchResults");
                return null;
            }
        }
        /// <summary>
        /// Passes entityTypeId and entityId through unchanged; a null result means a caught
        /// failure, logged the same way as in GetData.
        /// </summary>
        public DataSet GetSearchIRs(IContext context, int entityTypeId, int entityId)
        {
            try
            {
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return sp.Service.GetEntitySearchIRs(Global.AppState.UserId, Global.AppState.SiteId, entityTypeId, entityId, Global.AppState.UserName, ServerSettings.UserPassword);
                }
                else
                {
                    return sp.Service.GetEntitySearchIRs(Global.AppState.UserId, Global.AppState.SiteId, entityTypeId, entityId, Global.AppState.UserName, "");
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
                context.LogException(e, "EntityService.GetSearchIRs");
                return null;
            }
        }
    }
}
