/*
 * Serves the dispatch forms in three ways: it reads dynamic-form definitions (sections, items with
 * their element types, options and option-driven show rules) from SQLite, it stores image rows for
 * an event, and it edits the shared in-memory tables under Global.g_Dispatch. Each method that
 * opens its own DBConnect catches any exception and closes and disposes the connection in finally,
 * so a failure comes back as null, false, 0 or an empty result. Images are edited in the working
 * table BF_DSP_Image: CreateDispatchCache fills it from DSP_Image for one event, SaveDispatchCache
 * copies its rows into DSP_Image and empties it, and RemoveDSPCache only empties it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;

namespace ZALROBEX.Core.DAL
{
	/// <summary>
	/// Every member is static and works either on the database through DBConnect or on the tables
	/// in Global.g_Dispatch; the class declares no fields, so an instance carries no state.
	/// </summary>
	public class DSPData
	{
        #region Constructor, Destructor

        public DSPData()
        {
        }

        #endregion

		#region get and save
        
        /// <summary>
        /// Finds the form type for an activity in two steps: the TDispatch row with this
        /// Activity_ID gives a Request_ID, and the TRequest row with that Request_ID gives
        /// DynamicForm_Type_ID. For example, activity 12 pointing at request 7 whose type is 3
        /// returns 3. An activityId of 0, a missing row or any conversion error (such as a DBNull
        /// type, whose empty text Convert.ToInt32 rejects) falls through to GetDefaultType.
        /// </summary>
        public static int GetType(IContext context, long activityId)
        {
            try
            {
                if (activityId != 0)
                {
                    // Each filter runs once to test for a match and again to read its first row;
                    // when several rows match, only the first is used.
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityId + "'").Length != 0)
                    {
                        int requestId = Convert.ToInt32(Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityId + "'")[0]["Request_ID"].ToString());
                        if (Global.g_Dispatch.TRequest.Select("Request_ID='" + requestId + "'").Length != 0)
                        {
                            return Convert.ToInt32(Global.g_Dispatch.TRequest.Select("Request_ID='" + requestId + "'")[0]["DynamicForm_Type_ID"].ToString());
                        }
                    }
                }
            }
            catch { }

            // Reached for every case that did not return a type above, including exceptions
            // swallowed by the empty catch.
            return GetDefaultType(context);
        }

        /// <summary>
        /// Takes Type_ID from the first row that DBData.GetType returns for argument 2, and returns
        /// -1 when that table is null or empty, so GetType can also yield -1.
        /// </summary>
        public static int GetDefaultType(IContext context)
        {
            DataTable table = DBData.GetType(context, 2);
            
            if (table != null && table.Rows.Count > 0)
            {
                return Convert.ToInt32(table.Rows[0]["Type_ID"]);
            }

            return -1;
        }

        /// <summary>
        /// Returns the link between one type and one section, with the link's Sort_Order renamed
        /// Sctn_Type_Sort_Order and its Access. The result is null both when the connection does
        /// not open and after a logged exception, so callers must check for null.
        /// </summary>
        public static DataTable GetSctn(IContext context, int typeId, int sectionId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select b.sctn_id, a.For_Type as IR_Typ_ID, a.Sort_Order as Sctn_Type_Sort_Order, Access ";
                    sql += "From DDy_Type_Sctn a join DDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
                    sql += "Where For_Type = @typeID and a.For_Sctn = @sectionID";
                    sql += " Order by Sort_Order";

                    // The IDs are bound as named parameters rather than joined into the SQL text.
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@typeID", typeId), new SqliteParameter("@sectionID", sectionId));
                    // Both GetSctn overloads name their result DDy_Sctn even though their column
                    // sets differ.
                    dt.TableName = "DDy_Sctn";
                }
                // Returning inside try still runs the finally block, so the connection is closed
                // before the caller gets the table.
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetSctn Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            // Reached only after an exception has been logged.
            return null;
        }

        /// <summary>
        /// Lists every section linked to the type with its name, in the link table's Sort_Order;
        /// null on failure as in the other overload.
        /// </summary>
        public static DataTable GetSctn(IContext context, int typeId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select b.sctn_id, b.Name ";
                    sql += "From DDy_Type_Sctn a join DDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
                    sql += "Where For_Type = @typeID ";
                    sql += " Order by Sort_Order";

                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@typeID", typeId));
                    dt.TableName = "DDy_Sctn";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetSctn Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Lists the items placed in one section, each joined to its element definition for Type
        /// and Click. Access is the constant 1 on every row.
        /// </summary>
        public static DataTable GetElementBySctn(IContext context, int Sctn_ID)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select For_Element as Element_ID, Name, Type as Element_Type, Click, Initial_Load, For_Sctn as Sctn_ID, Item_ID, Attribute, 1 as Access ";
                    sql += "From DDy_Item join DDy_Element on Element_ID = For_Element ";
                    sql += "Where For_Sctn =@sctnID ";
                    sql += " Order by Sort_Order";
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
                    dt.TableName = "DDy_Item";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetElementBySctn Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Same columns as GetElementBySctn but for every section linked to the type through
        /// DDy_Type_Sctn. Ordering is by item Sort_Order alone, so items of different sections
        /// interleave by that value; GetDynFormData sorts by section first.
        /// </summary>
        public static DataTable GetElementByType(IContext context, int typeId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, 1 as Access ";
                    sql += "From DDy_Item a join DDy_Element b on b.Element_ID = a.For_Element ";
                    sql += "join DDy_Type_Sctn c on a.For_Sctn = c.For_Sctn ";
                    sql += "Where c.For_Type =@typeId ";
                    sql += " Order by a.Sort_Order";
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@typeId", typeId));
                    dt.TableName = "DDy_Item";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetElementByType Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Returns the options of every element that has an item in the section, sorted by element
        /// and then option order. Parent_Element_ID matches the Element_ID column of the item
        /// queries, which is how options are tied to their element.
        /// </summary>
        public static DataTable GetOptionBySctn(IContext context, int Sctn_ID)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select Option_ID,Name,Sort_Order,For_Element as Parent_Element_ID, 1 as Access ";
                    sql += "From DDy_Option ";
                    sql += "Where For_Element in ";
                    // IN with a distinct subquery returns each option once, even when the same
                    // element appears in several items of the section.
                    sql += "(Select distinct For_Element From DDy_Item Where For_Sctn =@sctnID) ";
                    sql += "Order By  For_Element,Sort_Order";
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
                    dt.TableName = "DDy_Option";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetOptionBySctn Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Same as GetOptionBySctn but over all sections of the type; IN returns each option once
        /// however many matching items the subquery yields.
        /// </summary>
        public static DataTable GetOptionByType(IContext context, int typeId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select Option_ID,Name,Sort_Order,For_Element as Parent_Element_ID, 1 as Access ";
                    sql += "From DDy_Option ";
                    sql += "Where For_Element in ";
                    sql += "(Select a.For_Element From DDy_Item a join DDy_Type_Sctn b on a.For_Sctn = b.For_Sctn Where b.For_Type =@typeId) ";
                    sql += "Order By  For_Element,Sort_Order";
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@typeId", typeId));
                    dt.TableName = "DDy_Option";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetOptionByType Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Returns the show rules of a section: for each DDy_Selected_Element row whose item lies
        /// in the section, the item, the option that triggers it and the item to show
        /// (Show_Item_ID). No order is applied.
        /// </summary>
        public static DataTable GetSelected_ElementBySctn(IContext context, int Sctn_ID)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID ";
                    sql += "From DDy_Selected_Element a, DDy_Item b ";
                    sql += "Where a.For_Item = b.Item_ID and b.For_Sctn =@sctnID ";
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
                    dt.TableName = "DDy_Selected_Element";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetSelected_ElementBySctn Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Same rule rows as GetSelected_ElementBySctn, joined through DDy_Type_Sctn to cover every
        /// section of the type.
        /// </summary>
        public static DataTable GetSelected_ElementByType(IContext context, int typeId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataTable dt = null;
                if (con.Open())
                {
                    sql = "Select b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID ";
                    sql += "From DDy_Selected_Element a, DDy_Item b, DDy_Type_Sctn c ";
                    sql += "Where a.For_Item = b.Item_ID and b.For_Sctn = c.For_Sctn and c.For_Type = @typeId ";
                    dt = con.ExecuteDataTable(sql, new SqliteParameter("@typeId", typeId));
                    dt.TableName = "DDy_Selected_Element";
                }
                return dt;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetSelected_ElementByType Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Maps LayerId to LayerName for every row of Dy_Layers. The dictionary is returned even on
        /// failure, so the result is never null; it is empty when the connection does not open.
        /// </summary>
        public static Dictionary<int, string> GetMapLayers(IContext context)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            Dictionary<int, string> layers = new Dictionary<int, string>();
            try
            {
                if (con.Open())
                {
                    sql = "select * from Dy_Layers";
                    using (SqliteDataReader reader = con.ExecuteReader(sql))
                    {
                        while (reader.Read())
                        {
                            int Id = Convert.ToInt32(reader["LayerId"]);
                            string Name = Convert.ToString(reader["LayerName"]);
                            // Dictionary.Add throws on a repeated LayerId; the exception is logged
                            // and the layers read before it are still returned.
                            layers.Add(Id, Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetMapLayers");
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return layers;
        }

        /// <summary>
        /// Fetches the whole form definition for a type in one batch of four selects: sections,
        /// items, options and show rules, matching the four single-query methods above. Unlike
        /// those methods, no TableName is set here.
        /// </summary>
        public static DataSet GetDynFormData(IContext context, int typeId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                DataSet ds = null;
                if (con.Open())
                {
                    sql = @"
                        Select  b.sctn_id, b.Name
                        From    DDy_Type_Sctn a 
                        join    DDy_Sctn b on b.Sctn_ID = a.For_Sctn
                        Where   For_Type = @typeID 
                        Order   by Sort_Order;

                        Select  a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, 1 as Access
                        From    DDy_Item a
                        join    DDy_Element b on b.Element_ID = a.For_Element
                        join    DDy_Type_Sctn c on a.For_Sctn = c.For_Sctn
                        Where   c.For_Type = @typeID
                        Order   by a.For_Sctn, a.Sort_Order;

                        Select  distinct a.Option_ID, a.Name, a.Sort_Order, a.For_Element as Parent_Element_ID, 1 as Access
                        From    DDy_Option a
                        join    DDy_Item b on a.For_Element = b.For_Element
                        join    DDy_Type_Sctn c on b.For_Sctn = c.For_Sctn
                        Where   c.For_Type = @typeID
                        Order   By  a.For_Element, a.Sort_Order;

                        Select  b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID 
                        From    DDy_Selected_Element a
                        join    DDy_Item b on a.For_Item = b.Item_ID
                        join    DDy_Type_Sctn c on b.For_Sctn = c.For_Sctn
                        Where   c.For_Type = @typeID;
                    ";

                    // A single @typeID parameter serves all four statements of the batch.
                    ds = con.ExecuteDataSet(sql, new SqliteParameter("@typeID", typeId));
                }
                return ds;
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetDynFormData Sql:" + sql);
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Reads CoordRequired for the type. Returns false when no row exists, the value is NULL,
        /// the connection does not open or an exception occurs; for an integer value, any nonzero
        /// number gives true.
        /// </summary>
        public static bool IsCoordRequired(IContext context, int typeId)
        {
            DBConnect con = new DBConnect(context, 0);
            string sql = "";
            try
            {
                if (con.Open())
                {
                    sql = "select CoordRequired From DDy_Type where Type_ID = @TypeId  ";
                    object scale = con.ExecuteScalar(sql, new SqliteParameter("@TypeId", typeId));
                    if (scale != null && scale != DBNull.Value)
                    {
                        return Convert.ToBoolean(scale);
                    }
                }
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.IsCoordRequired");
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Passes fromCache as true.
        /// </summary>
        public static DataTable GetDSPDetailOptionBySctn(IContext context, long eventId, int Sctn_ID)
        {
            return GetDSPDetailOptionBySctn(context, eventId, Sctn_ID, true);
        }

        /// <summary>
        /// Copies the TLocationOption rows of one owner (eventId) and one page (Sctn_ID) into a new
        /// table with the same schema.
        /// </summary>
        public static DataTable GetDSPDetailOptionBySctn(IContext context, long eventId, int Sctn_ID,bool fromCache)
        {
            // Clone copies the schema but no rows, and each match is added from its ItemArray, so
            // the result holds copies and edits to it leave the global table unchanged.
            DataTable temp = Global.g_Dispatch.TLocationOption.Clone();
            DataRow[] dr = Global.g_Dispatch.TLocationOption.Select("Owner_ID='" + eventId + "'");
            foreach (DataRow d in dr)
            {
                // Page_ID is matched as text, so Page_ID 5 matches Sctn_ID 5 only if it renders as
                // "5".
                if (d["Page_ID"].ToString() == Sctn_ID.ToString())
                {
                    temp.Rows.Add(d.ItemArray);
                }
            }

            return temp;
        }

        /// <summary>
        /// Passes fromCache as true.
        /// </summary>
        public static DataTable GetDSPDetailTextBySctn(IContext context, long eventId, int Sctn_ID)
        {
            return GetDSPDetailTextBySctn(context, eventId, Sctn_ID, true);
        }

        /// <summary>
        /// Same filtering and copying as GetDSPDetailOptionBySctn, applied to TLocationText.
        /// </summary>
        public static DataTable GetDSPDetailTextBySctn(IContext context, long eventId, int Sctn_ID, bool fromCache)
        {
            DataTable temp = Global.g_Dispatch.TLocationText.Clone();
            DataRow[] dr = Global.g_Dispatch.TLocationText.Select("Owner_ID='" + eventId + "'");
            foreach (DataRow d in dr)
            {
                if (d["Page_ID"].ToString() == Sctn_ID.ToString())
                {
                    temp.Rows.Add(d.ItemArray);
                }
            }

            return temp;
        }

        /// <summary>
        /// Empties BF_DSP_Image inside a transaction, discarding any working images that
        /// SaveDispatchCache has not copied out.
        /// </summary>
        public static void RemoveDSPCache(IContext context)
        {
            string sql;

            sql = " \n                " +
                @"begin transaction;

                delete  from BF_DSP_Image;
 
                commit;
            ";

            DBConnect con = new DBConnect(context);
            try
            {
                if (con.Open())
                {
                    int count = con.ExecuteNonQuery(sql);
                }
            }
            catch (Exception e)
            {
                // With a null context the exception is caught and nothing is logged.
                if (context != null)
                {
                    context.LogDebug("Error in DSPData.RemoveDSPCache: " + e.ToString());
                    con.LogException(e, "DSPData.RemoveDSPCache Sql:" + sql);
                }
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }

        /// <summary>
        /// Passes fromCache as true.
        /// </summary>
        public static DataView GetDSPImgMemo(IContext context, int Event_ID, string PP_Guid, int position)
        {
            return GetDSPImgMemo(context, Event_ID, PP_Guid, position, true);
        }

        /// <summary>
        /// Lists the images of an event as a DataView over a table with a fixed schema. fromCache
        /// selects BF_DSP_Image (true) or DSP_Image (false). The view is returned even after a
        /// failure, holding whatever rows were read before it.
        /// </summary>
        public static DataView GetDSPImgMemo(IContext context, int Event_ID, string PP_Guid, int position,bool fromCache)
        {
            DataTable table = new DataTable();
            table.Columns.Add("ID", System.Type.GetType("System.Int32"));
            table.Columns.Add("PP_GUID", System.Type.GetType("System.String"));
            table.Columns.Add("DateCreated", System.Type.GetType("System.String"));
            table.Columns.Add("DateModified", System.Type.GetType("System.String"));
            table.Columns.Add("Description", System.Type.GetType("System.String"));
            table.Columns.Add("ImageType", System.Type.GetType("System.Int32"));
            table.Columns.Add("ImageFileName", System.Type.GetType("System.String"));
            table.Columns.Add("ImageLen", System.Type.GetType("System.Int32"));
            table.Columns.Add("ImageData",typeof(byte[]));

            DBConnect con = new DBConnect(context);
            try
            {
                if (con.Open())
                {
                    string sql;
                    int pos = 0;

                    // A null GUID is treated as "".
                    if (String.IsNullOrEmpty(PP_Guid))
                        PP_Guid = "";

                    // A table name cannot be a SQL parameter, so it is joined into the text; it
                    // can only be one of these two names.
                    string imageTable = "BF_DSP_Image";
                    if (!fromCache)
                        imageTable = "DSP_Image";

                    // A positive event, or a call without a GUID, filters by Event_ID alone.
                    // Otherwise PP_Guid is known to be non-empty, so the PP_GUID condition is
                    // always added: event -3 with GUID "abc" reads rows where Event_ID = -3 and
                    // PP_GUID = 'abc'.
                    if (Event_ID > 0 || String.IsNullOrEmpty(PP_Guid))
                        sql = "select ID, PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData from " + imageTable + " where Event_ID = @ID";
                    else
                        sql = "select ID,PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData from " + imageTable + " where Event_ID = @ID " +
                        (String.IsNullOrEmpty(PP_Guid) ? "" : " and PP_GUID=@PP_GUID");
                    string sEvent_ID = Event_ID.ToString();

                    // @PP_GUID is passed even when the chosen query does not use it.
                    using (SqliteDataReader reader = con.ExecuteReader(sql, new SqliteParameter("@ID", sEvent_ID), new SqliteParameter("@PP_GUID", PP_Guid)))
                    {
                        while (reader.Read())
                        {
                            string dtCreated = reader["DateCreated"].ToString();
                            string dtModified = reader["DateModified"].ToString();

                            DataRow row = table.NewRow();
                            row["ID"] = Convert.ToInt32(reader["ID"]);
                            //incase where 1st instance is stored on action form GUID is null
                            if (!String.IsNullOrEmpty(PP_Guid) && Event_ID < 0 && String.IsNullOrEmpty(reader["PP_GUID"].ToString()))
                            {
                                // Only the returned row gets the caller's GUID; the stored row
                                // keeps its empty value.
                                row["PP_GUID"] = PP_Guid;
                            }
                            else
                            {
                                row["PP_GUID"] = reader["PP_GUID"].ToString();
                            }
                            // Stored dates are reparsed and written back in a fixed yyyy-MM-dd
                            // HH:mm:ss form; an empty value becomes the current time. A parse
                            // failure throws, is logged and ends the loop, leaving only the rows
                            // already added.
                            if (dtCreated != "")
                            {
                                row["DateCreated"] = DateTime.Parse(dtCreated).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else
                            {
                                row["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            if (dtModified != "")
                            {
                                row["DateModified"] = DateTime.Parse(dtModified).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else
                            {
                                row["DateModified"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            }

                            row["Description"] = reader["Description"].ToString();
                            // ImageType and ImageLen are copied as read, so a NULL becomes DBNull
                            // in the row.
                            row["ImageType"] = reader["ImageType"];
                            row["ImageFileName"] = reader["ImageFileName"].ToString();
                            row["ImageLen"] = reader["ImageLen"];

                            // Only return image data for the one we are interested in, otherwise too much memory is used
                            if (pos++ == position || position == -1)
                            {
                                // pos counts every row, because pos++ runs before the comparison.
                                // With position 1 only the second row gets its bytes, with -1
                                // every row does, and the others keep DBNull in ImageData. Index 8
                                // is ImageData in the select list.
                                byte[] bytes = con.GetBytes(reader, 8);
                                if (bytes != null) row["ImageData"] = bytes;
                            }

                            table.Rows.Add(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetDSPImgMemo");
            }
            finally
            {
                con.Close();
                con.Dispose();
            }

            // The view carries no filter or sort, so it shows the rows in the order they were
            // read.
            return table.DefaultView;
        }

        /// <summary>
        /// Passes fromCache as true.
        /// </summary>
        public static void DeleteDSPImage(IContext context, int id)
        {
            DeleteDSPImage(context, id, true);
        }

        /// <summary>
        /// Deletes the image with this ID from only one table: BF_DSP_Image when fromCache is true,
        /// DSP_Image otherwise. An ID with no row deletes nothing.
        /// </summary>
        public static void DeleteDSPImage(IContext context, int id, bool fromCache)
        {
            string sql;
            string strDeleteSql;
            string imageTable = "BF_DSP_Image";
            if (!fromCache)
                imageTable = "DSP_Image";

            strDeleteSql = "delete from " + imageTable + " where ID = @ID";
            sql = strDeleteSql;
            SqliteParameter p1 = new SqliteParameter("@ID", id);

            DBConnect con = new DBConnect(context);

            try
            {
                if (con.Open())
                {
                    int count = con.ExecuteNonQuery(sql, p1);
                }
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.DeleteDSPImage");
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }

        /// <summary>
        /// Inserts a new image into BF_DSP_Image when imgID is 0 or less, or updates the image with
        /// imgID, and returns the row ID, or 0 when the connection does not open or the call fails.
        /// The GUID step is worked out first so that the insert can record it.
        /// </summary>
        public static int UpdateDSPImage(IContext context, int imgID, int eventID, string pp_guid, string description, string imageFileName, int imageType, byte[] bytes)
        {
            // For a local (negative) event with no GUID given, the GUID is taken from the TRequest
            // row whose Request_ID equals the event, if that row has one; otherwise it stays empty
            // or null and is sent as "".
            if (eventID < 0 && String.IsNullOrEmpty(pp_guid))
            {
                if (Global.g_Dispatch.TRequest.Select("Request_ID='" + eventID + "'").Length != 0)
                {
                    if (!String.IsNullOrEmpty(Global.g_Dispatch.TRequest.Select("Request_ID='" + eventID + "'")[0]["PP_GUID"].ToString()))
                        pp_guid = Global.g_Dispatch.TRequest.Select("Request_ID='" + eventID + "'")[0]["PP_GUID"].ToString();
                }
            }
            else
            {
                if (String.IsNullOrEmpty(pp_guid))
                    pp_guid = "";
            }

            string strCreateSql, strReplaceSql;
            if (imgID <= 0)
            {
                // Both DateCreated and DateModified take the same @DateModified value, so a new
                // row records one time for both.
                strCreateSql = "insert into {0} ({1}, {2}, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData) values ({3}, @PP_GUID, @DateModified, @DateModified, @Description, @ImageType, @ImageFileName, @ImageLen, @ImageData);select last_insert_rowid();";
            }
            else
            {
                // Updates BF_DSP_Image by ID, then the DSP_Image row with the same ID only if it
                // also belongs to this event; this path does not change ImageFileName. The final
                // select returns imgID.
                strCreateSql = "update {0} set DateModified = @DateModified, Description = @Description, ImageType = @ImageType, ImageLen = @ImageLen, ImageData = @ImageData where ID = {5};" +
                    "update {6} set DateModified = @DateModified, Description = @Description, ImageType = @ImageType, ImageLen = @ImageLen, ImageData = @ImageData where ID = {5} and Event_ID = {3}; select {5};";
            }

            // eventID and imgID are integers, so their text goes directly into the SQL; the other
            // values are bound as parameters.
            strReplaceSql = string.Format(strCreateSql, new object[] {"BF_DSP_Image", //0
                "Event_ID", //1
				"PP_GUID", //2
				eventID, //3
				pp_guid, //4
				imgID, //5
				"DSP_Image" }); //6

            DBConnect con = new DBConnect(context);
            try
            {
                if (con.Open())
                {
                    // ExecuteScalar reads the trailing select of the batch: the new row ID after
                    // an insert, or imgID after an update. A null bytes array throws at
                    // bytes.Length inside the try, so the call is logged and returns 0.
                    object id1 = con.ExecuteScalar(strReplaceSql,
                        new SqliteParameter("@PP_GUID", pp_guid ?? ""),
                        new SqliteParameter("@DateModified", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                        new SqliteParameter("@Description", description),
                        new SqliteParameter("@ImageFileName", imageFileName),
                        new SqliteParameter("@ImageType", imageType),
                        new SqliteParameter("@ImageLen", bytes.Length),
                        new SqliteParameter("ImageData", DbType.Binary, bytes.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bytes));

                    if (id1 != null && id1 != DBNull.Value)
                    {
                        return Convert.ToInt32(id1);
                    }
                }
            }
            catch (Exception e)
            {
                con.LogException(e, "ActivityDataSet.UpdatePictureNote");
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return 0;
        }

        /// <summary>
        /// Resets the working table to one event: it deletes every BF_DSP_Image row and copies in
        /// the DSP_Image rows of eventID, with the delete and insert in one transaction. ID is left
        /// out of the column list, so the copies do not carry the DSP_Image IDs.
        /// </summary>
        public static void CreateDispatchCache(IContext context, int eventID)
        {
            string sql;

            sql = string.Format(
                @"
                    begin transaction;

                    delete  from BF_DSP_Image;

                    insert  into BF_DSP_Image (Event_ID, PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  Event_ID, PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    DSP_Image
                    where   Event_ID = {0};

                    commit;
                ",
                    eventID);

            DBConnect con = new DBConnect(context);
            try
            {
                if (con.Open())
                {
                    int count = con.ExecuteNonQuery(sql);
                }
            }
            catch (Exception e)
            {
                // As in RemoveDSPCache, errors are logged only when a context is given.
                if (context != null)
                {
                    context.LogDebug("Error in DSPData.CreateDispatchCache: " + e.ToString());
                    con.LogException(e, "DSPData.CreateDispatchCache");
                }
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }

        /// <summary>
        /// Copies the working images of eventID into DSP_Image and then empties BF_DSP_Image in one
        /// transaction; working rows of any other event are deleted without being copied. For a
        /// negative event, rows saved under Event_ID 0 are also copied in under the new event with
        /// ppguid: with event -4, rows of -4 are copied unchanged and rows of 0 are copied as -4.
        /// </summary>
        public static void SaveDispatchCache(IContext context, int eventID, string ppguid)
        {
            string sql;
            string strNewEvent = "";
            if (eventID < 0)
            {
                strNewEvent = string.Format(
                    @"insert  into DSP_Image (Event_ID, PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  {0}, @PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    BF_DSP_Image
                    where   Event_ID = 0;",
                        eventID);
            }

            // The copy is an insert only; DSP_Image rows that already exist for the event are left
            // in place.
            sql = string.Format(
                @"
                    begin transaction;
 
                    insert  into DSP_Image (Event_ID, PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  Event_ID, PP_GUID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    BF_DSP_Image
                    where   Event_ID = {0};
					{1}

                    delete  from BF_DSP_Image;

                    commit;
                ",
                    eventID, strNewEvent);

            DBConnect con = new DBConnect(context);
            try
            {
                if (con.Open())
                {
                    // @PP_GUID is always bound but appears in the SQL only when the negative-event
                    // insert was added.
                    int count = con.ExecuteNonQuery(sql, new SqliteParameter("@PP_GUID", ppguid ?? ""));
                }
            }
            catch (Exception e)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DSPData.SaveDispatchCache: " + e.ToString());
                    con.LogException(e, "DSPData.SaveDispatchCache");
                }
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }

        /// <summary>
        /// Reads the bytes of one image from BF_DSP_Image only, returning null when no row matches,
        /// the connection does not open or the read fails.
        /// </summary>
        public static byte[] GetImageData(IContext context, int Event_Id, String PP_GUID, int id)
        {
            string sql;

            // Event_Id and PP_GUID are not used; the image is found by its ID alone.
            sql = "select ImageData from BF_DSP_Image where ID = @ID";

            SqliteParameter p3 = new SqliteParameter("@ID", id);

            DBConnect con = new DBConnect(context);
            try
            {
                if (con.Open())
                {
                    // Only return image data for the one wer are interested in, otherwise too much memory is used
                    using (SqliteDataReader reader = con.ExecuteReader(sql, p3))
                    {
                        // retrieve just one item at the start every time to avoid memory problems
                        if (reader.Read())
                        {
                            // Column 0 is ImageData, the only column selected. Returning inside
                            // the using block disposes the reader, and the finally block closes
                            // the connection.
                            return con.GetBytes(reader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                con.LogException(ex, "DSPData.GetImageData");
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return null;
        }

        #region Dispatch

        /// <summary>
        /// Builds a one-row summary of an activity from TDispatch (dates, status, call time,
        /// description) and TRequest (form type). An activityID of 0 returns the schema with no
        /// rows.
        /// </summary>
        public static DataTable GetDSPDetail(IContext context, long activityID, bool fromCache)
        {
            DataTable temp = new DataTable();
            temp.Columns.Add("Activity_ID", typeof(Int32));
            temp.Columns.Add("For_Type", typeof(Int32));
            temp.Columns.Add("Start_Date", typeof(DateTime));
            temp.Columns.Add("End_Date", typeof(DateTime));
            temp.Columns.Add("Activity_Status_ID", typeof(Int32));
            temp.Columns.Add("Time_Call_Received", typeof(DateTime));
            temp.Columns.Add("Description", typeof(String));


            DataRow row = temp.NewRow();
            int requestId = 0;

            if (activityID != 0)
            {
                // When several dispatch rows match, each overwrites the last, so the last one's
                // values and Request_ID win.
                foreach (DataRow d in Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityID + "'"))
                {
                    row["Activity_ID"] = d["Activity_ID"];
                    row["Start_Date"] = d["Activity_Actual_Starting_Time"];
                    row["End_Date"] = d["Activity_Actual_Complete_Time"];
                    row["Activity_Status_ID"] = d["Activity_Status_ID"];
                    row["Time_Call_Received"] = d["Time_Call_Received"];

                    try
                    {
                        // Request_Description may be absent from TDispatch; the check and the
                        // empty catch leave Description as DBNull in that case.
                        if (Global.g_Dispatch.TDispatch.Columns.Contains("Request_Description"))
                        {
                            row["Description"] = d["Request_Description"];
                        }
                    }
                    catch { };

                    // Nothing here catches a failed conversion, so a Request_ID that cannot be
                    // converted throws out of the method.
                    requestId = Convert.ToInt32(d["Request_ID"]);
                }

                // With no matching dispatch, requestId stays 0 and this looks up Request_ID 0.
                foreach (DataRow d in Global.g_Dispatch.TRequest.Select("Request_ID='" + requestId + "'"))
                {
                    row["For_Type"] = d["DynamicForm_Type_ID"];
                }

                // The row is added even when no dispatch matched, leaving its fields DBNull.
                temp.Rows.Add(row);
            }

            return temp;
        }

        /// <summary>
        /// Location and layer are taken from the dispatch row only when NewDispatchFeatureInZALROBEX
        /// is set. Otherwise the save uses null coordinates and layer -1.
        /// </summary>
        public static int SaveDSPGeneral(IContext context, int Activity_ID, int For_Type)
        {
            decimal? lat = null;
            decimal? lng = null;
            int layerId = -1;

            // If several dispatch rows match, the last one wins; with no match the defaults stay
            // null and -1.
            foreach (DataRow d in Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID + "'"))
            {
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (d["AssociatedLayerID"] != DBNull.Value)
                    {
                        layerId = Convert.ToInt32(d["AssociatedLayerID"]);
                    }

                    // The layer is still taken when coordinates are skipped, so a row can keep its
                    // layer with null coordinates.
                    if (d["Latitude"] != DBNull.Value && d["Longitude"] != DBNull.Value && d["Latitude"].ToString() != "1000" && d["Longitude"].ToString() != "1000")
                    {
                        lat = Convert.ToDecimal(d["Latitude"]);
                        lng = Convert.ToDecimal(d["Longitude"]);
                    }
                }
            }
            // The next overload uses Activity_ID as the event ID too.
            return SaveDSPGeneral(context, Activity_ID, For_Type, lat, lng, layerId);
        }

        public static int SaveDSPGeneral(IContext context, int Activity_ID, int For_Type, decimal? lat, decimal? lng, int? layerId)
        {
            return SaveDSPGeneral(context, Activity_ID, Activity_ID, For_Type, lat, lng, layerId);
        }

        /// <summary>
        /// With Activity_ID 0, adds a new local dispatch and request sharing a new negative ID and
        /// returns it. Otherwise it updates the existing dispatch's coordinates and layer and the
        /// request found by Event_ID, returning Activity_ID unchanged even when no dispatch
        /// matched. Any exception is logged through context and gives 0.
        /// </summary>
        public static int SaveDSPGeneral(IContext context, int Event_ID, int Activity_ID, int For_Type, decimal? lat, decimal? lng, int? layerId)
        {
            try
            {
                int siteID = Global.AppState.SiteId;
                DateTime systemSetupDate = DateTime.Now;
                int userID = Global.AppState.UserId;

                if (Activity_ID == 0)
                {
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID <0").Length != 0)
                    {
                        // New IDs count down from the smallest one: with Activity_IDs 10, -1 and
                        // -3 the minimum is -3 and the decrement gives -4. With no negative ID the
                        // value stays 0 and becomes -1.
                        Activity_ID = GetMinMaxValueinTable(Global.g_Dispatch.TDispatch, "Activity_ID", true);
                    }

                    Activity_ID--;

                    DataRow newDispatch = Global.g_Dispatch.TDispatch.NewRow();
                    newDispatch["Activity_ID"] = Activity_ID.ToString();
                    newDispatch["New"] = "1";
                    newDispatch["Updated"] = "0";
                    newDispatch["Change_ID"] = "-1";
                    newDispatch["Latitude"] = lat;
                    newDispatch["Longitude"] = lng;
                    newDispatch["AssociatedLayerID"] = layerId;
                    newDispatch["Request_ID"] = Activity_ID.ToString();
                    newDispatch["Activity_GuID"] = "";
                    newDispatch["Activity_Status_ID"] = (400).ToString();//Assigned
                    Global.g_Dispatch.TDispatch.Rows.Add(newDispatch);

                    // The location section is looked up for the Survey location type of the chosen
                    // form type.
                    string LocationSectionID = DBData.GetLocationSectionID(context, For_Type, (int)ZALROBEX.Core.DM.Location.LocationType.Survey);

                    DataRow newRequest = Global.g_Dispatch.TRequest.NewRow();
                    newRequest["Request_ID"] = Activity_ID.ToString();
                    newRequest["DynamicForm_Type_ID"] = For_Type.ToString();
                    newRequest["LocationSectionID"] = LocationSectionID;
                    newRequest["PP_Guid"] = Global.PocketGuid();
                    if (Global.g_Dispatch.TRequest.Columns.Contains("Dispatch_Cat"))
                    {
                        newRequest["Dispatch_Cat"] = "1";
                    }
                    Global.g_Dispatch.TRequest.Rows.Add(newRequest);

                    // AcceptChanges sets RowState to Unchanged, so these added rows will not
                    // appear as Added to anything that later checks RowState.
                    Global.g_Dispatch.TDispatch.AcceptChanges();
                    Global.g_Dispatch.TRequest.AcceptChanges();

                    Global.AppState.PocketGuidSuffix++;
                }
                else
                {
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID + "'").Length != 0)
                    {
                        DataRow TDispatchRow = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID + "'")[0];
                        TDispatchRow["Latitude"] = lat;
                        TDispatchRow["Longitude"] = lng;
                        TDispatchRow["AssociatedLayerID"] = layerId;

                        // The request is found by Event_ID directly, not through the dispatch
                        // row's Request_ID column.
                        if (Global.g_Dispatch.TRequest.Select("Request_ID='" + Event_ID + "'").Length != 0)
                        {
                            DataRow TRequestRow = Global.g_Dispatch.TRequest.Select("Request_ID='" + Event_ID + "'")[0];
                            TRequestRow["DynamicForm_Type_ID"] = For_Type.ToString();
                            // LocationSectionID and PP_Guid are filled only when still DBNull, so
                            // existing values are kept; PP_Guid and Dispatch_Cat are set only for
                            // local, negative activities.
                            if (TRequestRow["LocationSectionID"] == DBNull.Value)
                            {
                                string LocationSectionID = DBData.GetLocationSectionID(context, For_Type, (int)ZALROBEX.Core.DM.Location.LocationType.Survey);
                                TRequestRow["LocationSectionID"] = LocationSectionID;
                            }
                            if (TRequestRow["PP_Guid"] == DBNull.Value && Activity_ID < 0)
                            {
                                TRequestRow["PP_Guid"] = Global.PocketGuid();
                            }
                            if (Activity_ID < 0 && Global.g_Dispatch.TRequest.Columns.Contains("Dispatch_Cat"))
                            {
                                TRequestRow["Dispatch_Cat"] = "1";
                            }
                            // TDispatch's edits are accepted only when the request row is found;
                            // otherwise its row stays Modified.
                            Global.g_Dispatch.TDispatch.AcceptChanges();
                        }
                        Global.g_Dispatch.TRequest.AcceptChanges();

                        Global.AppState.PocketGuidSuffix++;
                    }
                }
                return Activity_ID;
            }
            catch (Exception ex)
            {
                context.LogException(ex, "DSPData.SaveDSPGeneral");
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Scans every row once and returns the smallest or largest value of the column. An empty
        /// table gives Int32.MaxValue for the minimum and Int32.MinValue for the maximum; a DBNull
        /// or non-numeric cell throws.
        /// </summary>
        public static int GetMinMaxValueinTable(DataTable dt, string columnName, bool IsMin)
        {
            int MinValue = Int32.MaxValue;
            int MaxValue = Int32.MinValue;
            foreach (DataRow d in dt.Rows)
            {
                int value = Convert.ToInt32(d[columnName]);
                MinValue = Math.Min(MinValue, value);
                MaxValue = Math.Max(MaxValue, value);
            }
            if (IsMin)
                return MinValue;
            else
                return MaxValue;
        }

        /// <summary>
        /// Sets OnOffSite on every dispatch row whose Request_ID equals eventid. Nothing calls
        /// AcceptChanges here, so the rows keep their changed state, and nothing is done when no
        /// row matches.
        /// </summary>
        public static void UpdateDispatchOffSite(long eventid, bool offsite)
        {
            foreach (DataRow d in Global.g_Dispatch.TDispatch.Select("Request_ID='" + eventid + "'"))
            {
                d["OnOffSite"] = offsite;
            }
        }

        /// <summary>
        /// Replaces the option and text answers of one owner and page with the rows of d_option and
        /// d_txt. Values are copied by column position, so each source table must have at least the
        /// target's columns, in the same order.
        /// </summary>
        public static void UpdateDispatchDynamic(long eventid, long Page_ID, DataTable d_option, DataTable d_txt)
        {
            DataRow[] opRows = Global.g_Dispatch.TLocationOption.Select("Owner_ID='" + eventid + "' and Page_ID='" + Page_ID + "'");
            DataRow[] txtRows = Global.g_Dispatch.TLocationText.Select("Owner_ID='" + eventid + "' and Page_ID='" + Page_ID + "'");

            // Existing rows are marked Deleted first; the AcceptChanges calls at the end remove
            // them from the tables for good.
            foreach (var row in opRows)
                row.Delete();
            foreach (var row in txtRows)
                row.Delete();

            foreach (DataRow d in d_option.Rows)
            {
                DataRow newrow = Global.g_Dispatch.TLocationOption.NewRow();
                newrow["Add_Num"] = 1;
                for (int i = 0; i < Global.g_Dispatch.TLocationOption.Columns.Count; i++)
                {
                    // An Owner_ID of "0" is rewritten to the negative eventid in the caller's
                    // source row as well as in the copy, so d_option and d_txt are changed by this
                    // call.
                    if (Global.g_Dispatch.TLocationOption.Columns[i].ColumnName == "Owner_ID" && d[i].ToString() == "0" && eventid < 0)
                    {
                        d[i] = eventid.ToString();
                    }

                    newrow[i] = d[i];
                }
                Global.g_Dispatch.TLocationOption.Rows.Add(newrow);
            }

            foreach (DataRow d in d_txt.Rows)
            {
                DataRow newrow = Global.g_Dispatch.TLocationText.NewRow();
                newrow["Add_Num"] = 1;
                for (int i = 0; i < Global.g_Dispatch.TLocationText.Columns.Count; i++)
                {
                    if (Global.g_Dispatch.TLocationText.Columns[i].ColumnName == "Owner_ID" && d[i].ToString() == "0" && eventid < 0)
                    {
                        d[i] = eventid.ToString();
                    }

                    newrow[i] = d[i];
                }
                Global.g_Dispatch.TLocationText.Rows.Add(newrow);
            }

            Global.g_Dispatch.TLocationOption.AcceptChanges();
            Global.g_Dispatch.TLocationText.AcceptChanges();
        }

        /// <summary>
        /// Adds a dispatch row for the activity when none exists, or updates the first match, with
        /// the coordinates and layer. A new row gets Request_ID equal to Activity_ID, but no
        /// TRequest row is created here. Any exception is logged through context.
        /// </summary>
        public static void UpdateDSPLocation(IContext context, int Activity_ID, double? lat, double? lng, int? layerId)
        {
            try
            {
                int siteID = Global.AppState.SiteId;
                DateTime systemSetupDate = DateTime.Now;
                int userID = Global.AppState.UserId;

                DataRow[] rows = Global.g_Dispatch.TDispatch.Select("Activity_ID = '" + Activity_ID + "'");

                if (rows.Length == 0)
                {
                    DataRow newDispatch = Global.g_Dispatch.TDispatch.NewRow();
                    newDispatch["Activity_ID"] = Activity_ID.ToString();
                    newDispatch["New"] = "1";
                    newDispatch["Updated"] = "0";
                    newDispatch["Change_ID"] = "-1";
                    newDispatch["Latitude"] = lat;
                    newDispatch["Longitude"] = lng;
                    newDispatch["AssociatedLayerID"] = layerId;
                    newDispatch["Request_ID"] = Activity_ID.ToString();
                    newDispatch["Activity_GuID"] = "";
                    newDispatch["Activity_Status_ID"] = (400).ToString();//Assigned
                    Global.g_Dispatch.TDispatch.Rows.Add(newDispatch);
                    Global.g_Dispatch.TDispatch.AcceptChanges();
                }
                else
                {
                    if (rows.Length != 0)
                    {
                        rows[0]["Latitude"] = lat;
                        rows[0]["Longitude"] = lng;
                        rows[0]["AssociatedLayerID"] = layerId;
                        Global.g_Dispatch.TDispatch.AcceptChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                context.LogException(ex, "DSPData.UpdateDSPLocation");
            }
        }

        /// <summary>
        /// Sets the form type of an activity. When no dispatch exists, it adds a dispatch and a
        /// request sharing Activity_ID. Otherwise it changes the type on the request named by the
        /// dispatch row's Request_ID, which may differ from Activity_ID.
        /// </summary>
        public static void UpdateDSPType(IContext context, int Activity_ID, int typeID)
        {
            try
            {
                int siteID = Global.AppState.SiteId;
                DateTime systemSetupDate = DateTime.Now;
                int userID = Global.AppState.UserId;

                if (Global.g_Dispatch.TDispatch.Select("Activity_ID = '" + Activity_ID + "'").Length == 0)
                {
                    DataRow newDispatch = Global.g_Dispatch.TDispatch.NewRow();
                    newDispatch["Activity_ID"] = Activity_ID.ToString();
                    newDispatch["New"] = "1";
                    newDispatch["Updated"] = "0";
                    newDispatch["Change_ID"] = "-1";
                    newDispatch["Request_ID"] = Activity_ID.ToString();
                    newDispatch["Activity_GuID"] = "";
                    newDispatch["Activity_Status_ID"] = (400).ToString();//Assigned
                    if (Global.NewDispatchFeatureInZALROBEX)
                    {
                        // These fixed values are written only when NewDispatchFeatureInZALROBEX is
                        // set.
                        newDispatch["Latitude"] = "1000.0";
                        newDispatch["Longitude"] = "1000.0";
                        newDispatch["AssociatedLayerID"] = "-1";
                    }
                    Global.g_Dispatch.TDispatch.Rows.Add(newDispatch);

                    // This new request gets no PP_Guid or LocationSectionID; a later
                    // SaveDSPGeneral call on the activity fills them in if they are still DBNull.
                    DataRow newRequest = Global.g_Dispatch.TRequest.NewRow();
                    newRequest["Request_ID"] = Activity_ID.ToString();
                    newRequest["DynamicForm_Type_ID"] = typeID.ToString();
                    Global.g_Dispatch.TRequest.Rows.Add(newRequest);

                    Global.g_Dispatch.TDispatch.AcceptChanges();
                    Global.g_Dispatch.TRequest.AcceptChanges();

                    Global.AppState.PocketGuidSuffix++;
                }
                else
                {
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID + "'").Length != 0)
                    {
                        string Request_ID = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID + "'")[0]["Request_ID"].ToString();
                        if (Global.g_Dispatch.TRequest.Select("Request_ID='" + Request_ID + "'").Length != 0)
                        {
                            Global.g_Dispatch.TRequest.Select("Request_ID='" + Request_ID + "'")[0]["DynamicForm_Type_ID"] = typeID.ToString();
                        }

                        Global.g_Dispatch.TDispatch.AcceptChanges();
                        Global.g_Dispatch.TRequest.AcceptChanges();

                        Global.AppState.PocketGuidSuffix++;
                    }
                }
            }
            catch (Exception ex)
            {
                context.LogException(ex, "DSPData.UpdateDSPType");
            }
        }

        /// <summary>
        /// Stores the location section on the request whose Request_ID equals Event_ID, adding a
        /// request row with only these two fields when none exists; TDispatch is not touched.
        /// </summary>
        public static void UpdateDSPLocationID(IContext context, int Event_ID, int LocationSectionID)
        {
            try
            {
                int siteID = Global.AppState.SiteId;
                DateTime systemSetupDate = DateTime.Now;
                int userID = Global.AppState.UserId;

                DataRow[] rows = Global.g_Dispatch.TRequest.Select("Request_ID = '" + Event_ID + "'");

                if (rows.Length == 0)
                {
                    DataRow newRequest = Global.g_Dispatch.TRequest.NewRow();
                    newRequest["Request_ID"] = Event_ID.ToString();
                    newRequest["LocationSectionID"] = LocationSectionID.ToString();
                    Global.g_Dispatch.TRequest.Rows.Add(newRequest);
                    Global.g_Dispatch.TRequest.AcceptChanges();

                    Global.AppState.PocketGuidSuffix++;
                }
                else
                {
                    if (rows.Length != 0)
                    {
                        rows[0]["LocationSectionID"] = LocationSectionID.ToString();
                        Global.g_Dispatch.TRequest.AcceptChanges();

                        Global.AppState.PocketGuidSuffix++;
                    }
                }
            }
            catch (Exception ex)
            {
                context.LogException(ex, "DSPData.UpdateDSPLocationID");
            }
        }

		#endregion
	}
}
