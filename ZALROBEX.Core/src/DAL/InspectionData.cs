/*
 * Keeps inventory reference data in a local SQLite database and reads it back as DataViews or a
 * single name. UpdateInspectionData replaces the users, actions, persons and dispositions tables
 * from a DataSet inside one transaction. Each Get method opens its own DBConnect, runs one query
 * and hands back the result. Every method closes and disposes its connection in finally. Errors
 * are logged through DBConnect.LogException and surface as false, null or an empty string instead
 * of exceptions.
 */
using System;
using System.Collections.Generic;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;
using System.Text;
using Android.Content;
using Android.Locations;
using System.Data;

using System.Data.Common;

namespace ZALROBEX.Core.DAL
{
    public class InspectionData
    {
        /// <summary>
        /// Tables are read by position: 0 holds users, 1 holds actions, 2 (optional) holds persons
        /// and 3 (optional) holds dispositions, each with the column names used below. A DataSet
        /// with only one table makes Tables[1] throw, which is caught and logged, and the method
        /// returns false.
        /// </summary>
        public static bool UpdateInspectionData(IContext context, DataSet data)
        {
            if (data == null || data.Tables.Count == 0)
            {
                return false;
            }

            var db = new DBConnect(context);
            StringBuilder sb = new StringBuilder();
            try
            {
                // The null check only guards the debug log; DBConnect is still built with whatever
                // context was passed.
                if (context != null)
                {
                    context.LogDebug("Update inventory users");
                }
                if (db.Open())
                {
                    // All deletes and inserts run in one transaction, and CommitTransaction is
                    // reached only if every statement succeeds.
                    db.StartTransaction();

                    //Insert Users
                    db.ExecuteNonQuery("delete from InventoryUsers");
                    foreach (DataRow row in data.Tables[0].Rows)
                    {
                        db.ExecuteNonQuery("insert into InventoryUsers (UserId, FullName) values (@UserId, @FullName)", new SqliteParameter("@UserId", row["UserId"]), new SqliteParameter("@FullName", row["FullName"]));
                    }

                    //Insert actions
                    db.ExecuteNonQuery("delete from InventoryActions");
                    foreach (DataRow row in data.Tables[1].Rows)
                    {
                        db.ExecuteNonQuery("insert into InventoryActions (ActionId, ActionName) values (@ActionId, @ActionName)", new SqliteParameter("@ActionId", row["ActionId"]), new SqliteParameter("@ActionName", row["ActionName"]));
                    }

                    //Insert Persons
                    db.ExecuteNonQuery("delete from InventoryPersons");
                    // The table is cleared even when the DataSet has no third table, so a
                    // two-table DataSet leaves InventoryPersons empty.
                    if (data.Tables.Count > 2)
                    {
                        foreach (DataRow row in data.Tables[2].Rows)
                        {
                            db.ExecuteNonQuery("insert into InventoryPersons (UserId, FullName) values (@UserId, @FullName)", new SqliteParameter("@UserId", row["UserId"]), new SqliteParameter("@FullName", row["FullName"]));
                        }
                    }

                    //Insert Dispositions
                    db.ExecuteNonQuery("delete from InventoryDispositions");
                    // The same applies here: with fewer than four tables, InventoryDispositions is
                    // emptied and nothing is inserted.
                    if (data.Tables.Count > 3)
                    {
                        foreach (DataRow row in data.Tables[3].Rows)
                        {
                            db.ExecuteNonQuery("insert into InventoryDispositions (DispositionID, DispositionName) values (@DispositionID, @DispositionName)",
                                new SqliteParameter("@DispositionID", row["DispositionID"]), new SqliteParameter("@DispositionName", row["DispositionName"]));
                        }
                    }

                    db.CommitTransaction();

                    return true;
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "InspectionData.UpdateInspectionData");
            }
            finally
            {
                // This also runs after the successful return true, so the connection is closed
                // once the commit is done.
                db.Close();
                db.Dispose();
            }

            // Reached when Open fails or when an exception was caught.
            return false;
        }

        public static DataView GetInventoryUserView(IContext context)
        {
            var db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    // Users come back sorted by FullName. Null means the open failed or the query
                    // threw.
                    return db.ExecuteDataTable("select * from InventoryUsers order by FullName").DefaultView;
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "InspectionData.GetInventoryUserView");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return null;
        }

        public static DataView GetInventoryActionView(IContext context)
        {
            var db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    // There is no order by clause, so rows come back in whatever order SQLite
                    // returns them.
                    return db.ExecuteDataTable("select * from InventoryActions").DefaultView;
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "InspectionData.GetInventoryActionView");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return null;
        }

        public static DataView GetInventoryDispositionView(IContext context)
        {
            var db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    var sql = "select * from InventoryDispositions";
                    var retval= db.ExecuteDataTable(sql);
                    // A placeholder row with DispositionID -1 and an empty name is inserted at
                    // index 0, giving the view a blank first entry. It exists only in the returned
                    // table, never in the database.
                    var row = retval.NewRow();
                    row["DispositionID"] = -1;
                    row["DispositionName"] = "";
                    retval.Rows.InsertAt(row, 0);
                    return retval.DefaultView;
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "InspectionData.GetInventoryDispositionView");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return null;
        }

        public static DataView GetPersonView(IContext context, string term, int top)
        {
            var db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    // The aliases give callers generic FieldValue and FieldName columns instead of
                    // the table's own names.
                    var sql = "select UserId as FieldValue, FullName as FieldName from InventoryPersons";
                    var parameters = new List<SqliteParameter>();
                    if (!string.IsNullOrEmpty(term))
                    {
                        sql += " where FullName like @Term";
                        // The term is wrapped in % for a substring match. For example, "ann"
                        // becomes "%ann%" and matches "Joanna". A null or empty term skips the
                        // where clause and lists everyone.
                        parameters.Add(new SqliteParameter("@Term", "%" + term + "%"));
                    }
                    // top is an int formatted into the SQL text. For example, top = 20 appends "
                    // order by FullName limit 20".
                    sql += string.Format(" order by FullName limit {0}", top);
                    return db.ExecuteDataTable(sql, parameters.ToArray()).DefaultView;
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "InspectionData.GetPersonView");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }

            return null;
        }

        public static string GetPersonName(IContext context, int userId)
        {
            var db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    var obj= db.ExecuteScalar("select FullName from InventoryPersons where UserId = @UserId", new SqliteParameter("@UserId", userId));
                    // Only a non-null scalar is converted. Every other outcome falls through to
                    // the empty string.
                    if (obj != null)
                    {
                        return obj.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "InspectionData.GetPersonView");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            // An empty string covers three cases: no matching UserId, a failed open, or a logged
            // exception.
            return "";
        }
    }
}
