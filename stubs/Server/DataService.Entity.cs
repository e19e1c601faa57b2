// Stands in for the back office's services: the web methods of the entity search.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BackOffice
{
    /// <summary>
    /// Searches the entities (Entity, EntityValue, OwnerPhoto) by the form EntitySearchHome
    /// fills: the data's first table holds the options chosen (FieldId, OptionId), its second the
    /// texts typed (FieldId, FieldValue), as EntityData.GetSettings reads them. A type the app
    /// lists as -n is the entities' type n.
    /// </summary>
    public partial class DataService
    {
        public DataSet GetEntitySearchResults(int userId, int siteId, DataSet data, string userName, string password)
        {
            User(userName, password);
            object type = data.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()).Select(r => r["EntityTypeId"]).FirstOrDefault();
            return EntitySearch(siteId, type == null ? 0 : Convert.ToInt32(type), data);
        }

        public DataSet GetEntitySearchResults2(int userId, int siteId, int entityTypeId, DataSet data, string userName, string password)
        {
            User(userName, password);
            return EntitySearch(siteId, entityTypeId, data);
        }

        /// <summary>
        /// The reports (title, description) about the entity: those on file and those the devices
        /// sent with it (UploadDIR keeps them as IR_Dt_IR and IR_Dt_Entity, under the type's positive id), newest first.
        /// </summary>
        public DataSet GetEntitySearchIRs(int userId, int siteId, int entityTypeId, int entityId, string userName, string password)
        {
            User(userName, password);
            string sql = "SELECT Title AS title, Description AS description, Report_Date FROM EntityIR WHERE EntityID = ?";
            List<object> args = new List<object> { entityId };
            if (store.HasTable("IR_Dt_Entity") && store.HasColumn("IR_Dt_IR", "Title"))
            {
                sql += " UNION ALL SELECT r.Title, r.Narrative, r.Report_Date FROM IR_Dt_IR r JOIN IR_Dt_Entity x ON x.IR_ID = r.IR_ID WHERE x.EntityId = ? AND x.EntityTypeId = ABS(?)";
                args.Add(entityId);
                args.Add(entityTypeId);
            }
            return DataSetOf(store.Select("IRs", sql + " ORDER BY Report_Date DESC", args.ToArray()));
        }

        /// <summary>
        /// The site's entities of the type (any for 0) holding every text typed and, for each field
        /// with options chosen, one of them; at most the site's EntitySearch.Limit (100 unless
        /// set). Entities (id, description) come with their photos (id, FileData) and their values.
        /// </summary>
        private DataSet EntitySearch(int siteId, int entityTypeId, DataSet data)
        {
            string sql = "SELECT e.EntityID AS id, e.IdentityFields AS description FROM Entity e WHERE e.Group_ID = ? AND (? = 0 OR e.EntityTypeId = ?)";
            List<object> args = new List<object> { siteId, entityTypeId, -entityTypeId };
            foreach (DataRow text in data.Tables[1].Rows.Cast<DataRow>().Where(r => r["FieldValue"].ToString().Trim() != ""))
            {
                sql += " AND EXISTS (SELECT 1 FROM EntityValue v WHERE v.EntityID = e.EntityID AND v.FieldId = ? AND v.FieldValue LIKE ?)";
                args.Add(text["FieldId"]);
                args.Add("%" + text["FieldValue"].ToString().Trim() + "%");
            }
            foreach (IGrouping<string, DataRow> field in data.Tables[0].Rows.Cast<DataRow>().GroupBy(r => r["FieldId"].ToString()))
            {
                sql += " AND EXISTS (SELECT 1 FROM EntityValue v WHERE v.EntityID = e.EntityID AND v.FieldId = ? AND v.FieldValue IN " + Marks(field.Count()) + ")";
                args.Add(field.Key);
                args.AddRange(field.Select(r => r["OptionId"].ToString()));
            }
            object limit = store.Scalar("SELECT keyValue FROM Settings WHERE keyName = ? AND (Group_ID = ? OR Group_ID IS NULL) ORDER BY Group_ID IS NULL LIMIT 1",
                "EntitySearch.Limit", siteId);
            args.Add(limit ?? 100);
            DataTable entities = store.Select("Entities", sql + " ORDER BY e.IdentityFields LIMIT ?", args.ToArray());

            object[] ids = entities.Rows.Cast<DataRow>().Select(r => r["id"]).ToArray();
            DataSet ds = DataSetOf(entities);
            ds.Tables.Add(store.Select("Photos", "SELECT OwnerId AS id, File_Data AS FileData FROM OwnerPhoto WHERE OwnerType = 1 AND OwnerId IN " + Marks(ids.Length) +
                " GROUP BY OwnerId", ids));
            // Their values as the answers of an IR section about them: type n is section n, field f its item f;
            // the options chosen (a field with a list), then the texts.
            string values = "SELECT v.EntityID AS EntityId, e.EntityTypeId AS Sctn_ID, v.FieldId AS Item_Id, v.FieldValue AS {0} FROM EntityValue v " +
                "JOIN Entity e ON e.EntityID = v.EntityID JOIN EntityField f ON f.FieldId = v.FieldId AND f.EntityTypeId = -e.EntityTypeId " +
                "WHERE f.ListID IS {1} NULL AND v.EntityID IN " + Marks(ids.Length);
            ds.Tables.Add(store.Select("Options", string.Format(values, "Option_Id", "NOT"), ids));
            ds.Tables.Add(store.Select("Texts", string.Format(values, "Text_Value", ""), ids));
            return ds;
        }
    }
}
