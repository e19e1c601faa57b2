/*
 * Reads and writes IR records in SQLite through three families of tables: Dy_ tables describe
 * types, sections, items, options and access, Dt_ tables hold saved IRs, and BF_ tables hold one
 * working copy. CacheIR or NewCacheIR empty the BF_ tables and then load or create one IR. The
 * update, image memo and CacheEntityForIR methods edit that copy, FlushIRCache writes it into Dt_
 * and empties it, and RemoveIRCache only empties it. Most methods open their own DBConnect and
 * close and dispose it in finally. Errors caught there are logged and swallowed, so callers get
 * null, -1, false, empty or partial results instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;

namespace ZALROBEX.Core.DAL
{
	/// <summary>
	/// Has no fields and no instance members. Every method is static and reaches the database
	/// through the DM.IContext it is given, so calls share no state except what is stored in the
	/// database.
	/// </summary>
	public class IRData
	{
		#region Get

        /// <summary>
        /// Reads the working copy: the same as the three-argument overload with fromCache true, so
        /// the row comes from BF_Dt_IR.
        /// </summary>
        public static DataTable GetIRDetail(DM.IContext context, long IR_ID)
        {
            return IRData.GetIRDetail(context, IR_ID, true);
        }

		/// <summary>
		/// Get IRs with negative IDs from Database. (IR_ID, Type name)
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public static List<Tuple<int, string>> GetIRs(DM.IContext context)
		{
			// Lists the IRs whose IR_ID is negative, which is the range GetNewIRID allocates from.
			// Each ID is paired with the type name that DBData.GetTypeName resolves for its
			// For_Type. If Open fails the list comes back empty. If a row throws, the exception is
			// logged and the rows read before it are still returned.
			DBConnect dbConn = new DBConnect(context);
			List<Tuple<int, string>> list = new List<Tuple<int, string>>();
			string sqlSelect = "";

			try
			{
				if (dbConn.Open())
				{
					sqlSelect = "select IR_ID, For_Type from Dt_IR Where IR_ID < 0";
					
					using (SqliteDataReader sdr = dbConn.ExecuteReader(sqlSelect))
					{
						while(sdr.Read())
						{
							// Both columns go through Convert.ToInt32, so a NULL For_Type or an ID
							// outside the int range throws and ends the loop at that row.
							int irId = Convert.ToInt32(sdr["IR_ID"]);
							int irType = Convert.ToInt32(sdr["For_Type"]);
                            // One type-name lookup is made per row, while the reader on dbConn is
                            // still open.
                            string name = DBData.GetTypeName(context, irType);
                            list.Add(new Tuple<int, string>(irId, name));
                        }
					}
				}
			}
			catch(Exception err)
			{
				dbConn.LogException(err, "IRData.GetSctnByType");
			}
			finally
			{
				// Close and Dispose run in finally on every path, including the early returns used
				// by other methods; the same pattern repeats through the class.
				dbConn.Close();
				dbConn.Dispose();
			}

            return list;
		}

        /// <summary>
        /// Loads every column of one IR header row into a DataTable. The table is named after its
        /// source, BF_Dt_IR when fromCache is true and Dt_IR otherwise, so callers can tell the
        /// source from TableName. Returns null when Open fails or the query throws. An ID with no
        /// row gives an empty table, not null.
        /// </summary>
        public static DataTable GetIRDetail(DM.IContext context, long IR_ID, bool fromCache)
        {
            DBConnect db = new DBConnect(context);
            string sqlStr = "";
            string tableName = "Dt_IR";

            try
            {
                DataTable dt = null;

                if (fromCache)
                    tableName = "BF_" + tableName;

                if (db.Open())
                {
                    // Only the table name is formatted into the SQL, and it is one of two fixed
                    // strings; IR_ID is passed as a parameter.
                    sqlStr = string.Format(@"Select * From {0} Where IR_ID = @irID ", tableName);
                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						    new SqliteParameter("@irID", IR_ID)
					    });
                    dt.TableName = tableName;
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetIRDetail Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

		/// <summary>
		/// Hands out the next unused negative IR_ID by counting down from the smallest one already
		/// saved in Dt_IR. Example: saved IDs -1, -2 and -5 give min -5, so -6 is returned. With no
		/// negative IDs, min() yields NULL and the method falls through to -1. -1 is also the
		/// result when Open fails or the query throws.
		/// </summary>
		public static long GetNewIRID(DM.IContext context)
		{
			DBConnect db = new DBConnect(context);
			string sqlSt = "Select min(IR_ID) From Dt_IR Where IR_ID < 0";
			try
			{
				if (db.Open())
				{
					object scaleValue = db.ExecuteScalar(sqlSt, new SqliteParameter[] { });
					if (scaleValue != DBNull.Value)
					{
						return Convert.ToInt64(scaleValue) - 1;
					}
				}
			}
			catch (Exception e)
			{
                db.LogException(e, "DBData.GetNewIRID Sql:" + sqlSt);
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
			return -1;
		}

        /// <summary>
        /// Returns the For_Type of the IR held in BF_Dt_IR. It falls back to GetDefaultType when
        /// there is no value, Open fails or the query throws, so a caller gets -1 only when that
        /// fallback also finds nothing.
        /// </summary>
        public static int GetType(DM.IContext context, long IR_ID)
        {
            DBConnect db = new DBConnect(context);
            string sqlStr = "";
            try
            {
                if (db.Open())
                {
                    sqlStr = "select For_Type From BF_Dt_IR where IR_ID = @IR_ID  ";
                    object scaleValue = db.ExecuteScalar(sqlStr,
						new SqliteParameter[] {
							new SqliteParameter("@IR_ID", IR_ID)
						});
                    if (scaleValue != null && scaleValue != DBNull.Value)
                        return Convert.ToInt32(scaleValue);
                }
            }
            catch (Exception e)
            {
                db.LogException(e, "IRData.GetType Sql:" + sqlStr);
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            return GetDefaultType(context);
        }

        /// <summary>
        /// Takes Type_ID from the first row of DBData.GetType(context, 0). Returns -1 when that
        /// call gives null or no rows. Which row comes first is decided by DBData.GetType.
        /// </summary>
        public static int GetDefaultType(DM.IContext context)
        {
            DataTable dt = DBData.GetType(context, 0);
            if (dt != null && dt.Rows.Count > 0)
                return Convert.ToInt32(dt.Rows[0]["Type_ID"]);
            else
                return -1;
        }

        /// <summary>
        /// Loads the Dy_Type_Sctn rows that link type typeId to section sectionId, joined to
        /// Dy_Sctn, as a table named Dy_Sctn. Returns null when Open fails or the query throws.
        /// </summary>
        public static DataTable GetSctn(DM.IContext context, int typeId, int sectionId)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            string sqlStr = "";
            try
            {
                DataTable dt = null;

                if (db.Open())
                {
                    // FormID and IsInstruction are selected only when the global feature flag is
                    // on and Dy_Option_Form exists in the schema. Callers must check that those
                    // columns are present before reading them. IsSOPInstructExist opens a second
                    // connection while this one is still open.
                    if (Global.IsIncludeSOPInstructFeature && IsSOPInstructExist(context))
                        sqlStr = @"Select b.sctn_id, a.For_Type as IR_Typ_ID, a.Sort_Order as Sctn_Type_Sort_Order, Access, FormID, IsInstruction ";
                    else
                        sqlStr = @"Select b.sctn_id, a.For_Type as IR_Typ_ID, a.Sort_Order as Sctn_Type_Sort_Order, Access ";
                    sqlStr += "From Dy_Type_Sctn a join Dy_Sctn b on b.Sctn_ID = a.For_Sctn ";
                    sqlStr += "Where For_Type = @typeID and a.For_Sctn = @sectionID";

                    sqlStr += " Order by Sort_Order";
                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@typeID", typeId),
						new SqliteParameter("@sectionID", sectionId)
					});
                    dt.TableName = "Dy_Sctn";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetSctn Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        /// <summary>
        /// Answers whether the schema contains a table named Dy_Option_Form by querying
        /// sqlite_master. A failed Open or a query error counts as false, which keeps the
        /// instruction columns out of GetSctn's select list.
        /// </summary>
        public static bool IsSOPInstructExist(DM.IContext context)
        {
            DBConnect db = new DBConnect(context, 0);
            string sqlStr = "";
            try
            {
                if (db.Open())
                {
                    sqlStr = "select name from sqlite_master where type='table' and name='Dy_Option_Form'";
                    DataTable dt = db.ExecuteDataTable(sqlStr);
                    if (dt.Rows.Count >= 1)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.IsSOPInstructExist Sql:" + sqlStr);
                return false;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        /// <summary>
        /// Decides whether form FormID supplies a value for every required item of a section. The
        /// candidates are the sElement rows with Initial_Load, Attribute and Access all equal to 1,
        /// the columns GetElementBySctn and GetSOPBySctn produce. Each candidate must have an entry
        /// in the form's option rows (type 0) or text rows (type 1) from GetDataByFormID. The first
        /// item with neither stops the loop with false. No candidate rows gives true.
        /// </summary>
        public static bool CanAllRequiredFieldsAutoFilled(DM.IContext context, int typeid, int Sctn_ID, int FormID, DataTable sElement)
        {
            DataTable optionTable = IRData.GetDataByFormID(context, FormID, 0);
            DataTable textTable = IRData.GetDataByFormID(context, FormID, 1);
            DataRow[] dr = sElement.Select("Initial_Load = 1 and Attribute = 1 and Access = 1");

            bool canAllRequiredFieldsAutoFilled = true;
            foreach (DataRow r in dr)
            {
                if (optionTable.Select("For_Item=" + r["item_ID"].ToString() + "and For_Option > 0").Length == 0
               && textTable.Select("For_Item=" + r["item_ID"].ToString() + " and For_text <> ''").Length == 0)
                {
                    canAllRequiredFieldsAutoFilled = false;
                    break;
                }
            }

            return canAllRequiredFieldsAutoFilled;
        }
        /// <summary>
        /// Pre-fills one section of IR ir_id in the BF_ tables from the defaults stored for form
        /// FormID. It first looks for option or text rows of this IR and section, in BF_ and then
        /// in Dt_; that search runs only when the form has at least one default row. An instruction
        /// section is filled only when no value was found, and its old BF_ rows are deleted first.
        /// For any other section the form rows are inserted regardless of existing values.
        /// </summary>
        public static void InitIRSOPSection(DM.IContext context, long ir_id, int Sctn_ID , int FormID, bool isInstruction)
        {
            DataTable optionTable = IRData.GetDataByFormID(context, FormID, 0);
            DataTable textTable = IRData.GetDataByFormID(context, FormID, 1);

            DBConnect dbConn = new DBConnect(context, 1);
            string sqlStr = "";
            try
            {
                if (dbConn.Open())
                {
                    bool haveValue = false;
                    // If both form tables are empty, haveValue stays false and there is nothing to
                    // insert, but an instruction section still has its BF_ rows deleted below.
                    if (optionTable.Rows.Count > 0 || textTable.Rows.Count > 0)
                    {
                        // Looks in the working copy first and falls back to the saved Dt_Option
                        // rows only when BF_ has none. Any row in either table for this IR and
                        // section is enough.
                        sqlStr = @"select * from BF_Dt_Option where For_IR = @irid and For_Sctn=@sctn_id";
                        if (dbConn.ExecuteDataTable(sqlStr, new SqliteParameter[] { new SqliteParameter("@irid", ir_id),
                        new SqliteParameter("@sctn_id", Sctn_ID)}).Rows.Count > 0)
                            haveValue = true;
                        else
                        {
                            sqlStr = @"select * from Dt_Option where For_IR = @irid and For_Sctn=@sctn_id";
                            if (dbConn.ExecuteDataTable(sqlStr, new SqliteParameter[] { new SqliteParameter("@irid", ir_id),
                        new SqliteParameter("@sctn_id", Sctn_ID)}).Rows.Count > 0)
                                haveValue = true;
                        }
                    }
                    // Text rows are consulted only when no option row was found, in the same BF_
                    // then Dt_ order.
                    if (!haveValue)
                    {
                        if (optionTable.Rows.Count > 0 || textTable.Rows.Count > 0)
                        {
                            sqlStr = "select * from BF_Dt_Text where for_IR=@irid  and For_Sctn=@sctn_id";
                            if (dbConn.ExecuteDataTable(sqlStr, new SqliteParameter[] { new SqliteParameter("@irid", ir_id),
                        new SqliteParameter("@sctn_id", Sctn_ID)}).Rows.Count > 0)
                                haveValue = true;
                            else
                            {
                                sqlStr = "select * from Dt_Text where for_IR=@irid and For_Sctn=@sctn_id";
                                if (dbConn.ExecuteDataTable(sqlStr, new SqliteParameter[] { new SqliteParameter("@irid", ir_id),
                            new SqliteParameter("@sctn_id", Sctn_ID)}).Rows.Count > 0)
                                    haveValue = true;
                            }
                        }
                    }
                    // Example: isInstruction true with a value found skips everything.
                    // isInstruction true with nothing found deletes and then inserts.
                    // isInstruction false always inserts.
                    if (!haveValue || !isInstruction)
                    {
                        if (isInstruction)
                        {
                            dbConn.ExecuteNonQuery("delete from BF_Dt_Text where For_IR = @irID and For_Sctn = @sctnID",
							new SqliteParameter[] {
						            new SqliteParameter("@irID", ir_id),
                                    new SqliteParameter("@sctnID", Sctn_ID)
						    });

                            dbConn.ExecuteNonQuery("delete from BF_Dt_Option where For_IR =@irID and For_Sctn = @sctnID",
                            new SqliteParameter[] {
						            new SqliteParameter("@irID", ir_id),
                                    new SqliteParameter("@sctnID", Sctn_ID)
						    });
                        }

                        // Each form default is copied under this IR and section with its own
                        // For_Item, For_Option and Add_Num. The INSERT ... SELECT runs through
                        // ExecuteDataTable, and the returned table is not used.
                        foreach (DataRow dr in optionTable.Rows)
                        {
                            sqlStr = "Insert into BF_Dt_Option (For_IR, For_Sctn, For_Item, For_Option, Add_Num ) " +
                            "select @irid, @forsctn, @foritem, @ForOption, @AddNum ";
                            dbConn.ExecuteDataTable(sqlStr, new SqliteParameter[] { 
                                 new SqliteParameter("@irid", ir_id),
                                 new SqliteParameter("@forsctn", Sctn_ID),
                                 new SqliteParameter("@foritem", dr["For_Item"]),
                                 new SqliteParameter("@ForOption", dr["For_Option"]),
                                 new SqliteParameter("@AddNum", dr["Add_Num"])
                            });
                        }
                        foreach (DataRow dr in textTable.Rows)
                        {
                            sqlStr = "Insert into BF_Dt_Text (For_IR,For_Sctn, For_Item, For_Text, Add_Num ) " +
                            "select @irid, @forsctn, @ForItem, @ForText, @AddNum";
                            dbConn.ExecuteDataTable(sqlStr, new SqliteParameter[] { 
                                 new SqliteParameter("@irid", ir_id),
                                  new SqliteParameter("@forsctn", Sctn_ID),
                                 new SqliteParameter("@foritem", dr["For_Item"]),
                                 new SqliteParameter("@ForText", dr["For_Text"]),
                                 new SqliteParameter("@AddNum", dr["Add_Num"])
                            });
                        }
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                dbConn.LogException(ex, "IRData.InitIRSOPSection Sql:" + sqlStr);
                return;
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Reads the defaults stored for a form. Type 0 reads dy_option_form and type 1 reads
        /// dy_text_form, both matched on For_IR = FormID. Returns null when Open fails or the query
        /// throws.
        /// </summary>
        public static DataTable GetDataByFormID(DM.IContext context, int FormID, int type)
        {
            DBConnect db = new DBConnect(context, 0);
            string sqlStr = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    if (type == 0)
                        sqlStr = @"select * from dy_option_form where For_IR = @formid";
                    else if (type == 1)
                        sqlStr = @"select * from dy_text_form where For_IR = @formid";
                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@formid", FormID)
					});
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetDataByFormID Sql:" + sqlStr);
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            return null;
        }
        /// <summary>
        /// Loads the items of section Sctn_ID, with their element type and Click value, as a table
        /// named Dy_Item in Sort_Order. Access comes from the item-level Dy_Access row for the
        /// type, the one with Option_ID -1; an item without such a row gets 1. Example: an access
        /// row with Access_Type 0 for Type_ID 3 gives that item Access 0 when Type_ID is 3 and 1
        /// for any other type.
        /// </summary>
        public static DataTable GetElementBySctn(DM.IContext context, int Type_ID, int Sctn_ID)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            string sqlStr = "";
            try
            {
                DataTable dt = null;

                if (db.Open())
                {
                    sqlStr = "Select a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, ifnull(c.Access_Type, 1) as Access ";
                    sqlStr += "From Dy_Item a join Dy_Element b on b.Element_ID = a.For_Element ";

                    sqlStr += "left join Dy_Access c on c.IR_Typ_ID = @typeID and a.For_Sctn = c.Sctn_ID and a.Item_ID = c.Item_ID and c.Option_ID = -1 ";
                    sqlStr += "Where a.For_Sctn =@sctnID ";

                    sqlStr += " Order by a.Sort_Order";
                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@sctnID", Sctn_ID), new SqliteParameter("@typeID", Type_ID)
					});
                    dt.TableName = "Dy_Item";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetElementBySctn Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        /// <summary>
        /// Returns the same columns and table name as GetElementBySctn for section Sctn_ID, but
        /// without the Dy_Access join. Access is the constant 1 for every item, so no item is
        /// restricted by type.
        /// </summary>
        public static DataTable GetSOPBySctn(DM.IContext context, int Sctn_ID, int Type_ID)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            string sqlStr = "";
            try
            {
                DataTable dt = null;

                if (db.Open())
                {
                    sqlStr = "Select For_Element as Element_ID, Name, Type as Element_Type, Click, Initial_Load, For_Sctn as Sctn_ID, Item_ID, Attribute, 1 as Access ";
                    sqlStr += "From Dy_Item join Dy_Element on Element_ID = For_Element ";
                    sqlStr += "Where For_Sctn =@sctnID ";
                    sqlStr += " Order by Sort_Order";
                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@sctnID", Sctn_ID)
					});
                    dt.TableName = "Dy_Item";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetElementBySctn Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        /// <summary>
        /// Loads every Dy_Option row whose element is used by some item of section Sctn_ID, as a
        /// table named Dy_Option, ordered by element and then Sort_Order. Access is always 1. An
        /// element shared by several items of the section contributes its options once, because the
        /// outer query only filters Dy_Option with in.
        /// </summary>
        public static DataTable GetOptionBySctn(DM.IContext context, int Sctn_ID)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            string sqlStr = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sqlStr = "Select Option_ID,Name,Sort_Order,For_Element as Parent_Element_ID, 1 as Access ";
                    sqlStr += "From Dy_Option ";
                    sqlStr += "Where For_Element in ";
                    sqlStr += "(Select distinct For_Element From Dy_Item Where For_Sctn =@sctnID) ";

                    sqlStr += "Order By  For_Element,Sort_Order";
                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@sctnID", Sctn_ID)
					});
                    dt.TableName = "Dy_Option";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetOptionBySctn Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Joins Dy_Selected_Element to the items of section Sctn_ID. Each row gives an item and
        /// Option_ID together with the item named in Show_Item, in a table named Selected_Element.
        /// A section with no such links gives an empty table.
        /// </summary>
        public static DataTable GetSelected_ElementBySctn(DM.IContext context, int Sctn_ID)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            string sqlStr = "";
            try
            {
                DataTable dt = null;

                if (db.Open())
                {
                    sqlStr = "Select b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID ";
                    sqlStr += "From Dy_Selected_Element a, Dy_Item b ";
                    sqlStr += "Where a.For_Item = b.Item_ID and b.For_Sctn =@sctnID ";

                    dt = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@sctnID", Sctn_ID)
					});
                    dt.TableName = "Selected_Element";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetSelected_ElementBySctn Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        public static DataTable GetIRDetailOptionBySctn(DM.IContext context, long IR_ID, int Sctn_ID)
        {
            return IRData.GetIRDetailOptionBySctn(context, IR_ID, Sctn_ID, true);
        }

        /// <summary>
        /// Returns the option answers of IR IR_ID that belong to section Sctn_ID, from BF_Dt_Option
        /// when fromCache is true and from Dt_Option otherwise. The SQL reads every option row of
        /// the IR. The section filter is applied in memory, by matching Item_ID against
        /// DBData.GetItem for the section. ID is always 0. Element_ID and Page_ID start as -1 and
        /// are filled from the matching item's For_Element and For_Sctn.
        /// </summary>
        public static DataTable GetIRDetailOptionBySctn(DM.IContext context, long IR_ID, int Sctn_ID, bool fromCache)
        {
            DBConnect db = new DBConnect(context);
            string sqlStr = "";

            try
            {
                DataTable dt = null;

                if (db.Open())
                {
                    string tableName;

                    if (fromCache)
                        tableName = "BF_Dt_Option";
                    else
                        tableName = "Dt_Option";

                    sqlStr = "Select 0 as ID, For_Option as Option_ID, -1 as Element_ID, -1 as Page_ID, For_IR as Owner_ID, For_Item as Item_ID, Add_Num From " + tableName;
                    sqlStr += " Where For_IR =@irID ";

                    DataTable dt1 = db.ExecuteDataTable(sqlStr,
                                    new SqliteParameter[] {
                    new SqliteParameter("@sctnID", Sctn_ID),
                    new SqliteParameter("@irID", IR_ID)
                    });

                    // If DBData.GetItem returns null while dt1 has rows, Select throws and the
                    // catch returns null for the whole call.
                    DataTable dt2 = DBData.GetItem(context, Sctn_ID);
                    // Clone copies only the schema, so the result starts empty and gets only rows
                    // that match an item of the section. Example: option rows for items 5 and 9,
                    // with only item 5 in the section, yield one row carrying item 5's element and
                    // section.
                    dt = dt1.Clone();
                    foreach (DataRow dr in dt1.Rows)
                    {
                        DataRow[] dr2 = dt2.Select("Item_ID=" + dr["Item_ID"].ToString());
                        if (dr2.Length > 0)
                        {
                            // The placeholder columns are overwritten on dt1's row, then the whole
                            // row is copied across through ItemArray. dt1 itself is not returned.
                            dr["Element_ID"] = dr2[0]["For_Element"];
                            dr["Page_ID"] = dr2[0]["For_Sctn"];
                            dt.Rows.Add(dr.ItemArray);
                        }
                    }

                    dt.TableName = tableName;
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetIRDetailOption Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        public static DataTable GetIRDetailTextBySctn(DM.IContext context, long IR_ID, int Sctn_ID)
        {
            return IRData.GetIRDetailTextBySctn(context, IR_ID, Sctn_ID, true);
        }

        /// <summary>
        /// Text counterpart of GetIRDetailOptionBySctn. It reads all BF_Dt_Text or Dt_Text rows of
        /// the IR, keeps those whose item belongs to section Sctn_ID, and fills Element_ID and
        /// Page_ID from that item. The value column is named Text, the name UpdateIRDetail reads
        /// back.
        /// </summary>
        public static DataTable GetIRDetailTextBySctn(DM.IContext context, long IR_ID, int Sctn_ID, bool fromCache)
        {
            DBConnect db = new DBConnect(context);
            string sqlStr = "";

            try
            {
                DataTable dt = null;

                if (db.Open())
                {
                    string tableName;
                    if (fromCache)
                        tableName = "BF_Dt_Text";
                    else
                        tableName = "Dt_Text";

                    sqlStr = "Select 0 as ID, For_Text as Text, -1 as Element_ID, -1 as Page_ID, For_IR as Owner_ID, For_Item as Item_ID, Add_Num From " + tableName;
                    sqlStr += " Where For_IR =@irID ";

                    DataTable dt1 = db.ExecuteDataTable(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@irID", IR_ID)
					});
                    DataTable dt2 = DBData.GetItem(context, Sctn_ID);
                    dt = dt1.Clone();
                    foreach (DataRow dr in dt1.Rows)
                    {
                        DataRow[] dr2 = dt2.Select("Item_ID=" + dr["Item_ID"].ToString());
                        if (dr2.Length > 0)
                        {
                            dr["Element_ID"] = dr2[0]["For_Element"];
                            dr["Page_ID"] = dr2[0]["For_Sctn"];
                            dt.Rows.Add(dr.ItemArray);
                        }
                    }
                    dt.TableName = tableName;
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetIRDetailText Sql:" + sqlStr);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Replaces the working-copy answers of one section. It deletes the IR's BF_Dt_Text and
        /// BF_Dt_Option rows for Sctn_ID, then inserts one row for each row of optionTable and
        /// textTable. Option rows are read through Add_Num, Item_ID and Option_ID, and text rows
        /// through Add_Num, Item_ID and Text, the shapes the BySctn readers return. Every row is
        /// written under Sctn_ID, whatever its Page_ID says.
        /// </summary>
        public static void UpdateIRDetail(DM.IContext context, long IR_ID, int Sctn_ID, DataTable optionTable, DataTable textTable, bool isChanged)
        {
            DBConnect dbConn = new DBConnect(context);
            StringBuilder sqlSt = new StringBuilder();
            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery("delete from BF_Dt_Text where For_IR = @irID and For_Sctn = @sctnID",
                        new SqliteParameter[] {
						    new SqliteParameter("@irID", IR_ID),
                            new SqliteParameter("@sctnID", Sctn_ID)
					    });

                    dbConn.ExecuteNonQuery("delete from BF_Dt_Option where For_IR =@irID and For_Sctn = @sctnID",
                        new SqliteParameter[] {
						    new SqliteParameter("@irID", IR_ID),
                            new SqliteParameter("@sctnID", Sctn_ID)
					    });

                    // The StringBuilder is cleared and reused for each insert, so the SQL logged
                    // on failure is the last statement built, or empty if a delete failed.
                    foreach (DataRow dr in optionTable.Rows)
                    {
                        sqlSt.Clear();

                        sqlSt.Append("insert into BF_Dt_Option (Add_Num, For_IR, For_Sctn, For_Item, For_Option) ");
                        sqlSt.Append("values (@Add_Num, @For_IR, @For_Sctn, @For_Item, @For_Option)");

                        dbConn.ExecuteNonQuery(sqlSt.ToString(),
                            new SqliteParameter[] {
							new SqliteParameter("@Add_Num", dr["Add_Num"]),
							new SqliteParameter("@For_IR", IR_ID),
							new SqliteParameter("@For_Sctn", Sctn_ID),
							new SqliteParameter("@For_Item", dr["Item_ID"]),
							new SqliteParameter("@For_Option", dr["Option_ID"])
						}); 
                    }

                    foreach (DataRow dr in textTable.Rows)
                    {
                        sqlSt.Clear();
                        sqlSt.Append("insert into BF_Dt_Text (Add_Num, For_IR, For_Sctn, For_Item, For_Text) ");
                        sqlSt.Append("values (@Add_Num, @For_IR, @For_Sctn, @For_Item, @For_Text)");
                        dbConn.ExecuteNonQuery(sqlSt.ToString(),
                            new SqliteParameter[] {
							new SqliteParameter("@Add_Num", dr["Add_Num"]),
							new SqliteParameter("@For_IR", IR_ID),
							new SqliteParameter("@For_Sctn", Sctn_ID),
							new SqliteParameter("@For_Item", dr["Item_ID"]),
							new SqliteParameter("@For_Text", dr["Text"])
						});
                    }

                    // IsModified is raised on this same open connection through SetIRModified.
                    // With isChanged false, the header flag is left as it was.
                    if (isChanged)
                        SetIRModified(dbConn, IR_ID);

                }
                return;
            }
            catch (Exception ex)
            {
                dbConn.LogException(ex, "IRData.UPdateIRDetail Sql:" + sqlSt.ToString());
                return;
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Saves answers to the Dt_ tables. With fromCache false, it replaces only section Sctn_ID
        /// of IR IR_ID in Dt_Text and Dt_Option from the two tables, reading the same columns as
        /// UpdateIRDetail, and leaves the BF_ tables untouched.
        /// </summary>
        public static void UpdateIRDetail2(DM.IContext context, long IR_ID, int Sctn_ID, DataTable optionTable, DataTable textTable, bool fromCache)
        {
            DBConnect dbConn = new DBConnect(context);
            StringBuilder sqlSt = new StringBuilder();
            try
            {
                if (dbConn.Open())
                {
                    if (fromCache)
                    {
                        // Moves all option, text and entity rows of the working copy into the
                        // saved tables under IR_ID, whatever For_IR and section they carry in BF_,
                        // then empties those three BF_ tables. Sctn_ID, optionTable and textTable
                        // play no part on this path. The report's saved option, text and entity
                        // rows are deleted first.
                        string s = @"begin transaction;

						delete  from Dt_Option      where For_IR = @For_IR;
						delete  from Dt_Text        where For_IR = @For_IR;
						delete  from Dt_IR_Entity   where IR_ID = @For_IR;

		                insert  into Dt_Option (For_IR, For_Sctn, For_Item, For_Option, Add_Num)
		                select  @For_IR, For_Sctn, For_Item, For_Option, Add_Num
		                from    BF_Dt_Option;

		                insert  into Dt_Text (For_IR, For_Sctn, For_Item, For_Text, Add_Num)
		                select  @For_IR, For_Sctn, For_Item, For_Text, Add_Num
		                from    BF_Dt_Text;

						insert  into Dt_IR_Entity (EntityId, IR_ID, Add_Num, EntityTypeId)
						select  EntityId, @For_IR, Add_Num, EntityTypeId
						from    BF_Dt_IR_Entity;

		                delete  from BF_Dt_Option;
		                delete  from BF_Dt_Text;
		                delete  from BF_Dt_IR_Entity;

						commit;
						";
                        dbConn.ExecuteNonQuery(s,
                                      new SqliteParameter[] { 
                                         new SqliteParameter("@For_IR", IR_ID)
                                         });                           

                    }
                    else
                    {
                        // These statements are sent one at a time, with no begin and commit around
                        // them, and this path does not set IsModified.
                        dbConn.ExecuteNonQuery("delete from Dt_Text where For_IR = @irID and For_Sctn = @sctnID",
                            new SqliteParameter[] {
						    new SqliteParameter("@irID", IR_ID),
                            new SqliteParameter("@sctnID", Sctn_ID)
					    });

                        dbConn.ExecuteNonQuery("delete from Dt_Option where For_IR =@irID and For_Sctn = @sctnID",
                            new SqliteParameter[] {
						    new SqliteParameter("@irID", IR_ID),
                            new SqliteParameter("@sctnID", Sctn_ID)
					    });

                        foreach (DataRow dr in optionTable.Rows)
                        {
                            sqlSt.Clear();
                            sqlSt.Append("insert into Dt_Option (Add_Num, For_IR, For_Sctn, For_Item, For_Option) ");
                            sqlSt.Append("values (@Add_Num, @For_IR, @For_Sctn, @For_Item, @For_Option)");
                            dbConn.ExecuteNonQuery(sqlSt.ToString(),
                                new SqliteParameter[] {
							new SqliteParameter("@Add_Num", dr["Add_Num"]),
							new SqliteParameter("@For_IR", IR_ID),
							new SqliteParameter("@For_Sctn", Sctn_ID),
							new SqliteParameter("@For_Item", dr["Item_ID"]),
							new SqliteParameter("@For_Option", dr["Option_ID"])
						});
                        }

                        foreach (DataRow dr in textTable.Rows)
                        {
                            sqlSt.Clear();
                            sqlSt.Append("insert into Dt_Text (Add_Num, For_IR, For_Sctn, For_Item, For_Text) ");
                            sqlSt.Append("values (@Add_Num, @For_IR, @For_Sctn, @For_Item, @For_Text)");
                            dbConn.ExecuteNonQuery(sqlSt.ToString(),
                                new SqliteParameter[] {
							new SqliteParameter("@Add_Num", dr["Add_Num"]),
							new SqliteParameter("@For_IR", IR_ID),
							new SqliteParameter("@For_Sctn", Sctn_ID),
							new SqliteParameter("@For_Item", dr["Item_ID"]),
							new SqliteParameter("@For_Text", dr["Text"])
						});
                        }
                    }

                }
                return;
            }
            catch (Exception ex)
            {
                dbConn.LogException(ex, "IRData.UPdateIRDetail Sql:" + sqlSt.ToString());
                return;
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Builds a comma-separated list of the Item_ID values that DBData.GetItem returns for the
        /// section, in row order. Example: items 3, 7 and 12 give "3,7,12". A null table or an
        /// empty one gives "-1", so the result is never empty.
        /// </summary>
        public static string GetItemIDsBySctn(DM.IContext context, int Sctn_ID)
        {
            string itemIDStr = "";
            DataTable itemTable = DBData.GetItem(context, Sctn_ID);

            if (itemTable == null)
                return "-1";

            foreach (DataRow itemDR in itemTable.Rows)
            {
                if (itemIDStr != "")
                    itemIDStr += ",";
                itemIDStr += itemDR["Item_ID"].ToString();
            }

            if (itemIDStr == "")
                itemIDStr = "-1";

            return itemIDStr;
        }

        /// <summary>
        /// Reads every row of Dy_Layers into a dictionary keyed by LayerId. A duplicate LayerId
        /// makes Dictionary.Add throw; the exception is logged and the layers read before it are
        /// returned. A failed Open returns an empty dictionary.
        /// </summary>
        public static Dictionary<int, string> GetMapLayers(DM.IContext context)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            Dictionary<int, string> layers = new Dictionary<int, string>();

            try
            {
                if (db.Open())
                {
                    using (SqliteDataReader sdr = db.ExecuteReader("select * from Dy_Layers"))
                    {
                        while (sdr.Read())
                        {
                            int layerId = Convert.ToInt32(sdr["LayerId"]);
                            string layerName = Convert.ToString(sdr["LayerName"]);

                            layers.Add(layerId, layerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "IRData.GetMapLayers");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return layers;
        }
		#endregion

		#region Insert & Update
        /// <summary>
        /// Shorter overload that saves an empty string as the title.
        /// </summary>
        public static void UpdateIRGeneral(DM.IContext context, long IR_ID, Boolean isNew, long For_Type, int Status, DateTime Start_Date, DateTime End_Date)
        {
                        UpdateIRGeneral(context, IR_ID, isNew, For_Type, Status, Start_Date, End_Date, "");

        }
		/// <summary>
		/// Update IR
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <param name="isNew"></param>
		/// <param name="For_Type"></param>
		/// <param name="Status"></param>
		/// <param name="Start_Date"></param>
		/// <param name="End_Date"></param>
        public static void UpdateIRGeneral(DM.IContext context, long IR_ID, Boolean isNew, long For_Type, int Status, DateTime Start_Date, DateTime End_Date, string title)
		{
			// Dates are spliced into the SQL as quoted literals in yyyy-MM-dd HH:mm form. When the
			// date part equals DateTime.MinValue, the bare word null is used instead, so an unset
			// DateTime clears the column.
			string sDate = "";
			string eDate = "";
			if (Start_Date.Date == DateTime.MinValue)
				sDate = "null";
			else
				sDate = "'" + Start_Date.ToString("yyyy-MM-dd HH:mm") + "'";

			if (End_Date.Date == DateTime.MinValue)
				eDate = "null";
			else
				eDate = "'" + End_Date.ToString("yyyy-MM-dd HH:mm") + "'";

			string locationSctnId = "";

			// The location section is looked up only for a new IR. For an existing one the empty
			// string is passed, and it reaches the table only if the insert below finds no header
			// row.
			if (isNew)
                locationSctnId = DBData.GetLocationSectionID(context, For_Type);

            // Runs as one transaction. insert or ignore creates the BF_Dt_IR header with defaults
            // only when no row with this IR_ID conflicts: CheckPointID 0, Distance 0, and Latitude
            // and Longitude 1000, the value IsCoordValid treats as no position. The update then
            // always sets type, status, dates and title. It sets Report_Date to the current time
            // on every save and sets Changed and IsModified to 1.
            string sqlSt =
                    @"
                begin transaction;

                insert  or ignore into BF_Dt_IR (IR_ID, For_Group, Report_Empl_ID, PP_Guid, CheckPointID, Latitude, Longitude, Distance, LocationSectionID, Title) 
                values  (@IR_ID, @For_Group, @Report_Empl_ID, @PP_Guid, 0, 1000, 1000, 0, @LocationSectionID, @Title);

                update  BF_Dt_IR
                set     For_Type = @For_Type,
                        Status = @Status,
                        Report_Date = @Report_Date,
                        Start_Date = " + sDate + @",
                        End_Date = " + eDate + @",
                        Changed = 1,
                        IsModified = 1,
						Title = @Title
                where   IR_ID = @IR_ID;

                commit;
            ";


            DBConnect db = new DBConnect(context);
			try
			{
				if (db.Open())
				{
					// Site and user come from Global.AppState and PP_Guid from Global.PocketGuid,
					// all read at the time of the call.
					db.ExecuteNonQuery(sqlSt,
						new SqliteParameter[]{
							new SqliteParameter("@IR_ID", IR_ID),
							new SqliteParameter("@For_Group", Global.AppState.SiteId),
							new SqliteParameter("@Report_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm")),
							new SqliteParameter("@For_Type", For_Type),
							new SqliteParameter("@Report_Empl_ID", Global.AppState.UserId),
							new SqliteParameter("@Status", Status),
							new SqliteParameter("@PP_Guid", Global.PocketGuid()),
							new SqliteParameter("@LocationSectionID", locationSctnId),
							new SqliteParameter("@Title", title)
					});
				}
			}
			catch(Exception ex)
			{
                db.LogException(ex, "DBData.UpdateIRGeneral Sql:" + sqlSt);
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

		#endregion 

		#region Form Data Collection
		/// <summary>
		/// Get All data from Dynamic Template for Web Services
		/// </summary>
		/// <param name="typeId"></param>
		/// <returns>Four tables. 0: Sections, 1: Items, 2: Options, 3. Selected Options</returns>
		public static DataSet GetDynFormData(DM.IContext context, int typeId)
		{
			// Each of the four statements is limited through Dy_Type_Sctn, so only sections linked
			// to typeId contribute rows. The tables come back in statement order. Returns null
			// when Open fails or any statement throws.
			DBConnect dbConn = new DBConnect(context, 0 /* SectionID=0 */);
			string sqlSt = "";
			try
			{
				DataSet ds = null;

				if (dbConn.Open())
				{
					// Items take Access from the type's Dy_Access row with Option_ID -1,
					// defaulting to 1 as in GetElementBySctn. The options query uses distinct
					// because an element used by several items of the type would otherwise repeat
					// its options once per item.
					sqlSt = @"
                        Select  b.sctn_id, b.Name
                        From    Dy_Type_Sctn a 
                        join    Dy_Sctn b on b.Sctn_ID = a.For_Sctn
                        Where   For_Type = @typeID 
                        Order   by Sort_Order;

                        Select  a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, ifnull(d.Access_type, 1) as Access
                        From    Dy_Item a
                        join    Dy_Element b on b.Element_ID = a.For_Element
                        join    Dy_Type_Sctn c on a.For_Sctn = c.For_Sctn
						left	join Dy_Access d on c.For_Type = d.IR_Typ_ID and a.For_Sctn = d.Sctn_ID and a.Item_ID = d.Item_ID and d.Option_ID = -1
                        Where   c.For_Type = @typeID
                        Order   by a.For_Sctn, a.Sort_Order;

                        Select  distinct a.Option_ID, a.Name, a.Sort_Order, a.For_Element as Parent_Element_ID, 1 as Access
                        From    Dy_Option a
                        join    Dy_Item b on a.For_Element = b.For_Element
                        join    Dy_Type_Sctn c on b.For_Sctn = c.For_Sctn
                        Where   c.For_Type = @typeID
                        Order   By  a.For_Element, a.Sort_Order;

                        Select  b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID 
                        From    Dy_Selected_Element a
                        join    Dy_Item b on a.For_Item = b.Item_ID
                        join    Dy_Type_Sctn c on b.For_Sctn = c.For_Sctn
                        Where   c.For_Type = @typeID;
                    ";
					ds = dbConn.ExecuteDataSet(sqlSt,
                        new SqliteParameter[] {
						new SqliteParameter("@typeID", typeId)
					});
				}

				return ds;
			}
			catch (Exception ex)
			{
				dbConn.LogException(ex, "IRData.GetDynFormData Sql:" + sqlSt);
				return null;
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}
		}

		/// <summary>
		/// Get IR detail for web service
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <returns>0. Option table, 1. Text Table</returns>
		public static DataSet GetIRData(DM.IContext context, long IR_ID)
		{
			// Reads all working-copy answers of the IR from BF_Dt_Option and BF_Dt_Text, across
			// every section. Unlike the BySctn readers, Page_ID is taken directly from For_Sctn,
			// Element_ID stays -1 and no item lookup is made.
			DBConnect dbConn = new DBConnect(context);
			string sqlSt = "";
			try
			{
				DataSet ds = null;

				if (dbConn.Open())
				{
					sqlSt = @"
                        Select  0 as ID, For_Option as Option_ID, -1 as Element_ID, For_Sctn as Page_ID, For_IR as Owner_ID, For_Item as Item_ID, Add_Num 
                        From    BF_Dt_Option
                        Where   For_IR = @irID;

                        Select  0 as ID, For_Text as Text, -1 as Element_ID, For_Sctn as Page_ID, For_IR as Owner_ID, For_Item as Item_ID, Add_Num 
                        From    BF_Dt_Text
                        Where   For_IR = @irID;
                    ";
					ds = dbConn.ExecuteDataSet(sqlSt,
						new SqliteParameter[] {
                            new SqliteParameter("@irID", IR_ID)
                    });
				}

				return ds;
			}
			catch(Exception ex)
			{
                dbConn.LogException(ex, "IRData.GetIRData Sql:" + sqlSt);
				return null;
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}
		}

		/// <summary>
		/// Update IR location
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <param name="lat"></param>
		/// <param name="lng"></param>
		public static void UpdateIRLocation(DM.IContext context, long IR_ID, double? lat, double? lng, int? layerId)
		{
			// Sets the working-copy coordinates and layer and raises IsModified. Nothing changes
			// when BF_Dt_IR has no row for IR_ID. When the copy is committed, FlushIRCache stores
			// a NULL Latitude or Longitude as 1000.
			DBConnect db = new DBConnect(context);
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery(@"update BF_Dt_IR set Latitude = @Latitude, Longitude = @Longitude, LayerId = @LayerId, IsModified = 1 where IR_ID = @IR_ID",
					new SqliteParameter[] {
								new SqliteParameter("@IR_ID", IR_ID),
								new SqliteParameter("@Latitude", lat),
								new SqliteParameter("@Longitude", lng),
                                new SqliteParameter("@LayerId", layerId)
					});
				}
			}
			catch(Exception ex)
			{
				db.LogException(ex, "IRData.UpdateIRLocation");
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
        }

		/// <summary>
		/// Update checkpoint
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <param name="checkpointId"></param>
		public static void UpdateCPLocation(DM.IContext context, long IR_ID, int checkpointId, string direction, double distance)
		{
            // AdjustGPSSetting is read as two colon-separated parts. The first part selects how
            // direction is read: clock when it equals clock in any letter case, degrees otherwise.
            // The second part names the unit that distance is converted from, into meters.
            string[] adjustGPS = ServerSettings.AdjustGPSSetting.Split(':');
			int Dir = 0;
			
			// A direction that does not parse as an integer leaves Dir at 0.
			Int32.TryParse(direction, out Dir);

			// Out-of-range values fall back to 0 before any conversion: outside 0 to 12 in clock
			// mode, and outside 0 to 360 otherwise. Example: 15 in clock mode becomes 0, while 270
			// in degree mode is kept.
			if(adjustGPS[0].ToLower() == "clock")
			{
				if (Dir < 0 || Dir > 12)
					Dir = 0;

				// The converted value comes back as a string and is read with Int32.Parse, so a
				// non-integer result throws to the caller.
				Dir = Int32.Parse(Global.ConvertClockToDegree(Dir.ToString()));
			}
			else
			{
				if(Dir < 0 || Dir > 360)
					Dir = 0;
			}

			// If the unit conversion throws, including when the setting has no second part, the
			// exception is discarded and distance is stored as given.
			try
			{
				distance = distance * Global.UnitConvert(adjustGPS[1], "meter");
			}
			catch(Exception)
			{

			}

			DBConnect db = new DBConnect(context);
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery(@"update BF_Dt_IR set CheckPointID = @CheckPointID, Direction=@Direction, Distance=@Distance, IsModified = 1 where IR_ID = @IR_ID",
					new SqliteParameter[] {
								new SqliteParameter("@IR_ID", IR_ID),
								new SqliteParameter("@CheckPointID", checkpointId),
								new SqliteParameter("@Direction", Dir),
								new SqliteParameter("@Distance", distance)
					});
				}
			}
			catch(Exception ex)
			{
				db.LogException(ex, "IRData.UpdateIRLocation");
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

		/// <summary>
		/// Get IR Type
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <returns></returns>
		public static int GetIRTypeId(DM.IContext context, long IR_ID)
		{
			// Returns For_Type from the BF_Dt_IR header. Returns -1 when there is no row, Open
			// fails or reading throws; unlike GetType, there is no default-type fallback.
			DBConnect dbConn = new DBConnect(context);
			int irType = -1;
			try
			{
				if (dbConn.Open())
				{
					using (SqliteDataReader sdr = dbConn.ExecuteReader("select For_Type from BF_Dt_IR where IR_ID = @IR_ID",
						new SqliteParameter[] { new SqliteParameter("@IR_ID", IR_ID) }))
					{
						if (sdr.Read())
						{
							irType = Convert.ToInt32(sdr["For_Type"]);
						}
					}
				}
			}
			catch(Exception ex)
			{
				dbConn.LogException(ex, "IRData.GetIRTypeId");
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}

			return irType;
		}

		/// <summary>
		/// Get IR Narrative
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <returns></returns>
		public static string GetIRNarrative(DM.IContext context, long IR_ID)
		{
			// Returns the Narrative of the working-copy header. The loop keeps the value of the
			// last row read, and the result stays an empty string when there is no row.
			DBConnect dbConn = new DBConnect(context);
			string narrative = "";
			try
			{
				if (dbConn.Open())
				{
					using (SqliteDataReader sdr = dbConn.ExecuteReader("select Narrative from BF_Dt_IR where IR_ID = @IR_ID",
						new SqliteParameter[] { new SqliteParameter("@IR_ID", IR_ID) }))
					{
						while (sdr.Read())
						{
							narrative = Convert.ToString(sdr["Narrative"]);
						}
					}
				}
			}
			catch(Exception ex)
			{
				dbConn.LogException(ex, "IRData.GetIRNarrative");
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}

			return narrative;
		}

		/// <summary>
		/// Update IR Narrative
		/// </summary>
		/// <param name="IR_ID"></param>
		/// <param name="narrative"></param>
		public static void UpdateIRNarrative(DM.IContext context, long IR_ID, string narrative)
		{
			// Replaces the narrative in the working-copy header and raises IsModified. A missing
			// header row means nothing is written.
			DBConnect db = new DBConnect(context);
			try
			{
				if(db.Open())
				{
					db.ExecuteNonQuery(@"update BF_Dt_IR set Narrative = @Narrative, IsModified = 1 where IR_ID = @IR_ID",
					new SqliteParameter[] {
								new SqliteParameter("@IR_ID", IR_ID),
								new SqliteParameter("@Narrative", narrative)
					});
				}
			}
			catch(Exception ex)
			{
				db.LogException(ex, "IRData.UpdateIRNarrative");
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}
		
		/// <summary>
		/// Reports the working-copy IsModified flag. CacheIR copies a saved IR in with 0.
		/// NewCacheIR, UpdateIRGeneral, the location, checkpoint, narrative and image updates, and
		/// UpdateIRDetail with isChanged all set it to 1. A NULL value, a failed Open or an error
		/// gives false.
		/// </summary>
		public static bool IsIRModified(DM.IContext context, long IR_ID)
		{
			DBConnect db = new DBConnect(context);
			string sqlStr = "Select IsModified From BF_Dt_IR Where IR_ID = @IR_ID";
			
			try
			{
				if(db.Open())
				{
					object result = db.ExecuteScalar(sqlStr, new SqliteParameter[] {
						new SqliteParameter("@IR_ID", IR_ID)
					});

					if(result != DBNull.Value)
					{
						return Convert.ToBoolean(result);
					}
				}
			}
			catch(Exception ex)
			{
				db.LogException(ex, "IRData.IsIRModified");
			}
			finally
			{
				db.Close();
				db.Dispose();
			}

			return false;
		}

		/// <summary>
		/// Runs on a connection the caller has already opened and does not close it. It may only be
		/// called between that caller's Open and Close, as UpdateIRDetail and UpdateIRImageMemo do.
		/// </summary>
		private static void SetIRModified(DBConnect db, long IR_ID)
		{
			string sqlStr = "update BF_Dt_IR set IsModified = 1 where IR_ID = @IR_ID";
			db.ExecuteNonQuery(sqlStr,
				new SqliteParameter[] {
					new SqliteParameter("@IR_ID", IR_ID)
				});
		}

		/// <summary>
		/// Builds an in-memory table of the IR's image memos from BF_Dt_ImgMemo and returns its
		/// DefaultView. Name becomes ImageFileName and P_Name becomes Description. The view is
		/// returned even after an error, holding the rows added before it, and is empty when Open
		/// fails.
		/// </summary>
		public static DataView GetIRImageMemo(DM.IContext context, long IR_ID)
		{
			DBConnect dbConn = new DBConnect(context);
			DataTable dtImgMemo = new DataTable();

			dtImgMemo.Columns.Add("ID", System.Type.GetType("System.Int32"));
			dtImgMemo.Columns.Add("DateCreated", System.Type.GetType("System.String"));
			dtImgMemo.Columns.Add("DateModified", System.Type.GetType("System.String"));
			dtImgMemo.Columns.Add("Description", System.Type.GetType("System.String"));
			dtImgMemo.Columns.Add("ImageFileName", System.Type.GetType("System.String"));
			dtImgMemo.Columns.Add("ImageData", typeof(byte[]));

			try
			{
				if(dbConn.Open())
				{
					using (SqliteDataReader sdr = dbConn.ExecuteReader("select ImgMemo_ID, Name, P_Name, DateModified, ImageData from BF_Dt_ImgMemo where For_IR = @IR_ID",
						new SqliteParameter[] { new SqliteParameter("@IR_ID", IR_ID) }))
					{
						while (sdr.Read())
						{
							string dateModified = sdr["DateModified"].ToString();

							DataRow dr = dtImgMemo.NewRow();

							dr["ID"] = Convert.ToInt32(sdr["ImgMemo_ID"]);
							// DateCreated is not read from the database; every row gets the time
							// of this call.
							dr["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

							// A stored DateModified is parsed and reformatted to yyyy-MM-dd
							// HH:mm:ss, and an empty one is replaced by the current time. A value
							// DateTime.Parse cannot read throws, ends the loop and is logged by
							// the catch.
							if (dateModified != "")
								dr["DateModified"] = DateTime.Parse(dateModified).ToString("yyyy-MM-dd HH:mm:ss");
							else
								dr["DateModified"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

							dr["Description"] = sdr["P_Name"].ToString();
							dr["ImageFileName"] = sdr["Name"].ToString();

							// Ordinal 4 is ImageData in the select list. When GetBytes returns
							// null, the cell is left unset.
							byte[] theBigByteArray = dbConn.GetBytes(sdr, 4);
							if (theBigByteArray != null)
							{
								dr["ImageData"] = theBigByteArray;
							} // end if (theBigByteArray != null)

							dtImgMemo.Rows.Add(dr);
						}
					}
				}
			}
			catch (Exception ex)
			{
				dbConn.LogException(ex, "IRData.GetIRImageMemo");
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}

			return dtImgMemo.DefaultView;
		}

        /// <summary>
        /// Saves an image memo in the working copy. imgID -1 inserts a new BF_Dt_ImgMemo row for
        /// the IR; any other value updates the row with that ImgMemo_ID. Both paths reset Updated
        /// to 0 and stamp DateModified with the current time. The image is passed as a binary
        /// parameter sized by bytes.Length, so a null array throws, is logged, and nothing is
        /// written.
        /// </summary>
        public static void UpdateIRImageMemo(DM.IContext context, int imgID, long IR_ID, string imageFileName, byte[] bytes, string description)
		{
			DBConnect dbConn = new DBConnect(context);

			try
			{
				if (dbConn.Open())
				{
					if (imgID == -1)
					{
						dbConn.ExecuteNonQuery("insert into BF_Dt_ImgMemo (For_IR, NAME, P_Name, Updated, DateModified, ImageData) values (@IR_ID, @NAME, @P_Name, 0, @DateModified, @ImageData)",
						new SqliteParameter[] {
								new SqliteParameter("@IR_ID", IR_ID),
								new SqliteParameter("@NAME", imageFileName),
								new SqliteParameter("@P_Name", description),
                                new SqliteParameter("@DateModified", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                                new SqliteParameter("ImageData", DbType.Binary, bytes.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bytes)
						});
					}
					else
					{
						// The update is keyed on ImgMemo_ID alone. IR_ID is not in its filter and
						// is used only to mark the header modified.
						dbConn.ExecuteNonQuery("update BF_Dt_ImgMemo set NAME = @NAME, P_Name = @P_Name, Updated = 0, DateModified = @DateModified, ImageData = @ImageData where ImgMemo_ID = @ImgMemo_ID",
						new SqliteParameter[] {
								new SqliteParameter("@ImgMemo_ID", imgID),
								new SqliteParameter("@NAME", imageFileName),
								new SqliteParameter("@P_Name", description),
                                new SqliteParameter("@DateModified", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                                new SqliteParameter("ImageData", DbType.Binary, bytes.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bytes)
						});
					}

					// The header is marked modified after either path, on this same connection.
					SetIRModified(dbConn, IR_ID);
				}
			}
			catch (Exception ex)
			{
				dbConn.LogException(ex, "IRData.UpdateIRImageMemo");
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}
		}

		/// <summary>
		/// Deletes one working-copy image memo by ImgMemo_ID. The -1 that UpdateIRImageMemo treats
		/// as a new image returns at once, without opening a connection.
		/// </summary>
		public static void DeleteIRImageMemo(DM.IContext context, int imgID)
		{
			if (imgID == -1)
				return;

			DBConnect dbConn = new DBConnect(context);
			try
			{
				if (dbConn.Open())
				{
					dbConn.ExecuteNonQuery("delete from BF_Dt_ImgMemo where ImgMemo_ID = @ImgMemo_ID",
						new SqliteParameter[] {
								new SqliteParameter("@ImgMemo_ID", imgID)
						});
				}
			}
			catch(Exception ex)
			{
				dbConn.LogException(ex, "IRData.DeleteIRImageMemo");
			}
			finally
			{
				dbConn.Close();
				dbConn.Dispose();
			}
        }

        /// <summary>
        /// Loads saved IR IR_ID into the working copy. In one transaction, all six BF_ tables are
        /// emptied whatever IRs they held. The header and the IR's option, text, image, voice and
        /// entity rows are then copied from the Dt_ tables. The copied header gets IsModified 0. An
        /// IR_ID with no saved rows leaves the BF_ tables empty.
        /// </summary>
        public static void CacheIR(DM.IContext context, long IR_ID)
        {
            // IR_ID is a long formatted directly into the SQL, so ExecuteNonQuery gets no
            // parameters.
            string sql = string.Format(@"
                begin transaction;

                delete  from BF_Dt_IR;
                delete  from BF_Dt_Option;
                delete  from BF_Dt_Text;
                delete  from BF_Dt_ImgMemo;
                delete  from BF_Dt_VoiceMemo;
                delete  from BF_Dt_IR_Entity;

                insert  into BF_Dt_IR (IR_ID, For_Type, For_Group, Report_Date, Report_Empl_ID, Status, Start_Date, End_Date, LocationSectionID, Add_Notes, Changed, Narrative, PP_Guid, CheckPointID, Direction, Distance, Latitude, Longitude, LayerId, IsModified, Title)
                select  IR_ID, For_Type, For_Group, Report_Date, Report_Empl_ID, Status, Start_Date, End_Date, LocationSectionID, Add_Notes, Changed, Narrative, PP_Guid, CheckPointID, Direction, Distance, Latitude, Longitude, LayerId, 0, Title
                from    Dt_IR
                where   IR_ID = {0};
                
                insert  into BF_Dt_Option (For_IR, For_Sctn, For_Item, For_Option, Add_Num)
                select  For_IR, For_Sctn, For_Item, For_Option, Add_Num
                from    Dt_Option
                where   For_IR = {0};

                insert  into BF_Dt_Text (For_IR, For_Sctn, For_Item, For_Text, Add_Num)
                select  For_IR, For_Sctn, For_Item, For_Text, Add_Num
                from    Dt_Text
                where   For_IR = {0};

                insert  into BF_Dt_ImgMemo (For_IR, NAME, P_Name, Updated, DateModified, ImageData)
                select  For_IR, NAME, P_Name, Updated, DateModified, ImageData
                from    Dt_ImgMemo
                where   For_IR = {0};

                insert  into BF_Dt_VoiceMemo (For_IR, Updated, NAME, P_Name)
                select  For_IR, Updated, NAME, P_Name
                from    Dt_VoiceMemo
                where   For_IR = {0};

                insert  into BF_Dt_IR_Entity (EntityId, IR_ID, Add_Num, EntityTypeId)
                select  EntityId, IR_ID, Add_Num, EntityTypeId
                from    Dt_IR_Entity
                where   IR_ID = {0};

                commit;
            ", IR_ID);
            DBConnect dbConn = new DBConnect(context);

            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only when context is non-null; with a null context they are
                // swallowed without a trace. The cache methods below follow the same rule.
                if (context != null)
                {
                    context.LogDebug("Error in DBData.CacheIR: " + ex.ToString());
                    dbConn.LogException(ex, "DBData.CacheIR Sql:" + sql);
                }
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Starts a new IR in the working copy. It empties all six BF_ tables and inserts a header
        /// with Status 1, Changed and IsModified 1, CheckPointID 0, Distance 0, and Latitude and
        /// Longitude 1000. The location section is looked up from irTypeId while the parameter list
        /// is built, before the statement runs.
        /// </summary>
        public static void NewCacheIR(DM.IContext context, long IR_ID, int irTypeId)
        {
            string sql = string.Format(@"
                begin transaction;

                delete  from BF_Dt_IR;
                delete  from BF_Dt_Option;
                delete  from BF_Dt_Text;
                delete  from BF_Dt_ImgMemo;
                delete  from BF_Dt_VoiceMemo;
                delete  from BF_Dt_IR_Entity;

                insert  or ignore into BF_Dt_IR (IR_ID, For_Type, For_Group, Report_Date, Report_Empl_ID, Status, PP_Guid, CheckPointID, Latitude, Longitude, Distance, LocationSectionID, Changed, IsModified) 
                values  (@IR_ID, @For_Type, @For_Group, @Report_Date, @Report_Empl_ID, @Status, @PP_Guid, 0, 1000, 1000, 0, @LocationSectionID, 1, 1);

                commit;
            ", IR_ID);
            DBConnect dbConn = new DBConnect(context);

            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery(sql,
						new SqliteParameter[]{
							new SqliteParameter("@IR_ID", IR_ID),
							new SqliteParameter("@For_Group", Global.AppState.SiteId),
							new SqliteParameter("@Report_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm")),
							new SqliteParameter("@For_Type", irTypeId),
							new SqliteParameter("@Report_Empl_ID", Global.AppState.UserId),
							new SqliteParameter("@Status", 1),
							new SqliteParameter("@PP_Guid", Global.PocketGuid()),
							new SqliteParameter("@LocationSectionID", DBData.GetLocationSectionID(context, irTypeId)) 
					    });
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DBData.NewCacheIR: " + ex.ToString());
                    dbConn.LogException(ex, "DBData.NewCacheIR");
                }
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Collects the distinct Sctn_ID values of an entity's rows from entityData table 2 and
        /// then table 3, in first-seen order. Example: option rows in sections 4 and 4 and a text
        /// row in section 6 give 4 then 6.
        /// </summary>
        private static List<int> GetEntityDataSections(int entityId, DataSet entityData)
        {
            List<int> dataSectionList = new List<int>();
            string filter = string.Format("EntityId = {0}", entityId);

            foreach (DataRow drOption in entityData.Tables[2].Select(filter))
            {
                int sectionId = Convert.ToInt32(drOption["Sctn_ID"]);

                if (!dataSectionList.Contains(sectionId))
                    dataSectionList.Add(sectionId);
            }

            foreach (DataRow drText in entityData.Tables[3].Select(filter))
            {
                int sectionId = Convert.ToInt32(drText["Sctn_ID"]);

                if (!dataSectionList.Contains(sectionId))
                    dataSectionList.Add(sectionId);
            }

            return dataSectionList;
        }

        private static string AddParameter(List<SqliteParameter> parameters, ref int index, object value)
        {
            string name = "@p" + index++;
            parameters.Add(new SqliteParameter(name, value));
            return name;
        }

        /// <summary>
        /// Adds entities to the working copy of IR IR_ID, building one SQL batch that runs in a
        /// single transaction at the end. entityData is read by position: table 0 holds
        /// descriptions keyed by id, and tables 2 and 3 hold option and text rows keyed by EntityId
        /// and Sctn_ID. The section is the absolute value of entityTypeId. An entity is added
        /// either as answer rows under a new Add_Num plus a BF_Dt_IR_Entity link, or as text
        /// appended to the narrative.
        /// </summary>
        public static void CacheEntityForIR(DM.IContext context, long IR_ID, int irTypeId, Int32[] entityIds, DataSet entityData, int entityTypeId)
        {
            // Holds the next Add_Num for each section. It is seeded once from GetMaxCachedIndex
            // and then counted in memory, because the inserts built in this loop do not reach the
            // database until the batch runs.
            Dictionary<int, int> addNumDict = new Dictionary<int, int>();
            // Entities that have already received an Add_Num in this call, so each entity advances
            // the counter only once however many rows it has.
            List<int> cachedEntity = new List<int>();
            // Maps each section of the type to a flag. When the flag is false, a section that
            // already has an entry sends later entities to the narrative. A section missing from
            // the map always forces the narrative.
            Dictionary<int, bool> multiEntryDict = DBData.GetSctnByType(context, irTypeId);
            StringBuilder cacheSql = new StringBuilder();
            List<SqliteParameter> cacheParams = new List<SqliteParameter>();
            int paramIndex = 0;
            int sectionId = Math.Abs(entityTypeId);

            foreach (int entityId in entityIds)
            {
                string entityFilter = string.Format("EntityId = {0} and Sctn_ID = {1}", entityId, sectionId);
                bool forceNarr = false;

                // A positive entityTypeId always sends the entity to the narrative, even when it
                // is already linked. Zero or negative skips an entity already linked to this IR in
                // BF_Dt_IR_Entity, so repeated calls do not add it twice.
                if (entityTypeId > 0)
                    forceNarr = true;
                else if (ExistEntity(context, IR_ID, entityId))
                    continue;

                if (!multiEntryDict.ContainsKey(sectionId))
                    forceNarr = true;

                StringBuilder entityInsertSql = new StringBuilder();
                List<SqliteParameter> entityParams = new List<SqliteParameter>();

                if (!forceNarr)
                {
                    foreach (DataRow drOption in entityData.Tables[2].Select(entityFilter))
                    {
                        // Example: a section already holding Add_Num 1 and 2 is seeded with 2, so
                        // the first new entity gets 3 and the next gets 4.
                        if (!addNumDict.ContainsKey(sectionId))
                            addNumDict[sectionId] = IRData.GetMaxCachedIndex(context, IR_ID, sectionId);

                        if (!cachedEntity.Contains(entityId))
                        {
                            // A single-entry section that already has an entry switches the entity
                            // to the narrative. Any rows already appended to entityInsertSql are
                            // then discarded below, because forceNarr drops the whole builder.
                            // Example: in an empty single-entry section, the first entity gets
                            // Add_Num 1 and a second entity in the same call becomes narrative.
                            if (!multiEntryDict[sectionId] && addNumDict[sectionId] > 0) // add narrative instead of duplication.
                            {
                                forceNarr = true;
                            }
                            else
                            {
                                addNumDict[sectionId]++;
                                cachedEntity.Add(entityId);
                            }
                        }

                        // Every value, including IR_ID and Add_Num, goes in as a numbered
                        // parameter in entityParams. Those parameters join cacheParams only if the
                        // entity is kept.
                        entityInsertSql.AppendFormat(@"
                            insert  into BF_Dt_Option (For_IR, For_Sctn, For_Item, For_Option, Add_Num)
                            values  ({0}, {1}, {2}, {3}, {4});
                        ",
                            AddParameter(entityParams, ref paramIndex, IR_ID),
                            AddParameter(entityParams, ref paramIndex, drOption["SCTN_ID"]),
                            AddParameter(entityParams, ref paramIndex, drOption["Item_Id"]),
                            AddParameter(entityParams, ref paramIndex, drOption["Option_Id"]),
                            AddParameter(entityParams, ref paramIndex, addNumDict[sectionId]));
                    }

                    foreach (DataRow drText in entityData.Tables[3].Select(entityFilter))
                    {
                        if (!addNumDict.ContainsKey(sectionId))
                            addNumDict[sectionId] = IRData.GetMaxCachedIndex(context, IR_ID, sectionId);

                        if (!cachedEntity.Contains(entityId))
                        {
                            if (!multiEntryDict[sectionId] && addNumDict[sectionId] > 0) // add narrative instead of duplication.
                            {
                                forceNarr = true;
                            }
                            else
                            {
                                addNumDict[sectionId]++;
                                cachedEntity.Add(entityId);
                            }
                        }
                        entityInsertSql.AppendFormat(@"
                            insert  into BF_Dt_Text (For_IR, For_Sctn, For_Item, For_Text, Add_Num)
                            values  ({0}, {1}, {2}, {3}, {4});
                        ",
                            AddParameter(entityParams, ref paramIndex, IR_ID),
                            AddParameter(entityParams, ref paramIndex, drText["SCTN_ID"]),
                            AddParameter(entityParams, ref paramIndex, drText["Item_Id"]),
                            AddParameter(entityParams, ref paramIndex, drText["Text_Value"].ToString()),
                            AddParameter(entityParams, ref paramIndex, addNumDict[sectionId]));
                    }
                }

                // Each description row for the entity is trimmed and appended to Narrative after
                // two line breaks. ifnull makes a NULL narrative start with the description alone.
                if (forceNarr)
                {
                    foreach (DataRow drEntity in entityData.Tables[0].Select("id =" + entityId.ToString()))
                    {
                        cacheSql.AppendFormat("update BF_Dt_IR set Narrative = ifnull(Narrative || '\n\n', '') || {0};", AddParameter(cacheParams, ref paramIndex, drEntity["description"].ToString().Trim()));
                    }
                }
                else
                {
                    // The entity's inserts and parameters move into the batch, followed by its
                    // BF_Dt_IR_Entity link. The link stores the positive section number as
                    // EntityTypeId, and its numeric values are formatted in directly rather than
                    // passed as parameters.
                    if (addNumDict.ContainsKey(sectionId))
                    {
                        cacheSql.Append(entityInsertSql.ToString()); // add IR data
                        cacheParams.AddRange(entityParams);
                        cacheSql.AppendFormat("insert into BF_Dt_IR_Entity (EntityId, IR_ID, Add_Num, EntityTypeId) values ({0}, {1}, {2}, {3});", entityId, IR_ID, addNumDict[sectionId], sectionId);
                    }
                }
            }

            // When there is nothing to write, no connection is opened.
            if (cacheSql.Length == 0)
                return;

            // The collected statements are wrapped in begin and commit and sent in one
            // ExecuteNonQuery call with all collected parameters.
            cacheSql.Insert(0, "begin transaction;").Append("commit;");

            DBConnect dbConn = new DBConnect(context);

            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery(cacheSql.ToString(), cacheParams.ToArray());
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in IRData.CacheEntityForIR: " + ex.ToString());
                    dbConn.LogException(ex, "IRData.CacheEntityForIR");
                }
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Discards the working copy by emptying all six BF_ tables in one transaction, without
        /// writing anything to Dt_.
        /// </summary>
        public static void RemoveIRCache(DM.IContext context)
        {
            string sql = @"
                begin transaction;

                delete  from BF_Dt_IR;
                delete  from BF_Dt_Option;
                delete  from BF_Dt_Text;
                delete  from BF_Dt_ImgMemo;
                delete  from BF_Dt_VoiceMemo;
                delete  from BF_Dt_IR_Entity;

                commit;
            ";
            DBConnect dbConn = new DBConnect(context);

            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DBData.RemoveIRCache: " + ex.ToString());
                    dbConn.LogException(ex, "DBData.RemoveIRCache Sql:" + sql);
                }
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        public static void FlushIRCache(DM.IContext context, long IR_ID)
        {
            // Commits the working copy for IR_ID to the saved tables and then empties every BF_
            // table, all in one transaction. Saved option, text, image, voice and entity rows of the
            // report are deleted and re-inserted from the working copy, and the header is inserted
            // or replaced. NULL coordinates are saved as 1000, the value IsCoordValid treats as no
            // position. IsModified is not in the column list, so it is not saved. The final
            // deletes clear the whole working copy, including rows with another For_IR.
            string sql = string.Format(@"
                begin transaction;

                delete  from Dt_Option      where For_IR = {0};
                delete  from Dt_Text        where For_IR = {0};
                delete  from Dt_ImgMemo     where For_IR = {0};
                delete  from Dt_VoiceMemo   where For_IR = {0};
                delete  from Dt_IR_Entity   where IR_ID = {0};

                insert  or replace into Dt_IR (IR_ID, For_Type, For_Group, Report_Date, Report_Empl_ID, Status, Start_Date, End_Date, LocationSectionID, Add_Notes, Changed, Narrative, PP_Guid, CheckPointID, Direction, Distance, Latitude, Longitude, LayerId, Title)
                select  IR_ID, For_Type, For_Group, Report_Date, Report_Empl_ID, Status, Start_Date, End_Date, LocationSectionID, Add_Notes, Changed, Narrative, PP_Guid, CheckPointID, Direction, Distance, ifnull(Latitude, 1000), ifnull(Longitude, 1000), LayerId, Title
                from    BF_Dt_IR
                where   IR_ID = {0};
                
                insert  into Dt_Option (For_IR, For_Sctn, For_Item, For_Option, Add_Num)
                select  For_IR, For_Sctn, For_Item, For_Option, Add_Num
                from    BF_Dt_Option
                where   For_IR = {0};

                insert  into Dt_Text (For_IR, For_Sctn, For_Item, For_Text, Add_Num)
                select  For_IR, For_Sctn, For_Item, For_Text, Add_Num
                from    BF_Dt_Text
                where   For_IR = {0};

                insert  into Dt_ImgMemo (For_IR, NAME, P_Name, Updated, DateModified, ImageData)
                select  For_IR, NAME, P_Name, Updated, DateModified, ImageData
                from    BF_Dt_ImgMemo
                where   For_IR = {0};

                insert  into Dt_VoiceMemo (For_IR, Updated, NAME, P_Name)
                select  For_IR, Updated, NAME, P_Name
                from    BF_Dt_VoiceMemo
                where   For_IR = {0};

                insert  into Dt_IR_Entity (EntityId, IR_ID, Add_Num, EntityTypeId)
                select  EntityId, IR_ID, Add_Num, EntityTypeId
                from    BF_Dt_IR_Entity
                where   IR_ID = {0};

                delete  from BF_Dt_IR;
                delete  from BF_Dt_Option;
                delete  from BF_Dt_Text;
                delete  from BF_Dt_ImgMemo;
                delete  from BF_Dt_VoiceMemo;
                delete  from BF_Dt_IR_Entity;

                commit;
            ", IR_ID);
            DBConnect dbConn = new DBConnect(context);

            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DBData.FlushIRCache: " + ex.ToString());
                    dbConn.LogException(ex, "DBData.FlushIRCache Sql:" + sql);
                }
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// Removes the link row with Add_Num addNum from section sectionId of the IR's
        /// BF_Dt_IR_Entity. It then closes the gap by lowering every higher Add_Num by one.
        /// Example: links 1, 2 and 3 with addNum 2 leave 1 and 2, the old 3 now being 2. Only link
        /// rows change; BF_Dt_Option and BF_Dt_Text keep their Add_Num values.
        /// </summary>
        public static void DeleteEntityFromCache(DM.IContext context, long IR_ID, int sectionId, int addNum)
        {
            string sql = string.Format(
                @"
                begin transaction;
                
                delete  from  BF_Dt_IR_Entity
                where   IR_ID = {0}
                and     EntityTypeId = {1}
                and     Add_Num = {2};

                update  BF_Dt_IR_Entity
                set     Add_Num = Add_Num - 1
                where   IR_ID = {0}
                and     EntityTypeId = {1}
                and     Add_Num > {2};

                commit;
            ",
                IR_ID,
                sectionId,
                addNum);
            DBConnect dbConn = new DBConnect(context);

            try
            {
                if (dbConn.Open())
                {
                    dbConn.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in IRData.DeleteEntityFromCache: " + ex.ToString());
                    dbConn.LogException(ex, "IRData.DeleteEntityFromCache Sql:" + sql);
                }
            }
            finally
            {
                dbConn.Close();
                dbConn.Dispose();
            }
        }

        /// <summary>
        /// True only when BF_Dt_IR_Entity links entityId to IR_ID. No row, a NULL, a failed Open or
        /// an error all give false. CacheEntityForIR uses it to skip entities already added.
        /// </summary>
        public static bool ExistEntity(DM.IContext context, long IR_ID, int entityId)
        {
            DBConnect db = new DBConnect(context);

            try
            {
                if (db.Open())
                {
                    object exist = db.ExecuteScalar("select 1 from BF_Dt_IR_Entity where IR_ID = @IR_ID and EntityId = @EntityId",
                        new SqliteParameter[] { 
                            new SqliteParameter("@IR_ID", IR_ID), 
                            new SqliteParameter("@EntityId", entityId) });

                    return (exist != null && exist != DBNull.Value && exist.ToString() == "1");
                }
            }
            catch(Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in IRData.ExistEntity: " + ex.ToString());
                    db.LogException(ex, "IRData.ExistEntity");
                }
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return false;
        }

        /// <summary>
        /// Returns the largest Add_Num used by the IR in section sectionId across BF_Dt_Option and
        /// BF_Dt_Text, or 0 when the section has no rows yet. A failed Open or an error also gives
        /// 0. Example: option rows numbered 1 and 2 and a text row numbered 3 give 3.
        /// </summary>
        private static int GetMaxCachedIndex(DM.IContext context, long IR_ID, int sectionId)
        {
            DBConnect db = new DBConnect(context);

            try
            {
                if (db.Open())
                {
                    return Convert.ToInt32(db.ExecuteScalar(@"
                        select  ifnull(max(Add_Num), 0)
                        from   (select  Add_Num
                                from    BF_Dt_Option
                                where   For_IR = @For_IR
                                and     For_Sctn = @For_Sctn
                                union
                                select  Add_Num
                                from    BF_Dt_Text
                                where   For_IR = @For_IR
                                and     For_Sctn = @For_Sctn) 
                    ", new SqliteParameter[] {
                        new SqliteParameter("@For_IR", IR_ID),
                        new SqliteParameter("@For_Sctn", sectionId) 
                    }));
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in IRData.GetMaxCachedIndex: " + ex.ToString());
                    db.LogException(ex, "IRData.GetMaxCachedIndex");
                }
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return 0;
        }

        /// <summary>
        /// Reads the CoordRequired flag of type typeId from Dy_Type. A missing type, a NULL, a
        /// failed Open or an error all give false.
        /// </summary>
        public static bool IsCoordRequired(DM.IContext context, int typeId)
        {
            DBConnect db = new DBConnect(context, 0 /* SectionID=0 */);
            string sqlStr = "";
            try
            {
                if (db.Open())
                {
                    sqlStr = "select CoordRequired From Dy_Type where Type_ID = @TypeId  ";
                    object scaleValue = db.ExecuteScalar(sqlStr,
                        new SqliteParameter[] {
						new SqliteParameter("@TypeId", typeId)
					});
                    if (scaleValue != null && scaleValue != DBNull.Value)
                        return Convert.ToBoolean(scaleValue);
                }
            }
            catch (Exception e)
            {
                db.LogException(e, "IRData.IsCoordRequired");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Is Lat, Lng valid
        /// </summary>
        /// <param name="context"></param>
        /// <param name="IR_ID"></param>
        /// <returns></returns>
        public static bool IsCoordValid(DM.IContext context, long IR_ID)
        {
            // True only when the working-copy header exists and both Latitude and Longitude hold
            // something other than 1000. Example: Latitude 51.5 with a NULL Longitude gives false,
            // because ifnull turns NULL into 1000.
            string sql = "select 1 from BF_Dt_IR where IR_ID = @IR_ID and ifnull(Latitude, 1000) <> 1000 and ifnull(Longitude, 1000) <> 1000";
            DBConnect db = new DBConnect(context);

            try
            {
                if (db.Open())
                {
                    object result = db.ExecuteScalar(sql, new SqliteParameter[] {
                        new SqliteParameter("@IR_ID", IR_ID)
                    });

                    return (result != null && result.ToString() == "1");
                }
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in IRData.IsCoordValid: " + ex.ToString());
                    db.LogException(ex, "IRData.IsCoordValid");
                }
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return false;
        }
        #endregion 
	}
}
