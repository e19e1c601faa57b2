/*
 * Checks locally cached checkpoints before they are saved and keeps scope location data current.
 * ValidateCheckpoint runs its checks in order and stops at the first failure with a single
 * warning. UpdateScopeLocations fetches locations behind a static flag that stays set after the
 * first call. The rest parse location strings, detect unsynced checkpoints and build the
 * owner-type choices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
    public class CPManager
    {
        /// <summary>
        /// Set by the first UpdateScopeLocations call, whether or not the feature was enabled, so
        /// later calls skip the service.
        /// </summary>
        public static bool ScopeLocationUpdated;

        /// <summary>
        /// Checks in order: the cached row exists, the name is non-empty and unique among other
        /// checkpoints, the scope is not -1, and the barcode is non-empty and unique. A missing
        /// cached row fails without a warning.
        /// </summary>
        public static bool ValidateCheckpoint(IContext context, long checkpointId)
        {
            var row = CPData.GetCachedCP(context, checkpointId);
            if (row == null)
            {
                return false;
            }

            var cpName = row["CheckPointName"].ToString();
            if (string.IsNullOrEmpty(cpName))
            {
                context.ShowWarning((int)ErrorMessages.CPNameEmpty, new object[0]);
                return false;
            }
            // Single quotes are doubled for DataTable filter syntax, and the checkpoint's own id
            // is excluded so it does not match itself.
            var nameCheckRows = Global.g_InitialInfo.TCPCheckPoint.Select(
                String.Format("CheckPointName = '{0}' and CheckPointID <> {1}", cpName.Replace("'", "''"), checkpointId));
            if (nameCheckRows.Length > 0)
            {                
                context.ShowWarning((int)ErrorMessages.CPNameDuplicate, new object[0]);
                return false;
            }

			if (Convert.ToInt32(row["CheckPointDFID"]) == -1)
            {
                context.ShowWarning((int)ErrorMessages.CPScopeRequired, new object[0]);                
                return false;
            }

            var barcode = row["CheckPointBarCode"].ToString();
            if (string.IsNullOrEmpty(barcode))
            {
                context.ShowWarning((int)ErrorMessages.CPBarcodeEmpty, new object[0]);
                return false;
            }
            var barcodeCheckRows = Global.g_InitialInfo.TCPCheckPoint.Select(String.Format("CheckPointBarCode = '{0}' and CheckPointID <> {1}", barcode.Replace("'", "''"), checkpointId));
            if (barcodeCheckRows.Length > 0)
            {                
                context.ShowWarning((int)ErrorMessages.CPBarcodeDuplicate, new object[0]);
                return false;
            }       

            return true;
        }

        public static List<ItemOption> GetItemOptionList(string locationStr)
        {
            var tmp = new List<ItemOption>();
            // Keeps the text between a leading "digits::" and the whitespace before "|", then
            // reads it as id:option pairs. Example: "7::3:5:9:2 |Hall" becomes "3:5:9:2", giving
            // (3,5) and (9,2). An odd trailing element is ignored, and a non-numeric one makes
            // int.Parse throw.
            var arr = Regex.Replace(locationStr, @"\d+\:\:(.+?)\s+\|.+", "$1").Split(':');
            for (int i = 0; i < arr.Length / 2; i++)
            {
                tmp.Add(new ItemOption { ItemId = int.Parse(arr[i * 2]), OptionId = int.Parse(arr[i * 2 + 1]) });
            }
            return tmp;
        }

        public static bool ExistUnsyncCheckpoints()
        {
            if (!ServerSettings.EnableCheckpointManagement)
            {
                return false;
            }
            // Any checkpoint row with a non-zero EditState counts as unsynced.
            var count = Global.g_InitialInfo.TCPCheckPoint.Select(
                    "EditState <> 0").Length;
            return count != 0;
        }

        public static void UpdateScopeLocations(IContext context, ServiceProvider sp)
        {
            if (!ScopeLocationUpdated)
            {
                if (ServerSettings.EnableCheckpointManagement)
                {
                    context.LogDebug("Update ScopeLocations");
                    var authService = new AuthService(sp);
                    var data = authService.GetLocationWithScope(context, Global.AppState.SiteId, Global.AppState.UserName, ServerSettings.UserPassword);
                    DBData.UpdateScopeLocations(context, data);
                }
                ScopeLocationUpdated = true;
            }
        }

        /// <summary>
        /// Entry 0 is always present, while 1, 2 and 3 are added only when inspection, inventory or
        /// evidence are enabled. A tuple's list position can therefore differ from its int value.
        /// </summary>
        public static List<Tuple<int, string>> GetOwnerTypes(IContext context)
        {
            var ownerTypes = new List<Tuple<int, string>>();
            ownerTypes.Add(new Tuple<int, string>(0, context.GetResourceString((int)PCommunityPlace.ConstString.Tags_Resource_AppGeneral_Name_AllLocations, new object[0])));
            if (ServerSettings.EnableInspection)
            {
                ownerTypes.Add(new Tuple<int, string>(1, context.GetResourceString((int)PCommunityPlace.ConstString.Tags_Resource_AppGeneral_Name_LocationsWithIR, new object[0])));
            }
            if (ServerSettings.EnableInventory)
            {
                ownerTypes.Add(new Tuple<int, string>(2, context.GetResourceString((int)PCommunityPlace.ConstString.Tags_Resource_AppGeneral_Name_LocationsWithFA, new object[0])));
            }
            if (ServerSettings.EnableEvidence)
            {
                ownerTypes.Add(new Tuple<int, string>(3, context.GetResourceString((int)PCommunityPlace.ConstString.Tags_Resource_AppGeneral_Name_LocationsWithChainOfCustody, new object[0])));
            }
            return ownerTypes;
        }
    }
}
