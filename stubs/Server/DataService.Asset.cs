// Stands in for the back office's services: the web methods of asset and maintenance-task management.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BackOffice
{
    /// <summary>
    /// Assets and tasks as AssetManager and AssetData read and send them. docCat is 12 for assets
    /// and 14 for tasks. An asset keeps its AssetID; each upload of it makes a new version, so it
    /// gets a new AssetEntityID while EntityOriginID stays the first one. Records go to the device
    /// in the tables of its own store (Dt_Asset, Dt_Task, ...), the mode's own table first.
    /// </summary>
    public partial class DataService
    {
        private const int AssetCat = 12;

        /// <summary>
        /// The asset form item that holds the tag, as the app looks it up by name.
        /// </summary>
        private const string AssetTagItem = "Asset Tag Number";

        private const int TaskCreated = 401;
        private const int TaskCompleted = 403;

        /// <summary>
        /// Keeps the uploaded assets and tasks with their values and links. RetAsset gives each
        /// uploaded asset its server ids (and a new version), RetTask each uploaded task its id.
        /// </summary>
        public DataSet UploadAM(DataSet data, int userId, int siteId, string userName, string password)
        {
            User(userName, password);
            DataTable retAsset = new DataTable("RetAsset");
            retAsset.Columns.Add("AssetID", typeof(long));
            retAsset.Columns.Add("NewAssetID", typeof(long));
            retAsset.Columns.Add("NewEntityId", typeof(long));
            retAsset.Columns.Add("PP_Guid", typeof(string));
            DataTable retTask = new DataTable("RetTask");
            retTask.Columns.Add("TSK_ID", typeof(long));
            retTask.Columns.Add("NewTSK_ID", typeof(long));

            // The uploaded entity ids and task ids, with the server's asset and task ids.
            Dictionary<long, long> assetOfEntity = new Dictionary<long, long>();
            Dictionary<long, long> taskIds = new Dictionary<long, long>();
            foreach (DataRow row in Rows(data, "Dt_Asset"))
            {
                long oldId = Convert.ToInt64(row["AssetID"]);
                DataTable old = store.Select("Asset", "SELECT * FROM Asset WHERE AssetID = ?", oldId);
                long assetId = old.Rows.Count > 0 ? oldId : Convert.ToInt64(store.Scalar("SELECT IFNULL(MAX(AssetID), 0) + 1 FROM Asset"));
                long entityId = Convert.ToInt64(store.Scalar("SELECT IFNULL(MAX(AssetEntityID), 0) + 1 FROM Asset"));
                store.Execute("DELETE FROM Asset WHERE AssetID = ?", assetId);
                store.Execute("DELETE FROM AssetText WHERE AssetID = ?", assetId);
                store.Execute("DELETE FROM AssetOption WHERE AssetID = ?", assetId);
                KeepRow("Asset", row, "AssetID", assetId, "AssetEntityID", entityId,
                    "EntityOriginID", old.Rows.Count > 0 ? old.Rows[0]["EntityOriginID"] : entityId,
                    "Group_ID", old.Rows.Count > 0 ? old.Rows[0]["Group_ID"] : siteId);
                assetOfEntity[Convert.ToInt64(row["AssetEntityID"])] = assetId;
                retAsset.Rows.Add(oldId, assetId, entityId, row["PP_Guid"]);
            }
            foreach (DataRow row in Rows(data, "Dt_Text_Asset"))
                KeepRow("AssetText", row, "AssetID", assetOfEntity[Convert.ToInt64(row["For_Asset"])]);
            foreach (DataRow row in Rows(data, "Dt_Option_Asset"))
                KeepRow("AssetOption", row, "AssetID", assetOfEntity[Convert.ToInt64(row["For_Asset"])]);

            foreach (DataRow row in Rows(data, "Dt_Task"))
            {
                long oldId = Convert.ToInt64(row["TSK_ID"]);
                DataTable old = store.Select("Task", "SELECT For_Group FROM Task WHERE TSK_ID = ?", oldId);
                long taskId = old.Rows.Count > 0 ? oldId : Convert.ToInt64(store.Scalar("SELECT IFNULL(MAX(TSK_ID), 0) + 1 FROM Task"));
                foreach (string table in new[] { "Task", "TaskText", "TaskOption", "TaskAsset" })
                    store.Execute("DELETE FROM " + table + " WHERE TSK_ID = ?", taskId);
                KeepRow("Task", row, "TSK_ID", taskId, "For_Group", old.Rows.Count > 0 ? old.Rows[0]["For_Group"] : siteId);
                // A task made on the device from a scan has no status or assignment date yet.
                store.Execute("UPDATE Task SET CreateDate = IFNULL(CreateDate, ?), Assign_Date = IFNULL(Assign_Date, IFNULL(CreateDate, ?)), " +
                    "Status = IFNULL(Status, ?) WHERE TSK_ID = ?", DateTime.Now, DateTime.Now, TaskCreated, taskId);
                taskIds[oldId] = taskId;
                retTask.Rows.Add(oldId, taskId);
            }
            foreach (DataRow row in Rows(data, "Dt_Text_Task"))
                KeepRow("TaskText", row, "TSK_ID", taskIds[Convert.ToInt64(row["For_Task"])]);
            foreach (DataRow row in Rows(data, "Dt_Option_Task"))
                KeepRow("TaskOption", row, "TSK_ID", taskIds[Convert.ToInt64(row["For_Task"])]);
            foreach (DataRow row in Rows(data, "Dt_Task_Entity"))
            {
                // The task's asset is one sent with it, or one the server knows by either entity id.
                long entityId = Convert.ToInt64(row["EntityId"]);
                object assetId = assetOfEntity.ContainsKey(entityId) ? assetOfEntity[entityId]
                    : store.Scalar("SELECT AssetID FROM Asset WHERE AssetEntityID = ? OR EntityOriginID = ?", entityId, row["EntityOriginId"]);
                if (assetId != null)
                    KeepRow("TaskAsset", row, "TSK_ID", taskIds[Convert.ToInt64(row["TSK_ID"])], "AssetID", assetId);
            }

            DataSet ds = new DataSet();
            ds.Tables.Add(retAsset);
            ds.Tables.Add(retTask);
            return ds;
        }

        /// <summary>
        /// Adds, replaces (a known image id, or the same picture again) or with edit state 3
        /// deletes a picture of an asset (ownerId its entity id) or of a task (sectorType 14).
        /// </summary>
        public void UploadAMImg(string fileName, string memo, byte[] img, long ownerId, int sectorId, string ppGuid, int sectorType, int imgId, int editState, bool isDefault, string userName, string password)
        {
            User(userName, password);
            object owner = sectorType == AssetCat
                ? store.Scalar("SELECT AssetID FROM Asset WHERE AssetEntityID = ? OR EntityOriginID = ?", ownerId, ownerId)
                : store.Scalar("SELECT TSK_ID FROM Task WHERE TSK_ID = ?", ownerId);
            if (owner == null)
                throw new ArgumentException("No such asset or task: " + ownerId);
            object existing = store.Scalar("SELECT ImgMemo_ID FROM AssetImage WHERE DocCat = ? AND OwnerID = ? AND (ImgMemo_ID = ? OR ImageData = ?)",
                sectorType, owner, imgId, img);
            if (editState == 3)
            {
                store.Execute("DELETE FROM AssetImage WHERE ImgMemo_ID = ?", existing);
                return;
            }
            if (isDefault)
                store.Execute("UPDATE AssetImage SET IsDefaultPhoto = 0 WHERE DocCat = ? AND OwnerID = ?", sectorType, owner);
            // The name comes after the device's "time---" prefix.
            int cut = fileName.IndexOf("---", StringComparison.Ordinal);
            string name = cut < 0 ? fileName : fileName.Substring(cut + 3);
            store.Execute("DELETE FROM AssetImage WHERE ImgMemo_ID = ?", existing);
            store.Execute("INSERT INTO AssetImage (ImgMemo_ID, DocCat, OwnerID, Name, p_Name, DateModified, ImageData, IsDefaultPhoto) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                existing, sectorType, owner, name, memo, DateTime.Now, img, isDefault);
        }

        /// <summary>
        /// The site's assets whose tag is the scanned code, with their open tasks.
        /// </summary>
        public DataSet GetAMDetailByBarcode(int userId, int siteId, string barcode, int docCat, string userName, string password)
        {
            User(userName, password);
            List<long> assets = Ids(store.Select("Asset", "SELECT a.AssetID FROM Asset a WHERE a.Group_ID = ? AND (" + TagOf("a") + ") = ?",
                siteId, AssetTagItem, barcode));
            List<long> tasks = Ids(store.Select("Task", "SELECT t.TSK_ID FROM Task t WHERE IFNULL(t.Status, 0) < ? AND t.TSK_ID IN " +
                "(SELECT TSK_ID FROM TaskAsset WHERE AssetID IN " + Marks(assets.Count) + ")", new object[] { TaskCompleted }.Concat(assets.Cast<object>()).ToArray()));
            return AMRecords(assets, tasks, docCat, true);
        }

        public DataSet GetAMList(int userId, int siteId, string search, int completeTask, int unassignedTask, int docCat, string userName, string password)
        {
            return Search(siteId, search, completeTask, unassignedTask, docCat, false, User(userName, password));
        }

        public DataSet GetAMDetail(int userId, int siteId, string search, int completeTask, int unassignedTask, int docCat, string userName, string password)
        {
            return Search(siteId, search, completeTask, unassignedTask, docCat, true, User(userName, password));
        }

        /// <summary>
        /// retType 1: the records (docCat's) whose values in section sctnId hold the term, as id
        /// and ItemValue. Otherwise the site's assets of type typeId (any type for -1) holding the
        /// term, with the selected one, as AssetList ("TAG - Type" names), followed by their records.
        /// </summary>
        public DataSet GetAssetFormFillData(int siteId, string term, int retType, int typeId, int sctnId, int docCat, long selectedId, string userName, string password)
        {
            User(userName, password);
            string like = "%" + (term ?? "") + "%";
            if (retType == 1)
            {
                DataSet values = new DataSet();
                values.Tables.Add(docCat == AssetCat
                    ? store.Select("Values", "SELECT a.AssetEntityID AS id, MIN(t.For_Text) AS ItemValue FROM AssetText t JOIN Asset a ON a.AssetID = t.AssetID " +
                        "WHERE a.Group_ID = ? AND t.For_Sctn = ? AND t.For_Text LIKE ? GROUP BY a.AssetEntityID", siteId, sctnId, like)
                    : store.Select("Values", "SELECT t.TSK_ID AS id, MIN(t.For_Text) AS ItemValue FROM TaskText t JOIN Task k ON k.TSK_ID = t.TSK_ID " +
                        "WHERE k.For_Group = ? AND t.For_Sctn = ? AND t.For_Text LIKE ? GROUP BY t.TSK_ID", siteId, sctnId, like));
                return values;
            }
            DataTable list = store.Select("AssetList", "SELECT a.AssetEntityID AS EntityId, a.AssetID AS AssetId, a.EntityOriginID AS EntityOriginId, " +
                "a.For_Sctn AS SectionId, IFNULL((" + TagOf("a") + "), 'Asset_' || a.AssetID) || ' - ' || IFNULL(s.Name, '') AS Name " +
                "FROM Asset a LEFT JOIN ADy_Sctn s ON s.Sctn_ID = a.For_Sctn WHERE a.Group_ID = ? " +
                "AND ((? <= 0 OR a.For_Sctn = ?) AND (? = '' OR EXISTS (SELECT 1 FROM AssetText x WHERE x.AssetID = a.AssetID AND x.For_Text LIKE ?)) " +
                "OR a.AssetEntityID = ?) ORDER BY Name", AssetTagItem, siteId, typeId, typeId, term ?? "", like, selectedId);
            return AMRecords(list.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["AssetId"])).ToList(), new List<long>(), AssetCat, false, list);
        }

        /// <summary>
        /// retType 1: the values (ItemId, FieldValue, ElementId, Sectionid) of one record
        /// (docCat's) in section sctnId. Otherwise the whole record of the asset with this entity id.
        /// </summary>
        public DataSet GetSelectItemDetail(int siteId, string selectItemId, int retType, int docCat, int sctnId, bool isLocationSection, string userName, string password)
        {
            User(userName, password);
            long id = Convert.ToInt64(selectItemId);
            if (retType != 1)
                return AMRecords(Ids(store.Select("Asset", "SELECT AssetID FROM Asset WHERE AssetEntityID = ? OR EntityOriginID = ?", id, id)), new List<long>(), AssetCat, true);
            DataSet ds = new DataSet();
            ds.Tables.Add(docCat == AssetCat
                ? store.Select("Values", "SELECT v.For_Item AS ItemId, v.Value AS FieldValue, i.For_Element AS ElementId, v.For_Sctn AS Sectionid " +
                    "FROM (SELECT AssetID, For_Sctn, For_Item, For_Text AS Value FROM AssetText UNION ALL SELECT AssetID, For_Sctn, For_Item, CAST(For_Option AS TEXT) FROM AssetOption) v " +
                    "JOIN Asset a ON a.AssetID = v.AssetID LEFT JOIN ADy_Item i ON i.Item_ID = v.For_Item WHERE a.AssetEntityID = ? AND v.For_Sctn = ?", id, sctnId)
                : store.Select("Values", "SELECT v.For_Item AS ItemId, v.Value AS FieldValue, i.For_Element AS ElementId, v.For_Sctn AS Sectionid " +
                    "FROM (SELECT TSK_ID, For_Sctn, For_Item, For_Text AS Value FROM TaskText UNION ALL SELECT TSK_ID, For_Sctn, For_Item, CAST(For_Option AS TEXT) FROM TaskOption) v " +
                    "LEFT JOIN TDy_Item i ON i.Item_ID = v.For_Item WHERE v.TSK_ID = ? AND v.For_Sctn = ?", id, sctnId));
            return ds;
        }

        /// <summary>
        /// True when another asset of the site than assetId / entityId has this tag.
        /// </summary>
        public bool ExistedAssetTagNumber(int siteId, string tagNumber, long assetId, long entityId, string userName, string password)
        {
            User(userName, password);
            return Convert.ToInt64(store.Scalar("SELECT COUNT(*) FROM Asset a WHERE a.Group_ID = ? AND a.AssetID <> ? AND a.AssetEntityID <> ? AND (" + TagOf("a") + ") = ?",
                siteId, assetId, entityId, AssetTagItem, tagNumber)) > 0;
        }

        /// <summary>
        /// The search of the asset list. Assets match the term in any of their values; tasks in
        /// their number, title, narrative, values or their assets' values. Open tasks are always
        /// in; completed and closed ones only within the last completeTask days (this year when
        /// negative). unassignedTask 1 keeps the user's tasks, 2 the unassigned ones. Each mode
        /// brings the other's related records along.
        /// </summary>
        private DataSet Search(int siteId, string search, int completeTask, int unassignedTask, int docCat, bool detail, DataRow user)
        {
            string like = "%" + (search ?? "") + "%";
            List<object> args = new List<object> { siteId, TaskCompleted };
            string tasks = "SELECT t.TSK_ID FROM Task t WHERE t.For_Group = ? AND (IFNULL(t.Status, 0) < ? OR ";
            if (completeTask >= 0)
            {
                tasks += "date(IFNULL(t.Complete_Date, t.Close_Date)) >= date('now', 'localtime', ?))";
                args.Add("-" + completeTask + " days");
            }
            else
                tasks += "strftime('%Y', IFNULL(t.Complete_Date, t.Close_Date)) = strftime('%Y', 'now', 'localtime'))";
            if (unassignedTask == 1)
            {
                tasks += " AND t.AssigneeId = ?";
                args.Add(user["User_ID"]);
            }
            else if (unassignedTask == 2)
                tasks += " AND t.AssigneeId IS NULL";

            List<long> assetIds;
            List<long> taskIds;
            if (docCat == AssetCat)
            {
                assetIds = Ids(store.Select("Asset", "SELECT a.AssetID FROM Asset a WHERE a.Group_ID = ? AND (? = '' OR EXISTS " +
                    "(SELECT 1 FROM AssetText x WHERE x.AssetID = a.AssetID AND x.For_Text LIKE ?))", siteId, search ?? "", like));
                args.AddRange(assetIds.Cast<object>());
                taskIds = Ids(store.Select("Task", tasks + " AND t.TSK_ID IN (SELECT TSK_ID FROM TaskAsset WHERE AssetID IN " + Marks(assetIds.Count) + ")", args.ToArray()));
            }
            else
            {
                args.AddRange(new object[] { search ?? "", like, like, like, like, like });
                taskIds = Ids(store.Select("Task", tasks + " AND (? = '' OR t.Case_Number LIKE ? OR t.Title LIKE ? OR t.Narrative LIKE ? " +
                    "OR EXISTS (SELECT 1 FROM TaskText x WHERE x.TSK_ID = t.TSK_ID AND x.For_Text LIKE ?) " +
                    "OR EXISTS (SELECT 1 FROM TaskAsset k JOIN AssetText x ON x.AssetID = k.AssetID WHERE k.TSK_ID = t.TSK_ID AND x.For_Text LIKE ?))", args.ToArray()));
                assetIds = Ids(store.Select("Asset", "SELECT DISTINCT AssetID FROM TaskAsset WHERE TSK_ID IN " + Marks(taskIds.Count), taskIds.Cast<object>().ToArray()));
            }
            return AMRecords(assetIds, taskIds, docCat, detail);
        }

        /// <summary>
        /// The records in the tables and columns AssetData.UpdateMobileAMData stores, with
        /// AssetNumber/Case_Number and Name for the lists. Text rows come without Dt_ID, so the
        /// device numbers them itself. A given list table comes first.
        /// </summary>
        private DataSet AMRecords(List<long> assetIds, List<long> taskIds, int docCat, bool withImages, DataTable list = null)
        {
            object[] assets = assetIds.Cast<object>().ToArray();
            object[] tasks = taskIds.Cast<object>().ToArray();
            string inAssets = Marks(assets.Length);
            string inTasks = Marks(tasks.Length);
            List<DataTable> assetTables = new List<DataTable>
            {
                store.Select("Dt_Asset", "SELECT a.AssetID AS AssetId, a.AssetEntityID AS AssetEntityId, a.For_Sctn, a.EntityDateTime, a.EntityEditorID AS EntityEditorId, " +
                    "0 AS Changed, a.PP_GUID, a.EntityOriginID AS EntityOriginId, (" + TagOf("a") + ") AS AssetNumber, s.Name " +
                    "FROM Asset a LEFT JOIN ADy_Sctn s ON s.Sctn_ID = a.For_Sctn WHERE a.AssetID IN " + inAssets + " ORDER BY a.EntityDateTime DESC",
                    new object[] { AssetTagItem }.Concat(assets).ToArray()),
                store.Select("Dt_Text_Asset", "SELECT NULL AS Dt_ID, a.AssetEntityID AS For_Asset, t.For_Sctn, t.For_Item, t.For_Text, t.Add_Num " +
                    "FROM AssetText t JOIN Asset a ON a.AssetID = t.AssetID WHERE t.AssetID IN " + inAssets, assets),
                store.Select("Dt_Option_Asset", "SELECT o.rowid AS Dt_ID, a.AssetEntityID AS For_Asset, o.For_Sctn, o.For_Item, o.For_Option, o.Add_Num " +
                    "FROM AssetOption o JOIN Asset a ON a.AssetID = o.AssetID WHERE o.AssetID IN " + inAssets, assets)
            };
            List<DataTable> taskTables = new List<DataTable>
            {
                store.Select("Dt_Task", "SELECT t.TSK_ID AS TSK_Id, t.For_Type, t.For_Group, t.Assign_Date, t.Empl_ID_Assign_To, t.Status, t.Disposition, t.CreateDate, " +
                    "t.Complete_Date, t.Close_Date, t.LocationSectionID, 0 AS Changed, t.Narrative, t.PP_GUID, t.Title, t.Due_Date, t.Latitude, t.Longitude, t.LayerId, " +
                    "t.For_Ticket, t.Case_Number, t.AssigneeId, t.MGroupId, t.SeverityID, t.TimeZoneId, y.Name " +
                    "FROM Task t LEFT JOIN TDy_Type y ON y.Type_ID = t.For_Type WHERE t.TSK_ID IN " + inTasks + " ORDER BY t.Assign_Date DESC", tasks),
                store.Select("Dt_Text_Task", "SELECT NULL AS Dt_ID, TSK_ID AS For_Task, For_Sctn, For_Item, For_Text, Add_Num FROM TaskText WHERE TSK_ID IN " + inTasks, tasks),
                store.Select("Dt_Option_Task", "SELECT NULL AS Dt_Id, TSK_ID AS For_Task, For_Sctn, For_Item, For_Option, Add_Num FROM TaskOption WHERE TSK_ID IN " + inTasks, tasks),
                store.Select("Dt_Task_Entity", "SELECT a.AssetEntityID AS EntityId, k.TSK_ID, k.Add_Num, k.EntityTypeId, a.EntityOriginID AS EntityOriginId " +
                    "FROM TaskAsset k JOIN Asset a ON a.AssetID = k.AssetID WHERE k.TSK_ID IN " + inTasks, tasks)
            };
            if (withImages)
            {
                assetTables.Add(store.Select("Dt_Image_Asset", "SELECT i.ImgMemo_ID, 1 AS Updated, a.AssetEntityID AS For_Asset, i.Name, i.p_Name, i.DateModified, " +
                    "i.ImageData, a.PP_GUID, i.IsDefaultPhoto FROM AssetImage i JOIN Asset a ON a.AssetID = i.OwnerID WHERE i.DocCat = ? AND i.OwnerID IN " + inAssets,
                    new object[] { AssetCat }.Concat(assets).ToArray()));
                taskTables.Add(store.Select("Dt_Image_Task", "SELECT ImgMemo_ID, 1 AS Updated, OwnerID AS For_Task, Name, p_Name, DateModified, ImageData " +
                    "FROM AssetImage WHERE DocCat <> ? AND OwnerID IN " + inTasks, new object[] { AssetCat }.Concat(tasks).ToArray()));
            }
            DataSet ds = new DataSet();
            if (list != null)
                ds.Tables.Add(list);
            foreach (DataTable table in docCat == AssetCat ? assetTables.Concat(taskTables) : taskTables.Concat(assetTables))
                ds.Tables.Add(table);
            return ds;
        }

        /// <summary>
        /// SQL giving the tag of the asset aliased so; it takes AssetTagItem as its parameter.
        /// </summary>
        private static string TagOf(string alias)
        {
            return "SELECT g.For_Text FROM AssetText g JOIN ADy_Item n ON n.Item_ID = g.For_Item AND n.For_Sctn = g.For_Sctn " +
                "WHERE g.AssetID = " + alias + ".AssetID AND n.Name = ? ORDER BY g.Add_Num LIMIT 1";
        }

        private static List<long> Ids(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[0])).ToList();
        }

        private static IEnumerable<DataRow> Rows(DataSet data, string table)
        {
            if (data == null || data.Tables[table] == null)
                return new DataRow[0];
            return data.Tables[table].Rows.Cast<DataRow>();
        }
    }
}
