/*
 * Keeps a local SQLite copy of entity definitions (types, fields, option lists and the
 * EntityOptionToShow links) and of the option and text values stored per entity type, and reshapes
 * those tables for callers. UpdateData replaces the four definition tables wholesale from a
 * four-table DataSet. The Get* readers rename columns into Sctn_ID, Element_ID, Item_ID and
 * Option_ID style rows, and UpdateSettings writes values back using the same Item_ID, Option_ID
 * and Text names. Every method opens its own DBConnect and closes and disposes it in finally.
 * Errors are logged through LogException and swallowed, so callers get null, an empty or partial
 * list, or a fallback string instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Xamarin.Essentials;

namespace ZALROBEX.Core.DAL
{
    public class EntityData
    {
        /// <summary>
        /// Expects ds.Tables[0] to [3] to hold EntityFields, EntityTypes, EntityOptions and
        /// EntityOptionToShow rows in that order, each with the columns named in its insert. If
        /// Open returns false, nothing is changed.
        /// </summary>
        public static void UpdateData(IContext context, DataSet ds)
        {
            DBConnect dbConnect = new DBConnect(context);
            try
            {
                if (dbConnect.Open())
                {
                    // The deletes and all inserts share one transaction, so a failing row skips
                    // CommitTransaction and reaches RollbackTransation in the catch.
                    dbConnect.StartTransaction();
                    // Clears all four tables for every entity type before inserting. Nothing is
                    // merged, so rows absent from ds are gone after the commit.
                    dbConnect.ExecuteNonQuery("delete from EntityFields; delete from EntityTypes; delete from EntityOptions; delete from EntityOptionToShow;");

                    // ID is copied from the source row, and GetElements orders fields by it, so it
                    // sets the order of an entity type's fields.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                        dbConnect.ExecuteNonQuery(
                            "insert into EntityFields (ID, FieldId, DisplayName, FieldType, EntityTypeId, ListID, Visible) values (@ID, @FieldId, @DisplayName, @FieldType, @EntityTypeId, @ListID, @Visible);",
                            new SqliteParameter("@ID", dr["ID"]),
                            new SqliteParameter("@FieldId", dr["FieldId"]),
                            new SqliteParameter("@DisplayName", dr["DisplayName"]),
                            new SqliteParameter("@FieldType", dr["FieldType"]),
                            new SqliteParameter("@EntityTypeId", dr["EntityTypeId"]),
                            new SqliteParameter("@ListID", dr["ListID"]),
                            new SqliteParameter("@Visible", dr["Visible"])
                        );

                    foreach (DataRow dr in ds.Tables[1].Rows)
                        dbConnect.ExecuteNonQuery(
                            "insert into EntityTypes (EntityTypeId, EntityType, SortOrder) values (@EntityTypeId, @EntityType, @SortOrder);",
                            new SqliteParameter("@EntityTypeId", dr["EntityTypeId"]),
                            new SqliteParameter("@EntityType", dr["EntityType"]),
                            new SqliteParameter("@SortOrder", dr["SortOrder"])
                        );

                    foreach (DataRow dr in ds.Tables[2].Rows)
                        dbConnect.ExecuteNonQuery(
                            "insert into EntityOptions (EntityTypeId, ListID, OptionId, OptionName, SortOrder) values (@EntityTypeId, @ListID, @OptionId, @OptionName, @SortOrder);",
                            new SqliteParameter("@EntityTypeId", dr["EntityTypeId"]),
                            new SqliteParameter("@ListID", dr["ListID"]),
                            new SqliteParameter("@OptionId", dr["OptionId"]),
                            new SqliteParameter("@OptionName", dr["OptionName"]),
                            new SqliteParameter("@SortOrder", dr["SortOrder"])
                        );

                    foreach (DataRow dr in ds.Tables[3].Rows)
                        dbConnect.ExecuteNonQuery(
                            "insert into EntityOptionToShow (EntityTypeId, FieldId, OptionId, ShowFieldId) values (@EntityTypeId, @FieldId, @OptionId, @ShowFieldId);",
                            new SqliteParameter("@EntityTypeId", dr["EntityTypeId"]),
                            new SqliteParameter("@FieldId", dr["FieldId"]),
                            new SqliteParameter("@OptionId", dr["OptionId"]),
                            new SqliteParameter("@ShowFieldId", dr["ShowFieldId"])
                        );
                    dbConnect.CommitTransaction();
                }
            }
            catch (Exception exp)
            {
                // The exception is logged but not rethrown, so the caller cannot tell that the
                // update failed.
                dbConnect.RollbackTransation();
                dbConnect.LogException(exp, "EntityData.UpdateData");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }
        }

        /// <summary>
        /// Returns every entity type, whether its id is negative or positive, as NameValue pairs of
        /// EntityType name and EntityTypeId text, ordered by SortOrder. The list is empty if Open
        /// fails, and holds only the rows read before any error.
        /// </summary>
        public static List<NameValue> GetEntityTypes(IContext context)
        {
            List<NameValue> items = new List<NameValue>();
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    using (SqliteDataReader reader = dbConnect.ExecuteReader("select * from EntityTypes order by SortOrder"))
                    {
                        while (reader.Read())
                        {
                            items.Add(new NameValue(reader["EntityType"].ToString(), reader["EntityTypeId"].ToString()));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetEntityTypes");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return items;
        }

        /// <summary>
        /// Unlike GetEntityTypes, this keeps only types with a negative EntityTypeId and returns
        /// the filled table's DefaultView. The return value is built before finally closes the
        /// connection, and null is returned when Open fails or the query throws.
        /// </summary>
        public static DataView GetEntityTypesView(IContext context)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataSet("select * from EntityTypes where EntityTypeId < 0 order by SortOrder").Tables[0].DefaultView;
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetEntityTypes");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Returns the stored name, or "Entity" when no row matches, or "" when Open fails or an
        /// error occurs.
        /// </summary>
        public static string GetEntityType(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    // The id is negated before the lookup, so passing 4 reads the row whose
                    // EntityTypeId is -4.
                    using (SqliteDataReader reader = dbConnect.ExecuteReader("select EntityType from EntityTypes where EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", -entityTypeId)))
                    {
                        if (reader.Read())
                        {
                            return reader["EntityType"].ToString();
                        }
                        else
                        {
                            return "Entity";
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetEntityType");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return "";
        }

        /// <summary>
        /// Returns at most one row describing the type as a section. Sctn_ID and IR_Typ_ID both
        /// carry the type id, while sort order and Access are fixed at 1. An unknown id gives an
        /// empty table and an error gives null.
        /// </summary>
        public static DataTable GetSection(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataTable(@"
                        select  EntityTypeId as Sctn_ID, EntityTypeId as IR_Typ_ID, 1 as Sctn_Type_Sort_Order, 1 as Access
                        from    EntityTypes
                        where   EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetSection");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }
        /// <summary>
        /// Maps each EntityFields row of the type to an element row ordered by ID. A null ListID
        /// becomes Element_ID 0, Visible becomes Initial_Load and FieldId becomes Item_ID. Sctn_ID
        /// repeats the parameter so it matches GetSection's Sctn_ID.
        /// </summary>
        public static DataTable GetElements(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataTable(@"
                        select  ifnull(ListID, 0) as Element_ID, DisplayName as Name, FieldType as Element_Type, 
                                0 as Click, Visible as Initial_Load, @EntityTypeId as Sctn_ID, FieldId as Item_ID, 0 as Attribute, 1 as Access
                        from    EntityFields
                        where   EntityTypeId = @EntityTypeId
                        order   by ID", new SqliteParameter("@EntityTypeId", entityTypeId));
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetElements");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Returns the type's options ordered by SortOrder, with ListID as Parent_Element_ID. A
        /// null ListID is reported as 1 here, whereas GetElements and GetOptionData report a null
        /// ListID as 0.
        /// </summary>
        public static DataTable GetOptions(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataTable(@"
                        select  OptionId as Option_ID, OptionName as Name, SortOrder as Sort_Order, ifnull(ListID, 1) as Parent_Element_ID, 1 as Access
                        from    EntityOptions
                        where   EntityTypeId = @EntityTypeId
                        order   by SortOrder", new SqliteParameter("@EntityTypeId", entityTypeId));
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetOptions");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Each EntityOptionToShow row of the type yields Item_ID, Option_ID and Show_Item_ID, plus
        /// the joined field's ListID as Element_ID. The join is on FieldId alone, so a FieldId
        /// present under several entity types gives one row per match. The inner join drops rows
        /// whose FieldId has no EntityFields entry.
        /// </summary>
        public static DataTable GetOptionsToShow(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataTable(@"
                        select  a.FieldId as Item_ID, a.OptionId as Option_ID, b.ListID as Element_ID, a.ShowFieldId as Show_Item_ID
                        from    EntityOptionToShow a
                        inner   join EntityFields b on a.FieldId = b.FieldId
                        where   a.EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetOptionsToShow");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Returns the stored option values of the type with the Item_ID and Option_ID columns that
        /// UpdateSettings reads back. The join matches both EntityTypeId and FieldId, so values
        /// whose field is missing from EntityFields are omitted. ID and Owner_ID are fixed at 0,
        /// Add_Num is 1 and Page_ID is the type id.
        /// </summary>
        public static DataTable GetOptionData(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataTable(@"
                        select  0 as ID, a.OptionId as Option_ID, ifnull(b.ListID, 0) as Element_ID, a.EntityTypeId as Page_ID, 0 as Owner_ID, a.FieldID as Item_ID, 1 as Add_Num 
                        from    EntityOptionData a
                        inner   join EntityFields b on a.EntityTypeId = b.EntityTypeId and a.FieldId = b.FieldId
                        where   a.EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetOptionData");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Returns stored text values of the type with the Text and Item_ID columns that
        /// UpdateSettings reads. There is no join, so Element_ID is always 0 and values are
        /// returned even when no matching field exists.
        /// </summary>
        public static DataTable GetTextData(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    return dbConnect.ExecuteDataTable(@"
                        select  0 as ID, FieldValue as Text, 0 as Element_ID, EntityTypeId as Page_ID, 0 as Owner_ID, FieldID as Item_ID, 1 as Add_Num 
                        from    EntityTextData
                        where   EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetTextData");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Deletes the option and text values of every entity type and leaves the definition tables
        /// untouched. No transaction is started here.
        /// </summary>
        public static void ClearData(IContext context)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                    dbConnect.ExecuteNonQuery(@"
						delete from EntityOptionData;
                        delete from EntityTextData;");
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.ClearData");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }
        }

        /// <summary>
        /// Returns the raw rows with their original column names. Tables[0] holds EntityOptionData
        /// and Tables[1] holds EntityTextData for the type. Null is returned if Open fails or
        /// either query throws.
        /// </summary>
        public static DataSet GetSettings(IContext context, int entityTypeId)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    DataTable optionTable = dbConnect.ExecuteDataTable("select * from EntityOptionData where EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
                    DataTable textTable = dbConnect.ExecuteDataTable("select * from EntityTextData where EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
                    DataSet ds = new DataSet();
                    ds.Tables.Add(optionTable);
                    ds.Tables.Add(textTable);
                    return ds;
                }
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetSettings");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Replaces all stored values of one type. Its text and option rows are deleted, then each
        /// optionTable row (Item_ID, Option_ID) and textTable row (Item_ID, Text) is inserted under
        /// entityTypeId, whatever Page_ID a row carries. Empty tables just clear the type's values.
        /// </summary>
        public static void UpdateSettings(IContext context, long entityTypeId, DataTable optionTable, DataTable textTable)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    // Deletes and inserts share one transaction, so a failing insert rolls back
                    // instead of committing the deletes.
                    dbConnect.StartTransaction();
                    dbConnect.ExecuteNonQuery("delete from EntityTextData where EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));
                    dbConnect.ExecuteNonQuery("delete from EntityOptionData where  EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId));

                    foreach (DataRow dr in optionTable.Rows)
                    {
                        dbConnect.ExecuteNonQuery(@"
                            insert into EntityOptionData (EntityTypeId, FieldId, OptionId)
                            values (@EntityTypeId, @FieldId, @OptionId)
                            ", new SqliteParameter("@EntityTypeId", entityTypeId), new SqliteParameter("@FieldId", dr["Item_ID"]), new SqliteParameter("@OptionId", dr["Option_ID"]));
                    }

                    foreach (DataRow dr in textTable.Rows)
                    {
                        dbConnect.ExecuteNonQuery(@"
                            insert into EntityTextData (EntityTypeId, FieldId, FieldValue)
                            values (@EntityTypeId, @FieldId, @FieldValue)
                            ", new SqliteParameter("@EntityTypeId", entityTypeId), new SqliteParameter("@FieldId", dr["Item_ID"]), new SqliteParameter("@FieldValue", dr["Text"]));
                    }
                    dbConnect.CommitTransaction();
                }
            }
            catch (Exception exp)
            {
                dbConnect.RollbackTransation();
                dbConnect.LogException(exp, "EntityData.UpdateSearchSettings");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }
        }
        /// <summary>
        /// Builds an EntityField for each field of the type, in whatever order SQLite returns them,
        /// since there is no ORDER BY as in GetElements. If an exception occurs partway, reading
        /// stops and the fields already added are returned.
        /// </summary>
        public static List<EntityField> GetEntityFields(IContext context, int entityTypeId)
        {
            List<EntityField> items = new List<EntityField>();
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    using (SqliteDataReader reader = dbConnect.ExecuteReader("select * from EntityFields where EntityTypeId = @EntityTypeId", new SqliteParameter("@EntityTypeId", entityTypeId)))
                    {
                        while (reader.Read())
                        {
                            // Convert.ToInt32 throws on a null FieldId, which ends the loop
                            // through the catch. Convert.ToString turns a null DisplayName or
                            // FieldType into an empty string.
                            var val = new EntityField { FieldId = Convert.ToInt32(reader["FieldId"]), DisplayName = Convert.ToString(reader["DisplayName"]), FieldType = Convert.ToString(reader["FieldType"]) };
                            // ListId is set only for a non-null ListID; otherwise it keeps
                            // EntityField's default.
                            if (reader["ListID"] != System.DBNull.Value)
                                val.ListId = Convert.ToInt32(reader["ListID"]);
                            items.Add(val);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetEntityFields");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return items;
        }
        /// <summary>
        /// Returns OptionName and OptionID pairs for one list, filtered by ListID only, so matching
        /// options of any entity type are included in no set order.
        /// </summary>
        public static List<NameValue> GetEntityOptions(IContext context, int listId)
        {
            List<NameValue> items = new List<NameValue>();
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    using (SqliteDataReader reader = dbConnect.ExecuteReader("select * from EntityOptions where ListID = @ListID", new SqliteParameter("@ListID", listId)))
                    {
                        while (reader.Read())
                        {
                            items.Add(new NameValue(reader["OptionName"].ToString(), reader["OptionID"].ToString()));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                dbConnect.LogException(exp, "EntityData.GetEntityOptions");
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return items;
        }
    }
}
