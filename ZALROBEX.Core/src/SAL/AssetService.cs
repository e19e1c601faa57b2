/*
 * Wraps the remote asset and task calls. Each one passes the app state's user name and the
 * Password property to sp.Service, and most also send the user and site ids. A WebException logs
 * only its Status, while any other exception also goes to LogException under the method's name.
 * The screen lookups add the search-timeout warning, the upload and detail calls stay silent, and
 * the image upload alone rethrows. Only the ServiceProvider is kept between calls, so each call
 * reads the app state and server version current at that moment.
 */
using System;
using System.Data;
using System.Net;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.SAL
{
    /// <summary>
    /// Asset and task calls. docCat is the DocumentTypes value (12 assets, 14 tasks). Lookups
    /// return null after a warning when the call fails; the sync calls return null quietly.
    /// </summary>
    public class AssetService
    {
        /// <summary>
        /// Given once in the constructor and shared by every method; only its Service proxy is
        /// used.
        /// </summary>
        ServiceProvider sp;

        public AssetService(ServiceProvider sp)
        {
            this.sp = sp;
        }

        /// <summary>
        /// When the server takes credentials in the SOAP header, the password argument is sent
        /// empty; otherwise the stored password is sent.
        /// </summary>
        static string Password
        {
            get
            {
                // Checked on every read, so a change to Global.AppState.ZALROBEXServerVersion
                // takes effect on the next call. SiteService, WifiService, XpsService and
                // AuthService.GetLocationWithScope repeat the same test inline.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) == false)
                {
                    return ServerSettings.UserPassword;
                }
                return "";
            }
        }

        /// <summary>
        /// Sends the changed assets and tasks; the reply maps local ids to server ids in its
        /// RetAsset and RetTask tables.
        /// </summary>
        public DataSet UploadAM(IContext context, DataSet data)
        {
            // Logged before the call, so the debug log shows that an upload was tried even when it
            // fails.
            context.LogDebug("Upload assets");
            try
            {
                // The reply is passed on as the server sends it; each failure path below gives
                // null instead.
                return sp.Service.UploadAM(data, Global.AppState.UserId, Global.AppState.SiteId, Global.AppState.UserName, Password);
            }
            catch (WebException e)
            {
                // A network failure logs only the WebExceptionStatus, for example Timeout or
                // ConnectFailure, with no stack trace and no LogException entry.
                context.LogDebug(e.Status.ToString());
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AssetService.UploadAM");
                return null;
            }
        }

        /// <summary>
        /// A failure is logged and thrown on, so the caller keeps the image file for the next sync.
        /// </summary>
        public void UploadAMImg(IContext context, string fileName, string memo, byte[] img, long ownerId, int sectorId, string ppGuid, int sectorType, int imgId, int editState, bool isDefault)
        {
            try
            {
                sp.Service.UploadAMImg(fileName, memo, img, ownerId, sectorId, ppGuid, sectorType, imgId, editState, isDefault, Global.AppState.UserName, Password);
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                // The bare throw keeps the original stack trace for the caller; nothing is sent to
                // LogException here.
                throw;
            }
        }

        public DataSet GetAMDetailByBarcode(IContext context, string barcode, int docCat)
        {
            try
            {
                return sp.Service.GetAMDetailByBarcode(Global.AppState.UserId, Global.AppState.SiteId, barcode, docCat, Global.AppState.UserName, Password);
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                // The search-timeout text is shown for every WebException status, not only for
                // timeouts, and again for any other exception below.
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AssetService.GetAMDetailByBarcode");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }

        public DataSet GetAMList(IContext context, string search, int completeTask, int unassignedTask, int docCat)
        {
            try
            {
                // completeTask and unassignedTask are passed through as ints, unchanged.
                return sp.Service.GetAMList(Global.AppState.UserId, Global.AppState.SiteId, search, completeTask, unassignedTask, docCat, Global.AppState.UserName, Password);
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
                context.LogException(e, "AssetService.GetAMList");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }

        /// <summary>
        /// The full records matching the search, for the local store; used by the sync too, so a
        /// failure shows nothing.
        /// </summary>
        public DataSet GetAMDetail(IContext context, string search, int completeTask, int unassignedTask, int docCat)
        {
            try
            {
                // Takes the same arguments as GetAMList, but a failure only writes log entries and
                // shows no warning.
                return sp.Service.GetAMDetail(Global.AppState.UserId, Global.AppState.SiteId, search, completeTask, unassignedTask, docCat, Global.AppState.UserName, Password);
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                return null;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AssetService.GetAMDetail");
                return null;
            }
        }

        public DataSet GetAssetFormFillData(IContext context, string term, int retType, int typeId, int sctnId, int docCat, long selectedId = 0)
        {
            try
            {
                // Only the site id is sent here, not the user id; selectedId is 0 when the caller
                // leaves it out.
                return sp.Service.GetAssetFormFillData(Global.AppState.SiteId, term, retType, typeId, sctnId, docCat, selectedId, Global.AppState.UserName, Password);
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
                context.LogException(e, "AssetService.GetAssetFormFillData");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }

        public DataSet GetSelectItemDetail(IContext context, string selectItemId, int retType, int docCat, int sctnId, bool isLocationSection)
        {
            try
            {
                // selectItemId goes out as a string and isLocationSection as a bool, both
                // unchanged.
                return sp.Service.GetSelectItemDetail(Global.AppState.SiteId, selectItemId, retType, docCat, sctnId, isLocationSection, Global.AppState.UserName, Password);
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
                context.LogException(e, "AssetService.GetSelectItemDetail");
                context.ShowWarning(Breadcrumb.E_SearchTimeout);
                return null;
            }
        }

        /// <summary>
        /// True when another asset than assetId/entityId already has the tag number.
        /// </summary>
        public bool ExistedAssetTagNumber(IContext context, string tagNumber, long assetId, long entityId)
        {
            try
            {
                return sp.Service.ExistedAssetTagNumber(Global.AppState.SiteId, tagNumber, assetId, entityId, Global.AppState.UserName, Password);
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                // A failed call returns false with no warning, just as when no other asset has the
                // number, so the result alone does not tell the two cases apart.
                return false;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AssetService.ExistedAssetTagNumber");
                return false;
            }
        }
    }
}
