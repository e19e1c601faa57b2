/*
 * Moves asset and task records between the local store and the asset service. UpdateAsset is the
 * upload path: it reads pending rows, uploads them, rewrites local ids with the ids the service
 * returns, then sends each record's images one by one and reports whether every record came back.
 * The list, detail and barcode methods fetch data from the service, store it locally through
 * AssetData.UpdateMobileAMData and, for the list methods, turn the first table into a six-column
 * view for display. Methods that wrap the work in a using block create their own ServiceProvider
 * and dispose it on return, while those that take one leave its lifetime to the caller.
 */
using System;
using System.Data;

using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
    public class AssetManager
    {
        /// <summary>
        /// Logs the sync step and runs the upload without the follow-up download.
        /// </summary>
        public static bool Syn_Asset(IContext context, ServiceProvider sp)
        {
            context.LogDebug("Sync Asset");
            return UpdateAsset(context, sp);
        }

		/// <summary>
		/// Opens a ServiceProvider only for the length of this upload and disposes it afterwards.
		/// </summary>
		public static bool UpdateAsset(IContext context)
		{
			using (var sp = new ServiceProvider())
			{
				return UpdateAsset(context, sp);
			}
		}

        /// <summary>
        /// Defaults download to false, so no details are fetched after the upload.
        /// </summary>
        public static bool UpdateAsset(IContext context, ServiceProvider sp)
        {
            return UpdateAsset(context, sp, false);
        }

        /// <summary>
        /// Returns true when assets are disabled or nothing is pending, and false when the service
        /// returns null or any step throws. Otherwise it returns whether the service answered for
        /// every local asset and task row. With download set, it then refreshes asset details from
        /// the service and ignores that call's result code.
        /// </summary>
        public static bool UpdateAsset(IContext context, ServiceProvider sp, bool download)
        {
            context.LogDebug("Sync Asset - Update Asset");
            if (!ServerSettings.EnableAsset)
            {
                return true; // do not upload
            }
            DataSet dt_AM = AssetData.GetAMData(context);
            bool isSynced = true;
            // Both dt_Asset and dt_Task are read by name on the next line, so the data layer has
            // to supply both whenever it returns any tables.
            if (dt_AM != null && dt_AM.Tables.Count > 0)
            {
                // Upload happens only if at least one asset or task row is pending; an empty set
                // falls through with isSynced still true.
                if (dt_AM.Tables["dt_Asset"].Rows.Count + dt_AM.Tables["dt_Task"].Rows.Count > 0)
                {
                    try
                    {
                        var assetService = new AssetService(sp);
                        DataSet returnDS = assetService.UploadAM(context, dt_AM);
						if (returnDS == null)
						{
							return false;
						}
                        // sectorId, guidId and editState are shared across all the loops below, so
                        // a value set for one row stays until the next assignment.
                        var sectorId = 0;
                        var guidId = "";
                        var sectorType = (int)AssetSections.Asset;
                        var editState = 0;
                        // First pass: maps each returned AssetID back to its local row and, when
                        // the service changed either the asset id or the entity id, rewrites the
                        // local ids before any images are read.
                        foreach (DataRow item in returnDS.Tables["RetAsset"].Rows)
                        {
                            long OldId = Convert.ToInt64(item["AssetID"]);
                            // If no local row has the returned AssetID, indexing [0] throws and
                            // the catch below makes the whole upload return false.
                            long oldEntityId = Convert.ToInt64(dt_AM.Tables["Dt_Asset"].Select("AssetId='" + OldId + "'")[0]["AssetEntityId"]);
                            long NewId = Convert.ToInt64(item["NewAssetID"]);
                            long NewEntityId = Convert.ToInt64(item["NewEntityId"]);
                            DataRow[] rows = dt_AM.Tables["dt_Asset"].Select("AssetId='" + OldId + "'");
                            if (rows.Length > 0)
                            {
                                guidId = rows[0]["PP_Guid"].ToString();
                            }
                            if (OldId != NewId || oldEntityId != NewEntityId)
                            {
                                AssetData.UpdateAsset_ID(context, OldId, NewId, 
                                    oldEntityId, NewEntityId, NewEntityId);
                            }
                        }
                        // Second pass: uploads images for every local asset row, looked up by the
                        // entity id the service returned for it.
                        foreach (DataRow row in dt_AM.Tables["dt_Asset"].Rows)
                        {
                            long entityId = Convert.ToInt64(row["AssetEntityID"]);
                            long newEntityId = entityId;
                            long assetId = Convert.ToInt64(row["AssetID"]);
                            sectorId = Convert.ToInt32(row["For_Sctn"]);
                            if (returnDS != null && returnDS.Tables["RetAsset"].Rows.Count > 0)
                            {
                                foreach (DataRow itemRow in returnDS.Tables["RetAsset"].Rows)
                                {
                                    // Ids are matched as text; with no match, newEntityId stays
                                    // the local entity id and guidId keeps the value it last held.
                                    if (itemRow["AssetId"].ToString() == assetId.ToString())
                                    {
                                        newEntityId = Convert.ToInt64(itemRow["NewEntityId"]);
                                        guidId = itemRow["PP_Guid"].ToString();
                                        break;
                                    }
                                }
                            }
                            DataView amImages = AssetData.GetAssetImageMemo(context, newEntityId, -1, sectorType, false);
                            // gCounter numbers the uploaded files per asset; a skipped image uses
                            // no number because continue runs before the increment.
                            int gCounter = 1;
                            foreach (DataRow amImg in amImages.Table.Rows)
                            {
                                var image = amImg["ImageFileName"].ToString();
                                byte[] imageData;
                                // Image bytes stored in the row win; otherwise the file named by
                                // ImageFileName is read, and an image with neither is skipped.
                                if (amImg["ImageData"] != DBNull.Value && ((byte[])amImg["ImageData"]).Length > 0)
                                {
                                    imageData = (byte[])amImg["ImageData"];
                                }
                                else
                                {
                                    if (System.IO.File.Exists(image))
                                    {
                                        imageData = System.IO.File.ReadAllBytes(image);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                var imgId = Convert.ToInt32(amImg["Id"]);
                                var memo = amImg["Description"].ToString();
                                // editState is 1 for an image to send and 3 when the row is
                                // flagged DeleteFile; a DBNull flag counts as not deleted.
                                editState = 1;
                                var isDefault = Convert.ToBoolean(amImg["IsDefault"]);
                                bool deleteImg = false;
                                if (amImg["DeleteFile"] != DBNull.Value)
                                {
                                    deleteImg = Convert.ToBoolean(amImg["DeleteFile"]);
                                }
                                if (deleteImg)
                                {
                                    editState = 3;
                                }
                                DateTime now = DateTime.Now;
                                // The time parts are joined without padding, e.g. 9:05:07.042
                                // gives "9"+"5"+"7"+"42" = "95742".
                                string ms = now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
                                string fileName;
                              
                                // The extension check ignores case; anything other than .mov or
                                // .mp4 is named as .jpg.
                                if (image.ToLower().EndsWith(".mov"))
                                {
                                    fileName = String.Format("PPCAsset_{0}_{1}.mov", Math.Abs(entityId), gCounter++);                               
                                }
                                else if (image.ToLower().EndsWith(".mp4"))
                                {
                                    fileName = String.Format("PPCAsset_{0}_{1}.mp4", Math.Abs(entityId), gCounter++);
                                }
                                else
                                {
                                    // Math.Abs keeps the sign out of the name, so the first image
                                    // of entity -15 becomes PPCAsset_15_1.jpg; the local entity id
                                    // is used here even when the service assigned a new one.
                                    fileName = String.Format("PPCAsset_{0}_{1}.jpg", Math.Abs(entityId), gCounter++);                                    
                                }
                                // The final name has the form "95742---PPCAsset_15_1.jpg".
                                fileName = ms + "---" + fileName;
                                assetService.UploadAMImg(context, fileName, memo, imageData,
                                    newEntityId, sectorId, guidId, sectorType, imgId, editState, isDefault);
                                // The source file is removed only after its upload call returns;
                                // if UploadAMImg throws, the file stays and the sync returns
                                // false.
                                if (System.IO.File.Exists(image))
                                {
                                    System.IO.File.Delete(image);
                                }
                            }
                        }
                        // The asset part counts as synced only when the service returned one row
                        // per local asset row.
                        isSynced = returnDS.Tables["RetAsset"].Rows.Count == dt_AM.Tables["Dt_Asset"].Rows.Count;
                        context.LogDebug("Sync Task - Update Asset");
                        // Remaps local task ids to the ids the service assigned, before the task
                        // images are fetched by the new id.
                        foreach (DataRow row in returnDS.Tables["RetTask"].Rows)
                        {
                            long OldId = Convert.ToInt64(row["TSK_ID"]);
                            long NewID = Convert.ToInt64(row["NewTSK_ID"]);
                            AssetData.UpdateTask_ID(context, OldId, NewID);
                        }

                        // Third pass: uploads task images by the same rules as asset images, in
                        // the task section and never marked as default.
                        foreach (DataRow row in dt_AM.Tables["dt_Task"].Rows)
                        {
                            // update image for task
                            long taskId = Convert.ToInt64(row["TSK_ID"]);
                            long newTaskId = taskId;
                            sectorId = Convert.ToInt32(row["For_Type"]);
                            guidId = row["PP_Guid"].ToString();
                            // Only negative task ids are looked up in RetTask; a non-negative id
                            // is used as it is.
                            if (taskId < 0 && returnDS != null && returnDS.Tables["RetTask"].Rows.Count > 0)
                            {
                                foreach (DataRow itemRow in returnDS.Tables["RetTask"].Rows)
                                {
                                    if (itemRow["TSK_Id"].ToString() == taskId.ToString())
                                    {
                                        newTaskId = Convert.ToInt64(itemRow["NewTSK_Id"]);
                                        break;
                                    }
                                }
                            }
                            DataView amImages = AssetData.GetAssetImageMemo(context, -1, newTaskId, (int)AssetSections.Task, false);
                            int gCounter = 1;
                            foreach (DataRow amImg in amImages.Table.Rows)
                            {
                                var image = amImg["ImageFileName"].ToString();
                                byte[] imageData;
                                if (amImg["ImageData"] != DBNull.Value && ((byte[])amImg["ImageData"]).Length > 0)
                                {
                                    imageData = (byte[])amImg["ImageData"];
                                }
                                else
                                {
                                    if (System.IO.File.Exists(image))
                                    {
                                        imageData = System.IO.File.ReadAllBytes(image);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                var imageId = Convert.ToInt32(amImg["Id"]);
                                editState = 1;
                                if (Convert.ToBoolean(amImg["DeleteFile"]))
                                {
                                    editState = 3;
                                }

                                var memo = amImg["Description"].ToString();
                                DateTime now = DateTime.Now;
                                string ms = now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
                                string fileName;
                                if (image.ToLower().EndsWith(".mov"))
                                {
                                    // Task file names use the absolute local task id, not
                                    // newTaskId, e.g. the first video of task -8 is
                                    // PPCTSK_8_1.mov.
                                    fileName = String.Format("PPCTSK_{0}_{1}.mov", Math.Abs(taskId), gCounter++);
                                }
                                else if (image.ToLower().EndsWith(".mp4"))
                                {
                                    fileName = String.Format("PPCTSK_{0}_{1}.mp4", Math.Abs(taskId), gCounter++);
                                }
                                else
                                {
                                    fileName = String.Format("PPCTSK_{0}_{1}.jpg", Math.Abs(taskId), gCounter++);
                                }
                                fileName = ms + "---" + fileName;
                                assetService.UploadAMImg(context, fileName, memo, imageData,
                                    newTaskId, sectorId, guidId, (int)AssetSections.Task, imageId, editState, false);
                                if (System.IO.File.Exists(image))
                                {
                                    System.IO.File.Delete(image);
                                }
                            }
                        }
                        // Task counts are compared only if the asset counts already matched, so
                        // either mismatch alone makes the method return false.
                        if (isSynced)
                        {
                            isSynced = returnDS.Tables["RetTask"].Rows.Count == dt_AM.Tables["Dt_TASK"].Rows.Count;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged twice and a warning is shown. The method then
                        // returns false without running the download step.
                        context.LogDebug(ex.ToString());
                        context.LogException(ex, "AssetManager.UpdateAsset");
                        context.ShowWarning((int)ErrorMessages.FailSyncData, new object[0]);
                        return false;
                    }
                }
            }
            // The download also runs when nothing was pending.
            if (download)
            {
                GetAMDetail(context, (int)AssetSections.Asset);               
            }
            return isSynced;
        }

        /// <summary>
        /// Fetches barcode results in a ServiceProvider that is disposed on return; nothing is
        /// stored locally.
        /// </summary>
        public static DataSet GetAssetDetailDSByBarcode(IContext context, int docCat, string barcode)
		{
			using (var sp = new ServiceProvider())
			{
				var assetService = new AssetService(sp);
				return assetService.GetAMDetailByBarcode(context, barcode, docCat);
			}
        }

        /// <summary>
        /// Stores the given data set locally, then builds a view of its first table with EditState
        /// 0 on every row. docCat 12 reads the asset columns AssetId, AssetNumber and
        /// EntityDateTime, and any other value reads the task columns TSK_Id, Case_Number and
        /// CreateDate. DisplayName joins number and name, e.g. a DBNull number with name Pump gives
        /// "No_Number - Pump".
        /// </summary>
        public static DataView GetAssetDetailByDataSet(IContext context, int docCat, DataSet dt_AM)
        {
            AssetData.UpdateMobileAMData(context, dt_AM, docCat);
            var dt = new DataTable();
            dt.Columns.Add("EditState", Type.GetType("System.Int32"));
            dt.Columns.Add("Number", Type.GetType("System.String"));
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("DisplayName", Type.GetType("System.String"));
            dt.Columns.Add("DT", Type.GetType("System.DateTime"));
            dt.Columns.Add("docId", Type.GetType("System.Int64"));
            // An empty data set yields an empty view that still has its six columns.
            if (dt_AM != null && dt_AM.Tables.Count > 0 && dt_AM.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in dt_AM.Tables[0].Rows)
                {
                    DataRow newRow = dt.NewRow();
                    newRow["EditState"] = 0;
                    if (docCat == 12)
                    {
                        newRow["docId"] = row["AssetId"];  
                        newRow["Number"] = row["AssetNumber"];
                        newRow["DT"] = row["EntityDateTime"];
                        newRow["DisplayName"] = (row["AssetNumber"] == DBNull.Value ? "No_Number":row["AssetNumber"].ToString())
                            + " - " + row["Name"].ToString();
                    }
                    else
                    {
                        newRow["docId"] = row["TSK_Id"];  
                        newRow["Number"] = row["Case_Number"];
                        newRow["DT"] = row["CreateDate"];
                        newRow["DisplayName"] = (row["Case_Number"] == DBNull.Value ? "No_Number":row["Case_Number"].ToString())
                            + " - " + row["Name"].ToString();
                    }
                    dt.Rows.Add(newRow);
                }              
            }
            return dt.DefaultView;
        }

        /// <summary>
        /// Builds the same view as GetAssetDetailByDataSet, but from a barcode query, and a null
        /// result returns null instead of an empty view.
        /// </summary>
        public static DataView GetAMListByBarcode(IContext context, int docCat, string barcode)
        {
            var assetService = new AssetService(new ServiceProvider());
            DataSet dt_AM = assetService.GetAMDetailByBarcode(context, barcode, docCat);

            if (dt_AM == null)
            {
                return null;
            }

            AssetData.UpdateMobileAMData(context, dt_AM, docCat);

            var dt = new DataTable();
            dt.Columns.Add("EditState", Type.GetType("System.Int32"));
            dt.Columns.Add("Number", Type.GetType("System.String"));
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("DisplayName", Type.GetType("System.String"));
            dt.Columns.Add("DT", Type.GetType("System.DateTime"));
            dt.Columns.Add("docId", Type.GetType("System.Int64"));
            if (dt_AM != null && dt_AM.Tables.Count > 0 && dt_AM.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in dt_AM.Tables[0].Rows)
                {
                    DataRow newRow = dt.NewRow();
                    newRow["EditState"] = 0;
                    if (docCat == 12)
                    {
                        newRow["docId"] = row["AssetId"];  
                        newRow["Number"] = row["AssetNumber"];
                        newRow["DT"] = row["EntityDateTime"];
                        newRow["DisplayName"] = (row["AssetNumber"] == DBNull.Value ? "No_Number" : row["AssetNumber"].ToString())
                            + " - " + row["Name"].ToString();
                    }
                    else
                    {
                        newRow["docId"] = row["TSK_Id"];  
                        newRow["Number"] = row["Case_Number"];
                        newRow["DT"] = row["CreateDate"];
                        newRow["DisplayName"] = (row["Case_Number"] == DBNull.Value ? "No_Number" : row["Case_Number"].ToString())
                            + " - " + row["Name"].ToString();
                    }
                    dt.Rows.Add(newRow);
                }
            }
            return dt.DefaultView;
        }

        /// <summary>
        /// Builds the same view over a service search; completeTask and unassignedTask arrive as
        /// text and go through Convert.ToInt32, so non-numeric text throws here.
        /// </summary>
        public static DataView GetAMList(IContext context, int docCat, string search, string completeTask, string unassignedTask)
        {
            var assetService = new AssetService(new ServiceProvider());
            DataSet dt_AM = assetService.GetAMList(context, search, Convert.ToInt32(completeTask), Convert.ToInt32(unassignedTask), docCat);
            if (dt_AM == null)
            {
                return null;
            }

            AssetData.UpdateMobileAMData(context, dt_AM, docCat);

            var dt = new DataTable();
            dt.Columns.Add("EditState", Type.GetType("System.Int32"));
            dt.Columns.Add("Number", Type.GetType("System.String"));
            dt.Columns.Add("Name", Type.GetType("System.String"));
            dt.Columns.Add("DisplayName", Type.GetType("System.String"));
            dt.Columns.Add("DT", Type.GetType("System.DateTime"));
            dt.Columns.Add("docId", Type.GetType("System.Int64"));
            if (dt_AM != null && dt_AM.Tables.Count > 0 && dt_AM.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in dt_AM.Tables[0].Rows)
                {
                    DataRow newRow = dt.NewRow();
                    newRow["EditState"] = 0;
                    if (docCat == 12)
                    {
                        newRow["docId"] = row["AssetId"];  
                        newRow["Number"] = row["AssetNumber"];
                        newRow["DT"] = row["EntityDateTime"];
                        newRow["DisplayName"] = (row["AssetNumber"] == DBNull.Value ? "No_Number":row["AssetNumber"].ToString())
                            + " - " + row["Name"].ToString();
                    }
                    else
                    {
                        newRow["docId"] = row["TSK_Id"];  
                        newRow["Number"] = row["Case_Number"];
                        newRow["DT"] = row["CreateDate"];
                        newRow["DisplayName"] = (row["Case_Number"] == DBNull.Value ? "No_Number":row["Case_Number"].ToString())
                            + " - " + row["Name"].ToString();
                    }
                    dt.Rows.Add(newRow);
                }
            }
            return dt.DefaultView;
        }

        /// <summary>
        /// Reloads asset details with the search term saved for AssetMode; any exception is logged
        /// and reported as 0, the same code as an empty service response.
        /// </summary>
        public static int GetAMDetail(IContext context, int AssetMode)
        {
            using (var sp = new ServiceProvider())
            {
                try
                {
                    var searchTerm = AssetData.GetAssetSearchTerm(
                        context, AssetMode);
                    return GetAMDetail(context, sp, AssetMode, searchTerm.SearchTerm,
                        searchTerm.CompleteTask.ToString(), searchTerm.SearchTaskType.ToString());
                }
                catch (Exception ex)
                {
                    context.LogException(ex, "AssetManager.GetAMDetail");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns 1 when results are stored, 0 when the service returns nothing, -1 for too many
        /// assets, -2 for too many tasks and -3 for both. Limits are exclusive: with a limit of
        /// 500, exactly 500 assets still pass. Over-limit results are not stored.
        /// </summary>
        public static int GetAMDetail(IContext context, ServiceProvider sp, int docCat, string search, string completeTask, string unassignedTask)
        {
            var assetService = new AssetService(sp);
            DataSet dt_AM = assetService.GetAMDetail(context, search, Convert.ToInt32(completeTask), Convert.ToInt32(unassignedTask), docCat);
            if (dt_AM == null)
            {
                return 0; // failed
            }

            var countA = 0;
            var countT = 0;
            // A missing table counts as zero rows.
            if (dt_AM.Tables["Dt_Asset"] != null)
            {
                countA = dt_AM.Tables["Dt_Asset"].Rows.Count;
            }
            if (dt_AM.Tables["Dt_Task"] != null)
            {
                countT = dt_AM.Tables["Dt_Task"].Rows.Count;
            }
            // The combined case is checked first so that -3 is not hidden by the single-limit
            // checks below.
            if (countA > ServerSettings.LimitAssetNumber &&  countT > ServerSettings.LimitTaskInAssetNumber)
			{
                return -3;
			}
            if (countA > ServerSettings.LimitAssetNumber)
			{
                return -1;
			}
            if (countT > ServerSettings.LimitTaskInAssetNumber)
			{
                return -2;
			}

            AssetData.UpdateMobileAMData(context, dt_AM, docCat);

            return 1; // Success            
		}

        /// <summary>
        /// Returns true once barcode results are stored locally, and false when the service returns
        /// null.
        /// </summary>
        public static bool GetAMDetailBarcode(IContext context, ServiceProvider sp, int docCat, string barcode)
        {
            var assetService = new AssetService(sp);
            DataSet dt_AM = assetService.GetAMDetailByBarcode(context, barcode, docCat);
            if (dt_AM == null)
            {
				return false;
			}

            AssetData.UpdateMobileAMData(context, dt_AM, docCat);

            return true;
        }

        /// <summary>
        /// Passes retType 0, typeId for both the type and section arguments, and selectedId; any
        /// exception returns null.
        /// </summary>
        public static DataSet GetAMAssetList(IContext context, string searchTerm, int typeId, int AssetMode, long selectedId)
        {
            using (var sp = new ServiceProvider())
            {
                try
                {
                    var assetService = new AssetService(sp);
                    return assetService.GetAssetFormFillData(context, searchTerm, 0, typeId, typeId, AssetMode, selectedId);
                }
                catch (Exception ex)
                {
                    context.LogException(ex, "AssetManager.GetAMAssetList");
                    return null;
                }
            }
        }

        /// <summary>
        /// An exception is logged and reported as false, the same answer as a tag number that does
        /// not exist.
        /// </summary>
        public static bool ExistedAssetTagNumber(IContext context, string tagNumber, long assetId, long entityId)
        {
            using (var sp = new ServiceProvider())
            {
                try
                {
                    var assetService = new AssetService(sp);
                    return assetService.ExistedAssetTagNumber(context, tagNumber, assetId, entityId);
                }
                catch (Exception ex)
                {
                    context.LogException(ex, "AssetManager.ExistedAssetTagNumber");
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs the overload below inside its own ServiceProvider; exceptions are logged and become
        /// null.
        /// </summary>
        public static DataSet GetAssetFormFillData(IContext context, string searchTerm, int retType, int typeId, int SctnId, int AssetMode)
        {
            using (var sp = new ServiceProvider())
            {
                try
                {
                    return GetAssetFormFillData(context, sp, searchTerm, retType, typeId, SctnId, AssetMode);
                }
                catch (Exception ex)
                {
                    context.LogException(ex, "AssetManager.GetAssetFormFillData");
                    return null;
                }
            }                     
        }

        public static DataSet GetAssetFormFillData(IContext context, ServiceProvider sp, string searchTerm, int retType, int typeId, int SctnId, int docCat)
        {
            var assetService = new AssetService(sp);
            DataSet dt_AM = assetService.GetAssetFormFillData(context, searchTerm, retType, typeId, SctnId, docCat);
            if (dt_AM == null)
            {
				return null;
			}

            // Only retType 0 results are written to local storage, but every non-null result is
            // returned.
            if (retType == 0)
            {
                AssetData.UpdateMobileAMData(context, dt_AM, docCat);
            }

            return dt_AM;
        }

        /// <summary>
        /// Exceptions are logged and become null, the same as a null service result.
        /// </summary>
        public static DataSet GetSelectItemDetail(IContext context, string selectItemId, int retType, int AssetMode, int SctnId, bool isLocationSection)
        {
            using (var sp = new ServiceProvider())
            {
                try
                {
                    return GetSelectItemDetail(context, sp, selectItemId, retType, AssetMode, SctnId, isLocationSection);
                }
                catch (Exception ex)
                {
                    context.LogException(ex, "AssetManager.GetSelectItemDetail");
                    return null;
                }
            }
        }

        public static DataSet GetSelectItemDetail(IContext context, ServiceProvider sp,
            string selectItemId, int retType, int docCat, int SctnId, bool isLocationSection)
        {
            var assetService = new AssetService(sp);
            DataSet dt_AM = assetService.GetSelectItemDetail(context, selectItemId, retType, docCat, SctnId, isLocationSection);
            if (dt_AM == null)
            {
                return null;
            }
            return dt_AM;
        }

        public static int GetNewAssetID(int assetMode)
        {
            return 0;
        }

        public static bool ProcessBarcodeScan(IContext context, string BarCode, bool byScan)
		{
			// Accepts any barcode of two or more characters.
			if (BarCode.Length <= 1)
			{
				return false;
			}
            return true;
		}

        /// <summary>
        /// True when at least one element row has both Initial_Load and Attribute equal to 1.
        /// </summary>
        public static bool ContainRequiredField(DataTable elementTable)
        {
            return elementTable.Select("Initial_Load = 1 and Attribute = 1").Length != 0;
        }
    }
}
