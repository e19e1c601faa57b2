// Stands in for the back office's SOAP data service (ws.asmx): the entity, evidence and inventory lists of checkpoint inspections.
using System;
using System.Data;

namespace BackOffice
{
    /// <summary>
    /// A checkpoint's owner (CP_CheckPoint.OwnerType and OwnerId) is an entity (1, 2) or an
    /// evidence item (3); the inspection sections show its fields and photos.
    /// </summary>
    public partial class DataService
    {
        /// <summary>
        /// The entity types, their fields and option lists, as the app keeps them for search and inspection.
        /// </summary>
        public DataSet GetEntityData(int userId, int siteId, string userName, string password)
        {
            UserAtSite(userName, password, siteId);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("EntityFields", "SELECT ID, FieldId, DisplayName, FieldType, EntityTypeId, ListID, Visible FROM EntityField ORDER BY ID"));
            ds.Tables.Add(store.Select("EntityTypes", "SELECT EntityTypeId, EntityType, SortOrder FROM EntityType ORDER BY SortOrder"));
            ds.Tables.Add(store.Select("EntityOptions", "SELECT EntityTypeId, ListID, OptionId, OptionName, SortOrder FROM EntityOption ORDER BY SortOrder"));
            ds.Tables.Add(store.Select("EntityOptionToShow", "SELECT EntityTypeId, FieldId, OptionId, ShowFieldId FROM EntityOptionToShow"));
            return ds;
        }

        /// <summary>
        /// The visible fields (FieldName, FieldValue) and photos (File_Data) of the entity at the checkpoint.
        /// </summary>
        public DataSet GetEntityInfo(int checkPointId, string userName, string password)
        {
            User(userName, password);
            object entityId = store.Scalar("SELECT OwnerId FROM CP_CheckPoint WHERE CheckPointID = ? AND OwnerType IN (1, 2)", checkPointId);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("Fields", "SELECT f.DisplayName AS FieldName, v.FieldValue FROM EntityValue v JOIN Entity e ON e.EntityID = v.EntityID " +
                "JOIN EntityField f ON f.EntityTypeId = -e.EntityTypeId AND f.FieldId = v.FieldId WHERE v.EntityID = ? AND f.Visible = 1 ORDER BY f.ID", entityId));
            ds.Tables.Add(store.Select("Photos", "SELECT File_Data FROM OwnerPhoto WHERE OwnerType = 1 AND OwnerId = ?", entityId));
            return ds;
        }

        /// <summary>
        /// The evidence item at the checkpoint: its name and description (FieldName, FieldValue) and photos.
        /// </summary>
        public DataSet GetEvidenceInfo(int checkPointId, string userName, string password)
        {
            User(userName, password);
            DataTable evidence = store.Select("Evidence", "SELECT e.EvidenceId, e.EvidenceName, e.Description FROM Evidence e JOIN CP_CheckPoint c ON c.OwnerId = e.EvidenceId " +
                "WHERE c.CheckPointID = ? AND c.OwnerType = 3", checkPointId);
            DataTable fields = new DataTable("Fields");
            fields.Columns.Add("FieldName", typeof(string));
            fields.Columns.Add("FieldValue", typeof(string));
            foreach (DataRow row in evidence.Rows)
            {
                fields.Rows.Add("Name", row["EvidenceName"]);
                fields.Rows.Add("Description", row["Description"]);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(fields);
            ds.Tables.Add(store.Select("Photos", "SELECT File_Data FROM OwnerPhoto WHERE OwnerType = 3 AND OwnerId = ?",
                evidence.Rows.Count == 0 ? null : evidence.Rows[0]["EvidenceId"]));
            return ds;
        }

        /// <summary>
        /// The lists of the inventory sections: the site's users, the actions, the persons who may
        /// hold an item and the dispositions.
        /// </summary>
        public DataSet GetInspectionData(int siteId, string userName, string password)
        {
            UserAtSite(userName, password, siteId);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("InventoryUsers", "SELECT u.User_ID AS UserId, u.First_Name || ' ' || u.Last_Name AS FullName FROM Users u " +
                "JOIN UserSite s ON s.User_ID = u.User_ID WHERE s.Group_ID = ? AND u.Active = 1 ORDER BY FullName", siteId));
            ds.Tables.Add(store.Select("InventoryActions", "SELECT ActionId, ActionName FROM InventoryAction ORDER BY ActionId"));
            ds.Tables.Add(store.Select("InventoryPersons", "SELECT User_ID AS UserId, First_Name || ' ' || Last_Name AS FullName FROM Users WHERE Active = 1 ORDER BY FullName"));
            ds.Tables.Add(store.Select("InventoryDispositions", "SELECT DispositionID, DispositionName FROM InventoryDisposition ORDER BY DispositionID"));
            return ds;
        }

        /// <summary>
        /// The site's entities of a type (any type for 0 or less) whose identity holds the term, 100 at most.
        /// </summary>
        public DataSet SearchEntity(int siteId, int typeId, string term, string userName, string password)
        {
            UserAtSite(userName, password, siteId);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("Entity", "SELECT EntityID, IdentityFields FROM Entity WHERE Group_ID = ? AND (? <= 0 OR EntityTypeId = ?) " +
                "AND IdentityFields LIKE ? ORDER BY IdentityFields LIMIT 100", siteId, typeId, typeId, "%" + term + "%"));
            return ds;
        }

        /// <summary>
        /// The site's evidence items whose name holds the term, 100 at most (evidence has no types).
        /// </summary>
        public DataSet SearchEvidence(int siteId, int typeId, string term, string userName, string password)
        {
            UserAtSite(userName, password, siteId);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("Evidence", "SELECT EvidenceId, EvidenceName FROM Evidence WHERE Group_ID = ? AND EvidenceName LIKE ? " +
                "ORDER BY EvidenceName LIMIT 100", siteId, "%" + term + "%"));
            return ds;
        }
    }
}
