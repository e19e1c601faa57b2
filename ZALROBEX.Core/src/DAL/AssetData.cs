using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using Mono.Data.Sqlite;

using ZALROBEX.Core.DL;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.DAL
{
	/// <summary>
	/// Static data access for the field app. It reads form definitions from the system database and
	/// keeps assets, tasks and tickets in committed Dt_ tables and in BF_ tables that hold the one
	/// record being edited. It also renumbers and exchanges records with the server. Every method
	/// opens and disposes its own connection.
	/// </summary>
	public class AssetData
	{
		public AssetData()
		{			
			
		}

        /// <summary>
        /// Always returns an empty DataSet.
        /// </summary>
        public static DataSet UpdateAssetDataBySearch (int type, string term, string completeTsk, string unassignTsk)
        {
            return new DataSet();
        }

        /// <summary>
        /// Lookup lists and form definitions come from the DBLib.SYSTEM database, record data from
        /// the default connection. Each reader returns null on error, and also when the database
        /// cannot be opened.
        /// </summary>
        public static DataTable GetAssetLocation(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql ="";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sql = "select * from Asset_Location";

                    sql += " Order by LocationId";

                    dt = db.ExecuteDataTable(sql);
                    dt.TableName = "Asset_Location";
                }
                return dt; 
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetAssetLocation Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        public static DataTable GetSiteName(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sql = "select * from Asset_Sites";

                    sql += " Order by SiteName";

                    dt = db.ExecuteDataTable(sql);
                    dt.TableName = "Asset_Sites";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetSiteName Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        public static DataTable GetAssignee(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sql = "select * from Asset_Assignees";

                    sql += " Order by First_Name, Last_Name";

                    dt = db.ExecuteDataTable(sql);
                    dt.TableName = "Asset_Assignees";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetAssignee Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        public static DataTable GetSeverity(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sql = "select * from Asset_Severity";

                    sql += " Order by ID";

                    dt = db.ExecuteDataTable(sql);
                    dt.TableName = "Asset_Severity";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetSeverity Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        public static DataTable GetMaintenanceGroup(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sql = "select * from Asset_MaintenanceGroup";

                    sql += " Order by Name";

                    dt = db.ExecuteDataTable(sql);
                    dt.TableName = "Asset_MaintenanceGroup";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetMaintenanceGroup Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        public static DataTable GetTimezone(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql = "";
            try
            {
                DataTable dt = null;
                if (db.Open())
                {
                    sql = "select * from Asset_Timezone";

                    sql += " Order by Name";

                    dt = db.ExecuteDataTable(sql);
                    dt.TableName = "Asset_Timezone";
                }
                return dt;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetTimezone Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }


		public static DataTable GetType(IContext context, int m_Cat)
		{
			return GetType(context, 0, 0, m_Cat);
		}
		/// <summary>
		/// Asset types are the asset sections, so the asset query adds fixed Cat, Sort_Order, DESC
		/// and CoordRequired columns to give the same shape as the task type table. An id of 0
		/// lists all types; any other id returns only the type of that record.
		/// </summary>
		public static DataTable GetType(IContext context, long assetId, long taskId, int m_Cat)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if( m_Cat == (int)DocumentTypes.Asset )
					{
                        if (assetId == 0)
                        {
                            sql = "Select 12 as Cat, Name, 1 as Sort_Order, Sctn_ID as Type_ID, '' as [DESC], 0 as CoordRequired From ADy_Sctn  ";
                            sql += " Order by Name";
                        }
                        else
                        {
                            sql = "Select 12 as Cat, Name, 1 as Sort_Order, Sctn_ID as Type_ID, '' as [DESC], 0 as CoordRequired From Ady_Sctn a inner join BF_Dt_Asset b on a.Sctn_Id = b.For_Sctn where b.AssetId = '" + assetId.ToString() + "'";
                            sql += " Order by Name";
                        }

						dt = db.ExecuteDataTable(sql);
						dt.TableName = "ADy_Sctn";
					}
					else if( m_Cat == (int)DocumentTypes.Task )
					{
						if (taskId == 0)
						{
							sql = "select * from TDy_Type ";

							sql += " Order by Sort_Order";
						}
						else
						{
							sql = "select * from TDy_Type a inner join BF_Dt_Task b on a.Type_Id = b.For_Type where b.Tsk_Id = '" + taskId.ToString() + "'";

							sql += " Order by Sort_Order";
						}
						dt = db.ExecuteDataTable(sql);
						dt.TableName = "TDy_Type";
					}

				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetType Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static int GetTypeValue(IContext context, long assetEntityId, long taskId, int m_Cat)
		{
			return GetTypeValue(context, assetEntityId, taskId, m_Cat, true);
		}
		/// <summary>
		/// Returns the form type of a record: the section for an asset, For_Type for a task, and
		/// for a ticket the type of the ticket the task belongs to. When nothing is found it falls
		/// back to the first available type; it returns -1 on error.
		/// </summary>
		public static int GetTypeValue(IContext context, long assetEntityId, long taskId, int m_Cat, bool isCache)
		{
			DBConnect db = new DBConnect(context); 
			string sql = "";
			string table = "";
			if (isCache)
			{
				table = "BF_";
			}

			try
			{
				if( db.Open() )
				{
					if( m_Cat == (int)DocumentTypes.Asset )
					{
                        // With no asset entity id, the asset is found through the task's entity
                        // link instead.
                        if (assetEntityId == 0)
                        {
                            sql = "select For_Sctn from " + table + "Dt_Task_Entity a inner join Dt_Asset b on a.EntityId = b.AssetEntityId  where tsk_Id = @taskId";
                            
                        }
                        else
                        {
                            sql = "select For_Sctn as For_Type From " + table + "Dt_Asset where AssetEntityID = @AssetID  ";
                        }

                        object o = db.ExecuteScalar(sql,
                            new SqliteParameter("@AssetID", assetEntityId),
                            new SqliteParameter("@taskid", taskId));

						if( o != null && o != DBNull.Value )
						{
							return Convert.ToInt32(o);
						}   
					}
					else if( m_Cat == (int)DocumentTypes.Task )
					{
						sql = "select For_Type From " + table + "Dt_Task where TSK_ID = @taskID  ";

						object o = db.ExecuteScalar(sql,
							new SqliteParameter("@taskID", taskId)
							);

						if( o != null && o != DBNull.Value )
						{
							return Convert.ToInt32(o);
						}  
					}
					else if (m_Cat == (int)DocumentTypes.Ticket)
					{
                        sql = "select a.For_Type From Dt_Ticket a inner join " + table + "DT_Task b on a.Ticket_ID = b.For_Ticket where TSK_ID = @taskID  ";

                        object o = db.ExecuteScalar(sql,
                            new SqliteParameter("@taskID", taskId)
                            );

                        if (o != null && o != DBNull.Value)
                        {
                            return Convert.ToInt32(o);
                        } 
					}
				}
				return AssetData.GetDefaultType(context, m_Cat);
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetTypeValue Sql:" + sql);
				return -1;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Returns Type_ID of the first row returned by DBData.GetType, or -1 when it returns
		/// nothing.
		/// </summary>
		public static int GetDefaultType(IContext context, int AssetMode)
		{
			DataTable dt = DBData.GetType(context, AssetMode);

			if( dt != null && dt.Rows.Count > 0 )
			{
				return Convert.ToInt32(dt.Rows[0]["Type_ID"]);
			}

			return -1;
		}

		/// <summary>
		/// Asset mode reads a single section whose Sctn_ID equals typeId. For tasks and tickets, a
		/// negative sectionId returns every section of the type. The table is named "ADy_Sctn" in
		/// all modes.
		/// </summary>
		public static DataTable GetSctn(IContext context, int typeId, int sectionId, int AssetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if (AssetMode == (int) DocumentTypes.Asset)
					{
						sql = "Select sctn_id, -1 as IR_Typ_ID, 1 as Sort_Order, 1 as Access, Name, 0 as IsRequired ";
						sql += "From ADy_Sctn  ";
						sql += "Where Sctn_ID = @typeId";

						sql += " Order by Name";
					}
					else if (AssetMode == (int)DocumentTypes.Task)
					{
						sql = "Select b.sctn_id, a.For_Type as IR_Typ_ID, a.Sort_Order as Sort_Order, Access, Name, 0 as IsRequired ";
						sql += "From TDy_Type_Sctn a join TDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
						sql += "Where For_Type = @typeID and (a.For_Sctn = @sectionID or @sectionID < 0)";

						sql += " Order by Sort_Order";
					}
					else
					{
						sql = "Select b.sctn_id, a.For_Type as IR_Typ_ID, a.Sort_Order as Sort_Order, Access, Name, 0 as IsRequired ";
                        sql += "From IDy_Type_Sctn a join IDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
						sql += "Where For_Type = @typeID and (a.For_Sctn = @sectionID or @sectionID < 0)";

						sql += " Order by Sort_Order";					
					}
					dt = db.ExecuteDataTable(sql,
															new SqliteParameter("@typeID", typeId),
															new SqliteParameter("@sectionID", sectionId)
															);
					dt.TableName = "ADy_Sctn";
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetSctn Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Loads the field definitions of a section. Access comes from the access table's
		/// item-level row (Option_ID -1) and defaults to 1 when there is none. In the ticket query
		/// a section id of -1 returns the items of all sections.
		/// </summary>
		public static DataTable GetElementBySctn(IContext context, int Type_ID, int Sctn_ID, int AssetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if (AssetMode == (int) DocumentTypes.Asset) 
					{	
						sql = "Select a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, 1 as Access ";
						sql += "From ADy_Item a join ADy_Element b on b.Element_ID = a.For_Element ";
						sql += "Where a.For_Sctn =@sctnID";

						sql += " Order by a.Sort_Order";

						dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
						dt.TableName = "ADy_Item";
					}
					else if (AssetMode == (int) DocumentTypes.Ticket)
					{						
						sql = "Select a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, ifnull(c.Access_Type, 1) as Access ";
                        sql += "From IDy_Item a join IDy_Element b on b.Element_ID = a.For_Element ";
                        sql += "left join IDy_Access c on c.IR_Typ_ID = @typeID and a.For_Sctn = c.Sctn_ID and a.Item_ID = c.Item_ID and c.Option_ID = -1 ";
						sql += "Where a.For_Sctn =@sctnID or @sctnId =-1  ";

						sql += " Order by a.Sort_Order";

                        dt = db.ExecuteDataTable(sql, 
							new SqliteParameter("@sctnID", Sctn_ID),
							new SqliteParameter("@typeID", Type_ID));
						dt.TableName = "IDy_Item";
					}
					else if (AssetMode == (int) DocumentTypes.Task)
					{						
						sql = "Select a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, ifnull(c.Access_Type, 1) as Access ";
						sql += "From TDy_Item a join TDy_Element b on b.Element_ID = a.For_Element ";
						sql += "left join TDy_Access c on c.IR_Typ_ID = @typeID and a.For_Sctn = c.Sctn_ID and a.Item_ID = c.Item_ID and c.Option_ID = -1 ";
						sql += "Where a.For_Sctn =@sctnID ";

						sql += " Order by a.Sort_Order";

						dt = db.ExecuteDataTable(sql, 
							new SqliteParameter("@sctnID", Sctn_ID),
							new SqliteParameter("@typeID", Type_ID));
						dt.TableName = "TDy_Item";
					}
					else
					{						
						sql = "Select a.For_Element as Element_ID, a.Name, b.Type as Element_Type, b.Click, a.Initial_Load, a.For_Sctn as Sctn_ID, a.Item_ID, a.Attribute, ifnull(c.Access_Type, 1) as Access ";
						sql += "From " + (AssetMode == (int) DocumentTypes.Asset ? "A" : "T") + "Dy_Item a join " + (AssetMode == (int) DocumentTypes.Asset ? "A" : "T") + "Dy_Element b on b.Element_ID = a.For_Element ";
						sql += "left join " + (AssetMode == (int) DocumentTypes.Asset ? "A" : "T") + "Dy_Access c on c.IR_Typ_ID = @typeID and a.For_Sctn = c.Sctn_ID and a.Item_ID = c.Item_ID and c.Option_ID = -1 ";
						sql += "Where a.For_Sctn =@sctnID or @sctnId =-1  ";

						sql += " Order by a.Sort_Order";

						dt = db.ExecuteDataTable(sql, 
							new SqliteParameter("@sctnID", Sctn_ID),
							new SqliteParameter("@typeID", Type_ID));
						dt.TableName = (AssetMode == (int) DocumentTypes.Asset ? "A" : "T") + "Dy_Item";
					}

				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetElementBySctn Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static DataTable GetOptionBySctn(IContext context, int Sctn_ID, int assetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM)
                ; 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if (assetMode == (int) DocumentTypes.Asset)
					{
						sql = "Select Option_ID,Name,Sort_Order,For_Element as Parent_Element_ID, 1 as Access ";
						sql += "From ADy_Option ";
						sql += "Where For_Element in ";
						sql += "(Select distinct For_Element From ADy_Item Where For_Sctn =@sctnID) ";
						sql += "Order By  For_Element,Sort_Order";
					}
					else if (assetMode == (int) DocumentTypes.Task)
					{
						sql = "Select Option_ID,Name,Sort_Order,For_Element as Parent_Element_ID, 1 as Access ";
						sql += "From TDy_Option ";
						sql += "Where For_Element in ";
						sql += "(Select distinct For_Element From TDy_Item Where For_Sctn =@sctnID) ";
						sql += "Order By  For_Element,Sort_Order";
					}
					else 
					{
						sql = "Select Option_ID,Name,Sort_Order,For_Element as Parent_Element_ID, 1 as Access ";
						sql += "From IDy_Option ";
						sql += "Where For_Element in ";
                        sql += "(Select distinct For_Element From IDy_Item Where For_Sctn =@sctnID) ";
						sql += "Order By  For_Element,Sort_Order";
					}
					dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
					dt.TableName = "Dy_Option";
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetOptionBySctn Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static DataTable GetSelected_ElementBySctn(IContext context, int Sctn_ID, int assetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM)
                ; 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if (assetMode == (int) DocumentTypes.Asset)
					{
						sql = "Select b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID ";
						sql += "From ADy_Selected_Element a, ADy_Item b ";
						sql += "Where a.For_Item = b.Item_ID and b.For_Sctn =@sctnID ";
					}
					else if (assetMode == (int) DocumentTypes.Task)
					{
						sql = "Select b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID ";
						sql += "From TDy_Selected_Element a, TDy_Item b ";
						sql += "Where a.For_Item = b.Item_ID and b.For_Sctn =@sctnID ";
					}
					else
					{
						sql = "Select b.Item_ID, a.For_Option as Option_ID, b.For_Element as Element_ID, a.Show_Item as Show_Item_ID ";
						sql += "From IDy_Selected_Element a, IDy_Item b ";
						sql += "Where a.For_Item = b.Item_ID and b.For_Sctn =@sctnID ";
					}
                    dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID));
					dt.TableName = "Selected_Element";
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetSelected_ElementBySctn Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Returns a record's option values that belong to one section. Element_ID and Page_ID are
		/// filled from the item definitions, and rows whose item is not in the section are dropped.
		/// Clone copies only the schema, so matching rows are added by value.
		/// </summary>
		public static DataTable GetAssetDetailOptionBySctn(IContext context, long IR_ID, int Sctn_ID, bool fromCache, int assetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.MAIN); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					string tableName = "";
					string primaryKey = "For_IR";
					if (fromCache)
					{
						tableName = "BF_Dt_Option";
					}
					else
					{
						tableName = "Dt_Option";
					}
					if (assetMode == (int) DocumentTypes.Asset)
					{
						tableName += "_asset";
						primaryKey = "For_Asset";
					}
					else if (assetMode == (int)DocumentTypes.Task)
					{
						tableName += "_task";
						primaryKey = "For_Task";
					}
					else if (assetMode == (int) DocumentTypes.Ticket)
					{
						tableName += "_ticket";
						primaryKey = "For_Ticket";
					}

					sql = "Select 0 as ID, For_Option as Option_ID, -1 as Element_ID, -1 as Page_ID, " + primaryKey + " as Owner_ID, For_Item as Item_ID, Add_Num From " + tableName;
					sql += " Where " + primaryKey + " =@irID ";
					DataTable temp = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID),
						new SqliteParameter("@irID", IR_ID)
						);
					DataTable dtItem = GetItem(context, Sctn_ID, assetMode);
					dt = temp.Clone();

					foreach (DataRow row in temp.Rows)
					{
						DataRow[] rows = dtItem.Select("Item_ID=" + row["Item_ID"].ToString());
						if (rows.Length > 0)
						{
							row["Element_ID"] = rows[0]["For_Element"];
							row["Page_ID"] = rows[0]["For_Sctn"];
                            dt.Rows.Add(row.ItemArray);
						}
					}

					dt.TableName = tableName;
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAssetDetailOption Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Same as GetAssetDetailOptionBySctn, for text values.
		/// </summary>
		public static DataTable GetAssetDetailTextBySctn(IContext context, long IR_ID, int Sctn_ID, bool fromCache, int assetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.MAIN); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					string tableName = "";
					string primaryKey = "For_IR";
					if (fromCache)
					{
						tableName = "BF_Dt_Text";
					}
					else
					{
						tableName = "Dt_Text";
					}

					if (assetMode == (int) DocumentTypes.Asset)
					{
						tableName += "_asset";
						primaryKey = "For_Asset";
					}
					else if (assetMode == (int)DocumentTypes.Task)
					{
						tableName += "_task";
						primaryKey = "For_Task";
					}
					else if (assetMode == (int) DocumentTypes.Ticket)
					{
						tableName += "_ticket";
						primaryKey = "For_Ticket";
					}

					sql = "Select Dt_Id as ID, For_Text as Text, -1 as Element_ID, -1 as Page_ID, " + primaryKey + " as Owner_ID, For_Item as Item_ID, Add_Num From " + tableName;
					sql += " Where " + primaryKey + " =@irID ";
					DataTable temp = db.ExecuteDataTable(sql, 
						new SqliteParameter("@irID", IR_ID)
						);
					DataTable dtItem = GetItem(context, Sctn_ID, assetMode);
					dt = temp.Clone();

					foreach (DataRow row in temp.Rows)
					{
						DataRow[] rows = dtItem.Select("Item_ID=" + row["Item_ID"].ToString());
						if (rows.Length > 0)
						{
							row["Element_ID"] = rows[0]["For_Element"];
							row["Page_ID"] = rows[0]["For_Sctn"];
							dt.Rows.Add(row.ItemArray);
						}
					}

					dt.TableName = tableName;
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAssetDetailText Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static DataTable GetDataByFormID(IContext context, int FormID, int type, int assetMode)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if (type == 0)
					{
						sql = "select * from dy_option_form where For_IR = @formid";
					}
					else if (type == 1)
					{
						sql = "select * from dy_text_form where For_IR = @formid";
					}
					
					dt = db.ExecuteDataTable(sql, new SqliteParameter("@formid", FormID));
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetDataByFormID Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
			return null;
		}

		/// <summary>
		/// For assets, a positive sctnId returns that one section and any other value returns all
		/// sections, each with the given type id. For tasks and tickets, IsRequired is 1 when the
		/// Attribute values of the section's initially loaded items add up to more than 0.
		/// </summary>
		public static DataTable GetAssetSctn(IContext context, long typeId, long sctnId, AssetSections _sectionType)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if (_sectionType == AssetSections.Asset)
					{
                        if (sctnId > 0)
                        {
                            sql = "Select @typeId as Type_id, @sctnId as Sctn_Id from ADy_Sctn where Sctn_id = @sctnId ";
                        }
                        else
                        {
                            sql = "Select @typeId as Type_id, Sctn_Id from ADy_Sctn ";
                        }
                        dt = db.ExecuteDataTable(sql,
                                                        new SqliteParameter("@typeID", typeId),
                                                        new SqliteParameter("@sctnId", sctnId));
                        dt.TableName = "ADy_Sctn";
					}
					else if (_sectionType == AssetSections.Task)
					{
						sql = "Select b.sctn_id, b.Name, case when c.RequiredField > 0 then 1 else 0 end as IsRequired, Sort_Order, Access ";
						sql += "From TDy_Type_Sctn a join TDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
						sql += "left join (select For_Sctn, sum(Attribute) as RequiredField from TDy_Item where Initial_Load = 1 Group by For_Sctn) c on b.Sctn_ID = c.For_Sctn ";
						sql += "Where For_Type =@typeID ";

						sql += " Order by Sort_Order";
						dt = db.ExecuteDataTable(sql, 
																new SqliteParameter("@typeID", typeId)
																);
						dt.TableName = "TDy_Sctn";
					}
					else if (_sectionType == AssetSections.Ticket)
					{
						sql = "Select b.sctn_id, b.Name, case when c.RequiredField > 0 then 1 else 0 end as IsRequired, Sort_Order, Access ";
						sql += "From IDy_Type_Sctn a join IDy_Sctn b on b.Sctn_ID = a.For_Sctn ";
						sql += "left join (select For_Sctn, sum(Attribute) as RequiredField from IDy_Item where Initial_Load = 1 Group by For_Sctn) c on b.Sctn_ID = c.For_Sctn ";
						sql += "Where For_Type =@typeID ";

						sql += " Order by Sort_Order";
						dt = db.ExecuteDataTable(sql, 
							new SqliteParameter("@typeID", typeId)
							);
						dt.TableName = "IDy_Sctn";
					}
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetSctn Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static DataTable GetAssetDetail(IContext context, long Asset_ID, bool fromCache)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				DataTable dt = null;

				string tableName;
				if (fromCache)
				{
					tableName = "BF_Dt_Asset";	
				}
				else
				{
					tableName = "Dt_Asset";			
				}
				if (db.Open())
				{
					
					sql = string.Format("Select * From {0} Where AssetEntityID = @irID ", tableName);
					dt = db.ExecuteDataTable(sql, new SqliteParameter("@irID", Asset_ID));
					dt.TableName = tableName;
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAssetDetail Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static DataTable GetTaskDetail(IContext context, long Task_ID, bool fromCache)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				DataTable dt = null;

				string tableName;
				if (fromCache)
				{
					tableName = "BF_Dt_Task";	
				}
				else
				{
					tableName = "Dt_Task";			
				}
				if (db.Open())
				{
					sql = string.Format("Select * From {0} Where TSK_ID = @irID ", tableName);

					dt = db.ExecuteDataTable(sql, new SqliteParameter("@irID", Task_ID));
					dt.TableName = tableName;
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetTaskDetail Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static DataTable GetItem(IContext context, long Sctn_ID, int m_Cat)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				DataTable dt = null;
				if (db.Open())
				{
					if( m_Cat == (int)DocumentTypes.Asset )
					{
						sql = "Select * From ADy_Item  Where For_Sctn=@SctnID";

						sql += " Order by Sort_Order";

						dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
						dt.TableName = "ADy_Item"; 
					}
					else if( m_Cat == (int)DocumentTypes.Task )
					{
						sql = "Select * From TDy_Item  Where For_Sctn=@SctnID";

						sql += " Order by Sort_Order";

						dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
						dt.TableName = "TDy_Item";
					}
					else if (m_Cat == (int)DocumentTypes.Ticket)
					{
						sql = "Select * From IDy_Item  Where For_Sctn=@SctnID";

						sql += " Order by Sort_Order";

						dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
						dt.TableName = "IDy_Item";
					}
					else if( m_Cat == (int)DocumentTypes.DropdownItems )
					{
						sql = "Select * From DDy_Item  Where For_Sctn=@SctnID";

						sql += " Order by Sort_Order";

						dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
						dt.TableName = "DDy_Item";
					}
					else
					{
						sql = "Select * From Dy_Item  Where For_Sctn=@SctnID";

						sql += " Order by Sort_Order";

						dt = db.ExecuteDataTable(sql, new SqliteParameter("@sctnID", Sctn_ID) );
						dt.TableName = "Dy_Item";
					}
				}
				return dt;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetItem Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Returns false when the type is unknown or its flag is null.
		/// </summary>
		public static bool IsCoordRequired(IContext context, int typeId)
		{
			DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				if (db.Open())
				{
					sql = "select CoordRequired From TDy_Type where Type_ID = @TypeId  ";

					object o = db.ExecuteScalar(sql, new SqliteParameter("@TypeId", typeId));	

					if (o != null && o != DBNull.Value)
					{
						return Convert.ToBoolean(o);
					}   
				}
				return false;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.IsCoordRequired" );
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
			return false;
		}

		/// <summary>
		/// Reads the cached task. A missing coordinate is stored as null or 1000, a value outside
		/// every valid latitude and longitude, so either one means "no location".
		/// </summary>
		public static bool IsCoordValid(IContext context, long Tsk_ID)
		{
			string sql = "select 1 from BF_Dt_Task where TSK_ID = @Tsk_ID and ifnull(Latitude, 1000) <> 1000 and ifnull(Longitude, 1000) <> 1000"; 
			DBConnect db = new DBConnect(context); 
			try
			{
				if (db.Open())
				{
					object o = db.ExecuteScalar(sql, new SqliteParameter("@Tsk_ID", Tsk_ID));	
					return (o != null && o.ToString() == "1");
				}
				return false;
			}
			catch (Exception ex )
			{
				if (context != null)
				{
					context.LogDebug("Error in AssetData.IsCoordValid: " + ex.ToString());
					db.LogException(ex, "AssetData.IsCoordValid" );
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
		/// Collects every record flagged Changed = 1, together with its text, option and link rows,
		/// for upload. Child tables are added only when parent rows exist, so readers must allow
		/// for tables missing from the set. Returns null on error.
		/// </summary>
		public static DataSet GetAMData(IContext context)
		{            
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				DataSet dsData = null;
				bool hasAsset = false;
				bool hasTask = false;
				if ( db.Open() )
				{
					dsData = new  DataSet();
					sql = "Select * From Dt_Asset Where Changed = 1 Order by AssetID desc";
					DataTable dt = db.ExecuteDataTable(sql);
					dt.TableName = "Dt_Asset";
					dsData.Tables.Add(dt);
					if (dt.Rows.Count > 0)
					{	
						hasAsset = true;
					}
					if( hasAsset)
					{
						// Builds the IN list from the changed ids and then drops the trailing
						// comma. For example, entity ids 12 and -4 give " (12,-4) ".
						string idlist = " (";
						foreach(DataRow r in dt.Rows)
						{
							idlist += r["AssetEntityID"].ToString() + ",";
						}
						idlist = idlist.Substring(0, idlist.Length - 1) + ") ";

						sql = "Select * From Dt_Text_Asset Where For_Asset in" + idlist;
						dt = db.ExecuteDataTable(sql);
						dt.TableName = "Dt_Text_Asset";
						dsData.Tables.Add(dt);

						sql = "Select * From Dt_Option_Asset Where For_Asset in" + idlist;
						dt = db.ExecuteDataTable(sql);
						dt.TableName = "Dt_Option_Asset";
						dsData.Tables.Add(dt);
					}

					sql = "Select * From Dt_Task Where Changed = 1 Order by TSK_ID desc";
					dt = db.ExecuteDataTable(sql);
					dt.TableName = "Dt_Task";
					dsData.Tables.Add(dt);

					// With no changed tasks and no changed assets, the set holds just the two
					// empty parent tables.
					if (dt.Rows.Count == 0)
					{			
						if( ! hasAsset )	
						{
							db.Close();
							return dsData;
						}
					}
					else
					{
						hasTask = true;
					}

					if (hasTask)
					{				
						string idlist = " (";
						foreach(DataRow r in dt.Rows)
						{
							idlist += r["TSK_ID"].ToString() + ",";
						}
						idlist = idlist.Substring(0, idlist.Length - 1) + ") ";

						
						sql = "Select * From Dt_Text_Task Where For_Task in" + idlist;
						dt = db.ExecuteDataTable(sql);
						dt.TableName = "Dt_Text_Task";
						dsData.Tables.Add(dt);

						sql = "Select * From Dt_Option_Task Where For_Task in" + idlist;
						dt = db.ExecuteDataTable(sql);
						dt.TableName = "Dt_Option_Task";
						dsData.Tables.Add(dt);

						sql = "Select * From Dt_Task_Entity Where TSK_ID in" + idlist;
						dt = db.ExecuteDataTable(sql);
						dt.TableName = "Dt_Task_Entity";
						dsData.Tables.Add(dt);
					}

				}
				return dsData;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAMData Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Returns "&lt;section name&gt; &lt;date&gt;" for the asset, using the first matching
		/// section, or "" when nothing matches.
		/// </summary>
		public static string GetEAsset(IContext context, long AssetEntityID)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				string retVal = "";
				if ( db.Open() )
				{
					sql = "Select For_Sctn as For_Type, EntityDateTime as Start_Date ";
					sql += "From Dt_Asset Where AssetEntityID =@assetID";
					DataTable dt = db.ExecuteDataTable(sql, new SqliteParameter("@assetID", AssetEntityID) );
                    DataTable dt2 = AssetData.GetType(context, (int) DocumentTypes.Asset);
					foreach(DataRow row in dt.Rows)
					{
						DataRow[] dr = dt2.Select("Type_ID=" + row["For_Type"]?.ToString());
						for (int i = 0; i < dr.Length; i++)
						{
							retVal = dr[i]["Name"].ToString() + " " + row["Start_Date"].ToString();
							break;						
						}
						
					}
				}
				return retVal;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetEAsset Sql:" + sql);
				return "";
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

		}


		public static string GetETask(IContext context, long TaskID)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				string retVal = "";
				if ( db.Open() )
				{
					sql = "Select For_Type, Start_Date ";
					sql += "From Dt_Task Where TSK_ID =@tskID";
					DataTable dt = db.ExecuteDataTable(sql, new SqliteParameter("@tskID", TaskID));
                    DataTable dt2 = AssetData.GetType(context, (int) DocumentTypes.Task);
					foreach(DataRow row in dt.Rows)
					{
						DataRow[] dr = dt2.Select("Type_ID=" + row["For_Type"]?.ToString());
						for (int i = 0; i < dr.Length; i++)
						{
							retVal = dr[i]["Name"].ToString() + " " + row["Start_Date"].ToString();
							break;						
						}
						
					}
				}
				return retVal;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetETask Sql:" + sql);
				return "";
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

		}

		/// <summary>
		/// Renumbers a locally created asset to the ids the server assigned, across all child
		/// tables, in one transaction. Changed is cleared because the record now matches the
		/// server. Child rows are keyed by entity id, not asset id.
		/// </summary>
		public static bool UpdateAsset_ID(IContext context, long OAsset_ID, long NAsset_ID, long OAssetEntityId, long NAssetEntityId, long NEntityOriginId)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				if (db.Open())
				{
					db.StartTransaction();

					sql = "Update Dt_Asset Set AssetID = @newAsset_ID,AssetEntityId=@newAssetEntityId, Changed = 0 Where AssetID =@oldAsset_ID ";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@newAsset_ID", NAsset_ID), 
						new SqliteParameter("@newAssetEntityId", NAssetEntityId), 
						new SqliteParameter("@EntityOriginId", NEntityOriginId), 
						new SqliteParameter("@oldAsset_ID", OAsset_ID) );

					sql = "Update Dt_Text_Asset Set For_Asset =@For_Asset  Where For_Asset =@OAsset_ID ";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_Asset", NAssetEntityId), 
						new SqliteParameter("@OAsset_ID", OAssetEntityId) );
			
					sql = "Update Dt_Option_Asset Set For_Asset =@For_Asset Where For_Asset =@OAsset_ID";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_Asset", NAssetEntityId), 
						new SqliteParameter("@OAsset_ID", OAssetEntityId) );

					sql = "Update Dt_Image_Asset Set For_Asset =@For_Asset Where For_Asset =@OAsset_ID";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_Asset", NAssetEntityId), 
						new SqliteParameter("@OAsset_ID", OAssetEntityId));

					sql = "Update Dt_Task_Entity Set EntityID =@For_Asset Where EntityID =@OAsset_ID";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_Asset", NAssetEntityId), 
						new SqliteParameter("@OAsset_ID", OAssetEntityId));
					// A negative old entity id marks an asset created on the device; only such
					// assets get the server's origin id.
					if (OAssetEntityId < 0)
					{
						sql = "Update Dt_Asset Set EntityOriginId=@EntityOriginId Where AssetID =@newAsset_ID ";
						db.ExecuteNonQuery(sql, 
							new SqliteParameter("@newAsset_ID", NAsset_ID), 
							new SqliteParameter("@newAssetEntityId", NAssetEntityId), 
							new SqliteParameter("@EntityOriginId", NEntityOriginId), 
							new SqliteParameter("@oldAsset_ID", OAsset_ID) );

						// This runs after the earlier Dt_Task_Entity update has already moved
						// EntityID to the new value, so it has to match on the new id. Moving it
						// above that update would match nothing.
						sql = "Update Dt_Task_Entity Set EntityOriginId = @For_Asset Where EntityID =@OAsset_ID";
						db.ExecuteNonQuery(sql, 
							new SqliteParameter("@For_Asset", NAssetEntityId), 
							new SqliteParameter("@OAsset_ID", NAssetEntityId));
					}

					db.CommitTransaction();
					return true;
				}
				return false;
			}
			catch ( Exception ex )
			{
				db.RollbackTransation();
				db.LogException(ex, "AssetData.UpdateAsset_ID Sql:" + sql);
				return false;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Renumbers a local task to the server id across all of its child tables in one
		/// transaction, and clears Changed.
		/// </summary>
		public static bool UpdateTask_ID(IContext context, long OTSK_ID, long NTSK_ID)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				if (db.Open())
				{
					db.StartTransaction();

					sql = "Update Dt_Task Set TSK_ID = @newTSK_ID,Changed = 0 Where TSK_ID =@oldTSK_ID ";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@newTSK_ID", NTSK_ID), 
						new SqliteParameter("@oldTSK_ID", OTSK_ID) );

					sql = "Update Dt_Text_Task Set For_TASK =@For_TSK  Where For_TASK =@OTSK_ID ";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_TSK", NTSK_ID), 
						new SqliteParameter("@OTSK_ID", OTSK_ID) );
			
					sql = "Update Dt_Option_Task Set For_TASK =@For_TSK Where For_TASK =@OTSK_ID";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_TSK", NTSK_ID), 
						new SqliteParameter("@OTSK_ID", OTSK_ID) );

					sql = "Update Dt_Image_Task Set For_TASK =@For_TSK Where For_TASK =@OTSK_ID";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_TSK", NTSK_ID), 
						new SqliteParameter("@OTSK_ID", OTSK_ID));

					sql = "Update Dt_Task_Entity Set TSK_ID =@For_TSK Where TSK_ID =@OTSK_ID";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@For_TSK", NTSK_ID),
						new SqliteParameter("@OTSK_ID", OTSK_ID));

					db.CommitTransaction();
					return true;
				}
				return false;
			}
			catch ( Exception ex )
			{
				db.RollbackTransation();
				db.LogException(ex, "AssetData.UpdateTSK_ID Sql:" + sql);
				return false;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		private static void AddStatement(ArrayList sqlArray, string sql, params object[] values)
		{
			SqliteParameter[] parameters = new SqliteParameter[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				parameters[i] = new SqliteParameter("@p" + i, values[i] ?? DBNull.Value);
			}
			sqlArray.Add(new KeyValuePair<string, SqliteParameter[]>(sql, parameters));
		}

		/// <summary>
		/// Allows only digits, commas, minus signs and spaces, because the list is pasted straight
		/// into an IN (...) clause. Null fails the check. An empty string passes, so callers also
		/// test for "" themselves.
		/// </summary>
		private static bool IsIdList(string ids)
		{
			if (ids == null)
			{
				return false;
			}
			foreach (char c in ids)
			{
				if (!char.IsDigit(c) && c != ',' && c != '-' && c != ' ')
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Deletes local record data. If both lists are empty, every record table is cleared,
		/// tickets included. Otherwise only the rows of the listed asset entity ids and task ids
		/// are deleted, and a list that fails IsIdList is skipped without notice.
		/// </summary>
		public static bool ClearMobileAMData(IContext context, string assetIds, string tasks)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				if (db.Open() )
				{
					if (string.IsNullOrEmpty(assetIds) && (string.IsNullOrEmpty(tasks)))
					{
						sql = @"delete from Dt_Asset ; 
                            delete from Dt_Text_Asset; 
                            delete from Dt_Option_Asset ;
                            delete from Dt_Image_Asset;
                            delete from Dt_Task_Entity;
                            delete from Dt_Task;
                            delete from Dt_Text_Task;
                            delete from Dt_Option_Task;
                            delete from Dt_Image_Task;
                            delete from Dt_Ticket;
                            delete from Dt_Text_Ticket;
                            delete from Dt_Option_Ticket;
                            delete from Dt_Ticket_Entity;";
                    }
					else
					{
						if (assetIds != "" && IsIdList(assetIds))
						{
							// Deleting an asset here leaves its Dt_Task_Entity links in place.
							// Task links are removed only through the task list.
							sql += "delete from Dt_Asset where AssetEntityId in (" + assetIds + @"); 
                            delete from Dt_Text_Asset where For_Asset in (" + assetIds + @"); 
                            delete from Dt_Option_Asset  where For_Asset in (" + assetIds + @");
                            delete from Dt_Image_Asset where For_Asset in (" + assetIds + ");";
						}
						if (tasks != "" && IsIdList(tasks))
						{
							sql += @"delete from Dt_Task_Entity where TSK_ID in (" + tasks + @");
                            delete from Dt_Task where TSK_ID in (" + tasks + @");
                            delete from Dt_Text_Task where For_Task in (" + tasks + @");
                            delete from Dt_Option_Task where For_Task in (" + tasks + @");
                            delete from Dt_Image_Task where For_Task in (" + tasks + "); ";
						}
					}
					db.ExecuteNonQuery(sql, new SqliteParameter("@assetIds", assetIds));
				}
				return true;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.ClearMobileAMData Sql:"+sql);
				return false;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static bool UpdateMobileAMData(IContext context, DataSet ds, int docCat)
		{
			return UpdateMobileAMData(context, ds, docCat, false);
		}

		/// <summary>
		/// Imports a server DataSet into the local record tables. With isMerge, only the assets and
		/// tasks whose ids arrive are deleted first and then re-inserted. Without it, every record
		/// table is wiped first, tickets included. Table lookups here use names such as "dt_Asset"
		/// and "Dt_Image_Task"; tables that are absent or empty are skipped.
		/// </summary>
		public static bool UpdateMobileAMData(IContext context, DataSet ds, int docCat, bool isMerge)
		{
			if( ds != null && ds.Tables.Count > 0 )
			{
				string idlist="";
				string taskidlist="";
				if (isMerge)
				{
					if (ds != null && ds.Tables["dt_Asset"] != null && ds.Tables["dt_Asset"].Rows.Count > 0)
					{
						foreach(DataRow row in ds.Tables["dt_Asset"].Rows)
						{
							if (idlist != "")
							{
								idlist+=",";
							}
							idlist += row["AssetEntityId"].ToString();
						}
					}

					if (ds != null && ds.Tables["dt_Task"] != null && ds.Tables["dt_Task"].Rows.Count > 0)
					{
						foreach(DataRow row in ds.Tables["dt_Task"].Rows)
						{
							if (taskidlist != "")
							{
								taskidlist+=",";
							}
							taskidlist += row["TSK_Id"].ToString();
						}
					}
				}
				if (isMerge)
				{
					if (idlist != "" || taskidlist != "")
					{
						AssetData.ClearMobileAMData(context, idlist, taskidlist);
					}
				}
				else
				{
					AssetData.ClearMobileAMData(context, "", "");
				}
				string sql = "";

				// Holds the SQL text and parameters of every insert except images. Nothing is
				// written until the loop near the end, after all three try blocks have run, so an
				// exception while reading one group of tables still leaves the statements already
				// collected in place.
				ArrayList sqlArray = new ArrayList();
				
				try
				{
					if ( ds.Tables.Count > 0 )
					{
						if( ds.Tables["dt_Asset"] != null && ds.Tables["dt_Asset"].Rows.Count > 0 )
						{
							foreach(DataRow row in ds.Tables["dt_Asset"].Rows)
							{					
								// Dates are stored as "yyyy-MM-dd HH:mm" text, so seconds are
								// dropped and the text sorts in time order. Changed is stored as 0
								// or 1, and a null counts as 0.
								AddStatement(sqlArray, "insert into dt_Asset (AssetID, AssetEntityid, For_Sctn, EntityDateTime, EntityEditorId, Changed, PP_GUID, EntityOriginID) " +
									"values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7); ",
									row["AssetId"],
									row["AssetEntityid"],
									row["For_Sctn"],
									Convert.ToDateTime(row["EntityDateTime"]).ToString("yyyy-MM-dd HH:mm"),
									row["EntityEditorId"],
									(row["Changed"] == DBNull.Value ? 0 : Convert.ToBoolean(row["Changed"]) ? 1 : 0),
									row["PP_GUID"].ToString(),
									row["EntityOriginId"]);
							}
						}
						
						if ( ds.Tables["dt_Option_Asset"] != null && ds.Tables["dt_Option_Asset"].Rows.Count > 0 )
						{
							// Option rows are shifted by the current largest local Dt_ID so they
							// cannot collide with rows kept by a merge. For example, with a local
							// maximum of 40, incoming ids 1 and 2 are stored as 41 and 42.
							long dtId = AssetData.GetAssetOptnDt_Id(context, false);
							foreach( DataRow row in ds.Tables["dt_Option_Asset"].Rows)
							{	
                                AddStatement(sqlArray, "insert into dt_Option_Asset (Dt_ID, For_Asset, For_Sctn, For_Item, For_Option, Add_Num) values (@p0, @p1, @p2, @p3, @p4, @p5);",
														Convert.ToInt64(row["Dt_ID"]) + dtId, row["For_Asset"], row["For_Sctn"], row["For_Item"].ToString(),
														row["For_Option"], row["Add_Num"]);
							}
						}
						
						if ( ds.Tables["dt_Text_Asset"] != null && ds.Tables["dt_Text_Asset"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["dt_Text_Asset"].Rows)
							{						
								AddStatement(sqlArray, "insert into dt_Text_Asset (Dt_ID, For_Asset, For_Sctn, For_Item, For_Text, Add_Num) values (@p0, @p1, @p2, @p3, @p4, @p5);",
														row["Dt_ID"], row["For_Asset"], row["For_Sctn"], row["For_Item"].ToString(),
														row["For_Text"].ToString(), row["Add_Num"]);
							}
						}

						if ( ds.Tables["dt_Image_Asset"] != null && ds.Tables["dt_Image_Asset"].Rows.Count > 0 )
						{
							// Images are written at once on their own connection, not through the
							// statement list. They therefore land before the asset rows that are
							// inserted later.
							DBConnect db = new DBConnect(context); 
							try
							{
								foreach( DataRow row in ds.Tables["dt_Image_Asset"].Rows)
								{
									string imgSql = "insert into dt_Image_Asset (ImgMemo_ID, Updated, For_Asset, Name, p_Name, DateModified, ImageData, PP_GUID, IsDefault, IsDeleted) values (@Id, @Updated, @AssetId, @Name, @PName, @DateModified, @ImageData, @pp_guid, @isDefault, 0)";
									if (db.Open())
									{
										db.ExecuteNonQuery( imgSql, 
												new SqliteParameter("@Id", row["ImgMemo_ID"]),
												new SqliteParameter("@Updated", (row["Updated"] == DBNull.Value ? "0": Convert.ToBoolean(row["Updated"]) ? "1" : "0")),
												new SqliteParameter("@AssetId", row["For_Asset"]),
												new SqliteParameter("@Name", row["Name"]),
												new SqliteParameter("@PName", row["p_Name"]),
												new SqliteParameter("@DateModified", (row["DateModified"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["DateModified"]).ToString("yyyy-MM-dd HH:mm"))),
												new SqliteParameter("@ImageData", (byte[]) row["ImageData"]),
												new SqliteParameter("@pp_guid", row["PP_GUID"]),
												new SqliteParameter("@isDefault",(row["IsDefaultPhoto"] == DBNull.Value ? "0": Convert.ToBoolean(row["IsDefaultPhoto"]) ? "1" : "0")));
									}
								}
							}
							catch ( Exception ex )
							{
								db.LogException(ex, "AssetData.UpdateMobileAMData Sql:" + sql);
							}
							finally
							{
								db.Close();
								db.Dispose();
							}
						}
						
						if ( ds.Tables["Dt_Voice_Asset"] != null && ds.Tables["Dt_Voice_Asset"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Voice_Asset"].Rows)
							{
								AddStatement(sqlArray, "insert into Dt_Voice_Asset (VoiceMemo_ID, Updated, For_Asset, Name, p_Name, PP_GUID) values (@p0, @p1, @p2, @p3, @p4, @p5);",
									row["ImgMemo_ID"],
									(row["Updated"] == DBNull.Value ? 0 : Convert.ToBoolean(row["Updated"]) ? 1 : 0),
									row["For_Asset"],
									row["Name"].ToString(),
									row["p_Name"].ToString(),
									row["PP_GUID"].ToString());
							}
						}
					}
				}
				catch ( Exception ex )
				{
					context.LogException(ex, "AssetData.UpdateMobileAMData");
				}
				
				try
				{
					if ( ds.Tables.Count > 0 )
					{
						if( ds.Tables["dt_Task"] != null && ds.Tables["dt_Task"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["dt_Task"].Rows)
							{				
								// The -1 placed between @p19 and @p20 fills SiteId, so imported
								// tasks always get SiteId -1. @p20 to @p24 then map to AssigneeId
								// through Disposition, so the value list must stay in this order.
								AddStatement(sqlArray, "insert into dt_Task (Tsk_ID, For_Type, For_Group, Assign_Date,"
									+ " Empl_ID_Assign_To, Status, CreateDate, Complete_Date, Close_Date, LocationSectionID, Changed, Narrative, PP_GUID, Title, Due_Date, Latitude, Longitude, LayerId, For_Ticket, Case_Number, SiteId, AssigneeId, MGroupId, SeverityID, TimezoneId, Disposition) values ("
									+ "@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, -1, @p20, @p21, @p22, @p23, @p24);",
								row["TSK_Id"],
								row["For_Type"],
								row["For_Group"],
								Convert.ToDateTime(row["Assign_Date"]).ToString("yyyy-MM-dd HH:mm"),
								(string.IsNullOrEmpty(row["Empl_ID_Assign_To"].ToString()) ? DBNull.Value : row["Empl_ID_Assign_To"]),
								(string.IsNullOrEmpty(row["Status"].ToString()) ? DBNull.Value : row["Status"]),
								Convert.ToDateTime(row["CreateDate"]).ToString("yyyy-MM-dd HH:mm"),
								(row["Complete_Date"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["Complete_Date"]).ToString("yyyy-MM-dd HH:mm")),
								(row["Close_Date"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["Close_Date"]).ToString("yyyy-MM-dd HH:mm")),
								(string.IsNullOrEmpty(row["LocationSectionID"].ToString()) ? DBNull.Value : row["LocationSectionID"]),
								row["Changed"],
								row["Narrative"].ToString(),
								row["PP_GUID"].ToString(),
								row["Title"].ToString(),
								(row["Due_Date"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["Due_Date"]).ToString("yyyy-MM-dd HH:mm")),
								(string.IsNullOrEmpty(row["Latitude"].ToString()) ? DBNull.Value : row["Latitude"]),
								(string.IsNullOrEmpty(row["Longitude"].ToString()) ? DBNull.Value : row["Longitude"]),
								(string.IsNullOrEmpty(row["LayerId"].ToString()) ? DBNull.Value : row["LayerId"]),
								(string.IsNullOrEmpty(row["For_Ticket"].ToString()) ? DBNull.Value : row["For_Ticket"]),
								row["Case_Number"].ToString(),
								(string.IsNullOrEmpty(row["AssigneeId"].ToString()) ? DBNull.Value : row["AssigneeId"]),
								(string.IsNullOrEmpty(row["MGroupId"].ToString()) ? DBNull.Value : row["MGroupId"]),
								(string.IsNullOrEmpty(row["SeverityID"].ToString()) ? DBNull.Value : row["SeverityID"]),
								(string.IsNullOrEmpty(row["TimeZoneId"].ToString()) ? DBNull.Value : row["TimeZoneId"]),
								(string.IsNullOrEmpty(row["Disposition"].ToString()) ? DBNull.Value : row["Disposition"])
								);
							}
						}
						
						if ( ds.Tables["dt_Option_Task"] != null && ds.Tables["dt_Option_Task"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["dt_Option_Task"].Rows)
							{						
								AddStatement(sqlArray, "insert into dt_Option_Task (Dt_Id, For_Task, For_Sctn, For_Item, For_Option, Add_Num) values (@p0, @p1, @p2, @p3, @p4, @p5);",
														row["Dt_Id"], row["For_Task"], row["For_Sctn"], row["For_Item"].ToString(),
														row["For_Option"], row["Add_Num"]);
							}
						}
						
						if ( ds.Tables["dt_Text_Task"] != null && ds.Tables["dt_Text_Task"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["dt_Text_Task"].Rows)
							{						
								AddStatement(sqlArray, "insert into dt_Text_Task (Dt_ID, For_Task, For_Sctn, For_Item, For_Text, Add_Num) values (@p0, @p1, @p2, @p3, @p4, @p5);",
														row["Dt_ID"], row["For_Task"], row["For_Sctn"], row["For_Item"].ToString(),
														row["For_Text"].ToString(), row["Add_Num"]);
							}
						}

						if ( ds.Tables["dt_Image_Task"] != null && ds.Tables["dt_Image_Task"].Rows.Count > 0 )
						{
							DBConnect db = new DBConnect(context); 
							try
							{
								foreach( DataRow row in ds.Tables["Dt_Image_Task"].Rows)
								{
									string imgSql = "insert into Dt_Image_Task (ImgMemo_ID, Updated, For_Task, Name, p_Name,DateModified, ImageData, IsDefault, IsDeleted) values (@Id, @Updated, @TaskId, @Name, @PName, @DateModified, @ImageData, 0, 0)";
									if (db.Open())
									{
										db.ExecuteNonQuery(imgSql, 
											new SqliteParameter("@Id", row["ImgMemo_ID"]),	
											new SqliteParameter("@Updated", (Convert.ToBoolean(row["Updated"]) ? "1" : "0")),
											new SqliteParameter("@TaskId", row["For_Task"]),
											new SqliteParameter("@Name", row["Name"]),
											new SqliteParameter("@PName", row["p_Name"]),
											new SqliteParameter("@DateModified", (row["DateModified"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["DateModified"]).ToString("yyyy-MM-dd HH:mm"))),
											new SqliteParameter("@ImageData", (byte[])row["ImageData"]));
									}
								}
							}
							catch (Exception ex)
							{
								db.LogException(ex, "AssetData.UpdateMobileAMData Sql:" + sql);
							}
							finally
							{
								db.Close();
								db.Dispose();
							}
						}
						
						if ( ds.Tables["Dt_Voice_Task"] != null && ds.Tables["Dt_Voice_Task"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Voice_Task"].Rows)
							{
								AddStatement(sqlArray, "insert into Dt_Voice_Task (VoiceMemo_ID, Updated, For_Task, Name, p_Name, PP_GUID) values (@p0, @p1, @p2, @p3, @p4, @p5);",
									row["ImgMemo_ID"],
									(Convert.ToBoolean(row["Updated"]) ? 1 : 0),
									row["For_Task"],
									row["Name"].ToString(),
									row["p_Name"].ToString(),
									row["PP_GUID"].ToString());
							}
						}
						if ( ds.Tables["Dt_Task_Entity"] != null && ds.Tables["Dt_Task_Entity"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Task_Entity"].Rows)
							{
								AddStatement(sqlArray, "insert into Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId) values (@p0, @p1, @p2, @p3, @p4);",
									row["EntityId"],
									row["TSK_ID"],
									row["Add_Num"],
									row["EntityTypeId"],
									row["EntityOriginId"]);
							}
						}
					}
				}
				catch ( Exception ex )
				{
					context.LogException(ex, "AssetData.UpdateMobileAMData");
				}

				try
				{
					if ( ds.Tables.Count > 0 )
					{
						if( ds.Tables["Dt_Ticket"] != null && ds.Tables["Dt_Ticket"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Ticket"].Rows)
							{				
								// Imported tickets are stored with Changed fixed at 0, so
								// GetAMData never sends them back.
								AddStatement(sqlArray, "insert into Dt_Ticket (Ticket_ID, For_Type, For_Group, Report_Date,"
									+ " Report_Empl_ID, Status, Start_Date, End_Date, LocationSectionID, Add_Notes, Changed, Narrative, Title, TicketNumber, TicketType) values ("
									+ "@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, 0, @p10, @p11, @p12, @p13);",
									row["Ticket_ID"],
									row["For_Type"],
									row["For_Group"],
									Convert.ToDateTime(row["Report_Date"]).ToString("yyyy-MM-dd HH:mm"),
									row["Report_Empl_ID"],
									row["Status"],
									(row["Start_Date"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["Start_Date"]).ToString("yyyy-MM-dd HH:mm")),
									(row["End_Date"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(row["End_Date"]).ToString("yyyy-MM-dd HH:mm")),
									row["LocationSectionID"].ToString(),
									row["Add_Notes"].ToString(),
									row["Narrative"].ToString(),
									row["Title"].ToString(),
									row["TicketNumber"].ToString(),
									row["TicketType"].ToString()
									);
							}
						}
						
						if ( ds.Tables["Dt_Option_Ticket"] != null && ds.Tables["Dt_Option_Ticket"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Option_Ticket"].Rows)
							{						
								AddStatement(sqlArray, "insert into Dt_Option_Ticket (Dt_Id, For_Ticket, For_Sctn, For_Item, For_Option, Add_Num) values (@p0, @p1, @p2, @p3, @p4, @p5);",
									row["Dt_Id"], row["For_Ticket"], row["For_Sctn"], row["For_Item"].ToString(),
									row["For_Option"], row["Add_Num"]);
							}
						}
						
						if ( ds.Tables["Dt_Text_Ticket"] != null && ds.Tables["Dt_Text_Ticket"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Text_Ticket"].Rows)
							{						
								AddStatement(sqlArray, "insert into Dt_Text_Ticket (Dt_ID, For_Ticket, For_Sctn, For_Item, For_Text, Add_Num) values (@p0, @p1, @p2, @p3, @p4, @p5);",
														row["Dt_ID"], row["For_Ticket"], row["For_Sctn"], row["For_Item"].ToString(),
														row["For_Text"].ToString(), row["Add_Num"]);
							}
						}

						

						if ( ds.Tables["Dt_Ticket_Entity"] != null && ds.Tables["Dt_Ticket_Entity"].Rows.Count > 0 )
						{
							foreach( DataRow row in ds.Tables["Dt_Ticket_Entity"].Rows)
							{
								AddStatement(sqlArray, "insert into Dt_Ticket_Entity (EntityId, TicketId, Add_Num, EntityTypeId) values (@p0, @p1, @p2, @p3);",
									row["EntityId"],
									row["TicketId"],
									row["Add_Num"],
									row["EntityTypeId"]);
							}
						}
					}
				}
				catch ( Exception ex )
				{
					context.LogException(ex, "AssetData.UpdateMobileAMData");
				}

				// Each statement runs on its own and its error is dropped. A bad row is lost, the
				// remaining rows are still inserted, and the method still returns true.
				if (sqlArray.Count > 0)
				{
					DBConnect dbUpdate = new DBConnect(context);
					try
					{
						foreach (KeyValuePair<string, SqliteParameter[]> bSql in sqlArray)
						{
							sql = bSql.Key;
							if (dbUpdate.Open())
							{
								try
								{
									dbUpdate.ExecuteNonQuery(bSql.Key, bSql.Value);
								}
								catch (Exception)
								{}
							}
						}
						return true;
					
					}
					catch ( Exception ex )
					{
						dbUpdate.LogException(ex, "AssetData.UpdateMobileAMData Sql:"+sql);
						return false;
					}
					finally
					{
						dbUpdate.Close();
						dbUpdate.Dispose(); 
					}
				}
			}
			return true;
		}

		/// <summary>
		/// One saved search row is kept per mode. Without one, an empty search term with zero flags
		/// is returned, including after an error.
		/// </summary>
		public static AssetSearchTerm GetAssetSearchTerm(IContext context, int assetMode)
		{
			DBConnect db = new DBConnect(context);
			string sql = "";

			try
			{
				if (db.Open() )
				{
					sql = "select AssetMode, searchTerm, completeTask, unassignedTask, barcode from DT_AM_Search where AssetMode = @AssetMode;";
					DataTable dt = db.ExecuteDataTable(sql,new SqliteParameter("@AssetMode", assetMode));
					if (dt != null && dt.Rows.Count > 0)
					{
                        return new AssetSearchTerm() { AssetMode = assetMode, Barcode = dt.Rows[0]["barcode"].ToString(), SearchTerm = dt.Rows[0]["searchTerm"].ToString(), CompleteTask = Convert.ToInt32(dt.Rows[0]["completeTask"]), SearchTaskType = Convert.ToInt32(dt.Rows[0]["unassignedTask"]) };
					}
				}
				return new AssetSearchTerm() { AssetMode = assetMode, Barcode = "", CompleteTask = 0, SearchTaskType = 0, SearchTerm = "" };
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.SetAssetSearchTerm Sql:"+sql);
				return new AssetSearchTerm() { AssetMode = assetMode, Barcode = "", CompleteTask = 0, SearchTaskType = 0, SearchTerm = "" };
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Replaces the mode's saved search; the delete runs first so only one row per mode
		/// remains.
		/// </summary>
		public static bool SetAssetSearchTerm(IContext context, int assetMode, string searchTerm, int completeTask, int unassignedTask, string barcode)
		{
			DBConnect db = new DBConnect(context);
			string sql = "";

			try
			{
				if (db.Open() )
				{
					sql = "delete from DT_AM_Search where AssetMode = @AssetMode;";
					sql += "Insert into DT_AM_Search (AssetMode, searchTerm, completeTask, unassignedTask, barcode) values (@AssetMode, @searchTerm, @completeTask, @unassignedTask, @barcode)";
					db.ExecuteNonQuery(sql, new SqliteParameter("@AssetMode", assetMode), 
						new SqliteParameter("@searchTerm", searchTerm),
						new SqliteParameter("@completeTask", completeTask),
						new SqliteParameter("@unassignedTask", unassignedTask),
						new SqliteParameter("@barcode", barcode));
				}
				return true;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.SetAssetSearchTerm Sql:"+sql);
				return false;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Lists the visible photos of an asset or a task; any mode other than Asset reads the task
		/// table. Only rows with Updated = 1 are returned. On error the view is empty rather than
		/// null.
		/// </summary>
		public static DataView GetAssetImageMemo(IContext context, long AssetID, long TaskID, int AssetMode)
		{
			return GetAssetImageMemo(context, AssetID, TaskID, AssetMode, true);
		}

		public static DataView GetAssetImageMemo(IContext context, long AssetID, long TaskID, int AssetMode, bool IsCached)
		{
			DBConnect db = new DBConnect(context);
			DataTable tempTable = new DataTable();

			tempTable.Columns.Add("ID", System.Type.GetType("System.Int32") );
			tempTable.Columns.Add("DateCreated", System.Type.GetType("System.String") );
			tempTable.Columns.Add("DateModified", System.Type.GetType("System.String") );
			tempTable.Columns.Add("Description", System.Type.GetType("System.String") );
			tempTable.Columns.Add("ImageFileName", System.Type.GetType("System.String") );
			tempTable.Columns.Add("ImageData", typeof(byte[]) );
			tempTable.Columns.Add("IsDefault", typeof(bool) );
            tempTable.Columns.Add("DeleteFile", typeof(bool));
            string table = "";
            if (IsCached)
            {
                table = "BF_";
            }

			try
			{
				if (db.Open())
				{
					string sql = "select ImgMemo_ID, Name, P_Name, DateModified, ImageData, IsDefault, IsDeleted, Updated, For_" + (AssetMode == (int) DocumentTypes.Asset ? "Asset" : "Task") + " ";
					sql += "from " + table + "Dt_Image_" + (AssetMode == (int) DocumentTypes.Asset ? "Asset" : "Task") + " ";
					sql += "where For_" + (AssetMode == (int) DocumentTypes.Asset ? "Asset" : "Task") + " = @DocID and Updated=1";
					// GetBytes reads column ordinal 4, which is ImageData's position in the SELECT
					// above, so the column order there must not change.
					using (SqliteDataReader reader = db.ExecuteReader(sql, new SqliteParameter("@DocID",  (AssetMode == (int) DocumentTypes.Asset ? AssetID : TaskID))))
					{
						while (reader.Read())
						{
							string dateModified = reader["DateModified"].ToString();
							DataRow r = tempTable.NewRow();
							r["ID"] = Convert.ToInt32(reader["ImgMemo_ID"]);

							// The creation time is not stored, so it is always the time of this
							// read.
							r["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
							// An empty or unparseable DateModified is replaced by the current
							// time, so the column is always filled.
							if(dateModified != "")
							{
								DateTime d ;
								if( DateTime.TryParse(dateModified, out d))
								{
									r["DateModified"] = d.ToString("yyyy-MM-dd HH:mm:ss");
								}
								else
								{
									r["DateModified"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
								}
							}
							else
							{
								r["DateModified"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
							}
							r["Description"] = reader["P_Name"].ToString();
							r["ImageFileName"] = reader["Name"].ToString();

							byte [] imageData = db.GetBytes(reader, 4);
							if(imageData != null)
								r["ImageData"] = imageData;
							if( reader["IsDefault"] != DBNull.Value )
							{
								r["IsDefault"] = reader["IsDefault"];
							}
							else
							{
								r["IsDefault"] = false;
							}
							if( reader["IsDeleted"] != DBNull.Value )
							{
								r["DeleteFile"] = reader["IsDeleted"];
							}
							else
							{
								r["DeleteFile"] = false;
							}
							tempTable.Rows.Add(r);
						}
					}
				}
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAssetImageMemo");
			}
			finally
			{
				db.Close();
				db.Dispose();
			}

			return tempTable.DefaultView;
		}

		/// <summary>
		/// Saves a photo into the BF_ editing table only. An id of -1 or below inserts a new row
		/// with that id; any other id updates the existing row. It then marks the cached record as
		/// modified.
		/// </summary>
		public static void UpdateAssetImageMemo(IContext context, int imgID, long AssetID, long TaskID, int AssetMode, string imageFileName, byte[] bytes, string description, bool isDefault, bool isDeleted)
		{
			DBConnect db = new DBConnect(context);
			string assetMode = "Asset";
            if (AssetMode == (int) DocumentTypes.Task)
			{
				assetMode = "Task";
			}

			try
			{
				if (db.Open())
				{
					if (imgID <= -1)
					{
						db.ExecuteNonQuery("insert into BF_Dt_Image_" + assetMode +
																" (ImgMemo_ID, For_" + assetMode +
																", NAME" +
																", P_Name" +
																", Updated" +
																", DateModified" +
																", IsDefault" +
																", ImageData" + 
																", IsDeleted" +
																") " +
																"values (@ImgMemo_ID, @DocID" +
																", @NAME" +
																", @P_Name" +
																", 1" +
																", @DateModified" +
																", @IsDefault" +
																", @ImageData" +
																", @IsDeleted" + 
																")",
															new SqliteParameter("@DocID",  (AssetMode == (int) DocumentTypes.Asset ? AssetID : TaskID)),
															new SqliteParameter("@ImgMemo_ID",  imgID),
															new SqliteParameter("@NAME",  imageFileName),
															new SqliteParameter("@P_Name",  description),
															new SqliteParameter("@DateModified",  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
															new SqliteParameter("@IsDefault",  isDefault),
															new SqliteParameter("@ImageData", DbType.Binary, bytes.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bytes),
															new SqliteParameter("@IsDeleted",  isDeleted)
															);
					}
					else
					{
						db.ExecuteNonQuery("update BF_Dt_Image_" + assetMode +
						" set NAME = @NAME" +
						", P_Name = @P_Name" +
						", Updated = 1" +
						", DateModified = @DateModified" +
						", ImageData = @ImageData" +
						", IsDefault=@IsDefault, IsDeleted=@IsDeleted" +
						" where ImgMemo_ID = @ImgMemo_ID",
						new SqliteParameter("@ImgMemo_ID",  imgID),
						new SqliteParameter("@NAME",  imageFileName),
						new SqliteParameter("@P_Name",  description),
						new SqliteParameter("@IsDefault",  isDefault),
						new SqliteParameter("@DateModified",  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
						new SqliteParameter("@ImageData", DbType.Binary, bytes.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bytes),
						new SqliteParameter("@IsDeleted",  isDeleted)
						);
					}
					
					SetAssetModified(db, AssetID, TaskID, AssetMode);
				}
				return;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.UpdateAssetImageMemo");
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

		/// <summary>
		/// An id of -1 belongs to a photo that was never stored, so there is nothing to delete.
		/// </summary>
		public static void DeleteAssetImageMemo(IContext context, int imgID, int AssetMode)
		{
			if (imgID == -1)
			{
				return;
			}
			DBConnect db = new DBConnect(context);
			string assetMode = "Asset";
            if (AssetMode == (int) DocumentTypes.Task)
			{
				assetMode = "Task";
			}
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery("delete from BF_Dt_Image_" + assetMode +
						" where ImgMemo_ID = @ImgMemo_ID", 
														new SqliteParameter("@ImgMemo_ID", imgID)
														);
				}
				return;
			}
			catch ( Exception ex )
			{
				db.LogException (ex, "AssetData.DeleteAssetImageMemo");
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

		/// <summary>
		/// Asset rows are matched by AssetID here, whereas SetAMModified matches AssetEntityID.
		/// </summary>
		private static void SetAssetModified(DBConnect db,  long AssetID, long TaskID, int AssetMode)
		{
			string assetMode = "Asset";
            string docid = "AssetID";
            long docId = AssetID;
            if (AssetMode == (int)DocumentTypes.Task)
			{
				assetMode = "Task";
				docid = "Tsk_ID";
				docId = TaskID;            
            }
            string sql = "update BF_Dt_" + assetMode + " set IsModified = 1 where " + docid + " = @Doc_ID";
			db.ExecuteNonQuery(sql, new SqliteParameter("@Doc_ID", docId));
		}

        /// <summary>
        /// Writes the location straight into the committed task, without marking it changed.
        /// </summary>
        public static void UpdateTaskLatLng(IContext context, long taskId, int? layerId, double? lat, double? lng)
        {
            string sql = @"
                begin transaction;

                update  Dt_Task
                set     Latitude = @Lat,
                        Longitude = @Lng,
                        LayerId = @LayerId
                where   Tsk_ID = @TaskID;

                commit;
            ";
            DBConnect db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    db.ExecuteNonQuery(sql,
                                        new SqliteParameter("@TaskID", taskId),
                                        new SqliteParameter("@Lat", lat),
                                        new SqliteParameter("@Lng", lng),
										new SqliteParameter("@layerId", layerId)
                                        );
                }
                return;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.UpdateAssetLatLng");
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Writes the location into the cached task and marks it changed.
        /// </summary>
        public static void UpdateTaskLocation(IContext context, long TaskID, double? lat, double? lng, int? layerId)
        {
            DBConnect db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    db.ExecuteNonQuery("update BF_Dt_Task set Latitude = @Latitude, Longitude = @Longitude, LayerId = @LayerId, Changed = 1 where TSK_ID = @TSK_ID",
                        new SqliteParameter("@TSK_ID", TaskID),
                        new SqliteParameter("@Latitude", lat),
                        new SqliteParameter("@Longitude", lng),
                        new SqliteParameter("@LayerId", layerId)
                        );
                }
                return;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.UpdateTaskLocation");
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }            
        }

        public static void UpdateAssetGeneral(IContext context, long _assetId, long _tskId, int _assetMode, bool isNew, long typeId, int status,
                    int resolution, DateTime startDate, DateTime dueDate, DateTime completeDate, string amTitle, string narrative, string ppguid, long _assetEntityId, long replaceEntityId)
        {
            UpdateAssetGeneral(context, _assetId, _tskId, _assetMode, isNew, typeId, status, resolution, 
                            startDate, dueDate, completeDate, amTitle, narrative, ppguid, _assetEntityId, replaceEntityId, true);
        }

        public static void UpdateAssetGeneral(IContext context, long _assetId, long _tskId, int _assetMode, bool isNew, long typeId, int status,
                    int resolution, DateTime startDate, DateTime dueDate, DateTime completeDate, string amTitle, string narrative, string ppguid, long _assetEntityId, long replaceEntityId, bool IsCached)
        {
            // This overload passes -1 for site, assignee, group, severity and timezone.
            UpdateAssetGeneral(context, _assetId, _tskId, _assetMode, isNew, typeId, status, resolution,
                            startDate, dueDate, completeDate, amTitle, narrative, -1, -1, -1, -1, -1, ppguid, _assetEntityId, replaceEntityId, IsCached);
        }

        /// <summary>
        /// Writes the header fields of an asset or task. A date whose Date part equals
        /// DateTime.MinValue is written as SQL NULL; any other date is inlined as quoted
        /// "yyyy-MM-dd HH:mm" text. A task status of -1 (the screen sets none) keeps the one it has.
        /// </summary>
        public static void UpdateAssetGeneral(IContext context, long _assetId, long _tskId, int _assetMode, bool isNew, long typeId, int status,
                    int resolution, DateTime startDate, DateTime dueDate, DateTime completeDate, string amTitle, string narrative, 
            int siteId, int assigneeId, int mGroupId, int severityId, int timezoneId, 
            string ppguid, long _assetEntityId, long replaceEntityId, bool IsCached)
        {
            string d_start = "";
            string d_done = "";
            string d_end = "";

            if (startDate.Date == DateTime.MinValue)
            {
                d_start = "null";
            }
            else
            {
                d_start = "'" + startDate.ToString("yyyy-MM-dd HH:mm") + "'";
            }
            if (dueDate.Date == DateTime.MinValue)
            {
                d_done = "null";
            }
            else
            {
                d_done = "'" + dueDate.ToString("yyyy-MM-dd HH:mm") + "'";
            }
            if (completeDate.Date == DateTime.MinValue)
            {
                d_end = "null";
            }
            else
            {
                d_end = "'" + completeDate.ToString("yyyy-MM-dd HH:mm") + "'";
            }
            string locationSectionId = "-1";
            // The location section is looked up only for new tasks.
            if (isNew)
            {
                if (_assetMode == (int)DocumentTypes.Task)
                {
                    locationSectionId = DBData.GetLocationSectionID(context, typeId, (int) DocumentTypes.Task);
                }
            }
            string sql = "";
			string table = "";
			long originId = 0;
			// An origin id is set only for assets created on the device (negative entity id); the
			// SQL skips the update when @EntityOriginId is not negative.
			if (_assetEntityId < 0)
			{
				originId = _assetEntityId;
			}
			if (IsCached)
			{
				table = "BF_";
			}
            if (_assetMode == (int) DocumentTypes.Asset)
            {
                sql = @"
                begin transaction;

                insert  or ignore into " + table + @"Dt_Asset (AssetID, AssetEntityId, EntityEditorId) 
                values  (@DocID, @EntityId, @Empl_ID_Assign_To);

                update  " + table + @"Dt_Asset
                set     EntityDateTime = " + d_start + @",
                        For_Sctn = @For_Type,
                        Changed = 1
                where   AssetID = @DocID;
                
                update " + table + @"Dt_Asset
                set  PP_GUID = @PP_Guid
                where AssetID = @DocID and @PP_Guid != '' ;

				update " + table + @"Dt_Asset
				set EntityOriginId = @EntityOriginId
				where AssetId = @DocID and @EntityOriginId < 0;

                commit;
            ";
            }
            else
            {
                sql = @"
                begin transaction;

                insert  or ignore into " + table + @"Dt_Task (Tsk_ID) 
                values  (@DocID);

                update  " + table + @"Dt_Task
                set     For_Type = @For_Type,
                        For_Group = @For_Group,
                        LocationSectionID = @LocationSectionID,
                        Status = case when @Status = -1 then Status else @Status end,
                        Empl_ID_Assign_To = @Empl_ID_Assign_To,
                        Narrative = @Narrative,
                        ASSIGN_Date = @Report_Date,
                        CreateDate = " + d_start + @",
                        Due_Date = " + d_done + @",
                        Complete_Date = " + d_end + @",
                        Disposition = @Disposition,
                        Changed = 1,
                        Title = @Title,
                        SiteId = @SiteId,
                        AssigneeId = @assigneeId,
                        MGroupId = @MGroupId,
                        SeverityId = @SeverityId,
                        TimeZoneId = @TimezoneId, 
                        ReplaceEntityId = @replaceEntityId
                where   TSK_ID = @DocID;

                update " + table + @"Dt_Task
                set  PP_GUID = @PP_Guid
                where TSK_ID = @DocID and @PP_Guid != '';

                commit;
            ";
            }
            DBConnect db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    db.ExecuteNonQuery(sql,
                                            new SqliteParameter("@DocId", (_assetMode == (int)DocumentTypes.Asset ? _assetId : _tskId)),
                                            new SqliteParameter("@EntityId", _assetEntityId),
                                            new SqliteParameter("@For_Group", Global.AppState.SiteId),
                                            new SqliteParameter("@Report_Date", DateTime.Now),
                                            new SqliteParameter("@For_Type", typeId),
                                            new SqliteParameter("@Empl_ID_Assign_To", Global.AppState.UserId),
                                            new SqliteParameter("@Status", status),
                                            new SqliteParameter("@PP_Guid", ppguid),
                                            new SqliteParameter("@LocationSectionID", locationSectionId),
                                            new SqliteParameter("@Title", amTitle),
                                            new SqliteParameter("@Disposition", resolution),
                                            new SqliteParameter("@Narrative", narrative),
											new SqliteParameter("@EntityOriginId", originId),
											new SqliteParameter("@SiteId", siteId),
											new SqliteParameter("@AssigneeId", assigneeId),
											new SqliteParameter("@MGroupId", mGroupId),
											new SqliteParameter("@SeverityId", severityId),
											new SqliteParameter("@TimeZoneId", timezoneId),
											new SqliteParameter("@replaceEntityId", replaceEntityId)
                                            );
                }
                return;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.UpdateAssetGeneral Sql:" + sql);
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Writes the edited record held in the BF_ tables back to the committed tables, choosing
        /// the asset or task version by mode.
        /// </summary>
        public static void FlushAMCache(IContext context, long assetId, long taskId, int assetMode)
        {
            if (assetMode == (int)DocumentTypes.Asset)
            {
                AssetData.FlushAssetCache(context, assetId);
            }
            else
            {
                AssetData.FlushTaskCache(context, taskId);
            }
        }

        /// <summary>
        /// Copies the cached asset back to the committed tables and then empties every BF_ asset
        /// table. Option, text and image rows, and task links when the cache holds some, are
        /// deleted before the cached ones are inserted, so values removed during editing do not
        /// survive. The asset row itself uses insert or replace.
        /// </summary>
        public static void FlushAssetCache(IContext context, long AssetEntityID)
        {
            string sql = string.Format(@"
                begin transaction;

                delete  from Dt_Option_Asset      where For_Asset = {0};
                delete  from Dt_Text_Asset        where For_Asset = {0};
                delete  from Dt_Image_Asset     where For_Asset = {0};
                delete  from Dt_Task_Entity      where EntityID = {0} and exists (select 1 from BF_Dt_Task_Entity where EntityID = {0});

                insert  or replace into Dt_Asset (AssetID, AssetEntityId, For_Sctn, EntityDateTime, EntityEditorId, Changed, PP_Guid, EntityOriginId)
                select  AssetID, AssetEntityId, For_Sctn, EntityDateTime, EntityEditorId, Changed, PP_Guid, EntityOriginId
                from    BF_Dt_Asset
                where   AssetEntityID = {0};
                
                insert  into Dt_Option_Asset (For_Asset, For_Sctn, For_Item, For_Option, Add_Num)
                select  For_Asset, For_Sctn, For_Item, For_Option, Add_Num
                from    BF_Dt_Option_Asset
                where   For_Asset = {0};

                insert  into Dt_Text_Asset (For_Asset, For_Sctn, For_Item, For_Text, Add_Num)
                select  For_Asset, For_Sctn, For_Item, For_Text, Add_Num
                from    BF_Dt_Text_Asset
                where   For_Asset = {0};

                insert  into Dt_Image_Asset (ImgMemo_ID, For_Asset, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDefault, IsDeleted)
                select  ImgMemo_ID, For_Asset, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDefault, IsDeleted
                from    BF_Dt_Image_Asset
                where   For_Asset = {0};

                insert  into Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId)
                select  EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId
                from    BF_Dt_Task_Entity
                where   EntityID = {0};

                delete  from BF_Dt_Asset;
                delete  from BF_Dt_Option_Asset;
                delete  from BF_Dt_Text_Asset;
                delete  from BF_Dt_Image_Asset;
                delete  from BF_Dt_Task_Entity;

                commit;
            ", AssetEntityID);
            DBConnect db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    db.ExecuteNonQuery(sql);
                }
                return;
            }
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DBData.FlushIRCache: " + ex.ToString());
                    db.LogException(ex, "DBData.FlushIRCache Sql:" + sql);
                }
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Same write-back for a task. The committed row is replaced column by column from
        /// BF_Dt_Task, so a column added to one table must be added to both lists, and to CacheAM
        /// as well.
        /// </summary>
        public static void FlushTaskCache(IContext context, long TSK_ID)
        {
            string sql = string.Format(@"
                begin transaction;

                delete  from Dt_Option_Task      where For_Task = {0};
                delete  from Dt_Text_Task        where For_Task = {0};
                delete  from Dt_Image_Task     where For_Task = {0};
                delete  from Dt_Task_Entity      where TSK_ID = @TSK_ID and exists (select 1 from BF_Dt_Task_Entity where TSK_ID = @TSK_ID);

                insert  or replace into Dt_Task (TSK_ID, For_Type, For_Group, ASSIGN_DATE, EMPL_ID_ASSIGN_TO, Status, CreateDate, Complete_Date,Close_Date, LocationSectionID, 
Changed, Narrative, PP_Guid, Title, SiteId, AssigneeId, MGroupId, SeverityId, TimeZoneId, ReplaceEntityId, Disposition, Due_Date, Latitude, Longitude, LayerId, Case_Number)
                select  TSK_ID, For_Type, For_Group, ASSIGN_DATE, EMPL_ID_ASSIGN_TO, Status, CreateDate, Complete_Date, Close_Date, LocationSectionID, 
Changed, Narrative, PP_Guid, Title, SiteId, AssigneeId, MGroupId, SeverityId, TimeZoneId, ReplaceEntityId, Disposition, Due_Date, Latitude, Longitude, LayerId, Case_Number
                from    BF_Dt_Task
                where   TSK_ID = {0};
                
                insert  into Dt_Option_Task (For_Task, For_Sctn, For_Item, For_Option, Add_Num)
                select  For_Task, For_Sctn, For_Item, For_Option, Add_Num
                from    BF_Dt_Option_Task
                where   For_Task = {0};

                insert  into Dt_Text_Task (For_Task, For_Sctn, For_Item, For_Text, Add_Num)
                select  For_Task, For_Sctn, For_Item, For_Text, Add_Num
                from    BF_Dt_Text_Task
                where   For_Task = {0};

                insert  into Dt_Image_Task (ImgMemo_ID, For_Task, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDeleted)
                select  ImgMemo_ID, For_Task, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDeleted
                from    BF_Dt_Image_Task
                where   For_Task = {0};

                insert  into Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId)
                select  EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId
                from    BF_Dt_Task_Entity
                where   TSK_ID = {0};

                delete  from BF_Dt_Task;
                delete  from BF_Dt_Option_Task;
                delete  from BF_Dt_Text_Task;
                delete  from BF_Dt_Image_Task;
                delete  from BF_Dt_Task_Entity;

                commit;
            ", TSK_ID);
            DBConnect db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    db.ExecuteNonQuery(sql, new SqliteParameter("@TSK_ID", TSK_ID));
                }
                return;
            } 
            catch (Exception ex)
            {
                if (context != null)
                {
                    context.LogDebug("Error in DBData.FlushIRCache: " + ex.ToString());
                    db.LogException(ex, "DBData.FlushIRCache Sql:" + sql);
                }
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Returns -1 when no item in the section has this name.
        /// </summary>
        public static int GetItemIdByName(IContext context, string itemName, int sctnId, int AssetMode)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);

            string sql = "";
            try
            {
                if (db.Open())
                {
                    if (AssetMode == (int) DocumentTypes.Asset)
                    {
                        sql = "Select Item_Id From ADy_Item where For_Sctn=@sctnId and Name=@Name";
                    }
                    else if (AssetMode == (int) DocumentTypes.Task)
                    {
                        sql = "Select Item_Id From TDy_Item where For_Sctn=@sctnId and Name=@Name";
                    }
                    else if (AssetMode == (int) DocumentTypes.Ticket)
                    {
                        sql = "Select Item_Id From IDy_Item where For_Sctn=@sctnId and Name=@Name";
                    }
                    object o = db.ExecuteScalar(sql, new SqliteParameter("@sctnId", sctnId),
                                            new SqliteParameter("@Name", itemName));
                    return o == null ? -1 : Convert.ToInt32(o);
                }
                return -1;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetItemIdByName");
                return -1;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Sets the single value (Add_Num 1) of one item, creating its row when missing. Option
        /// values are written only for tasks.
        /// </summary>
        public static void UpdateItemValue(IContext context, int sctn_Id, int itemId, string itemValue, int Add_Num, bool IsText, long amId, int AssetMode, bool IsCached)
        {
            string table = "";
            string docId = "_asset";
			if (IsCached) {
				table = "BF_";
			}
		
			if (AssetMode == (int)DocumentTypes.Task)
			{
				docId = "_task";
			}

            DBConnect db = new DBConnect(context);
            string sql = "";
            try
            {
                if (db.Open())
                {
                    if (IsText)
                    {
                        sql = " insert or ignore into " + table + "Dt_Text" + docId + "(For" + docId + ",For_Sctn ,For_Item, Add_Num) values (@amId,@sctn_Id, @itemId, 1); ";
                        sql = sql + " Update " + table + "Dt_Text" + docId + " set For_Text = @itemValue where For" + docId + " = @amId and For_Item = @itemId and Add_Num = 1;";
                    }
                    else
                    {
                        if (AssetMode == (int)DocumentTypes.Task)
                        {
                            sql = " insert or ignore into " + table + "Dt_Option" + docId + "(For" + docId + ",For_Sctn ,For_Item, Add_Num) values (@amId,@sctn_Id, @itemId, 1); ";
                            sql = sql + " Update " + table + "Dt_Option" + docId + " set For_Option = @itemValue where For" + docId + " = @amId and For_Item = @itemId and Add_Num = 1;";
                        }
                    }
                    db.ExecuteNonQuery(sql, new SqliteParameter("@amId", amId), new SqliteParameter("@sctn_Id", sctn_Id), new SqliteParameter("@itemId", itemId), new SqliteParameter("@itemValue", itemValue));
                }
                return;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.UpdateItemValue");
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Resolves the item by name and returns its first value by Add_Num from the committed
        /// tables, or "" when there is none.
        /// </summary>
        public static string GetItemValue(IContext context, string name, int sctnid, long amId, int AssetMode)
        {
            int itemId = GetItemIdByName(context, name, sctnid, AssetMode);
            DBConnect db = new DBConnect(context);
            string sql = "";
            try
            {
                if (db.Open())
                {
                    if (AssetMode == (int)DocumentTypes.Asset)
                    {
                        sql = "Select For_Text From Dt_Text_Asset where For_Asset = @amId and For_Item = @For_Item";
                        sql += " Order by Add_Num asc";
                    }
                    else if (AssetMode == (int)DocumentTypes.Task)
                    {
                        sql = "Select For_Text From Dt_Text_Task where For_Task = @amId and For_Item = @For_Item";
                        sql += " Order by Add_Num asc";
                    }
                    else if (AssetMode == (int)DocumentTypes.Ticket)
                    {
                        sql = "Select For_Text From Dt_Text_Ticket where For_Ticket = @amId and For_Item = @For_Item";
                        sql += " Order by Add_Num asc";
                    }
                    object o = db.ExecuteScalar(sql, new SqliteParameter("@amId", amId), new SqliteParameter("@For_Item", itemId));
                    return o == null ? "" : o.ToString();
                }
                return "";
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetItemValue");
                return "";
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Lists assets created on the device (negative AssetEntityId) for display. The label is
        /// the "Asset Tag Number" value, or "Asset_" plus the id when that value is empty. Assets
        /// whose section is missing from the type list are left out. EntityOriginId falls back to
        /// the entity id.
        /// </summary>
        public static DataTable GetAllNewAsset(IContext context, bool isCached)
        {
			string table = "";
			if (isCached)
			{
				table = "BF_";
			}
			DBConnect db = new DBConnect(context);

			string sql = "";
			try
			{
				if (db.Open())
				{
                    sql = "Select AssetID, AssetEntityID, EntityDateTime, For_Sctn, EntityOriginId From " + table + "Dt_Asset where AssetEntityId < 0";

					sql += " Order by EntityDateTime desc";
					DataTable dt = db.ExecuteDataTable(sql);
					DataTable dtNew = new DataTable();
					dtNew.Columns.Add("EditState", typeof(int));
					dtNew.Columns.Add("AssetID", typeof(long));
					dtNew.Columns.Add("AssetEntityID", typeof(long));
					dtNew.Columns.Add("EntityDateTime", typeof(DateTime));
					dtNew.Columns.Add("Name", typeof(string));
					dtNew.Columns.Add("DisplayName", typeof(string));
					dtNew.Columns.Add("EntityOriginId", typeof(long));
					dtNew.Columns.Add("SectionId", typeof(int));

					DataTable dt2 = AssetData.GetType(context, (int) DocumentTypes.Asset);
					foreach(DataRow dr in dt.Rows )
					{
						string assetTag = "";
						if (dr["For_Sctn"] != DBNull.Value
							&& dr["AssetEntityID"] != DBNull.Value)
						{
							assetTag = AssetData.GetItemValue(context, "Asset Tag Number", Convert.ToInt32(dr["For_Sctn"]), Convert.ToInt64(dr["AssetEntityID"]), (int) DocumentTypes.Asset);
						}
						if (string.IsNullOrEmpty(assetTag))
						{
							assetTag = "Asset_" + dr["AssetID"].ToString();
						}
						DataRow[] rows = dt2.Select("Type_ID='" + dr["For_Sctn"]?.ToString() + "'");
						if (rows.Length > 0)
						{
							DataRow r = dtNew.NewRow();
							r["EditState"] = 0;
							r["AssetID"] = dr["AssetID"];
							r["AssetEntityID"] = dr["AssetEntityID"];
							r["EntityDateTime"] = dr["EntityDateTime"];
							r["Name"] = rows[0]["Name"];
							r["DisplayName"] = assetTag + " - " + rows[0]["Name"]?.ToString();
                            r["EntityOriginId"] = (dr["EntityOriginId"] == DBNull.Value ? dr["AssetEntityID"] : dr["EntityOriginId"]);
                            r["SectionId"] = dr["For_Sctn"];

							dtNew.Rows.Add(r);
						}
					}
					return dtNew;
                }
				return null;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAllNewAsset");
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Lists all committed assets or tasks for display, labelled by asset tag or case number,
		/// with "Asset_" or "Task_" plus the id as fallback. Rows whose type is unknown are
		/// skipped.
		/// </summary>
		public static DataTable GetAllAM(IContext context, int AssetMode)
		{
			DBConnect db = new DBConnect(context);

			string sql = "";
			try
			{
				if (db.Open())
				{
					if (AssetMode == (int)DocumentTypes.Asset)
					{
						sql = "Select AssetID, AssetEntityID, EntityDateTime, For_Sctn From Dt_Asset";

						sql += " Order by EntityDateTime desc";
					}
					else 
					{
						sql = "Select TSK_ID, Assign_Date, For_Type, Case_Number From Dt_Task";

						sql += " Order by Assign_Date desc";
					}
					DataTable dt = db.ExecuteDataTable(sql);
					DataTable dtNew = new DataTable();
					if (AssetMode == (int)DocumentTypes.Asset)
					{
						dtNew.Columns.Add("EditState", typeof(int));
						dtNew.Columns.Add("AssetID", typeof(long));
						dtNew.Columns.Add("AssetEntityID", typeof(long));
						dtNew.Columns.Add("EntityDateTime", typeof(DateTime));
						dtNew.Columns.Add("Name", typeof(string));
						dtNew.Columns.Add("DisplayName", typeof(string));
						
						DataTable dt2 = AssetData.GetType(context, (int) DocumentTypes.Asset);
						foreach(DataRow dr in dt.Rows )
						{
							string assetTag = "";
							if (dr["For_Sctn"] != DBNull.Value
								&& dr["AssetEntityID"] != DBNull.Value)
							{
								assetTag = AssetData.GetItemValue(context, "Asset Tag Number", Convert.ToInt32(dr["For_Sctn"]), Convert.ToInt64(dr["AssetEntityID"]), AssetMode);
							}
							if (string.IsNullOrEmpty(assetTag))
							{
								assetTag = "Asset_" + dr["AssetID"].ToString();
							}
							DataRow[] rows = dt2.Select("Type_ID='" + dr["For_Sctn"]?.ToString() + "'");
							if (rows.Length > 0)
							{
								DataRow r = dtNew.NewRow();
								r["EditState"] = 0;
								r["AssetID"] = dr["AssetID"];
								r["AssetEntityID"] = dr["AssetEntityID"];
								r["EntityDateTime"] = dr["EntityDateTime"];
								r["Name"] = rows[0]["Name"];
								if (dr["EntityDateTime"] != DBNull.Value)
								{
									r["DisplayName"] = assetTag + " - " + rows[0]["Name"]?.ToString();
								}
								else
								{
									r["DisplayName"] = assetTag + " - " + rows[0]["Name"]?.ToString();
								}

								dtNew.Rows.Add(r);
							}
						}
					}
					else
					{
						
						dtNew.Columns.Add("EditState", typeof(int));
						dtNew.Columns.Add("TSK_ID", typeof(int));
						dtNew.Columns.Add("ASSIGN_Date", typeof(DateTime));
						dtNew.Columns.Add("Name", typeof(string));
						dtNew.Columns.Add("DisplayName", typeof(string));

						DataTable dt2 = AssetData.GetType(context, (int) DocumentTypes.Task);
						foreach(DataRow dr in dt.Rows )
						{
							string taskNum = "";
							if (string.IsNullOrEmpty(dr["Case_Number"].ToString()))
							{
								taskNum = "Task_" + dr["TSK_ID"].ToString();
							}
							else
							{
								taskNum = dr["Case_Number"].ToString();
							}
							DataRow[] rows = dt2.Select("Type_ID=" + dr["For_Type"]?.ToString());
							if (rows.Length > 0)
							{
								DataRow r = dtNew.NewRow();
								r["EditState"] = 0;
								r["TSK_ID"] = dr["TSK_ID"];
								r["ASSIGN_Date"] = dr["ASSIGN_Date"];
								r["Name"] = rows[0]["Name"];
								if (dr["ASSIGN_Date"] != DBNull.Value)
								{
									r["DisplayName"] = taskNum + " - " + rows[0]["Name"]?.ToString();
								}
								else
								{
									r["DisplayName"] = taskNum + " - " + rows[0]["Name"]?.ToString();
								}

								dtNew.Rows.Add(r);
							}
						}
					}
					return dtNew;
				}
				return null;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAllAM");
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		public static int GetNewAMImageID(IContext context, int assetMode)
		{
            return GetNewAMImageID(context, assetMode, false);
        }
        /// <summary>
        /// Returns the current smallest negative image id, or 0 when there is none, not the next
        /// free id. UpdateAssetImageMemo inserts a new row for any id of -1 or below.
        /// </summary>
        public static int GetNewAMImageID(IContext context, int assetMode, bool isCached)
        {
			DBConnect db = new DBConnect(context);

            string sql = "";
            string table = "";
            if (isCached)
            {
                table = "BF_";
            }
			if (assetMode == (int) DocumentTypes.Asset)
			{
                sql = "Select min(ImgMemo_ID) From " + table + "Dt_Image_Asset Where ImgMemo_ID < 0";
			}
			else
			{
                sql = "Select min(ImgMemo_ID) From " + table + "Dt_Image_Task Where ImgMemo_ID < 0";
			}
			try
			{
				if (db.Open())
				{
					object o = db.ExecuteScalar(sql);
					
					if (o != DBNull.Value)
					{
						return Convert.ToInt32(o);
					}
				}
				return 0;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetNewAMImageID Sql:" + sql);
				return 0;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// New local records get negative ids counting down from -1. This returns one below the
		/// current minimum, for example -3 gives -4, and returns -1 when no negative id exists yet.
		/// Negative ids are also how GetAllNewAsset recognises unsent assets.
		/// </summary>
		public static long GetNewAMID(IContext context, int assetMode)
		{
			DBConnect db = new DBConnect(context);

			string sql = "";
			if (assetMode == (int) DocumentTypes.Asset)
			{
				sql = "Select min(AssetID) From Dt_Asset Where AssetID < 0";
			}
			else
			{
				sql = "Select min(TSK_ID) From Dt_Task Where TSK_ID < 0";
			}
			try
			{
				if (db.Open())
				{
					object o = db.ExecuteScalar(sql);
					
					if (o != DBNull.Value)
					{
						return Convert.ToInt64(o) - 1;
					}
				}
				return -1;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetNewAMID Sql:" + sql);
				return -1;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Returns the largest Dt_ID in the table, or 0 when the table is empty. max() yields
		/// DBNull, not null, on an empty table.
		/// </summary>
		public static long GetAssetOptnDt_Id(IContext context, bool isCached)
		{
			DBConnect db = new DBConnect(context);

			string sql = "";
            string table = "";
            if (isCached)
            {
                table = "BF_";
            }

            sql = "Select max(Dt_ID) From " + table + "Dt_Option_Asset";

			try
			{
				if (db.Open())
				{
					object o = db.ExecuteScalar(sql);
					
					if (o != DBNull.Value)
					{
						return Convert.ToInt64(o);
					}
				}
				return 0;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAssetOptnDt_Id Sql:" + sql);
				return 0;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Copies one committed asset or task and its child rows into the BF_ editing tables. Those
		/// tables are emptied first, so they only ever hold one record. Ids come in through
		/// string.Format as a long, so only a number can reach the SQL.
		/// </summary>
		public static void CacheAM(IContext context, long amID, int assetMode)
		{		
			string sql = "";
			if (assetMode == (int)DocumentTypes.Asset)
			{
				sql = string.Format(@"
                        begin transaction;

                        delete  from BF_Dt_Asset;
                        delete  from BF_Dt_Option_Asset;
                        delete  from BF_Dt_Text_Asset;
                        delete  from BF_Dt_Image_Asset;
                        delete  from BF_Dt_Task_Entity;

                        insert  into BF_Dt_Asset (AssetID, AssetEntityId, For_Sctn, EntityDateTime, EntityEditorId, Changed, PP_Guid, EntityOriginId)
                        select  AssetID, AssetEntityID, For_Sctn, EntityDateTime, EntityEditorId, Changed, PP_Guid, EntityOriginId
                        from    Dt_Asset
                        where   AssetEntityID = {0};
                
                        insert  into BF_Dt_Option_Asset (For_Asset, For_Sctn, For_Item, For_Option, Add_Num)
                        select  For_Asset, For_Sctn, For_Item, For_Option, Add_Num
                        from    Dt_Option_Asset
                        where   For_Asset = {0};

                        insert  into BF_Dt_Text_Asset (For_Asset, For_Sctn, For_Item, For_Text, Add_Num)
                        select  For_Asset, For_Sctn, For_Item, For_Text, Add_Num
                        from    Dt_Text_Asset
                        where   For_Asset = {0};

                        insert  into BF_Dt_Image_Asset (ImgMemo_ID, For_Asset, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDefault, IsDeleted)
                        select  ImgMemo_ID, For_Asset, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDefault, IsDeleted
                        from    Dt_Image_Asset
                        where   For_Asset = {0};

                        insert  into BF_Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId)
                        select  EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId
                        from    Dt_Task_Entity 
                        where   EntityID = {0};

                        commit;
                    ", amID);
			}
			else if (assetMode == (int)DocumentTypes.Task)
			{
				sql = string.Format(@"
                    begin transaction;

                    delete from BF_Dt_Task;
                    delete from BF_Dt_Option_Task;
                    delete from BF_Dt_Text_Task;
                    delete from BF_Dt_Image_Task;
                    delete from BF_Dt_Task_Entity;

                    insert into BF_Dt_Task(TSK_ID, For_Type, For_Group, ASSIGN_DATE, EMPL_ID_ASSIGN_TO, Status, CreateDate, Complete_Date,Close_Date, LocationSectionID, 
    Changed, Narrative, PP_Guid, Title, SiteId, AssigneeId, MGroupId, SeverityId, TimeZoneId, ReplaceEntityId, Disposition, Due_Date, Latitude, Longitude, LayerId, Case_Number)
                    select  TSK_ID, For_Type, For_Group, ASSIGN_DATE, EMPL_ID_ASSIGN_TO, Status, CreateDate, Complete_Date, Close_Date, LocationSectionID, 
    Changed, Narrative, PP_Guid, Title, SiteId, AssigneeId, MGroupId, SeverityId, TimeZoneId, ReplaceEntityId, Disposition, Due_Date, Latitude, Longitude, LayerId, Case_Number
                    from    Dt_Task
                    where   TSK_ID = {0};

                    insert into BF_Dt_Option_Task(For_Task, For_Sctn, For_Item, For_Option, Add_Num)
                    select  For_Task, For_Sctn, For_Item, For_Option, Add_Num
                    from    Dt_Option_Task
                    where   For_Task = {0};

                    insert into BF_Dt_Text_Task(For_Task, For_Sctn, For_Item, For_Text, Add_Num)
                    select  For_Task, For_Sctn, For_Item, For_Text, Add_Num
                    from    Dt_Text_Task
                    where   For_Task = {0};

                    insert into BF_Dt_Image_Task(ImgMemo_ID, For_Task, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDeleted)
                    select  ImgMemo_ID,For_Task, NAME, P_Name, Updated, DateModified, ImageData, PP_GUID, IsDeleted
                    from    Dt_Image_Task
                    where   For_Task = {0};


                    insert into BF_Dt_Task_Entity(EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId)
                    select  EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginId
                    from    Dt_Task_Entity
                    where   TSK_ID = {0};

                    commit;
                ", amID);
			}
			DBConnect db = new DBConnect(context);
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery(sql);
				}
				return;
			} 
			catch ( Exception ex )
			{
				if (context != null)
				{
					context.LogDebug("Error in AssetData.CacheAM: " + ex.ToString());
					db.LogException(ex, "AssetData.CacheAM Sql:" + sql);
				}
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

        public static void NewCacheAM(IContext context, long amID, int amTypeId, int assetMode)
        {
            NewCacheAM(context, amID, amTypeId, assetMode, 0);
        }

		/// <summary>
		/// Starts the edit of a brand-new record by emptying the BF_ tables and inserting a single
		/// row. New tasks start with Status 401, the same value GetTaskStatus falls back to. The
		/// record values are passed as parameters; string.Format has nothing to replace here.
		/// </summary>
		public static void NewCacheAM(IContext context, long amID, int amTypeId, int assetMode, long entityId)
		{		
			string sql = "";
			if (assetMode == (int) DocumentTypes.Asset)
			{
				sql = string.Format(@"
                        begin transaction;

                        delete  from BF_Dt_Asset;
                        delete  from BF_Dt_Option_Asset;
                        delete  from BF_Dt_Text_Asset;
                        delete  from BF_Dt_Image_Asset;
                        delete  from BF_Dt_Task_Entity;

                        insert  or ignore into BF_Dt_Asset (AssetID, AssetEntityId, For_Sctn, EntityDateTime, EntityEditorId, Changed, PP_Guid) 
                        values  (@amID, @entityId, @For_Type, @Report_Date, @Report_Empl_ID, 1, @PP_Guid);

                        commit;
                    ", amID);
			}
			else if (assetMode == (int) DocumentTypes.Task)
			{
				sql = string.Format(@"
                        begin transaction;

                        delete  from BF_Dt_Task;
                        delete  from BF_Dt_Option_Task;
                        delete  from BF_Dt_Text_Task;
                        delete  from BF_Dt_Image_Task;
                        delete  from BF_Dt_Task_Entity;
                    
                        insert  or ignore into BF_Dt_Task (TSK_ID, For_Type, For_Group, ASSIGN_DATE, EMPL_ID_ASSIGN_TO, Status, CreateDate, Complete_Date,Close_Date, LocationSectionID, 
    Changed, Narrative, PP_Guid, Title) 
                        values  (@amID, @For_Type, @For_Group, @Report_Date, @Report_Empl_ID, @Status, @Report_Date, null, null, @LocationSectionID, 1, '', @PP_Guid, '');

                        commit;
                    ", amID);
			}
			DBConnect db = new DBConnect(context);
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery(sql,
                        new SqliteParameter("@amID", amID),
                        new SqliteParameter("@entityId", entityId),
						new SqliteParameter("@For_Group", Global.AppState.SiteId),
						new SqliteParameter("@Report_Date", DateTime.Now.ToString("yyyy-MM-dd HH:mm")),
						new SqliteParameter("@For_Type", amTypeId),
						new SqliteParameter("@Report_Empl_ID", Global.AppState.UserId),
						new SqliteParameter("@Status", 401),
						new SqliteParameter("@PP_Guid", Global.PocketGuid()),
						new SqliteParameter("@LocationSectionID", DBData.GetLocationSectionID(context, amTypeId, (int) DocumentTypes.Task))
						);
				}
				return;
			} 
			catch ( Exception ex )
			{
				if (context != null)
				{
					context.LogDebug("Error in AssetData.NewCacheAM: " + ex.ToString());
					db.LogException(ex, "AssetData.NewCacheAM");
				}
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

		public static void UpdateAMDetail(IContext context, long amID, int AssetMode, int Sctn_ID, DataTable optionTable, DataTable textTable, bool isChanged)
		{
			UpdateAMDetail(context, amID, AssetMode, Sctn_ID, optionTable, textTable, isChanged, true);
		}

		/// <summary>
		/// Replaces every option and text value of one section. The section's rows are deleted
		/// before the rows from the tables are inserted, so a value left out of the tables is
		/// removed. isChanged also flags the cached record.
		/// </summary>
		public static void UpdateAMDetail(IContext context, long amID, int AssetMode, int Sctn_ID, DataTable optionTable, DataTable textTable, bool isChanged, bool IsCached)
		{
			DBConnect db = new DBConnect(context);
			StringBuilder sql = new StringBuilder();
			string docId = "asset";
            string table = "";
			if (AssetMode == (int) DocumentTypes.Task)
			{
				docId = "task";
			}
            if (IsCached)
            {
                table = "BF_";
            }
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery("delete from " + table +"Dt_Text_" + docId + " where For_" + docId + " = @amID and For_Sctn = @sctnID", 
						new SqliteParameter("@amID", amID),
						new SqliteParameter("@sctnID", Sctn_ID));
					db.ExecuteNonQuery("delete from " + table + "Dt_Option_" +  docId + " where For_" + docId + " =@amID and For_Sctn = @sctnID", 
						new SqliteParameter("@amID", amID),
						new SqliteParameter("@sctnID", Sctn_ID)
						);
			
					foreach (DataRow r in optionTable.Rows)
					{
						sql.Clear();
						sql.Append("insert into " + table +"Dt_Option_" + docId + " (Add_Num, For_" + docId + ", For_Sctn, For_Item, For_Option) ");
						sql.Append("values (@Add_Num, @For_" + docId + ", @For_Sctn, @For_Item, @For_Option)");
                        
                        db.ExecuteNonQuery(sql.ToString(),  
							new SqliteParameter("@Add_Num", r["Add_Num"]),
							new SqliteParameter("@For_" + docId, amID),
							new SqliteParameter("@For_Sctn", Sctn_ID),
							new SqliteParameter("@For_Item", r["Item_ID"]),
							new SqliteParameter("@For_Option", r["Option_ID"])
							);
					}
					foreach (DataRow r in textTable.Rows)
					{
						sql.Clear();
						sql.Append("insert into " + table + "Dt_Text_" + docId + " (Add_Num, For_" + docId + ", For_Sctn, For_Item, For_Text) ");
						sql.Append("values (@Add_Num, @For_" + docId + ", @For_Sctn, @For_Item, @For_Text)");
                      		db.ExecuteNonQuery(sql.ToString(),  
							new SqliteParameter("@Add_Num", r["Add_Num"]),
							new SqliteParameter("@For_" + docId, amID),
							new SqliteParameter("@For_Sctn", Sctn_ID),
							new SqliteParameter("@For_Item", r["Item_ID"]),
							new SqliteParameter("@For_Text", r["Text"])
							);
					}
					if (isChanged)
					{
						SetAMModified(db, amID, AssetMode);
					}
				}
				return;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.UPdateAMDetail Sql:" + sql.ToString());
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

		private static void SetAMModified(DBConnect db,  long amID, int assetMode)
		{
			if (assetMode == (int) DocumentTypes.Asset)
			{
				string sql = "update BF_Dt_Asset set changed=1  where AssetEntityID = @amID";
                db.ExecuteNonQuery(sql, new SqliteParameter("@amID", amID));
            }
			else
			{
				string sql = "update BF_Dt_Task set changed=1 where TSK_ID = @TSK_ID";
                db.ExecuteNonQuery(sql, new SqliteParameter("@TSK_ID", amID));
            }
		}

		/// <summary>
		/// With fromCache, copies all cached option, text and entity rows onto amID and empties
		/// those BF_ tables. Otherwise it replaces one section's values the same way UpdateAMDetail
		/// does.
		/// </summary>
		public static void UpdateAMDetail2(IContext context, long amID, int AssetMode, int Sctn_ID, DataTable optionTable, DataTable textTable, bool fromCache)
		{
			DBConnect db = new DBConnect(context);
			StringBuilder sql = new StringBuilder();
			string docId = "asset";
			if (AssetMode == (int) DocumentTypes.Task)
			{
				docId = "task";
			}
			try
			{
				if (db.Open())
				{
					if (fromCache)
					{
						string sql2 =
							@"begin transaction;

                        delete  from Dt_Option_" + docId + @"      where For_" + docId + " = @For_" + docId + @";

                        delete  from Dt_Text_" + docId + @"        where For_" + docId + " = @For_" + docId + @";

                        insert  into Dt_Option_" + docId + " (For_" + docId + @", For_Sctn, For_Item, For_Option, Add_Num)

                        select  @For_" + docId + @", For_Sctn, For_Item, For_Option, Add_Num
                        from    BF_Dt_Option_" + docId + @";

                        insert  into Dt_Text_" + docId + " (For_" + docId + @", For_Sctn, For_Item, For_Text, Add_Num)
                        select  @For_" + docId + @", For_Sctn, For_Item, For_Text, Add_Num
                        from    BF_Dt_Text_" + docId + @";

                        insert  into Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityTypeId, EntityOriginID)
                        select  EntityId, @For_" + docId + @", Add_Num, EntityTypeId, EntityOriginID
                        from    BF_Dt_Task_Entity;

                        delete  from BF_Dt_Option_" + docId + @";
                        delete  from BF_Dt_Text_" + docId + @";
                        delete  from BF_Dt_Task_Entity;

                        commit;
                        ";
						db.ExecuteNonQuery(sql2,
																new SqliteParameter("@For_" + docId, amID)
																);
					}
					else
					{
						db.ExecuteNonQuery("delete from Dt_Text_" + docId + " where For_" + docId + " = @amID and For_Sctn = @sctnID", 
							new SqliteParameter("@amID", amID),
							new SqliteParameter("@sctnID", Sctn_ID));
						db.ExecuteNonQuery("delete from Dt_Option_" +  docId + " where For_" + docId + " =@amID and For_Sctn = @sctnID", 
							new SqliteParameter("@amID", amID),
							new SqliteParameter("@sctnID", Sctn_ID)
							);
			
						foreach (DataRow r in optionTable.Rows)
						{
							sql.Clear();
							sql.Append("insert into Dt_Option_" + docId + " (Add_Num, For_" + docId + ", For_Sctn, For_Item, For_Option) ");
							sql.Append("values (@Add_Num, @For_" + docId + ", @For_Sctn, @For_Item, @For_Option)");
							db.ExecuteNonQuery(sql.ToString(),  
								new SqliteParameter("@Add_Num", r["Add_Num"]),
								new SqliteParameter("@For_" + docId, amID),
								new SqliteParameter("@For_Sctn", Sctn_ID),
								new SqliteParameter("@For_Item", r["Item_ID"]),
								new SqliteParameter("@For_Option", r["Option_ID"])
								);
						}
						foreach (DataRow r in textTable.Rows)
						{
							sql.Clear();
							sql.Append("insert into Dt_Text_" + docId + " (Add_Num, For_" + docId + ", For_Sctn, For_Item, For_Text) ");
							sql.Append("values (@Add_Num, @For_" + docId + ", @For_Sctn, @For_Item, @For_Text)");
							db.ExecuteNonQuery(sql.ToString(),  
								new SqliteParameter("@Add_Num", r["Add_Num"]),
								new SqliteParameter("@For_" + docId, amID),
								new SqliteParameter("@For_Sctn", Sctn_ID),
								new SqliteParameter("@For_Item", r["Item_ID"]),
								new SqliteParameter("@For_Text", r["Text"])
								);
						}
					}
				}
				return;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.UPdateAMDetail2 Sql:" + sql.ToString());
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}


		/// <summary>
		/// Finds the task's asset by origin id rather than entity id, so the asset is still found
		/// after its entity id changed. Returns 0 for task id 0 or when nothing matches.
		/// </summary>
		public static long GetParentAssetIdByTaskId(IContext context, long tsk_id)
		{
			if (tsk_id != 0)
			{
				DBConnect db = new DBConnect(context); 
				string sql = "Select AssetEntityID From Dt_Task_Entity a inner join Dt_Asset b on a.EntityOriginId = b.EntityOriginId Where a.TSK_Id = @tsk_id ";
				try
				{
					if (db.Open())
					{
                        string checkSql = "Select * From Dt_Task_Entity a Where a.TSK_Id = @tsk_id";
                        db.ExecuteDataTable(checkSql, new SqliteParameter("@tsk_id", tsk_id));
                        checkSql = "Select * From Dt_Asset a";
                        db.ExecuteDataTable(checkSql, new SqliteParameter("@tsk_id", tsk_id));
                        object o = db.ExecuteScalar(sql, new SqliteParameter("@tsk_id", tsk_id));

						if (o != DBNull.Value)
						{
							return Convert.ToInt64(o);
						}   
					}
					return 0;
				}
				catch ( Exception ex )
				{
					db.LogException(ex, "AssetData.GetParentAssetIdByTaskId Sql:" + sql);                    
				}
				finally
				{
					db.Close();
					db.Dispose(); 
				}
				
				return 0;
			}
			return 0;
		}
		public static long GetAssetIdByTaskId(IContext context, long tsk_id)
		{
			if (tsk_id != 0)
			{
				DBConnect db = new DBConnect(context); 
				string sql = "Select EntityID From Dt_Task_Entity Where TSK_Id = @tsk_id ";
				try
				{
					if (db.Open())
					{
						object o = db.ExecuteScalar(sql, new SqliteParameter("@tsk_id", tsk_id));

						if (o != DBNull.Value)
						{
							return Convert.ToInt64(o);
						}   
					}
					return 0;
				}
				catch ( Exception ex )
				{
					db.LogException(ex, "AssetData.GetAssetIdByTaskId Sql:" + sql);
				}
				finally
				{
					db.Close();
					db.Dispose(); 
				}
				
				return 0;
			}
			return 0;
		}

		public static long GetTicketTypeIdByTaskId(IContext context, long tsk_id)
		{
			if (tsk_id != 0)
			{
				DBConnect db = new DBConnect(context); 
                string sql = "Select b.For_Type From Dt_Task a inner join Dt_Ticket b on a.For_Ticket = b.Ticket_Id Where TSK_Id = @tsk_id ";
				try
				{
					if (db.Open())
					{
						object o = db.ExecuteScalar(sql, new SqliteParameter("@tsk_id", tsk_id));

						if (o != DBNull.Value)
						{
							return Convert.ToInt64(o);
						}   
					}
					return 0;
				}
				catch (Exception ex)
				{
					db.LogException(ex, "AssetData.GetTicketIdByTaskId Sql:" + sql);
				}
				finally
				{
					db.Close();
					db.Dispose();
				}

				return 0;
			}
			return 0;
		}

		public static long GetEntityOriginId(IContext context, long assetEntityId, bool IsCache)
		{
			DBConnect db = new DBConnect(context); 
			string sql = "";
			try
			{
				if (db.Open())
				{
					if (IsCache)
					{
						sql = "select EntityOriginId from BF_Dt_Asset where AssetEntityId = @AssetEntityId; ";
					}
					else
					{
						sql = "select EntityOriginId from Dt_Asset where AssetEntityId = @AssetEntityId; ";
					}
					object o = db.ExecuteScalar(sql, new SqliteParameter("@AssetEntityId", assetEntityId));

					if (o != DBNull.Value)
					{
						return Convert.ToInt64(o);
					}   
				}
				return 0;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetEntityOriginId Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
			return 0;

		}

		/// <summary>
		/// Links a task to its parent asset, storing the parent's origin id with the link. insert
		/// or ignore leaves an existing link unchanged.
		/// </summary>
		public static long UpdateTaskInAsset(IContext context, long tsk_id, string parentAssetId, int Add_Num, string ppguid, bool IsCache)
		{
			DBConnect db = new DBConnect(context); 
			string sql = "";
			try
			{
                long originId = GetEntityOriginId(context, Convert.ToInt64(parentAssetId), IsCache);
				if (db.Open())
				{
					if (string.IsNullOrEmpty(parentAssetId))
					{
						return 0;
					}
                    if (IsCache)
                    {
						if (Convert.ToInt64(parentAssetId) < 0)
						{
							sql = "insert into BF_Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityOriginId) select @EntityId, @TSK_ID, @Add_Num, @AssetEntityId where not exists (select 1 from BF_Dt_Task_Entity where TSK_ID = @TSK_ID and EntityId = @EntityId);";
						}
						else
						{
							sql = "insert into BF_Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityOriginId) select @EntityId, @TSK_ID, @Add_Num, @AssetEntityId where not exists (select 1 from BF_Dt_Task_Entity where TSK_ID = @TSK_ID and EntityId = @EntityId);";
						}
                    }
                    else
                    {
						if (Convert.ToInt64(parentAssetId) < 0)
						{
							sql = "insert into Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityOriginId) select @EntityId, @TSK_ID, @Add_Num, @AssetEntityId where not exists (select 1 from Dt_Task_Entity where TSK_ID = @TSK_ID and EntityId = @EntityId); ";
						}
						else
						{
							sql = "insert into Dt_Task_Entity (EntityId, TSK_ID, Add_Num, EntityOriginId) select @EntityId, @TSK_ID, @Add_Num, @AssetEntityId where not exists (select 1 from Dt_Task_Entity where TSK_ID = @TSK_ID and EntityId = @EntityId); ";
						}
                    }
                    object o = db.ExecuteScalar(sql, new SqliteParameter("@EntityId", parentAssetId),
                                                    new SqliteParameter("@TSK_ID", tsk_id),
                                                    new SqliteParameter("@Add_Num", Add_Num),
													new SqliteParameter("@AssetEntityId", originId)
                                                    );
					if (o != DBNull.Value)
					{
						return Convert.ToInt64(o);
					}   
                }
				return 0;
			}
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetAssetIdByTaskId Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

			return 0;
		}

		/// <summary>
		/// Builds a grouped task list for one asset, with header rows whose TSK_ID is 0 and
		/// SortOrder is 0. Category 0 ("Due Tasks") holds tasks due before today, 1 ("Tasks To Do")
		/// tasks due today, and 2 ("Scheduled Tasks") tasks due later. Tasks are linked through
		/// EntityOriginId, so they stay attached to an asset whose entity id has changed.
		/// </summary>
		public static DataTable GetTasklistInAsset(IContext context, long assetEntityId)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				if (db.Open())
				{
                    sql = "select * from Dt_Asset c where c.AssetEntityId = @AssetId ";
                    DataTable d2t = db.ExecuteDataTable(sql, new SqliteParameter("@AssetId", assetEntityId));
                    sql = "select a.* from Dt_Task_Entity a  inner join Dt_Task b on a.TSK_ID = b.TSK_ID  where a.EntityId = @AssetId ";
					DataTable d1t = db.ExecuteDataTable(sql, new SqliteParameter("@AssetId", assetEntityId));
					// A missing Due_Date is replaced by a far-future date, so such tasks always
					// fall in category 2.
					sql = "select distinct b.TSK_ID, Assign_Date, For_Type, b.Status, ifnull(b.Due_Date, '2999-12-31') Due_Date, b.Case_Number from Dt_Asset c inner join Dt_Task_Entity a on a.EntityOriginId = c.EntityOriginID inner join Dt_Task b on a.TSK_ID = b.TSK_ID  where c.AssetEntityId = @AssetId ";
					DataTable dt = db.ExecuteDataTable(sql, new SqliteParameter("@AssetId", assetEntityId));
                    dt.DefaultView.Sort = "Due_Date asc";
                    dt = dt.DefaultView.ToTable();
                    DataTable dtNew = new DataTable();
					dtNew.Columns.Add("EditState", typeof(int));
					dtNew.Columns.Add("TSK_ID", typeof(int));
					dtNew.Columns.Add("ASSIGN_Date", typeof(DateTime));
					dtNew.Columns.Add("Name", typeof(string));
                    dtNew.Columns.Add("DisplayName", typeof(string));
                    dtNew.Columns.Add("Status", typeof(string));
                    dtNew.Columns.Add("TSK_Cat", typeof(int));
                    dtNew.Columns.Add("SortOrder", typeof(int));

					DataTable dt2 = AssetData.GetType(context, (int) DocumentTypes.Task);
                    string taskNum = "";
                    int lastRow = 0;
                    int currentRow = 0;
                    int cnt = 0;

                    DataRow r = dtNew.NewRow();
                    r["EditState"] = 0;
                    r["TSK_ID"] = 0;
                    r["ASSIGN_Date"] = DateTime.Now;
                    r["Name"] = "";
                    r["DisplayName"] = "Due Tasks";
                    r["Status"] = "";
                    r["TSK_Cat"] = 0;
                    r["SortOrder"] = 0;

                    dtNew.Rows.Add(r);

					foreach(DataRow dr in dt.Rows )
					{
                        taskNum = "";
                        if (dr["Case_Number"] != DBNull.Value)
                        {
                            taskNum = dr["Case_Number"].ToString();
                        }
                        if (string.IsNullOrEmpty(taskNum))
						{
                            taskNum = "Task_" + dr["TSK_ID"].ToString();
						}
						DataRow[] rows = dt2.Select("Type_ID=" + dr["For_Type"]?.ToString());
						if (rows.Length > 0)
						{
							DataRow r2 = dtNew.NewRow();
                            r2["EditState"] = 0;
                            r2["TSK_ID"] = dr["TSK_ID"];
                            r2["ASSIGN_Date"] = dr["ASSIGN_Date"];
                            r2["Name"] = rows[0]["Name"];
                            if (dr["Due_Date"] != DBNull.Value)
                            {
                                DateTime t1 = DateTime.Now.Date;
                                DateTime t2 = Convert.ToDateTime(dr["Due_Date"]).Date;
                                if (t2 < t1)
                                {
                                    currentRow = 0;
                                }
                                else if (t2 == t1)
                                {
                                    currentRow = 1;
                                }
                                else
                                {
                                    currentRow = 2;
                                }
                            }
                            // lastRow only grows, so each header is added once, just before the
                            // first task of its group. When a group is skipped, its header is
                            // still added. For example, if the first task is due tomorrow, both
                            // "Tasks To Do" and "Scheduled Tasks" headers come before it.
                            if (lastRow < currentRow)
                            {
                                cnt = 0;
                                for (int index = lastRow + 1; index <= currentRow; index++)
                                {
                                    r = dtNew.NewRow();
                                    r["EditState"] = 0;
                                    r["TSK_ID"] = 0;
                                    r["ASSIGN_Date"] = DateTime.Now;
                                    r["Name"] = "";
                                    if (index == 1)
                                    {
                                        r["DisplayName"] = "Tasks To Do";
                                    }
                                    else if (index == 2)
                                    {
                                        r["DisplayName"] = "Scheduled Tasks";
                                    }
                                    r["Status"] = "";
                                    r["TSK_Cat"] = index;
                                    r["SortOrder"] = 0;

                                    dtNew.Rows.Add(r);
                                }
                                lastRow = currentRow;
                            }
                            // cnt restarts at 0 whenever a new group starts, so SortOrder numbers
                            // the tasks 1, 2, ... within their group.
                            cnt++;
                            r2["TSK_Cat"] = lastRow;
                            r2["SortOrder"] = cnt;
							if (dr["ASSIGN_Date"] != DBNull.Value)
							{
								r2["DisplayName"] = taskNum + " - " + rows[0]["Name"]?.ToString();
							}
							else
							{
								r2["DisplayName"] = taskNum + " - " + rows[0]["Name"]?.ToString();
							}
							if (dr["Status"] != DBNull.Value)
							{
								object obj = dr["Status"];
								// Status text is set only when the value comes back boxed as an
								// int; otherwise the Status cell is left unset.
								if(obj is int)
								{
									switch((int)obj)
									{
										case 14001:					
											r2["Status"] = "Task Created";
											break;
										
										case 14002:
											r2["Status"] = "Task Due";
											break;

										case 14003:
											r2["Status"] = "Task Completed";
											break;

										case 14004:
											r2["Status"] = "Task Closed";
											break;
									}
								}
							}

							dtNew.Rows.Add(r2);
						}
					}
                    // Adds any headers not reached yet, so all three groups are present even when
                    // the asset has no tasks.
                    for (int index = lastRow + 1; index <= 2; index++)
                    {
                        r = dtNew.NewRow();
                        r["EditState"] = 0;
                        r["TSK_ID"] = 0;
                        r["ASSIGN_Date"] = DateTime.Now;
                        r["Name"] = "";
                        if (index == 1)
                        {
                            r["DisplayName"] = "Tasks To Do";
                        }
                        else if (index == 2)
                        {
                            r["DisplayName"] = "Scheduled Tasks";
                        }
                        r["Status"] = "";
                        r["TSK_Cat"] = index;
                        r["SortOrder"] = 0;

                        dtNew.Rows.Add(r);
                    }

					return dtNew;
				}
				return null;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.GetTasklistInAsset Sql:" + sql);
				return null;
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
		}

		/// <summary>
		/// Fills the decommission text fields of an asset, finding each item by a case-insensitive
		/// name match. For assets the section id equals the type id, hence assetTypeId is passed
		/// twice. Values are written with Add_Num 1 into the committed tables.
		/// </summary>
		public static bool DemissionAsset(IContext context, long assetEntityId, DateTime dt)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				if (db.Open())
				{
                    int assetTypeId = GetTypeValue(context, assetEntityId, 0, (int) DocumentTypes.Asset, false);
                    DataTable dt2 = AssetData.GetElementBySctn(context, assetTypeId, assetTypeId, (int) DocumentTypes.Asset);
    				foreach(DataRow r2 in dt2.Rows)
	    			{
                        int itemId = 0;
                        string itemvalue = "";
                        if (r2["Name"].ToString().ToLower() == "date of decommission")
                        {
                            itemId = Convert.ToInt32(r2["Item_ID"]);
                            itemvalue = dt.ToString("yyyy-MM-dd HH:mm");
                        }
                        else if (r2["Name"].ToString().ToLower() == "decommissioned by")
                        {
                            itemId = Convert.ToInt32(r2["Item_ID"]);
                            itemvalue = Global.AppState.UserName.ToString();
                        }
                        else if (r2["Name"].ToString().ToLower() == "reason of decommission")
                        {
                            itemId = Convert.ToInt32(r2["Item_ID"]);
                            itemvalue = "Task is decommissioned";
                        }
                        if (itemId > 0)
                        {
                            // insert or ignore makes sure the row exists so that the following
                            // update always has a target.
                            sql = @"insert  or ignore into Dt_Text_Asset  (For_Asset, For_Sctn, For_Item, Add_Num) values (@AssetId, @For_Sctn, @For_Item, @Add_Num );";
                            db.ExecuteNonQuery(sql, new SqliteParameter("@AssetId", assetEntityId),
                                            new SqliteParameter("@For_Sctn", assetTypeId),
                                            new SqliteParameter("@For_Item", itemId),
                                            new SqliteParameter("@Add_Num", 1)
                                            );

                            sql = "update Dt_Text_Asset  set For_Text = @For_Text where For_Asset = @AssetId and For_Sctn = @For_Sctn and For_Item = @For_Item and Add_Num = @Add_Num  ";
                            db.ExecuteDataTable(sql, new SqliteParameter("@AssetId", assetEntityId),
                                            new SqliteParameter("@For_Sctn", assetTypeId),
                                            new SqliteParameter("@For_Item", itemId),
                                            new SqliteParameter("@For_Text", itemvalue),
                                            new SqliteParameter("@Add_Num", 1)
                                            );
                        }
                    }
                    // Marked as changed so that the next sync uploads the decommission.
                    db.ExecuteNonQuery("update Dt_Asset set Changed = 1 where AssetEntityID = @AssetId", new SqliteParameter("@AssetId", assetEntityId));

					return true;
				}
				return false;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.DemissionAsset Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

			return false;
		}

		/// <summary>
		/// Writes the replacement fields into the current asset and then sets Status 403 on its
		/// tasks. All tasks sharing the asset's origin id are updated; if there is none, only
		/// tsk_Id is. Item names are matched exactly, including case.
		/// </summary>
		public static bool SetReplaceAsset(IContext context, long tsk_Id, long currentEntityId, long replaceEntityId, string replaceEntityName, DateTime dt)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
			try
			{
				if (db.Open())
				{
                    int assetTypeId = GetTypeValue(context, currentEntityId, 0, (int) DocumentTypes.Asset, false);
                    DataTable dt2 = AssetData.GetElementBySctn(context, assetTypeId, assetTypeId, (int) DocumentTypes.Asset);
					// The tag is the text before the first space of replaceEntityName, so the name
					// must contain a space. For example, "A-100 - Pump" gives "A-100". Without a
					// space Substring throws and the method returns false.
					int i = replaceEntityName.IndexOf(' ');
					string assetTag = replaceEntityName.Substring(0, i);
    				foreach(DataRow r2 in dt2.Rows)
	    			{
                        int itemId = 0;
                        string itemvalue = "";
                        if (r2["Name"].ToString() == "Date of Replacement")
                        {
                            itemId = Convert.ToInt32(r2["Item_ID"]);
                            itemvalue = dt.ToString("yyyy-MM-dd HH:mm");
                        }
                        else if (r2["Name"].ToString() == "Replaced by")
                        {
                            itemId = Convert.ToInt32(r2["Item_ID"]);
                            itemvalue = Global.AppState.UserName.ToString();
                        }
						else if (r2["Name"].ToString() == "Replacement Tag Number")
						{
							itemId = Convert.ToInt32(r2["Item_ID"]);
							itemvalue = assetTag;
						}
                        if (itemId > 0)
                        {
                            sql = @"insert  or ignore into Dt_Text_Asset  (For_Asset, For_Sctn, For_Item, Add_Num) values (@AssetId, @For_Sctn, @For_Item, @Add_Num );";
                            db.ExecuteNonQuery(sql, new SqliteParameter("@AssetId", currentEntityId),
                                            new SqliteParameter("@For_Sctn", assetTypeId),
                                            new SqliteParameter("@For_Item", itemId),
                                            new SqliteParameter("@Add_Num", 1)
                                            );

                            sql = "update Dt_Text_Asset  set For_Text = @For_Text where For_Asset = @AssetId and For_Sctn = @For_Sctn and For_Item = @For_Item and Add_Num = @Add_Num  ";
                            db.ExecuteNonQuery(sql, new SqliteParameter("@AssetId", currentEntityId),
                                            new SqliteParameter("@For_Sctn", assetTypeId),
                                            new SqliteParameter("@For_Item", itemId),
                                            new SqliteParameter("@For_Text", itemvalue),
                                            new SqliteParameter("@Add_Num", 1)
                                            );
                        }
					}

                    // Marked as changed so that the next sync uploads the replacement fields.
                    db.ExecuteNonQuery("update Dt_Asset set Changed = 1 where AssetEntityID = @AssetId", new SqliteParameter("@AssetId", currentEntityId));

                    sql = " select EntityOriginId from Dt_Task_Entity where EntityId = @currentAssetId ;";
                    object o = db.ExecuteScalar(sql, new SqliteParameter("@currentAssetId", currentEntityId));
                    long originId = o == null || o == DBNull.Value ? 0 : Convert.ToInt32(o);
                    if (originId != 0)
                    {
                        sql = " select Tsk_Id from Dt_Task_Entity where EntityOriginId = @OriginId ; ";
                        DataTable dttask = db.ExecuteDataTable(sql, new SqliteParameter("@OriginId", originId));
                        if (dttask.Rows.Count > 0)
                        {
                            long tskId = 0;
                            foreach (DataRow dr in dttask.Rows)
                            {
                                tskId = Convert.ToInt64(dr["TSK_ID"]);
                                if (tskId != 0)
                                {
                                    sql = " update Dt_Task set Status = 403 where Tsk_Id = @tsk_id; ";
                                    db.ExecuteNonQuery(sql, new SqliteParameter("@tsk_id", tskId));
                                }
                            }
                        }
                    }
                    else
                    {
                        sql = " update Dt_Task set Status = 403 where Tsk_Id = @Tsk_Id; ";
                        db.ExecuteNonQuery(sql, new SqliteParameter("@Tsk_Id", tsk_Id));
                    }
                    // The task open in the editor keeps its status in the editing copy, which its save writes back.
                    db.ExecuteNonQuery(" update BF_Dt_Task set Status = 403 where Tsk_Id = @Tsk_Id; ", new SqliteParameter("@Tsk_Id", tsk_Id));
					return true;
				}
				return false;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.SetReplaceAsset Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

			return false;
		}

        /// <summary>
        /// A due date is assignDate plus hours; if assignDate is MinValue or MaxValue it is now
        /// plus hours. For example, 48 hours gives two days after assignment. The -999999 "no rule"
        /// value returns DateTime.MaxValue and writes nothing. The date is written to the committed
        /// Dt_Task, not the cache.
        /// </summary>
        public static DateTime UpdateDefaultDueDate(IContext context, long assetEntityId, long taskId, DateTime assignDate, int hours)
        {
            DateTime dueDate = DateTime.Now;
            if (assignDate != DateTime.MinValue
                && assignDate != DateTime.MaxValue
                && hours > -999999)
            {
                dueDate = assignDate.AddHours(hours);
            }
            else if (hours > -999999)
            {
                dueDate = dueDate.AddHours(hours);
            }
            if (hours <= -999999)
            {
                return DateTime.MaxValue;
            }
            DBConnect db = new DBConnect(context);
            string sql = "";
            try
            {
                if (db.Open())
                {
                    sql = "Update Dt_Task Set Due_Date=@DueDate where TSK_Id = @taskId;";
                    db.ExecuteNonQuery(sql, 
						new SqliteParameter("@taskId", taskId),
						new SqliteParameter("@dueDate", dueDate)
						);
                    return dueDate;
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.UpdateAssetTypeValue Sql:" + sql);
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Always -1, which GetDefaultHoursForDueDate treats as a wildcard site type.
        /// </summary>
        public static int GetSiteTypeByAssetId(IContext context, long assetEntityId)
        {
            return -1;  //current no way determine assetsite type implicitly.
        }

        /// <summary>
        /// Picks the SLA hours. A rule column holding -1 matches any value. Sorting AssetType,
        /// SiteType and Severity descending puts exact matches before wildcards, with asset type
        /// weighed first. For example, for asset type 7 and severity 2, a rule (AssetType 7,
        /// Severity -1) wins over (AssetType -1, Severity 2). -999999 means no rule applies.
        /// </summary>
        public static int GetDefaultHoursForDueDate(IContext context, int siteType, int Severity, long assetType)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM); 

			string sql = "";
			try
			{
				if (db.Open())
				{
                    sql = "select [Hours] from Asset_SLARules where SiteType in (@SiteType, -1) and Severity in (@Severity, -1) and AssetType in (@AssetType, -1) Order by AssetType desc, SiteType desc, Severity desc;"; 

					object o = db.ExecuteScalar(sql, 
                        new SqliteParameter("@SiteType", siteType),
                        new SqliteParameter("@Severity", Severity),
                        new SqliteParameter("@AssetType", assetType)
						);

					if (o != null)
					{
						return Convert.ToInt32(o);
					}
                    else
                    {
                        return -999999;
                    }
				}
			}
			catch ( Exception ex )
			{
                db.LogException(ex, "AssetData.GetDefaultHoursForDueDate Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

			return -999999;
        }

		public static bool UpdateAssetTypeValue(IContext context, long assetEntityId)
		{
			return UpdateAssetTypeValue(context, assetEntityId, true);
		}
		public static bool UpdateAssetTypeValue(IContext context, long assetEntityId, bool isCached)
		{
			DBConnect db = new DBConnect(context); 

			string sql = "";
            string table = "";
            if (isCached)
            {
                table = "BF_";
            }
            try
			{
				if (db.Open())
				{
					int assettypevalue = GetTypeValue(context, assetEntityId, 0, (int) DocumentTypes.Asset);
					DataTable dt = AssetData.GetType(context, 0, 0, (int) DocumentTypes.Asset);

					string assettype="";
					foreach (DataRow r in dt.Rows)
					{
						if (r["Type_ID"].ToString() == assettypevalue.ToString())
						{
							assettype = r["Name"].ToString();
							break;
						}
					}

					dt = AssetData.GetElementBySctn(context, assettypevalue, assettypevalue, (int) DocumentTypes.Asset);
					foreach(DataRow dr in dt.Rows)
					{
						int itemId = 0;
						if (dr["Name"].ToString().ToLower() == "asset type")
						{
							itemId = Convert.ToInt32(dr["Item_ID"]);
						}
						if (itemId > 0)
						{
                            sql = "insert  or ignore into " + table + "Dt_Text_Asset  (For_Asset, For_Sctn, For_Item, Add_Num) values (@AssetId, @For_Sctn, @For_Item, @Add_Num );";
							db.ExecuteNonQuery(sql, new SqliteParameter("@AssetId", assetEntityId),
								new SqliteParameter("@For_Sctn", assettypevalue),
								new SqliteParameter("@For_Item", itemId),
								new SqliteParameter("@Add_Num", 1)
								);

                            sql = "update " + table + "Dt_Text_Asset  set For_Text = @For_Text where For_Asset = @AssetId and For_Sctn = @For_Sctn and For_Item = @For_Item and Add_Num = @Add_Num  ";
							db.ExecuteDataTable(sql, new SqliteParameter("@AssetId", assetEntityId),
								new SqliteParameter("@For_Sctn", assettypevalue),
								new SqliteParameter("@For_Item", itemId),
								new SqliteParameter("@For_Text", assettype),
								new SqliteParameter("@Add_Num", 1)
								);
						}
					}

					return true;
				}
				return false;
			} 
			catch ( Exception ex )
			{
				db.LogException(ex, "AssetData.UpdateAssetTypeValue Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}

			return false;
		}

        public static void UpdateAssetTypeId(IContext context, long _assetEntityId, long typeId, bool isCached)
        {
            DBConnect db = new DBConnect(context); 
			string sql = "";
            string table = "";
            if (isCached)
            {
                table = "BF_";
            }
            try
			{
				if (db.Open())
				{
                    sql = "update " + table +  "Dt_Asset set For_Sctn=@typeId where AssetEntityID=@entityId;";
					db.ExecuteNonQuery(sql, 
						new SqliteParameter("@entityId", _assetEntityId), 
						new SqliteParameter("@typeId", typeId)
						);
				}
				return;
			} 
			catch ( Exception ex )
			{
                db.LogException(ex, "AssetData.UpdateAssetTypeId Sql:" + sql);
			}
			finally
			{
				db.Close();
				db.Dispose(); 
			}
        }

        /// <summary>
        /// Returns 401 when the task has no row or on error.
        /// </summary>
        public static int GetTaskStatus(IContext context, long tsk_id)
        {
            DBConnect db = new DBConnect(context); 
            string sql = "";
            try
            {
                if (db.Open())
                {
                    sql = "select Status from Dt_Task where TSK_ID=@taskId;";
                    object o = db.ExecuteScalar(sql, new SqliteParameter("@TaskId", tsk_id));

                    if (o != null)
                    {
                        return Convert.ToInt32(o);
                    }
                    else
                    {
                        return 401;
                    }
                }
                return 401;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetTaskStatus Sql:" + sql);
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            return 401;
        }

        public static int GetTaskTypeIdByName(IContext context, string name)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM); 
            string sql = "";
            try
            {
                if (db.Open())
                {
                    sql = "select Type_ID from TDy_Type where name =@name;";
                    object o = db.ExecuteScalar(sql, new SqliteParameter("@name", name));

                    if (o != null)
                    {
                        return Convert.ToInt32(o);
                    }
                    else
                    {
                        return -1;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetTaskTypeIdByName Sql:" + sql);
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            return -1;
        }

        /// <summary>
        /// Creates or completes the local rows linking a task to an asset. Every statement gets the
        /// full parameter set and uses only the names it needs. An asset row is added only for a
        /// device-created asset (negative entity id), and CreateDate is set only for a
        /// device-created task (negative task id).
        /// </summary>
        public static void CreateUpdateTask(IContext context, long assetId, long assetEntityId, int assetTypeId, long tsk_Id, int taskTypeId, string assetGuid, string taskGuid, long entityOriginId)
        {
            DBConnect db = new DBConnect(context); 
            ArrayList sqlArray = new ArrayList();
            try
            {
                if (db.Open())
                {
                    if (assetEntityId < 0)
                    {
                        sqlArray.Add("insert or ignore into Dt_Asset (AssetId, AssetEntityId, For_Sctn) values (@AssetId, @AssetEntityId, @Sctn_Id);");
                        sqlArray.Add("update Dt_Asset set EntityDateTime = @dt, Changed=1 where AssetId=@AssetId and AssetEntityId = @AssetEntityId; ");
                        if (assetGuid != "")
                        {
                            sqlArray.Add("update Dt_Asset set PP_Guid = @aguid where AssetId=@AssetId and AssetEntityId = @assetEntityId;");
                        }
                    }
                    sqlArray.Add("insert or ignore into Dt_Task (TSK_ID) values (@taskId);");
                    if (taskTypeId > 0)
                    {
                        sqlArray.Add("update Dt_Task set For_Type = @typeId, For_Group=@forGroup, Changed=1 where TSK_ID = @taskId;");
                    }
                    sqlArray.Add("insert or ignore into Dt_Task_Entity (EntityId, Tsk_ID, Add_Num) values(@AssetEntityId, @taskId, 1);");
                    // The trailing @AssetEntityId < 0 condition limits the origin id to
                    // device-created assets.
                    sqlArray.Add("update Dt_Task_Entity set EntityOriginId = @EntityOriginId where EntityId=@AssetEntityId and Tsk_ID=@taskId and @AssetEntityId < 0;");
                    if (tsk_Id < 0)
                    {
                        sqlArray.Add("update Dt_Task set CreateDate = @dt, Changed=1 where TSK_ID = @taskId; ");
                    }
                    if (taskGuid != "")
                    {
                        sqlArray.Add("update Dt_Task set PP_Guid = @tguid where TSK_ID = @taskId;");
                    }

                    foreach (string sql in sqlArray)
                    {
                        db.ExecuteScalar(sql, 
							new SqliteParameter("@AssetId", assetId),
							new SqliteParameter("@AssetEntityId", assetEntityId),
							new SqliteParameter("@Sctn_Id", assetTypeId),
							new SqliteParameter("@taskId", tsk_Id),
							new SqliteParameter("@typeId", taskTypeId),
							new SqliteParameter("@forGroup", Global.AppState.SiteId),
							new SqliteParameter("@dt", DateTime.Now),
							new SqliteParameter("@aguid", assetGuid),
							new SqliteParameter("@tguid", taskGuid),
							new SqliteParameter("@EntityOriginId", entityOriginId)
							);
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.CreateSelfTask Sql:");
                return;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

		/// <summary>
		/// Points every entity link of the task at the given asset and marks the task changed so it
		/// is uploaded again.
		/// </summary>
		public static void ResetAssetForTask(IContext context, long assetid, long assetEntityid, long entityOriginId, long taskId)
		{
			DBConnect db = new DBConnect(context); 
			string sql = "";
			try
			{
				if (db.Open())
				{
					sql = "insert into Dt_Task_Entity (Tsk_Id) select @taskId where not exists (select 1 from Dt_Task_Entity where tsk_Id = @taskId); update Dt_Task_Entity set EntityId = @assetEntityId, EntityOriginId = @entityOriginId where tsk_Id = @taskId; update Dt_Task set Changed=1 where Tsk_Id=@taskId; ";
					db.ExecuteNonQuery(sql,
                                        new SqliteParameter("@assetEntityId", assetEntityid),
										new SqliteParameter("@entityOriginId", entityOriginId),
										new SqliteParameter("@taskId", taskId));
				}
				return;
			}
			catch (Exception ex)
			{
				db.LogException(ex, "AssetData.ResetAssetForTask Sql:" + sql);
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

        /// <summary>
        /// Only assets have default photos, so other modes always return false.
        /// </summary>
        public static bool ExistedDefaultPhoto(IContext context, long docId, int assetMode, bool IsCached)
        {
            if (assetMode != (int) DocumentTypes.Asset)
            {
                return false;
            }
            DBConnect db = new DBConnect(context);
            string sql = "";
            string table = "";
            if (IsCached)
            {
                table = "BF_";
            }
            try
            {
                if (db.Open())
                {
                    sql = "select * from " + table + "Dt_Image_Asset where For_Asset=@For_Asset and IsDefault = 1";

                    DataTable dt = db.ExecuteDataTable(sql, new SqliteParameter("@For_Asset", docId));
                    if (dt != null)
                    {
                        return dt.Rows.Count > 0;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetTaskTypeIdByName Sql:" + sql);
                return false;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate LayerId. The error is logged and the layers read so
        /// far are returned.
        /// </summary>
        public static Dictionary<int, string> GetMapLayers(IContext context)
        {
            DBConnect db = new DBConnect(context, DBLib.SYSTEM);
            Dictionary<int, string> d = new Dictionary<int, string>();
            try
            {
                if (db.Open())
                {
                    using (SqliteDataReader reader = db.ExecuteReader("select * from TDy_Layers"))
                    {
                        while (reader.Read())
                        {
                            int id = Convert.ToInt32(reader["LayerId"]);
                            String name = Convert.ToString(reader["LayerName"]);

                            d.Add(id, name);
                        }
                    }
                }
                return d;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetMapLayers");
            }
            finally
            {
                db.Close();
				db.Dispose();
            }
            return d;
        }

		/// <summary>
		/// Empties every BF_ editing table, voice tables included, discarding any unsaved edit.
		/// </summary>
		public static void RemoveAMCache(IContext context)
		{
            string sql = @"
                begin transaction;

                delete  from BF_Dt_Asset;
                delete  from BF_Dt_Option_Asset;
                delete  from BF_Dt_Text_Asset;
                delete  from BF_Dt_Image_Asset;
                delete  from BF_Dt_Voice_Asset;
                delete  from BF_Dt_Task;
                delete  from BF_Dt_Option_Task;
                delete  from BF_Dt_Text_Task;
                delete  from BF_Dt_Image_Task;
                delete  from BF_Dt_Voice_Task;
                delete  from BF_Dt_Task_Entity;

                commit;
            ";
			DBConnect db = new DBConnect(context);
			try
			{
				if (db.Open())
				{
					db.ExecuteNonQuery(sql);
				}
				return;
			} 
			catch ( Exception ex )
			{
				if (context != null)
				{
					context.LogDebug("Error in AssetData.RemoveAMCache: " + ex.ToString());
					db.LogException(ex, "AssetData.RemoveAMCache Sql:" + sql);
				}
				return;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}

        public static DataTable GetTicketByTaskId(IContext context, long taskId, bool IsCached)
        {
            DBConnect db = new DBConnect(context);
            string sql = "";
            string table = "";
            if (IsCached)
            {
                table = "BF_";
            }
            try
            {
                if (db.Open())
                {
                    sql = "select a.* from " + table + "Dt_Ticket a inner join " + table + "Dt_Task b on a.Ticket_Id = b.For_Ticket where Tsk_Id=@TaskId";

                    return db.ExecuteDataTable(sql, new SqliteParameter("@TaskId", taskId));
                }
                return null;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetTicketByTaskId Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

        public static DataTable GetTicketByTicketId(IContext context, long ticketId, bool IsCached)
        {
            DBConnect db = new DBConnect(context);
            string sql = "";
            string table = "";
            if (IsCached)
            {
                table = "BF_";
            }
            try
            {
                if (db.Open())
                {
                    sql = "select * from " + table + "Dt_Ticket where Ticket_Id=@TicketId";

                    return db.ExecuteDataTable(sql, new SqliteParameter("@TicketId", ticketId));
                }
                return null;
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AssetData.GetTicketByTicketId Sql:" + sql);
                return null;
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }

		/// <summary>
		/// Checks by origin id, so an asset counts as present even when its entity id differs.
		/// </summary>
		public static bool IsAssetDownloaded(IContext context, long entityOriginId, bool IsCached)
		{
			DBConnect db = new DBConnect(context);
			string sql = "";
			string table = "";
			if (IsCached)
			{
				table = "BF_";
			}
			try
			{
				if (db.Open())
				{
					sql = "select * from " + table + "Dt_Asset where EntityOriginId=@entityOriginId";

					DataTable dt= db.ExecuteDataTable(sql, new SqliteParameter("@entityOriginId", entityOriginId));
					if (dt != null && dt.Rows.Count > 0)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			catch (Exception ex)
			{
				db.LogException(ex, "AssetData.IsAssetDownloaded Sql:" + sql);
				return false;
			}
			finally
			{
				db.Close();
				db.Dispose();
			}
		}
	}
}
