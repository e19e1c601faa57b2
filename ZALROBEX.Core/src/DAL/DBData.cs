/*
 * Reads and writes a local SQLite store through DBConnect. Definition tables for types, sections,
 * items, elements and options are chosen by an m_Cat category. The Dt_ tables hold records with
 * their text, option, memo, image and position rows. Every method creates its own DBConnect, even
 * when another method calls it, and closes and disposes it in finally. Errors are logged and
 * turned into null, false, 0, "" or an empty collection. SaveIRGeneral numbers new records
 * downward from -1 and sets Changed = 1, which GetAllIR and GetDynamicIRData select on;
 * UpdateIR_ID later moves a record to another ID and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DL;

namespace ZALROBEX.Core.DAL
{
	/// <summary>
	/// Holds only static methods. Each read that takes m_Cat also has an overload without it that
	/// passes 0 for the category.
	/// </summary>
	public class DBData
	{
		/// <summary>
		/// Has nothing to set up, because every member is static.
		/// </summary>
		public DBData()
		{
		}

		/// <summary>
		/// Lists local records (negative IR_ID) still flagged Changed = 1, newest Start_Date first.
		/// The result is a new table of IR_ID, Start_Date, type Name and a Start_Time string. The
		/// type name comes from GetType(context, 0) and is looked up in memory, so a record whose
		/// For_Type has no row there is left out. Returns null when the connection does not open or
		/// anything throws.
		/// </summary>
		public static DataTable GetAllIR(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					// Negative IDs are the ones SaveIRGeneral hands out to records created
					// locally; UpdateIR_ID moves a record off them.
					sql = "Select IR_ID,Start_Date, For_Type From Dt_IR Where IR_ID < 0 and Changed = 1";
					sql += " Order by Start_Date desc";
					DataTable dt_IR = dBConnect.ExecuteDataTable(sql);
					// GetType loads the types through its own connection while this one stays
					// open.
					DataTable dt_Type = GetType(context, 0);
					DataTable dataTable = new DataTable();
					dataTable.Columns.Add("IR_ID", typeof(int));
					dataTable.Columns.Add("Start_Date", typeof(DateTime));
					dataTable.Columns.Add("Name", typeof(string));
					dataTable.Columns.Add("Start_Time", typeof(string));
					foreach (DataRow dr in dt_IR.Rows)
					{
						// This is DataTable.Select filter text: For_Type 7 gives "Type_ID=7". Only
						// the first match supplies the name.
						DataRow[] drs = dt_Type.Select("Type_ID=" + dr["For_Type"]?.ToString());
						if (drs.Length != 0)
						{
							DataRow drx = dataTable.NewRow();
							drx["IR_ID"] = dr["IR_ID"];
							drx["Start_Date"] = dr["Start_Date"];
							drx["Name"] = drs[0]["Name"];
							// A null Start_Date leaves Start_Time as DBNull instead of passing
							// DBNull to Convert.ToDateTime.
							if (dr["Start_Date"] != DBNull.Value)
							{
								// hh is the 12-hour clock and tt the AM/PM designator, so 14:05
								// becomes "02:05PM" where the culture's designator is PM.
								drx["Start_Time"] = Convert.ToDateTime(dr["Start_Date"]).ToString("hh:mmtt");
							}
							dataTable.Rows.Add(drx);
						}
					}
					return dataTable;
				}
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetAllIR");
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
			// Reached when Open returns false or after an exception was logged.
			return null;
		}

		/// <summary>
		/// Returns a DataSet holding one table, Dt_Xps, with every position row whose XpsUploaded
		/// is 0; RemoveXpsData takes such a DataSet back. Null means the connection did not open or
		/// the query threw.
		/// </summary>
		public static DataSet GetXpsData(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataSet ds_Xps = null;
				if (dBConnect.Open())
				{
					ds_Xps = new DataSet();
					sql = "Select * From Dt_Xps Where XpsUploaded = 0";
					DataTable dt_Xps = dBConnect.ExecuteDataTable(sql);
					dt_Xps.TableName = "Dt_Xps";
					ds_Xps.Tables.Add(dt_Xps);
					// An empty result still yields the DataSet with its empty Dt_Xps table, not
					// null, so callers can tell "nothing pending" apart from a failure.
					if (dt_Xps.Rows.Count <= 0)
					{
						dBConnect.Close();
						return ds_Xps;
					}
				}
				return ds_Xps;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetXpsData");
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Deletes from Dt_Xps every XpsID found in the first table of ds_Xps, inside one
		/// transaction, so either all rows go or, after a rollback, none do. An empty DataSet or an
		/// empty first table returns true without opening a connection. Returns false if the
		/// connection does not open or a delete fails.
		/// </summary>
		public static bool RemoveXpsData(IContext context, DataSet ds_Xps)
		{
			if (ds_Xps.Tables.Count == 0 || ds_Xps.Tables[0].Rows.Count == 0)
			{
				return true;
			}
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					foreach (DataRow dr in ds_Xps.Tables[0].Rows)
					{
						// Only the row's XpsID is used, bound as a parameter; other columns in the
						// row play no part.
						sql = "Delete From Dt_Xps Where XpsID=@XpsID ";
						dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@XpsID", dr["XpsID"]));
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.RemoveXpsData");
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Gathers what one section of one record needs: the section's items with their elements,
		/// the options of those elements, the selected-element rows, and the record's option and
		/// text values limited to the section's items. The definition tables come from the
		/// category-0 overloads, and each call opens its own connection. The five tables carry
		/// distinct names, which a DataSet requires. If any call returns null, Tables.Add throws
		/// ArgumentNullException and the catch returns null.
		/// </summary>
		public static DataSet GetDynamicSectionData(IContext context, long Sctn_ID, long Key_ID)
		{
			try
			{
				DataSet ds = new DataSet("DynamicSection");
				ds.Tables.Add(GetElementBySctn(context, Sctn_ID));
				ds.Tables.Add(GetOptionBySctn(context, Sctn_ID));
				ds.Tables.Add(GetSelected_ElementBySctn(context, Sctn_ID));
				ds.Tables.Add(GetIRDetailOptionBySctn(context, Key_ID, Sctn_ID));
				ds.Tables.Add(GetIRDetailTextBySctn(context, Key_ID, Sctn_ID));
				return ds;
			}
			catch (Exception e)
			{
				// Logging goes through the context because no DBConnect exists here; with a null
				// context the failure is silent.
				if (context != null)
				{
					context.LogException(e, "DBData.GetDynamicSectionData: Sctn_ID=" + Sctn_ID + " Key_ID=" + Key_ID);
				}
				return null;
			}
		}

		/// <summary>
		/// Builds a DataSet for every record with Changed = 1, largest IR_ID first. It holds Dt_IR,
		/// then the Dt_Text, Dt_Option and Dt_IR_Entity rows of those records. With no changed
		/// records, only the empty Dt_IR table is returned. Null means the connection did not open
		/// or a query threw; the failing SQL is logged with it.
		/// </summary>
		public static DataSet GetDynamicIRData(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataSet ds_Dynamic_IR = null;
				if (dBConnect.Open())
				{
					ds_Dynamic_IR = new DataSet();
					sql = "Select * From Dt_IR Where Changed = 1 Order by IR_ID desc";
					DataTable dt_IR = dBConnect.ExecuteDataTable(sql);
					dt_IR.TableName = "Dt_IR";
					ds_Dynamic_IR.Tables.Add(dt_IR);
					// Stops before building the ID list. With no rows the string would stay " (",
					// and the trimming below would cut off the parenthesis itself.
					if (dt_IR.Rows.Count <= 0)
					{
						dBConnect.Close();
						return ds_Dynamic_IR;
					}
					// The IDs are joined into an IN list: rows -1 and -3 give " (-1,-3,", and the
					// next step swaps the final comma for ") ".
					string str_IR_ID = " (";
					foreach (DataRow dr in dt_IR.Rows)
					{
						str_IR_ID = str_IR_ID + dr["IR_ID"].ToString() + ",";
					}
					str_IR_ID = str_IR_ID.Substring(0, str_IR_ID.Length - 1) + ") ";
					sql = "Select * From Dt_Text Where For_IR in" + str_IR_ID;
					// dt_IR is reused for each child table, and each one is named before it is
					// added, so the DataSet keeps distinct table names.
					dt_IR = dBConnect.ExecuteDataTable(sql);
					dt_IR.TableName = "Dt_Text";
					ds_Dynamic_IR.Tables.Add(dt_IR);
					sql = "Select * From Dt_Option Where For_IR in" + str_IR_ID;
					dt_IR = dBConnect.ExecuteDataTable(sql);
					dt_IR.TableName = "Dt_Option";
					ds_Dynamic_IR.Tables.Add(dt_IR);
					sql = "Select * From Dt_IR_Entity Where IR_ID in" + str_IR_ID;
					dt_IR = dBConnect.ExecuteDataTable(sql);
					// The table is named Dt_Entity in the DataSet, although its rows come from
					// Dt_IR_Entity.
					dt_IR.TableName = "Dt_Entity";
					ds_Dynamic_IR.Tables.Add(dt_IR);
				}
				return ds_Dynamic_IR;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetDynamicIRData Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Shorthand for GetType(context, 0).
		/// </summary>
		public static DataTable GetType(IContext context)
		{
			return GetType(context, 0);
		}

		/// <summary>
		/// Returns the type list for a category: DDy_Type for Cat_DSP, section rows of ADy_Sctn for
		/// Cat_Asset, TDy_Type for Cat_Task, and Dy_Type for any other value. Each table is named
		/// after its family. Null when the connection does not open or the query throws.
		/// </summary>
		public static DataTable GetType(IContext context, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Type = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select * From DDy_Type  ";
						sql += " Order by Sort_Order";
						dt_Type = dBConnect.ExecuteDataTable(sql);
						dt_Type.TableName = "DDy_Type";
					}
					else if (m_Cat == Constants.Cat_Asset)
					{
						// Asset types are sections. Sctn_ID is aliased to Type_ID so that a
						// "Type_ID=" filter works as it does for the other families, and the list
						// is sorted by Name instead of Sort_Order.
						sql = "Select Type, Sctn_ID as Type_ID, Name From ADy_Sctn  ";
						sql += " Order by Name";
						dt_Type = dBConnect.ExecuteDataTable(sql);
						// Named ADy_Type although it is read from ADy_Sctn.
						dt_Type.TableName = "ADy_Type";
					}
					else if (m_Cat == Constants.Cat_Task)
					{
						sql = "Select * From TDy_Type  ";
						sql += " Order by Sort_Order";
						dt_Type = dBConnect.ExecuteDataTable(sql);
						dt_Type.TableName = "TDy_Type";
					}
					else
					{
						sql = "Select * From Dy_Type  ";
						sql += " Order by Sort_Order";
						dt_Type = dBConnect.ExecuteDataTable(sql);
						dt_Type.TableName = "Dy_Type";
					}
				}
				return dt_Type;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetType Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Shorthand for the three-argument form with category 0.
		/// </summary>
		public static Dictionary<int, bool> GetSctnByType(IContext context, int typeId)
		{
			return GetSctnByType(context, typeId, 0);
		}

		/// <summary>
		/// Maps each section linked to typeId to whether any of its items uses an element of type
		/// 'Button Control'. Only Cat_DSP switches to the DDy_ tables; every other category reads
		/// the Dy_ tables. On failure the dictionary comes back empty, or partly filled if reading
		/// stopped midway, and is never null.
		/// </summary>
		public static Dictionary<int, bool> GetSctnByType(IContext context, int typeId, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			Dictionary<int, bool> sectionData = new Dictionary<int, bool>();
			try
			{
				if (dBConnect.Open())
				{
					// Left joins keep sections with no items or no button elements; for those,
					// min(c.Element_ID) is null and HasButtonControl is 0. A section with items 1
					// and 2, where item 2 uses a button element, gives 1. Grouping by For_Sctn
					// yields one row per section, which Dictionary.Add relies on, since a repeated
					// key would throw.
					string sql = @"
                        Select a.For_Sctn, case when min(c.Element_ID) is null then 0 else 1 end as HasButtonControl
                        From Dy_Type_Sctn a 
                        left join Dy_Item b on a.For_Sctn = b.For_Sctn
                        left join Dy_Element c on b.For_Element = c.Element_ID and c.Type = 'Button Control'
                        Where a.For_Type = @typeID
                        group by a.For_Sctn
                    ";
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = @"
                        Select a.For_Sctn, case when min(c.Element_ID) is null then 0 else 1 end as HasButtonControl
                        From DDy_Type_Sctn a 
                        left join DDy_Item b on a.For_Sctn = b.For_Sctn
                        left join DDy_Element c on b.For_Element = c.Element_ID and c.Type = 'Button Control'
                        Where a.For_Type = @typeID
                        group by a.For_Sctn
                    ";
					}
					using (SqliteDataReader reader = dBConnect.ExecuteReader(sql, new SqliteParameter("@typeID", typeId)))
					{
						while (reader.Read())
						{
							// SQLite returns 0 or 1 as an integer, and Convert.ToBoolean maps 0 to
							// false and any other number to true.
							sectionData.Add(Convert.ToInt32(reader["For_Sctn"]), Convert.ToBoolean(reader["HasButtonControl"]));
						}
					}
				}
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "IRData.GetSctnByType");
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
			return sectionData;
		}

		/// <summary>
		/// Shorthand for the three-argument form with category 0.
		/// </summary>
		public static string GetTypeName(IContext context, int typeId)
		{
			return GetTypeName(context, typeId, 0);
		}

		/// <summary>
		/// Returns the Name of a type from Dy_Type, or from DDy_Type for Cat_DSP. There are three
		/// outcomes: the name, "" when no row matches or the connection does not open, and null
		/// when the query throws.
		/// </summary>
		public static string GetTypeName(IContext context, int typeId, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			try
			{
				if (dBConnect.Open())
				{
					string sql = "Select Name From Dy_Type where Type_ID = @Type_ID";
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select Name From DDy_Type where Type_ID = @Type_ID";
					}
					// ExecuteScalar gives null when the query returns no row, which is the
					// not-found case.
					object ob = dBConnect.ExecuteScalar(sql, new SqliteParameter("@Type_ID", typeId));
					if (ob != null)
					{
						return ob.ToString();
					}
				}
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetTypeName");
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
			return "";
		}

		public static bool ExistsIRType(IContext context)
		{
			return ExistsIRType(context, 0);
		}

		/// <summary>
		/// Reports whether the category's type table (DDy_Type for Cat_DSP, otherwise Dy_Type) has
		/// at least one row. Gives false for an empty table, a closed connection or an error.
		/// </summary>
		public static bool ExistsIRType(IContext context, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select 1 From DDy_Type limit 1";
					}
					else
					{
						sql = "Select 1 From Dy_Type limit 1";
					}
					// limit 1 makes the scalar 1 when a row exists and null when the table is
					// empty; Convert.ToBoolean turns 1 into true.
					object ob = dBConnect.ExecuteScalar(sql);
					if (ob != null && ob != DBNull.Value)
					{
						return Convert.ToBoolean(ob);
					}
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetType Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Shorthand for the three-argument form with category 0.
		/// </summary>
		public static DataTable GetItem(IContext context, long Sctn_ID)
		{
			return GetItem(context, Sctn_ID, 0);
		}

		/// <summary>
		/// Reads all item rows of one section ordered by Sort_Order, from DDy_Item for Cat_DSP and
		/// Dy_Item otherwise. GetIRDetailTextBySctn, GetIRDetailOptionBySctn, SaveOption and
		/// SaveText call the two-argument form to decide which item IDs belong to a section. Null
		/// on failure.
		/// </summary>
		public static DataTable GetItem(IContext context, long Sctn_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Item = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select * From DDy_Item  Where For_Sctn=@SctnID";
						sql += " Order by Sort_Order";
						dt_Item = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_Item.TableName = "DDy_Item";
					}
					else
					{
						sql = "Select * From Dy_Item  Where For_Sctn=@SctnID";
						sql += " Order by Sort_Order";
						dt_Item = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_Item.TableName = "Dy_Item";
					}
				}
				return dt_Item;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetItem Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetSctn(IContext context, long Type_ID)
		{
			return GetSctn(context, Type_ID, 0);
		}

		/// <summary>
		/// Lists the sections of a type with their name, Sort_Order, Access and an IsRequired flag.
		/// Reads the DDy_ tables for Cat_DSP and the Dy_ tables otherwise. Null on failure.
		/// </summary>
		public static DataTable GetSctn(IContext context, long Type_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Sctn = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select b.sctn_id, b.Name, case when c.RequiredField > 0 then 1 else 0 end as IsRequired, Sort_Order, Access ";
						sql += "From DDy_Type_Sctn a join DDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
						// IsRequired sums Attribute over the section's items with Initial_Load =
						// 1: attributes 0, 0 and 1 sum to 1, so the section is required. A section
						// with no such items gets a null sum from the left join, and the case
						// turns that into 0.
						sql += "left join (select For_Sctn, sum(Attribute) as RequiredField from DDy_Item where Initial_Load = 1 Group by For_Sctn) c on b.Sctn_ID = c.For_Sctn ";
						sql += "Where For_Type =@typeID ";
						sql += " Order by Sort_Order";
						dt_Sctn = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@typeID", Type_ID));
						dt_Sctn.TableName = "DDy_Sctn";
					}
					else
					{
						sql = "Select b.sctn_id, b.Name, case when c.RequiredField > 0 then 1 else 0 end as IsRequired, Sort_Order, Access ";
						sql += "From Dy_Type_Sctn a join Dy_Sctn b on b.Sctn_ID = a.For_Sctn ";
						sql += "left join (select For_Sctn, sum(Attribute) as RequiredField from Dy_Item where Initial_Load = 1 Group by For_Sctn) c on b.Sctn_ID = c.For_Sctn ";
						sql += "Where For_Type =@typeID ";
						sql += " Order by Sort_Order";
						dt_Sctn = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@typeID", Type_ID));
						dt_Sctn.TableName = "Dy_Sctn";
					}
				}
				return dt_Sctn;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetSctn Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetElementBySctn(IContext context, long Sctn_ID)
		{
			return GetElementBySctn(context, Sctn_ID, 0);
		}

		/// <summary>
		/// Lists one row per item in the section: its element's Name and Type plus the item's
		/// Sort_Order, Initial_Load, Click and Attribute, ordered by Sort_Order. The inner join
		/// drops items whose element row is missing. Null on failure.
		/// </summary>
		public static DataTable GetElementBySctn(IContext context, long Sctn_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_element = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select Item_ID,Name,For_Element,Type,Sort_Order,Initial_Load,Click,Attribute ";
						sql += "From DDy_Item join DDy_Element on Element_ID = For_Element ";
						sql += "Where For_Sctn =@sctnID ";
						sql += " Order by Sort_Order";
						dt_element = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_element.TableName = "DDy_Item";
					}
					else
					{
						sql = "Select Item_ID,Name,For_Element,Type,Sort_Order,Initial_Load,Click,Attribute ";
						sql += "From Dy_Item join Dy_Element on Element_ID = For_Element ";
						sql += "Where For_Sctn =@sctnID ";
						sql += " Order by Sort_Order";
						dt_element = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_element.TableName = "Dy_Item";
					}
				}
				return dt_element;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetElementBySctn Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetElementByItem(IContext context, long Item_ID)
		{
			return GetElementByItem(context, Item_ID, 0);
		}

		/// <summary>
		/// Returns the element definition rows used by one item, with the subquery finding the
		/// item's For_Element. An unknown item gives an empty table; a failure gives null.
		/// </summary>
		public static DataTable GetElementByItem(IContext context, long Item_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Element = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select * From DDy_Element Where Element_ID ";
						sql += "in (Select For_Element From DDy_Item Where Item_ID =@itemID)";
						dt_Element = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@itemID", Item_ID));
						dt_Element.TableName = "DDy_Element";
					}
					else
					{
						sql = "Select * From Dy_Element Where Element_ID ";
						sql += "in (Select For_Element From Dy_Item Where Item_ID =@itemID)";
						dt_Element = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@itemID", Item_ID));
						dt_Element.TableName = "Dy_Element";
					}
				}
				return dt_Element;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetElementByItem Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetOptionByElement(IContext context, long Element_ID)
		{
			return GetOptionByElement(context, Element_ID, 0);
		}

		/// <summary>
		/// Returns the options of one element in Sort_Order. The table is empty when the element
		/// has none; null on failure.
		/// </summary>
		public static DataTable GetOptionByElement(IContext context, long Element_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Option = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select Option_ID,Name,Sort_Order ";
						sql += "From DDy_Option ";
						sql += "Where For_Element =@elementID ";
						sql += "Order By Sort_Order";
						dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@elementID", Element_ID));
						dt_Option.TableName = "DDy_Option";
					}
					else
					{
						sql = "Select Option_ID,Name,Sort_Order ";
						sql += "From Dy_Option ";
						sql += "Where For_Element =@elementID ";
						sql += "Order By Sort_Order";
						dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@elementID", Element_ID));
						dt_Option.TableName = "Dy_Option";
					}
				}
				return dt_Option;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetOptionByElement Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetOptionByItem(IContext context, long Item_ID)
		{
			return GetOptionByItem(context, Item_ID, 0);
		}

		/// <summary>
		/// Returns the options of the element behind one item, found through the item's
		/// For_Element, so no separate element lookup is needed.
		/// </summary>
		public static DataTable GetOptionByItem(IContext context, long Item_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Option = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select Option_ID,Name,Sort_Order ";
						sql += "From DDy_Option ";
						sql += "Where For_Element in ";
						sql += "(Select For_Element From DDy_Item ";
						sql += "Where Item_ID =@itemID ) ";
						sql += "Order By Sort_Order";
						dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@itemID", Item_ID));
						dt_Option.TableName = "DDy_Option";
					}
					else
					{
						sql = "Select Option_ID,Name,Sort_Order ";
						sql += "From Dy_Option ";
						sql += "Where For_Element in ";
						sql += "(Select For_Element From Dy_Item ";
						sql += "Where Item_ID =@itemID ) ";
						sql += "Order By Sort_Order";
						dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@itemID", Item_ID));
						dt_Option.TableName = "Dy_Option";
					}
				}
				return dt_Option;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetOptionByItem Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetOptionBySctn(IContext context, long Sctn_ID)
		{
			return GetOptionBySctn(context, Sctn_ID, 0);
		}

		/// <summary>
		/// Returns the options of every element used in the section. Sorting by For_Element first
		/// keeps each element's options together and in Sort_Order. For_Element is included so
		/// callers can split the rows per element.
		/// </summary>
		public static DataTable GetOptionBySctn(IContext context, long Sctn_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Option = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select Option_ID,Name,Sort_Order,For_Element ";
						sql += "From DDy_Option ";
						sql += "Where For_Element in ";
						sql += "(Select distinct For_Element From DDy_Item Where For_Sctn =@sctnID) ";
						sql += "Order By  For_Element,Sort_Order";
						dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_Option.TableName = "DDy_Option";
					}
					else
					{
						sql = "Select Option_ID,Name,Sort_Order,For_Element ";
						sql += "From Dy_Option ";
						sql += "Where For_Element in ";
						sql += "(Select distinct For_Element From Dy_Item Where For_Sctn =@sctnID) ";
						sql += "Order By  For_Element,Sort_Order";
						dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_Option.TableName = "Dy_Option";
					}
				}
				return dt_Option;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetOptionBySctn Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetSelected_ElementByItemOption(IContext context, long Item_ID, long Option_ID)
		{
			return GetSelected_ElementByItemOption(context, Item_ID, Option_ID, 0);
		}

		/// <summary>
		/// Returns the selected-element rows for one item and option pair. The default branch names
		/// the table Selected_Element, without the prefix its SQL table has.
		/// </summary>
		public static DataTable GetSelected_ElementByItemOption(IContext context, long Item_ID, long Option_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_selElement = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select * From DDy_Selected_Element ";
						sql += "Where For_Item =@itemID  and For_Option =@optionID ";
						dt_selElement = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@itemID", Item_ID), new SqliteParameter("@optionID", Option_ID));
						dt_selElement.TableName = "DDy_Selected_Element";
					}
					else
					{
						sql = "Select * From Dy_Selected_Element ";
						sql += "Where For_Item =@itemID  and For_Option =@optionID ";
						dt_selElement = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@itemID", Item_ID), new SqliteParameter("@optionID", Option_ID));
						dt_selElement.TableName = "Selected_Element";
					}
				}
				return dt_selElement;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetSelected_ElementByItemOption Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static DataTable GetSelected_ElementBySctn(IContext context, long Sctn_ID)
		{
			return GetSelected_ElementBySctn(context, Sctn_ID, 0);
		}

		/// <summary>
		/// Returns the selected-element rows for every item in the section. The comma join keeps
		/// rows whose For_Item is an item of that section. The default branch names the table
		/// Selected_Element.
		/// </summary>
		public static DataTable GetSelected_ElementBySctn(IContext context, long Sctn_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_selElement = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select DDy_Selected_Element.* ";
						sql += "From DDy_Selected_Element , DDy_Item ";
						sql += "Where For_Item = Item_ID and For_Sctn =@sctnID ";
						dt_selElement = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_selElement.TableName = "DDy_Selected_Element";
					}
					else
					{
						sql = "Select Dy_Selected_Element.* ";
						sql += "From Dy_Selected_Element , Dy_Item ";
						sql += "Where For_Item = Item_ID and For_Sctn =@sctnID ";
						dt_selElement = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
						dt_selElement.TableName = "Selected_Element";
					}
				}
				return dt_selElement;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetSelected_ElementBySctn Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns all text rows of one record, regardless of section: an empty table when there
		/// are none, null on failure.
		/// </summary>
		public static DataTable GetIRDetailText(IContext context, long IR_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataTable dt_Text = null;
				if (dBConnect.Open())
				{
					sql = "Select * From Dt_Text Where For_IR =@irID ";
					dt_Text = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", IR_ID));
					dt_Text.TableName = "Dt_Text";
				}
				return dt_Text;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetIRDetailText Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns the text rows of one record limited to one section's items. The whole record's
		/// text is read, and each row is kept only if its For_Item is among the items GetItem
		/// returns for the section (category 0). With section items 10 and 11 and text rows for
		/// items 10 and 12, only the row for 10 stays. A null from GetItem makes Select throw, and
		/// the catch returns null.
		/// </summary>
		public static DataTable GetIRDetailTextBySctn(IContext context, long IR_ID, long Sctn_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataTable dt_Text = null;
				if (dBConnect.Open())
				{
					sql = "Select Dt_Text.* From Dt_Text";
					sql += " Where Dt_Text.For_IR =@irID ";
					DataTable textData = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", IR_ID));
					DataTable items = GetItem(context, Sctn_ID);
					// Clone copies the columns but no rows, so matching rows are added by value
					// through ItemArray.
					dt_Text = textData.Clone();
					foreach (DataRow item in textData.Rows)
					{
						if (items.Select("Item_ID=" + item["For_Item"].ToString()).Length != 0)
						{
							dt_Text.Rows.Add(item.ItemArray);
						}
					}
					dt_Text.TableName = "Dt_Text";
				}
				return dt_Text;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetIRDetailText Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns all option rows of one record; null on failure.
		/// </summary>
		public static DataTable GetIRDetailOption(IContext context, long IR_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataTable dt_Option = null;
				if (dBConnect.Open())
				{
					sql = "Select * From Dt_Option Where For_IR =@irID";
					dt_Option = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", IR_ID));
					dt_Option.TableName = "Dt_Option";
				}
				return dt_Option;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetIRDetailOption Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns the option rows of one record limited to one section's items, filtered the same
		/// way as GetIRDetailTextBySctn.
		/// </summary>
		public static DataTable GetIRDetailOptionBySctn(IContext context, long IR_ID, long Sctn_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataTable dt_Option = null;
				if (dBConnect.Open())
				{
					sql = "Select Dt_Option.* From Dt_Option  ";
					sql += " Where Dt_Option.For_IR =@irID ";
					DataTable optionData = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID), new SqliteParameter("@irID", IR_ID));
					DataTable items = GetItem(context, Sctn_ID);
					dt_Option = optionData.Clone();
					foreach (DataRow item in optionData.Rows)
					{
						if (items.Select("Item_ID=" + item["For_Item"].ToString()).Length != 0)
						{
							dt_Option.Rows.Add(item.ItemArray);
						}
					}
					dt_Option.TableName = "Dt_Option";
				}
				return dt_Option;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetIRDetailOption Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns a record's voice memos shaped for editing: Filename from P_Name, OldFile 1
		/// unless Updated is 1, and DeleteFile 0. SaveVoiceMemo reads these same columns back.
		/// </summary>
		public static DataTable GetIRVoiceMemo(IContext context, long IR_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataTable dt_VoiceMemo = null;
				if (dBConnect.Open())
				{
					// OldFile inverts Updated, and SaveVoiceMemo inverts it again. Updated 1
					// round-trips as 1, while 0 or any other value comes back as 0.
					sql = "Select P_Name as 'Filename',case When Updated = 1 then 0 ";
					sql += "Else 1 End as 'OldFile',0 as 'DeleteFile' From Dt_VoiceMemo Where For_IR =@irID ";
					dt_VoiceMemo = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", IR_ID));
					dt_VoiceMemo.TableName = "Dt_VoiceMemo";
				}
				return dt_VoiceMemo;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetIRVoiceMemo Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns a record's image memos in the shape SaveImgMemo reads: Description from P_Name,
		/// FileName from Name, OldFile and DeleteFile worked out as in GetIRVoiceMemo, plus
		/// ImageData.
		/// </summary>
		public static DataTable GetIRImgMemo(IContext context, long IR_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				DataTable dt_Img = null;
				if (dBConnect.Open())
				{
					sql = "Select P_Name as Description, Name as FileName, case When Updated = 1 then 0 ";
					sql += "Else 1 End as 'OldFile',0 as 'DeleteFile', ImageData From Dt_ImgMemo Where For_IR =@irID ";
					dt_Img = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", IR_ID));
					dt_Img.TableName = "Dt_ImgMemo";
				}
				return dt_Img;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetIRImgMemo Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns the image rows of an asset or a task. Cat_Task reads Dt_Image_Task by For_Task;
		/// any other docCat reads Dt_Image_Asset by For_Asset. Only Cat_Asset binds docID; every
		/// other category binds taskId. Rows with IsDeleted = 1 are left out, and the table is
		/// named after the physical table. Null on failure.
		/// </summary>
		public static DataTable GetAssetImgMemo(IContext context, long docID, long taskId, int docCat)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			string tableName = "Dt_Image_Asset";
			string colName = "For_Asset";
			if (docCat == Constants.Cat_Task)
			{
				tableName = "Dt_Image_Task";
				colName = "For_Task";
			}
			try
			{
				DataTable dt_Img = null;
				if (dBConnect.Open())
				{
					sql = "Select ImgMemo_ID, P_Name as Description, Name as FileName, case When Updated = 1 then 0 ";
					// The table and column names come from the two fixed pairs above and go into
					// the SQL text, while the ID is bound as a parameter.
					sql = sql + "Else 1 End as 'OldFile',IsDeleted as 'DeleteFile', ImageData, IsDefault From " + tableName + " Where " + colName + " =@irID and IsDeleted != 1";
					if (docCat == Constants.Cat_Asset)
					{
						dt_Img = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", docID));
					}
					else
					{
						dt_Img = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", taskId));
					}
					dt_Img.TableName = tableName;
				}
				return dt_Img;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetAssetImgMemo Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Builds a label of the form "&lt;type name&gt; &lt;Start_Date&gt;" for a record, taking
		/// the type name from GetType(context, 0). Returns "" when the record or its type is
		/// missing, the connection does not open, or an error occurs.
		/// </summary>
		public static string GetEIR(IContext context, long IR_ID)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				string eir = "";
				if (dBConnect.Open())
				{
					sql = "Select For_Type,Start_Date ";
					sql += "From Dt_IR Where IR_ID =@irID";
					DataTable dt_IR = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irID", IR_ID));
					DataTable dt_Type = GetType(context, 0);
					foreach (DataRow dr in dt_IR.Rows)
					{
						DataRow[] drs = dt_Type.Select("Type_ID=" + dr["For_Type"]?.ToString());
						// The loop takes only the first matching type row and then breaks.
						for (int i = 0; i < drs.Length; i++)
						{
							eir = drs[i]["Name"].ToString() + " " + dr["Start_Date"].ToString();
							break;
						}
					}
				}
				return eir;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetEIR Sql:" + sql);
				return "";
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Shorthand for the three-argument form with category 0.
		/// </summary>
		public static DataTable GetAccessList(IContext context, string IR_Typ_ID)
		{
			return GetAccessList(context, IR_Typ_ID, 0);
		}

		/// <summary>
		/// Returns the access rows for a type, from DDy_Access for Cat_DSP and Dy_Access otherwise.
		/// The type ID is bound as a string. Null on failure.
		/// </summary>
		public static DataTable GetAccessList(IContext context, string IR_Typ_ID, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			try
			{
				DataTable dt_Access = null;
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select * From DDy_Access Where IR_Typ_ID =@irTypeID ";
						dt_Access = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irTypeID", IR_Typ_ID));
						dt_Access.TableName = "DDy_Access";
					}
					else
					{
						sql = "Select * From Dy_Access Where IR_Typ_ID =@irTypeID ";
						dt_Access = dBConnect.ExecuteDataTable(sql, new SqliteParameter("@irTypeID", IR_Typ_ID));
						dt_Access.TableName = "Dy_Access";
					}
				}
				return dt_Access;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.GetAccessList Sql:" + sql);
				return null;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Calls the full form with direction "0", distance 0, coordinates 0, layer -1 and an empty
		/// title.
		/// </summary>
		public static long SaveIRGeneral(IContext context, long IR_ID, long For_Type, DateTime Start_Date, DateTime End_Date, string Narrative, int Status, long checkpointId)
		{
			return SaveIRGeneral(context, IR_ID, For_Type, Start_Date, End_Date, Narrative, Status, checkpointId, "0", 0.0, 0m, 0m, -1);
		}

		/// <summary>
		/// Calls the full form with an empty title.
		/// </summary>
		public static long SaveIRGeneral(IContext context, long IR_ID, long For_Type, DateTime Start_Date, DateTime End_Date, string Narrative, int Status, long checkpointId, string direction, double distance, decimal lat, decimal lng, int layerId)
		{
			return SaveIRGeneral(context, IR_ID, For_Type, Start_Date, End_Date, Narrative, Status, checkpointId, direction, distance, lat, lng, layerId, "");
		}

		/// <summary>
		/// Creates a record when IR_ID is 0, otherwise updates it, and returns its ID. Both paths
		/// set Changed = 1, Report_Date to now, the user and site from Global.AppState, and the
		/// position fields. New records get the next free negative ID. Returns 0 when the
		/// connection does not open or the SQL throws. Created IDs are -1 or lower and the update
		/// path needs a non-zero ID, so 0 only ever signals failure.
		/// </summary>
		public static long SaveIRGeneral(IContext context, long IR_ID, long For_Type, DateTime Start_Date, DateTime End_Date, string Narrative, int Status, long checkpointId, string direction, double distance, decimal lat, decimal lng, int layerId, string title)
		{
            // collect the location settings start
            string[] siteSettings = ServerSettings.AdjustGPSSetting.Split(':');
            // AdjustGPSSetting holds two fields split by ':'. The first says how direction is
            // written; the second is the distance unit passed to Global.UnitConvert.
            string justDirs = siteSettings[0];
            double justDirsValue = 0;

            // The first field is compared case-insensitively. "degree" parses direction as a
            // number, so "45" gives 45.0, while "clock" first converts it with
            // Global.ConvertClockToDegree. Any other setting, or text that fails to parse, leaves
            // 0.
            if (justDirs.ToLower() == "degree")
            {
                try
                {
                    justDirsValue = Double.Parse(direction);
                }
                catch { }
            }
            else if (justDirs.ToLower() == "clock")
            {
                try
                {
                    justDirsValue = Double.Parse(Global.ConvertClockToDegree(direction));
                }
                catch { }
            }
            // collect the location settings end

            DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			string strDateTimeStart = "";
			string strDateTimeEnd = "";
			// A date whose day equals DateTime.MinValue is written as SQL null. Other dates are
			// inlined as quoted yyyy-MM-dd HH:mm text, so seconds are dropped.
			if (Start_Date.Date == DateTime.MinValue)
			{
				strDateTimeStart = "null";
			}
			else
			{
				strDateTimeStart = "'" + Start_Date.ToString("yyyy-MM-dd HH:mm") + "'";
			}
			if (End_Date.Date == DateTime.MinValue)
			{
				strDateTimeEnd = "null";
			}
			else
			{
				strDateTimeEnd = "'" + End_Date.ToString("yyyy-MM-dd HH:mm") + "'";
			}
			try
			{
				if (dBConnect.Open())
				{
					long site_id = Global.AppState.SiteId;
					DateTime now = DateTime.Now;
					int User_ID = Global.AppState.UserId;
					// A non-zero IR_ID updates the existing row; zero takes the insert path below.
					if (IR_ID != 0L)
					{
						sql = "Update Dt_IR Set Changed = 1,End_Date =" + strDateTimeEnd + ",For_Group =@For_Group, For_Type =@For_Type,Report_Date ='" + now.ToString("yyyy-MM-dd HH:mm") + "', Report_Empl_ID =@Report_Empl_ID,Start_Date= " + strDateTimeStart + ", Status=@Status, CheckPointID = @CheckPointID, Direction=@direction, Distance=@distance, Latitude=@lat, Longitude=@lng, LayerId = @LayerId, Title=@Title";
						// A null Narrative leaves the stored narrative as it is.
						if (Narrative != null)
						{
							sql = sql + ",Narrative = @Narrative";
						}
						sql += " Where IR_ID =@irID ";
						// Distance is multiplied by Global.UnitConvert(second setting field,
						// "meter") before it is stored. A setting without ':' makes the [1] index
						// throw, and the catch returns 0.
						dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_Group", site_id), new SqliteParameter("@For_Type", For_Type), new SqliteParameter("@Report_Empl_ID", User_ID), new SqliteParameter("@Status", Status), new SqliteParameter("@irID", IR_ID), new SqliteParameter("@CheckPointID", checkpointId), new SqliteParameter("@Direction", justDirsValue), new SqliteParameter("@Distance", distance * Global.UnitConvert(ServerSettings.AdjustGPSSetting.Split(':')[1], "meter")), new SqliteParameter("@Lat", lat), new SqliteParameter("@Lng", lng), new SqliteParameter("@LayerId", layerId), new SqliteParameter("@Title", title), new SqliteParameter("@Narrative", Narrative));
					}
					else
					{
						// Read on its own connection before the new row is inserted; "-1" when the
						// type has no location section.
						string Location_Section_ID = GetLocationSectionID(context, For_Type);
						// New IDs count down. With existing negative IDs -1 and -4, the minimum is
						// -4 and the new record gets -5. With none, min returns NULL, which
						// arrives as DBNull, so the first record gets -1.
						sql = "Select min(IR_ID) From Dt_IR Where IR_ID < 0";
						object ob = dBConnect.ExecuteScalar(sql);
						if (ob != DBNull.Value)
						{
							IR_ID = Convert.ToInt32(ob);
						}
						else
						{
							IR_ID = 0L;
						}
						IR_ID--;
						sql = "Insert Into Dt_IR (IR_ID,Changed,End_Date,For_Group,For_Type,Narrative,Report_Date,Report_Empl_ID,Start_Date,Add_Notes,Status, LocationSectionID,PP_Guid,CheckPointID, Direction, Distance, Latitude, Longitude, LayerId, Title)  values(@IR_ID,@Changed," + strDateTimeEnd + ",@For_Group,@For_Type,@Narrative,'" + now.ToString("yyyy-MM-dd HH:mm") + "',@Report_Empl_ID," + strDateTimeStart + ",@Add_Notes,@Status,@LocationSectionID,@PP_Guid,@CheckPointID, @direction, @distance, @lat, @lng, @LayerId, @Title) ";
						dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@IR_ID", IR_ID), new SqliteParameter("@Changed", 1), new SqliteParameter("@For_Group", site_id), new SqliteParameter("@For_Type", For_Type), new SqliteParameter("@Narrative", Narrative), new SqliteParameter("@Report_Empl_ID", User_ID), new SqliteParameter("@Add_Notes", ""), new SqliteParameter("@Status", Status), new SqliteParameter("@LocationSectionID", Location_Section_ID), new SqliteParameter("@PP_Guid", Global.PocketGuid()), new SqliteParameter("@CheckPointID", checkpointId), new SqliteParameter("@Direction", justDirsValue), new SqliteParameter("@Distance", distance * Global.UnitConvert(ServerSettings.AdjustGPSSetting.Split(':')[1], "meter")), new SqliteParameter("@Lat", lat), new SqliteParameter("@Lng", lng), new SqliteParameter("@LayerId", layerId), new SqliteParameter("@Title", title));
						// Incremented only after the insert succeeds; an exception skips it.
						Global.AppState.PocketGuidSuffix++;
					}
					return IR_ID;
				}
				return 0L;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.SaveIRGeneral Sql:" + sql);
				return 0L;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Shorthand for the three-argument form with category 0.
		/// </summary>
		public static string GetLocationSectionID(IContext context, long For_Type)
		{
			return GetLocationSectionID(context, For_Type, 0);
		}

		/// <summary>
		/// Finds the section linked to the type with Sort_Order = -1, reading TDy_, DDy_ or
		/// Dy_Type_Sctn by category, and returns its ID as text. "-1" covers no match, a closed
		/// connection and an error.
		/// </summary>
		public static string GetLocationSectionID(IContext context, long For_Type, int m_Cat)
		{
			DBConnect dBConnect = new DBConnect(context, 0);
			string sql = "";
			string Location_Section_ID = "-1";
			try
			{
				if (dBConnect.Open())
				{
					if (m_Cat == Constants.Cat_Task)
					{
						sql = "Select For_Sctn From TDy_Type_Sctn Where Sort_Order = -1 and For_Type=@For_Type";
					}
					else if (m_Cat == Constants.Cat_DSP)
					{
						sql = "Select For_Sctn From DDy_Type_Sctn Where Sort_Order = -1 and For_Type=@For_Type";
					}
					else
					{
						sql = "Select For_Sctn From Dy_Type_Sctn Where Sort_Order = -1 and For_Type=@For_Type";
					}
					object ob = dBConnect.ExecuteScalar(sql, new SqliteParameter("@For_Type", For_Type));
					if (ob != DBNull.Value && ob != null)
					{
						try
						{
							Location_Section_ID = ob.ToString();
						}
						catch
						{
						}
					}
					return Location_Section_ID;
				}
				return "-1";
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.SaveIRGeneral Sql:" + sql);
				return "-1";
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns the ID the next inserted record would get, by the same rule as SaveIRGeneral:
		/// one below the lowest negative IR_ID, or -1 if there is none. It does not reserve the ID,
		/// so two calls with no insert between them return the same value. 0 means failure.
		/// </summary>
		public static long GetMinIRID(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			long IR_ID = 0L;
			try
			{
				if (dBConnect.Open())
				{
					sql = "Select min(IR_ID) From Dt_IR Where IR_ID < 0";
					object ob = dBConnect.ExecuteScalar(sql);
					if (ob != DBNull.Value)
					{
						IR_ID = Convert.ToInt32(ob);
					}
					else
					{
						IR_ID = 0L;
					}
					IR_ID--;
					return IR_ID;
				}
				return 0L;
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.SaveIRGeneral Sql:" + sql);
				return 0L;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Replaces a record's option rows for one section inside a single transaction. Dt_Option
		/// needs For_Item, For_Option and Add_Num columns. GetItem for the section runs on its own
		/// connection while the transaction is open.
		/// </summary>
		public static bool SaveOption(IContext context, DataTable Dt_Option, long IR_ID, long For_Section)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					DataTable items = GetItem(context, For_Section);
					// All deletes run before any insert. If an item has two rows (Add_Num 1 and
					// 2), deleting inside the insert loop would remove the first new row before
					// the second is added. Only rows whose item belongs to the section trigger a
					// delete.
					foreach (DataRow dr in Dt_Option.Rows)
					{
						if (items.Select("Item_ID=" + dr["For_Item"]?.ToString()).Length != 0)
						{
							sql = "Delete From Dt_Option Where For_IR =@irID And For_Item=@itemID ";
							dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@irID", IR_ID), new SqliteParameter("@itemID", dr["For_Item"]));
						}
					}
					foreach (DataRow dr in Dt_Option.Rows)
					{
						sql = "Insert Into Dt_Option (Add_Num,For_IR,For_Item,For_Option)  Values (@Add_Num,@For_IR,@For_Item,@For_Option)";
						dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@Add_Num", dr["Add_Num"]), new SqliteParameter("@For_IR", IR_ID), new SqliteParameter("@For_Item", dr["For_Item"]), new SqliteParameter("@For_Option", dr["For_Option"]));
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveOption Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Works like SaveOption but for text rows. The table argument holds For_Item, Add_Num and
		/// For_Text, and For_Text is written through ToString, so DBNull becomes an empty string.
		/// </summary>
		public static bool SaveText(IContext context, DataTable Dt_Option, long IR_ID, long For_Section)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					DataTable items = GetItem(context, For_Section);
					foreach (DataRow dr in Dt_Option.Rows)
					{
						if (items.Select("Item_ID=" + dr["For_Item"]?.ToString()).Length != 0)
						{
							sql = "Delete From Dt_Text Where For_IR =@irID And For_Item=@itemID ";
							dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@irID", IR_ID), new SqliteParameter("@itemID", dr["For_Item"]));
						}
					}
					foreach (DataRow dr in Dt_Option.Rows)
					{
						sql = "Insert Into Dt_Text (Add_Num,For_IR,For_Item,For_Text) Values (@Add_Num,@For_IR,@For_Item,@For_Text)";
						dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@Add_Num", dr["Add_Num"]), new SqliteParameter("@For_IR", IR_ID), new SqliteParameter("@For_Item", dr["For_Item"]), new SqliteParameter("@For_Text", dr["For_Text"].ToString()));
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveText Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Rewrites all of a record's voice memo rows in one transaction: every existing row is
		/// deleted, and each input row with DeleteFile 0 is inserted again. A null table returns
		/// true and changes nothing. Input rows have the shape GetIRVoiceMemo produces.
		/// </summary>
		public static bool SaveVoiceMemo(IContext context, DataTable Dt_VoiceMemo, long IR_ID)
		{
			if (Dt_VoiceMemo == null)
			{
				return true;
			}
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					sql = "Delete From Dt_VoiceMemo Where For_IR =@For_IR";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", IR_ID));
					foreach (DataRow dr in Dt_VoiceMemo.Rows)
					{
						// OldFile 0 stores Updated 1; any other OldFile stores 0.
						int ws = ((Convert.ToInt32(dr["OldFile"]) != 0) ? 0 : 1);
						if (Convert.ToInt32(dr["DeleteFile"]) == 0)
						{
							// Name and P_Name both take Filename.
							sql = "Insert Into Dt_VoiceMemo (Updated,For_IR,Name,P_Name) Values (@Updated,@For_IR,@Name,@P_Name)";
							dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@Updated", ws), new SqliteParameter("@For_IR", IR_ID), new SqliteParameter("@Name", dr["Filename"]), new SqliteParameter("@P_Name", dr["Filename"]));
						}
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveVoiceMemo Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Does the same delete-and-reinsert as SaveVoiceMemo for image memos, mapping FileName to
		/// Name and Description to P_Name and keeping ImageData. A null table returns true.
		/// </summary>
		public static bool SaveImgMemo(IContext context, DataTable Dt_ImgMemo, long IR_ID)
		{
			if (Dt_ImgMemo == null)
			{
				return true;
			}
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					sql = "Delete From Dt_ImgMemo Where For_IR =@For_IR";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", IR_ID));
					foreach (DataRow dr in Dt_ImgMemo.Rows)
					{
						int ws = ((Convert.ToInt32(dr["OldFile"]) != 0) ? 0 : 1);
						if (Convert.ToInt32(dr["DeleteFile"]) == 0)
						{
							sql = " Insert Into Dt_ImgMemo (Updated,For_IR,Name,P_Name,ImageData)  Values (@Updated,@For_IR,@Name,@P_Name,@ImageData)";
							dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@Updated", ws), new SqliteParameter("@For_IR", IR_ID), new SqliteParameter("@Name", dr["FileName"]), new SqliteParameter("@P_Name", dr["Description"]), new SqliteParameter("@ImageData", dr["ImageData"]));
						}
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveImgMemo Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Rewrites the image rows of an asset or a task in one transaction; Cat_Task chooses
		/// Dt_Image_Task and For_Task, any other docCat the asset table. Unlike SaveImgMemo, every
		/// input row is inserted, with DeleteFile stored as IsDeleted and ImgMemo_ID kept. The
		/// table needs IsUpdated, DeleteFile, IsDefault, ImgMemo_ID, FileName, Description and
		/// ImageData; GetAssetImgMemo supplies all but IsUpdated.
		/// </summary>
		public static bool SaveImgMemo_Asset(IContext context, DataTable Dt_ImgMemo, long docId, int docCat)
		{
			if (Dt_ImgMemo == null)
			{
				return true;
			}
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			string tableName = "Dt_Image_Asset";
			string colName = "For_Asset";
			if (docCat == Constants.Cat_Task)
			{
				tableName = "Dt_Image_Task";
				colName = "For_Task";
			}
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					sql = "Delete From " + tableName + " Where " + colName + " =@For_Asset";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_Asset", docId));
					foreach (DataRow imgData in Dt_ImgMemo.Rows)
					{
						// Convert.ToBoolean throws on DBNull, so a null IsUpdated or IsDefault
						// fails the whole save and rolls it back.
						int isUpdated = (Convert.ToBoolean(imgData["IsUpdated"]) ? 1 : 0);
						int isDeleted = Convert.ToInt32(imgData["DeleteFile"]);
						int isDefault = (Convert.ToBoolean(imgData["IsDefault"]) ? 1 : 0);
						// A DBNull ImgMemo_ID is written as 0.
						int img_Id = ((imgData["ImgMemo_ID"] != DBNull.Value) ? Convert.ToInt32(imgData["ImgMemo_ID"]) : 0);
						if (docCat == Constants.Cat_Asset)
						{
							sql = " Insert Into " + tableName + " (ImgMemo_ID, Updated," + colName + ",Name,P_Name, IsDefault, ImageData, IsDeleted)  Values (@ImgMemo_ID, @Updated,@For_IR,@Name,@P_Name, @IsDefault, @ImageData, @IsDeleted)";
						}
						else
						{
							sql = " Insert Into " + tableName + " (ImgMemo_ID, Updated," + colName + ",Name,P_Name, IsDefault, ImageData, IsDeleted)  Values (@ImgMemo_ID, @Updated,@For_IR,@Name,@P_Name, @IsDefault, @ImageData, @IsDeleted)";
						}
						dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@ImgMemo_ID", img_Id), new SqliteParameter("@Updated", isUpdated), new SqliteParameter("@For_IR", docId), new SqliteParameter("@Name", imgData["FileName"]), new SqliteParameter("@P_Name", imgData["Description"]), new SqliteParameter("@IsDefault", isDefault), new SqliteParameter("@IsDeleted", isDeleted), new SqliteParameter("@ImageData", imgData["ImageData"]));
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveImgMemo Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Stores one position fix with XpsUploaded false, so GetXpsData will return it. The time
		/// zone name is the machine's standard name, or "N/A" when that is blank.
		/// </summary>
		public static bool SaveXps(IContext context, DateTime datetime, bool isDaylightSavingTime, DateTime datetimeUTC, decimal altitude, decimal latitude, decimal longitude)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					sql = " Insert Into Dt_Xps (XpsDateTime,XpsTZName,XpsIsDaylightSavingTime,XpsDateTimeUTC,XpsAltitude,XpsLatitude,XpsLongitude,XpsUploaded)  Values (@datetime,@tZName,@isDaylightSavingTime,@dateTimeUTC,@altitude,@latitude,@longitude,@uploaded)";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@datetime", datetime), new SqliteParameter("@tZName", (TimeZone.CurrentTimeZone.StandardName.Trim() == string.Empty) ? "N/A" : TimeZone.CurrentTimeZone.StandardName.Trim()), new SqliteParameter("@isDaylightSavingTime", isDaylightSavingTime), new SqliteParameter("@dateTimeUTC", datetimeUTC), new SqliteParameter("@altitude", altitude), new SqliteParameter("@latitude", latitude), new SqliteParameter("@longitude", longitude), new SqliteParameter("@Uploaded", false));
				}
				dBConnect.CommitTransaction();
				return true;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveXps Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Runs the same insert as the decimal overload for callers holding float and double
		/// values; each parameter carries its value in that type.
		/// </summary>
		public static bool SaveXps(IContext context, DateTime datetime, bool isDaylightSavingTime, DateTime datetimeUTC, float altitude, double latitude, double longitude)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					sql = " Insert Into Dt_Xps (XpsDateTime,XpsTZName,XpsIsDaylightSavingTime,XpsDateTimeUTC,XpsAltitude,XpsLatitude,XpsLongitude,XpsUploaded)  Values (@datetime,@tZName,@isDaylightSavingTime,@dateTimeUTC,@altitude,@latitude,@longitude,@uploaded)";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@datetime", datetime), new SqliteParameter("@tZName", (TimeZone.CurrentTimeZone.StandardName.Trim() == string.Empty) ? "N/A" : TimeZone.CurrentTimeZone.StandardName.Trim()), new SqliteParameter("@isDaylightSavingTime", isDaylightSavingTime), new SqliteParameter("@dateTimeUTC", datetimeUTC), new SqliteParameter("@altitude", altitude), new SqliteParameter("@latitude", latitude), new SqliteParameter("@longitude", longitude), new SqliteParameter("@Uploaded", false));
				}
				dBConnect.CommitTransaction();
				return true;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveXps Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Calls the three-argument form with 1 as the type.
		/// </summary>
		public static bool SaveDtTables(IContext context, DataTable DtTable)
		{
			return SaveDtTables(context, DtTable, 1);
		}

		/// <summary>
		/// Replaces the entire contents of the database table named by DtTable.TableName with
		/// DtTable's rows, in one transaction. Table and column names are copied into the SQL, so
		/// they must match the database. The type argument goes to DBConnect. An empty DataTable
		/// leaves the table empty.
		/// </summary>
		public static bool SaveDtTables(IContext context, DataTable DtTable, int type)
		{
			DBConnect dBConnect = new DBConnect(context, type);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					string sqlInsert = "";
					string tableName = DtTable.TableName;
					dBConnect.StartTransaction();
					sql = "Delete From " + tableName;
					dBConnect.ExecuteNonQuery(sql);
					// The column list is built once: columns A and B of table T give "Insert Into
					// T (A,B) values (".
					sqlInsert = "Insert Into " + tableName + " (";
					foreach (DataColumn dcs in DtTable.Columns)
					{
						sqlInsert = sqlInsert + dcs.ColumnName + ",";
					}
					sqlInsert = sqlInsert.Substring(0, sqlInsert.Length - 1) + ") values (";
					foreach (DataRow dr in DtTable.Rows)
					{
						sql = sqlInsert;
						List<SqliteParameter> parameters = new List<SqliteParameter>();
						// Each row binds @p0, @p1 and so on in column order, giving "... values
						// (@p0,@p1)". String columns are bound through ToString, so DBNull becomes
						// an empty string; other types are bound as stored.
						foreach (DataColumn dc in dr.Table.Columns)
						{
							string paramName = "@p" + parameters.Count;
							if (dc.DataType.Name == "String")
							{
								parameters.Add(new SqliteParameter(paramName, dr[dc.ColumnName].ToString()));
							}
							else
							{
								parameters.Add(new SqliteParameter(paramName, dr[dc.ColumnName]));
							}
							sql = sql + paramName + ",";
						}
						sql = sql.Substring(0, sql.Length - 1) + ")";
						dBConnect.ExecuteNonQuery(sql, parameters.ToArray());
					}
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.SaveVoiceMemo Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Moves a record from OIR_ID to NIR_ID, with its text, option, voice, image and entity
		/// rows, in one transaction. It also sets Status, clears Changed and marks memos Updated =
		/// 0. Rows already stored under NIR_ID are deleted first so the move leaves no duplicates.
		/// If OIR_ID equals NIR_ID, that delete removes the record itself and the updates then
		/// match nothing.
		/// </summary>
		public static bool UpdateIR_ID(IContext context, long OIR_ID, long NIR_ID, int Status)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					dBConnect.StartTransaction();
					// The six deletes go out as one command with a single bound @IR_ID.
					sql = @"delete from Dt_IR where IR_ID = @IR_ID; 
                            delete from Dt_Text where For_IR = @IR_ID; 
                            delete from Dt_Option where For_IR = @IR_ID;
                            delete from Dt_VoiceMemo where For_IR = @IR_ID;
                            delete from Dt_ImgMemo where For_IR = @IR_ID;
							delete from Dt_IR_Entity where IR_ID = @IR_ID;";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@IR_ID", NIR_ID));
					sql = "Update Dt_IR Set IR_ID = @newIR_ID,Changed = 0, Status=@Status Where IR_ID =@oldIR_ID ";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@newIR_ID", NIR_ID), new SqliteParameter("@Status", Status), new SqliteParameter("@oldIR_ID", OIR_ID));
					sql = "Update Dt_Text Set For_IR =@For_IR  Where For_IR =@OIR_ID ";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", NIR_ID), new SqliteParameter("@OIR_ID", OIR_ID));
					sql = "Update Dt_Option Set For_IR =@For_IR Where For_IR =@OIR_ID";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", NIR_ID), new SqliteParameter("@OIR_ID", OIR_ID));
					sql = "Update Dt_VoiceMemo Set For_IR =@For_IR,Updated = 0 Where For_IR =@OIR_ID ";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", NIR_ID), new SqliteParameter("@OIR_ID", OIR_ID));
					sql = "Update Dt_ImgMemo Set For_IR =@For_IR,Updated = 0 Where For_IR =@OIR_ID";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", NIR_ID), new SqliteParameter("@OIR_ID", OIR_ID));
					sql = "Update Dt_IR_Entity Set IR_ID =@For_IR Where IR_ID =@OIR_ID";
					dBConnect.ExecuteNonQuery(sql, new SqliteParameter("@For_IR", NIR_ID), new SqliteParameter("@OIR_ID", OIR_ID));
					dBConnect.CommitTransaction();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				dBConnect.RollbackTransation();
				dBConnect.LogException(e, "DBData.UpdateIR_ID Sql:" + sql);
				return false;
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Deletes every row of the record tables. There is no transaction, so if one delete fails
		/// the earlier ones stay done; the error is only logged.
		/// </summary>
		public static void ClearData(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			string sql = "";
			try
			{
				if (dBConnect.Open())
				{
					sql = "Delete From Dt_IR";
					dBConnect.ExecuteNonQuery(sql);
					sql = "Delete From Dt_Text";
					dBConnect.ExecuteNonQuery(sql);
					sql = "Delete From Dt_Option";
					dBConnect.ExecuteNonQuery(sql);
					sql = "Delete From Dt_VoiceMemo";
					dBConnect.ExecuteNonQuery(sql);
					sql = "Delete From Dt_ImgMemo";
					dBConnect.ExecuteNonQuery(sql);
					sql = "Delete From Dt_IR_Entity";
					dBConnect.ExecuteNonQuery(sql);
				}
			}
			catch (Exception e)
			{
				dBConnect.LogException(e, "DBData.ClearData Sql:" + sql);
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		/// <summary>
		/// Replaces ScopeLocations with the rows of ds.Tables[0] inside a transaction. A null
		/// DataSet returns at once. Name and string ID columns are bound through ToString. Errors
		/// are logged, and nothing is returned to the caller.
		/// </summary>
		public static void UpdateScopeLocations(IContext context, DataSet ds)
		{
			if (ds == null)
			{
				return;
			}
			DBConnect dbConnect = new DBConnect(context);
			try
			{
				if (dbConnect.Open())
				{
					dbConnect.StartTransaction();
					dbConnect.ExecuteNonQuery("delete from ScopeLocations;");
					foreach (DataRow row in ds.Tables[0].Rows)
					{
						string strQuery = "insert into ScopeLocations (LocationID, ItemName, OptionName, ItemID, OptionID, ParentItemID, ParentOptionID, ItemOptionID, LocationStr) values (@LocationID, @ItemName, @OptionName, @ItemID, @OptionID, @ParentItemID, @ParentOptionID, @ItemOptionID, @LocationStr);";
						dbConnect.ExecuteNonQuery(strQuery, new SqliteParameter("@LocationID", row["LocationID"]), new SqliteParameter("@ItemName", row["ItemName"].ToString()), new SqliteParameter("@OptionName", row["OptionName"].ToString()), new SqliteParameter("@ItemID", row["ItemID"]), new SqliteParameter("@OptionID", row["OptionID"]), new SqliteParameter("@ParentItemID", row["ParentItemID"]), new SqliteParameter("@ParentOptionID", row["ParentOptionID"]), new SqliteParameter("@ItemOptionID", row["ItemOptionID"].ToString()), new SqliteParameter("@LocationStr", row["LocationStr"].ToString()));
					}
					dbConnect.CommitTransaction();
				}
			}
			catch (Exception e)
			{
				dbConnect.LogException(e, "DBData.UpdateScopeLocations");
			}
			finally
			{
				dbConnect.Close();
				dbConnect.Dispose();
			}
		}

		/// <summary>
		/// Returns the location options whose parent is the given item and option pair. The list is
		/// empty when nothing matches or the connection does not open. If a value fails to convert,
		/// the rows read before it stay in the list after the exception is logged.
		/// </summary>
		public static List<ItemOption> GetLocationOptionsByParent(IContext context, int parentItemId, int parentOptionId)
		{
            List<ItemOption> objectItemOption = new List<ItemOption>();
            string strSQL = "select LocationID, ItemName, OptionName, ItemID, OptionID from ScopeLocations where ParentItemID = @ParentItemID and ParentOptionID = @ParentOptionID";
            DBConnect dbConnect = new DBConnect(context);
			try
			{
				if (dbConnect.Open())
				{
					using (SqliteDataReader reader = dbConnect.ExecuteReader(strSQL, new SqliteParameter("@ParentItemID", parentItemId), new SqliteParameter("@ParentOptionID", parentOptionId)))
					{
					while (reader.Read())
					{
						objectItemOption.Add(new ItemOption {LocationId = Convert.ToInt32(reader["LocationID"]), ItemId = Convert.ToInt32(reader["ItemID"]), OptionId = Convert.ToInt32(reader["OptionID"]), ItemName = Convert.ToString(reader["ItemName"]), OptionName = Convert.ToString(reader["OptionName"])});
					}
					}
				}
			}
			catch (Exception e)
			{
				dbConnect.LogException(e, "DBData.GetLocationOptionsByParent");
			}
			finally
			{
				dbConnect.Close();
				dbConnect.Dispose();
			}
			return objectItemOption;
		}

		/// <summary>
		/// Looks up LocationStr by ItemOptionID in ScopeLocations. Returns "" when no row matches,
		/// the stored value is null, the connection does not open, or an error occurs. Errors are
		/// logged only when context is not null.
		/// </summary>
		public static string GetLocationStr(IContext context, string itemOptionId)
		{
			DBConnect dbConnect = new DBConnect(context);
			try
			{
				if (dbConnect.Open())
				{
					object ob = dbConnect.ExecuteScalar("select LocationStr from ScopeLocations where ItemOptionID = @ItemOptionID", new SqliteParameter("@ItemOptionID", itemOptionId));
					if (ob != null)
					{
						return ob.ToString();
					}
				}
			}
			catch (Exception e)
			{
				if (context != null)
				{
					context.LogDebug("Error in CPData.GetItemOptionName: " + e);
					dbConnect.LogException(e, "CPData.GetItemOptionName");
				}
			}
			finally
			{
				dbConnect.Close();
				dbConnect.Dispose();
			}
			return "";
		}
	}
}
