/*
 * Keeps a working copy of one checkpoint in the SQLite tables BF_GT_CheckPoint, BF_GT_CPOption and
 * BF_GT_CPText, and moves it to and from the in-memory tables held on Global.g_InitialInfo.
 * CreateCPCache (or NewCPCache, for an unknown checkpoint) fills the working copy. The Update
 * methods edit the cached row, and FlushCPCache writes the cached row and its option and text rows
 * back into memory. GetModifiedCheckpoints then gathers the in-memory rows whose EditState is 1 or
 * 2, the values the Update methods write for negative and non-negative IDs. Each method opens and
 * disposes its own connection and logs and swallows exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.DAL
{
    public class CPData
    {
        /// <summary>
        /// Creates the cached row if it is missing, then overwrites its name, type, barcode and
        /// edit state, all within one transaction. LocationSectionID is only written when the
        /// insert adds a new row, because "insert or ignore" leaves an existing row alone.
        /// EditState becomes 1 for a negative ID and 2 otherwise: for example, -3 gives 1 and 42
        /// gives 2.
        /// </summary>
        public static void UpdateCheckpoint(IContext context, long checkpointId, string checkpointName, int checklistType, string checkpointCode)
        {
            string sql = @"
                begin transaction;

                insert  or ignore into BF_GT_CheckPoint (CheckPointID, LocationSectionID) 
                values  (@CheckPointID, @LocationSectionID);

                update  BF_GT_CheckPoint
                set     CheckPointName = @CheckPointName,
                        CheckPointDFID = @CheckPointDFID,
                        CheckPointBarCode = @CheckPointBarCode,
                        EditState = @EditState
                where   CheckPointID = @CheckPointID;

                commit;
            ";

            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql,
                        new SqliteParameter("@CheckPointID", checkpointId),
                        new SqliteParameter("@LocationSectionID", Global.g_InitialInfo.GetLocationSectionID()),
                        new SqliteParameter("@CheckPointName", checkpointName),
                        new SqliteParameter("@CheckPointDFID", checklistType),
                        new SqliteParameter("@CheckPointBarCode", checkpointCode),
                        new SqliteParameter("@EditState", (checkpointId < 0 ? 1 : 2))
                    );
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.UpdateCheckpoint");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Sets one column named by the caller. The name goes into the SQL text through QuoteColumn
        /// as an identifier, while the value is bound as a parameter. For example, "LocationStr"
        /// becomes "LocationStr" wrapped in double quotes. EditState follows the same rule as
        /// UpdateCheckpoint: 1 for a negative ID, 2 otherwise.
        /// </summary>
        public static void UpdateCheckpointField(IContext context, long checkpointId, string fieldName, object fieldValue)
        {
            string sql = string.Format(@"
                update  BF_GT_CheckPoint
                set     {0} = @FieldValue,
                        EditState = @EditState
                where   CheckPointID = @CheckPointID;
            ", QuoteColumn(fieldName));

            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql,
                        new SqliteParameter("@CheckPointID", checkpointId),
                        new SqliteParameter("@FieldValue", fieldValue),
                        new SqliteParameter("@EditState", (checkpointId < 0 ? 1 : 2))
                    );
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.UpdateCheckpointField");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Two-column form of the overload above. Both names are quoted the same way, and both
        /// values and the EditState change are written in a single update statement.
        /// </summary>
        public static void UpdateCheckpointField(IContext context, long checkpointId, string fieldName1, object fieldValue1, string fieldName2, object fieldValue2)
        {
            string sql = string.Format(@"
                update  BF_GT_CheckPoint
                set     {0} = @FieldValue1,
						{1} = @FieldValue2,
                        EditState = @EditState
                where   CheckPointID = @CheckPointID;
            ", QuoteColumn(fieldName1), QuoteColumn(fieldName2));

            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql,
                        new SqliteParameter("@CheckPointID", checkpointId),
                        new SqliteParameter("@FieldValue1", fieldValue1),
						new SqliteParameter("@FieldValue2", fieldValue2),
                        new SqliteParameter("@EditState", (checkpointId < 0 ? 1 : 2))
                    );
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.UpdateCheckpointField");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Writes the owner ID, owner name, owner class ID and owner class name together with
        /// EditState. OwnerType is not set here. The class ID and class name are typed object and
        /// are passed to their parameters unchanged.
        /// </summary>
        public static void UpdateCheckpointOwner(IContext context, long checkpointId, int ownerId, string ownerName, object ownerClassId, object ownerClassName)
        {
            string sql = @"
                update  BF_GT_CheckPoint
                set     OwnerId = @OwnerId,
						OwnerName = @OwnerName,
						OwnerClassId = @OwnerClassId,
						OwnerClassName = @OwnerClassName,
                        EditState = @EditState
                where   CheckPointID = @CheckPointID";

            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql,
                        new SqliteParameter("@CheckPointID", checkpointId),
                        new SqliteParameter("@OwnerId", ownerId),
						new SqliteParameter("@OwnerName", ownerName),
						new SqliteParameter("@OwnerClassId", ownerClassId),
						new SqliteParameter("@OwnerClassName", ownerClassName),
                        new SqliteParameter("@EditState", (checkpointId < 0 ? 1 : 2))
                    );
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.UpdateCheckpointField");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Reads OwnerType from the cached checkpoint row. It returns -1 when the connection does
        /// not open, no row matches, the value is null or DBNull, or the query throws. Otherwise
        /// the value is converted with Convert.ToInt32.
        /// </summary>
        public static int GetCheckpointOwnerType(IContext context, long checkpointId)
        {
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    object result = conn.ExecuteScalar("select OwnerType from BF_GT_CheckPoint where CheckPointID = @CheckpointID",
                        new SqliteParameter("@CheckPointID", checkpointId));
                    if (result != null && result != DBNull.Value)
                        return Convert.ToInt32(result);
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.GetCheckpointOwnerType");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            return -1;
        }

        /// <summary>
        /// Stores the position and layer in one transaction. lat, lng and layerId are nullable, so
        /// a caller can pass null for each of them.
        /// </summary>
        public static void UpdateCheckpointLatLng(IContext context, long checkpointId, int? layerId, double? lat, double? lng)
        {
            string sql = @"
                begin transaction;

                update  BF_GT_CheckPoint
                set     Latitude = @Lat,
                        Longitude = @Lng,
                        LayerId = @LayerId,
                        EditState = @EditState
                where   CheckPointID = @CheckPointID;

                commit;
            ";

            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql,
                        new SqliteParameter("@CheckPointID", checkpointId),
                        new SqliteParameter("@Lat", lat),
                        new SqliteParameter("@Lng", lng),
                        new SqliteParameter("@layerId", layerId),
                        new SqliteParameter("@EditState", (checkpointId < 0 ? 1 : 2))
                    );
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.UpdateCheckpointLatLng");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Replaces the checkpoint's location. It sets LocationStr and EditState, deletes every
        /// cached option and text row owned by the checkpoint, then inserts one option row per
        /// entry in itemOptions with Page_ID set to locationSectionId. No text rows are inserted
        /// afterwards, so after this call the checkpoint has no cached text rows. An empty
        /// itemOptions list leaves no option rows either.
        /// </summary>
        public static void UpdateCheckpointLocation(IContext context, long checkpointId, int locationSectionId, string locationStr, List<ItemOption> itemOptions)
        {
            var conn = new DBConnect(context);
            var sb = new StringBuilder();
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery("update BF_GT_CheckPoint set EditState = @EditState, LocationStr = @LocationStr where CheckPointID = @CheckPointID",
                        new SqliteParameter("@EditState", (checkpointId < 0 ? 1 : 2)),
                        new SqliteParameter("@LocationStr", locationStr),
                        new SqliteParameter("@CheckPointID", checkpointId)
                        );

                    conn.ExecuteNonQuery("delete from BF_GT_CPOption where Owner_ID = @Owner_ID",
                        new SqliteParameter("@Owner_ID", checkpointId)
                        );

                    conn.ExecuteNonQuery("delete from BF_GT_CPText where Owner_ID = @Owner_ID",
                        new SqliteParameter("@Owner_ID", checkpointId)
                        );

                    foreach (var item in itemOptions)
                    {
                        // The builder is cleared on each pass so that the statement text does not
                        // pile up across items.
                        sb.Clear();
                        sb.Append("insert into BF_GT_CPOption (ID, Owner_ID, Page_ID, Item_ID, Element_ID, Option_ID) ");
                        sb.Append("values (0, @Owner_ID, @Page_ID, @Item_ID, @Element_ID, @Option_ID)");

                        // Element_ID comes from the in-memory TLElement table. When no element row
                        // has this item, the value stays -1.
                        DataRow itemRow = GetLocationItemRow(item.ItemId);
                        int elementId = -1;
                        if (itemRow != null)
                        {
                            elementId = Convert.ToInt32(itemRow["Element_ID"]);
                        }

                        conn.ExecuteNonQuery(sb.ToString(),
                            new SqliteParameter("@Owner_ID", checkpointId),
                            new SqliteParameter("@Page_ID", locationSectionId),
                            new SqliteParameter("@Item_ID", item.ItemId),
                            new SqliteParameter("@Element_ID", elementId),
                            new SqliteParameter("@Option_ID", item.OptionId)
                            );
                    }
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.UpdateCheckpointLocation");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Returns the first cached row for the checkpoint, or null when there is none or the query
        /// fails. Errors are logged only when context is non-null.
        /// </summary>
        public static DataRow GetCachedCP(IContext context, long checkpointId)
        {
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    DataTable dtCP = conn.ExecuteDataTable("select * from BF_GT_CheckPoint where CheckPointID = @CheckPointID",
                        new SqliteParameter("@CheckPointID", checkpointId));
                    if (dtCP != null && dtCP.Rows.Count > 0)
                        return dtCP.Rows[0];
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in CPData.GetCachedCP: " + ex.ToString());
                    conn.LogException(ex, "CPData.GetCachedCP");
                }
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Returns the cached option rows for the checkpoint. The table can be empty when there are
        /// none. The method returns null only when the connection does not open or the query
        /// throws.
        /// </summary>
        public static DataTable GetCachedOptionData(IContext context, long checkpointId)
        {
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    return conn.ExecuteDataTable("select * from BF_GT_CPOption where Owner_ID = @CheckPointID",
                        new SqliteParameter("@CheckPointID", checkpointId));
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in CPData.GetCachedOptionData: " + ex.ToString());
                    conn.LogException(ex, "CPData.GetCachedOptionData");
                }
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Same pattern as GetCachedOptionData, for the cached text rows.
        /// </summary>
        public static DataTable GetCachedTextData(IContext context, long checkpointId)
        {
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    return conn.ExecuteDataTable("select * from BF_GT_CPText where Owner_ID = @CheckPointID",
                        new SqliteParameter("@CheckPointID", checkpointId));
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in CPData.GetCachedTextData: " + ex.ToString());
                    conn.LogException(ex, "CPData.GetCachedTextData");
                }
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Loads one checkpoint from memory into the cache. When Global.g_InitialInfo has no row
        /// for the ID, it hands off to NewCPCache and returns, and the finally block still closes
        /// this connection. Otherwise it empties all three cache tables, so only this checkpoint
        /// stays cached. It then copies the row, followed by its option rows and its text rows.
        /// </summary>
        public static void CreateCPCache(IContext context, long checkpointId)
        {
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    var cpRow = Global.g_InitialInfo.GetCheckPointRow(checkpointId);
                    if (cpRow == null)
                    {
                        NewCPCache(context, checkpointId);
                        return;
                    }

                    conn.ExecuteNonQuery(@"
                        begin transaction;
                        delete  from BF_GT_CheckPoint;
                        delete  from BF_GT_CPOption;
                        delete  from BF_GT_CPText;
                        commit;
                    ");

                    // The owner fields default to DBNull and are read only when the in-memory
                    // table has an OwnerClassId column. A table without that column gives null
                    // owner values in the cache instead of a missing-column error.
                    object ownerType = DBNull.Value;
                    object ownerId = DBNull.Value;
                    object ownerClassId = DBNull.Value;
                    object ownerName = DBNull.Value;
                    object ownerClassName = DBNull.Value;
                    if (cpRow.Table.Columns.Contains("OwnerClassId"))
                    {
                        ownerType = cpRow["OwnerType"];
                        ownerId = cpRow["OwnerId"];
                        ownerClassId = cpRow["OwnerClassId"];
                        ownerName = cpRow["OwnerName"];
                        ownerClassName = cpRow["OwnerClassName"];
                    }
                    conn.ExecuteNonQuery(@"insert into BF_GT_CheckPoint (CheckPointID, CheckPointName, CheckPointDFID, LocationSectionID, LocationStr, CheckPointBarCode, LayerId, Latitude, Longitude, OwnerType, OwnerId, OwnerName, OwnerClassId, OwnerClassName, EditState)
                        values (@CheckPointID, @CheckPointName, @CheckPointDFID, @LocationSectionID, @LocationStr, @CheckPointBarCode, @LayerId, @Latitude, @Longitude, @OwnerType, @OwnerId, @OwnerName, @OwnerClassId, @OwnerClassName, @EditState)",
                        new SqliteParameter("@CheckPointID", cpRow["CheckPointID"]),
                        new SqliteParameter("@CheckPointName", cpRow["CheckPointName"]),
                        new SqliteParameter("@CheckPointDFID", cpRow["CheckPointDFID"]),
                        new SqliteParameter("@LocationSectionID", cpRow["LocationSectionID"]),
                        new SqliteParameter("@LocationStr", cpRow["LocationStr"]),
                        new SqliteParameter("@CheckPointBarCode", cpRow["CheckPointBarCode"]),
                        new SqliteParameter("@LayerId", cpRow["LayerId"]),
                        new SqliteParameter("@Latitude", cpRow["Latitude"]),
                        new SqliteParameter("@Longitude", cpRow["Longitude"]),
                        new SqliteParameter("@OwnerType", ownerType),
                        new SqliteParameter("@OwnerId", ownerId),
                        new SqliteParameter("@OwnerName", ownerName),
                        new SqliteParameter("@OwnerClassId", ownerClassId),
                        new SqliteParameter("@OwnerClassName", ownerClassName),
                        new SqliteParameter("@EditState", cpRow["EditState"])
                    );

                    // checkpointId is a long, so the filter is plain numeric text, for example
                    // "Owner_ID = 15". Only rows owned by this checkpoint are copied, each with ID
                    // 0.
                    foreach (var row in Global.g_InitialInfo.TCPLocationOption.Select("Owner_ID = " + checkpointId.ToString()))
                    {
                        conn.ExecuteNonQuery(@"insert into BF_GT_CPOption (ID, Owner_ID, Page_ID, Item_ID, Element_ID, Option_ID)
                            values (0, @Owner_ID, @Page_ID, @Item_ID, @Element_ID, @Option_ID)",
                            new SqliteParameter("@Owner_ID", row["Owner_ID"]),
                            new SqliteParameter("@Page_ID", row["Page_ID"]),
                            new SqliteParameter("@Item_ID", row["Item_ID"]),
                            new SqliteParameter("@Element_ID", row["Element_ID"]),
                            new SqliteParameter("@Option_ID", row["Option_ID"])
                        );
                    }

                    foreach (var row in Global.g_InitialInfo.TCPLocationText.Select("Owner_ID = " + checkpointId.ToString()))
                    {
                        conn.ExecuteNonQuery(@"insert into BF_GT_CPText (ID, Owner_ID, Page_ID, Item_ID, Element_ID, Text)
                            values (0, @Owner_ID, @Page_ID, @Item_ID, @Element_ID, @Text)",
                            new SqliteParameter("@Owner_ID", row["Owner_ID"]),
                            new SqliteParameter("@Page_ID", row["Page_ID"]),
                            new SqliteParameter("@Item_ID", row["Item_ID"]),
                            new SqliteParameter("@Element_ID", row["Element_ID"]),
                            new SqliteParameter("@Text", row["Text"])
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DBData.CacheIR: " + ex.ToString());
                    conn.LogException(ex, "DBData.CacheIR:");
                }
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Adds a cache row that holds only the ID and the current location section, leaving every
        /// other column at its default. Because of "insert or ignore", an existing row for the ID
        /// is left unchanged, and rows for other checkpoints are not removed.
        /// </summary>
        public static void NewCPCache(IContext context, long checkpointId)
        {
            string sql = @"
                insert  or ignore into BF_GT_CheckPoint (CheckPointID, LocationSectionID) 
                values  (@CheckPointID, @LocationSectionID);
            ";
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql,
                        new SqliteParameter("@CheckPointID", checkpointId),
                        new SqliteParameter("@LocationSectionID", Global.g_InitialInfo.GetLocationSectionID())
                    );
                }
            }
            catch (Exception ex)
            {
                conn.LogException(ex, "CPData.NewCPCache");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Empties all three cache tables in one transaction, so the checkpoint row and its option
        /// and text rows are cleared together.
        /// </summary>
        public static void RemoveCPCache(IContext context)
        {
            string sql = @"
                begin transaction;

                delete  from BF_GT_CheckPoint;
                delete  from BF_GT_CPOption;
                delete  from BF_GT_CPText;

                commit;
            ";

            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    conn.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in CPData.RemoveCPCache: " + ex.ToString());
                    conn.LogException(ex, "CPData.RemoveCPCache Sql:" + sql);
                }
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Copies the cached checkpoint back into memory, the reverse of CreateCPCache. When the
        /// cache has no row for the ID, it returns before changing anything in memory.
        /// </summary>
        public static void FlushCPCache(IContext context, long checkpointId)
        {
            var conn = new DBConnect(context);
            try
            {
                if (conn.Open())
                {
                    var cpRow = Global.g_InitialInfo.GetCheckPointRow(checkpointId);
                    var dtCPCache = conn.ExecuteDataTable("select * from BF_GT_CheckPoint where CheckPointID = @CheckPointID",
                        new SqliteParameter("@CheckPointID", checkpointId));

                    if (dtCPCache == null || dtCPCache.Rows.Count == 0)
                        return;

                    // A checkpoint that is not yet in memory, for example one started through
                    // NewCPCache, gets a new in-memory row added under this ID so the copy below
                    // has a target.
                    if (cpRow == null)
                    {
                        cpRow = Global.g_InitialInfo.TCPCheckPoint.NewRow();
                        cpRow["CheckPointID"] = checkpointId;
                        Global.g_InitialInfo.TCPCheckPoint.Rows.Add(cpRow);
                    }
                    cpRow["CheckPointName"] = dtCPCache.Rows[0]["CheckPointName"];
                    cpRow["CheckPointDFID"] = dtCPCache.Rows[0]["CheckPointDFID"];
                    cpRow["LocationSectionID"] = dtCPCache.Rows[0]["LocationSectionID"];
                    cpRow["LocationStr"] = dtCPCache.Rows[0]["LocationStr"];
                    cpRow["CheckPointBarCode"] = dtCPCache.Rows[0]["CheckPointBarCode"];
                    cpRow["Latitude"] = dtCPCache.Rows[0]["Latitude"];
                    cpRow["Longitude"] = dtCPCache.Rows[0]["Longitude"];
                    cpRow["EditState"] = dtCPCache.Rows[0]["EditState"];
                    cpRow["LayerId"] = dtCPCache.Rows[0]["LayerId"];
                    // Owner columns are copied only when the in-memory table has them, which
                    // mirrors the check in CreateCPCache.
                    if (cpRow.Table.Columns.Contains("OwnerClassId"))
                    {
                        cpRow["OwnerType"] = dtCPCache.Rows[0]["OwnerType"];
                        cpRow["OwnerId"] = dtCPCache.Rows[0]["OwnerId"];
                        cpRow["OwnerClassId"] = dtCPCache.Rows[0]["OwnerClassId"];
                        cpRow["OwnerName"] = dtCPCache.Rows[0]["OwnerName"];
                        cpRow["OwnerClassName"] = dtCPCache.Rows[0]["OwnerClassName"];
                    }

                    // The in-memory option and text rows of this checkpoint are deleted first, so
                    // afterwards memory holds exactly the cached set and no duplicates.
                    DataHelper.DeleteTableRows(Global.g_InitialInfo.TCPLocationOption, "Owner_ID=" + checkpointId.ToString());
                    DataHelper.DeleteTableRows(Global.g_InitialInfo.TCPLocationText, "Owner_ID=" + checkpointId.ToString());

                    using (var rdOption = conn.ExecuteReader("select * from BF_GT_CPOption where Owner_ID = @CheckPointID",
                        new SqliteParameter("@CheckPointID", checkpointId)))
                    {
                        while (rdOption.Read())
                        {
                            // cpRow is reused as the new child row here. The checkpoint row has
                            // already been fully written above, so nothing is lost by reassigning
                            // it. Each copied row gets ID 0.
                            cpRow = Global.g_InitialInfo.TCPLocationOption.NewRow();
                            cpRow["Owner_ID"] = checkpointId;
                            cpRow["Page_ID"] = rdOption["Page_ID"];
                            cpRow["Item_ID"] = rdOption["Item_ID"];
                            cpRow["Element_ID"] = rdOption["Element_ID"];
                            cpRow["Option_ID"] = rdOption["Option_ID"];
                            cpRow["ID"] = 0;

                            Global.g_InitialInfo.TCPLocationOption.Rows.Add(cpRow);
                        }
                    }

                    using (var rdText = conn.ExecuteReader("select * from BF_GT_CPText where Owner_ID = @CheckPointID",
                        new SqliteParameter("@CheckPointID", checkpointId)))
                    {
                        while (rdText.Read())
                        {
                            cpRow = Global.g_InitialInfo.TCPLocationText.NewRow();
                            cpRow["Owner_ID"] = checkpointId;
                            cpRow["Page_ID"] = rdText["Page_ID"];
                            cpRow["Item_ID"] = rdText["Item_ID"];
                            cpRow["Element_ID"] = rdText["Element_ID"];
                            cpRow["Text"] = rdText["Text"];
                            cpRow["ID"] = 0;

                            Global.g_InitialInfo.TCPLocationText.Rows.Add(cpRow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in CPData.FlushCPCache: " + ex.ToString());
                    conn.LogException(ex, "CPData.FlushCPCache");
                }
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Returns the first TLElement row whose Item_ID matches, or null when none does. When
        /// there are several matches, the first is taken.
        /// </summary>
        public static DataRow GetLocationItemRow(int itemId)
        {
            var items = Global.g_InitialInfo.TLElement.Select("Item_ID = " + itemId.ToString());
            if (items.Length > 0)
                return items[0];

            return null;
        }

        /// <summary>
        /// Gathers the in-memory checkpoints with EditState 1 or 2 into a new one-table DataSet,
        /// and returns null when there are none. Clone copies only the table schema, and ImportRow
        /// then copies each matching row into it.
        /// </summary>
        public static DataSet GetModifiedCheckpoints()
        {
            var dtCP = Global.g_InitialInfo.TCPCheckPoint.Clone();
            var rows = Global.g_InitialInfo.TCPCheckPoint.Select("EditState in (1,2)");
            foreach (var row in rows)
            {
                dtCP.ImportRow(row);
            }

            if (dtCP.Rows.Count == 0)
                return null;

            var ds = new DataSet();
            ds.Tables.Add(dtCP);

            return ds;
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it. For example, a"b
        /// becomes "a""b" and Owner becomes "Owner". A null name gives a pair of empty quotes.
        /// </summary>
        private static string QuoteColumn(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
