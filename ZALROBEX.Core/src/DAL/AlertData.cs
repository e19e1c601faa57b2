/*
 * Stores and reads alert rows in the local Alerts table. Each method opens its own DBConnect, logs
 * and swallows any exception, and closes and disposes the connection in a finally block.
 * UpdateAlerts appends rows, ContainAlerts and GetAlerts look only at rows flagged bServerChanged
 * = 1, and DeleteAlerts clears the table regardless of that flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;

namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// This class gets & sets data in the application database.
    /// </summary>
    public class AlertData
    {
        /// <summary>
        /// Set alerts into the database
        /// </summary>
        public static void UpdateAlerts(IContext context, DataTable dt)
        {
            // Returning here means no connection is opened for an empty table.
            if (dt.Rows.Count == 0)           // DataTable has no rows
                return;

            DBConnect dbc = new DBConnect(context);
            try
            {
                StringBuilder sb = new StringBuilder();
                List<SqliteParameter> parameters = new List<SqliteParameter>();
                int i = 0;
                foreach (DataRow row in dt.Rows)
                {
                    // Each row gets its own indexed parameter names so the whole batch runs as one
                    // command; two rows give @type0 through @changed0 and then @type1 through
                    // @changed1.
                    sb.AppendFormat("insert into Alerts (Alert_Type, Post_Cat, Assignment_Names, bServerChanged) values (@type{0}, @cat{0}, @names{0}, @changed{0});", i);
                    parameters.Add(new SqliteParameter("@type" + i, row["Alert_Type"]));
                    parameters.Add(new SqliteParameter("@cat" + i, row["Post_Cat"]));
                    parameters.Add(new SqliteParameter("@names" + i, row["Assignment_Names"]));
                    parameters.Add(new SqliteParameter("@changed" + i, row["bServerChanged"]));
                    i++;
                }
                // If Open returns false, the built batch is dropped and nothing is logged.
                if (dbc.Open())
                    dbc.ExecuteNonQuery(sb.ToString(), parameters.ToArray());
            }
            catch(Exception ex)
            {
                // Exceptions are logged, not rethrown, so callers cannot tell a failed insert from
                // a successful one.
                dbc.LogException(ex, "AlertData.UpdateAlerts");
            }
            finally
            {
                dbc.Close();
                dbc.Dispose();
            }
        }

        public static bool ContainAlerts(IContext context)
        {
            DBConnect dbc = new DBConnect(context);
            try
            {
                if (dbc.Open())
                {
                    string sql = @"Select 1 From Alerts where bServerChanged = 1 limit 1";
                    object oRet = dbc.ExecuteScalar(sql);
                    // Yields true only when the scalar's text is "1"; no matching row, a failed
                    // open or an exception all give false.
                    return oRet != null && oRet.ToString() == "1";
                }
            }
            catch (Exception ex)
            {
                dbc.LogException(ex, "AlertData.ContainAlerts");
            }
            finally
            {
                dbc.Close();
                dbc.Dispose();
            }
            return false;
        }

        public static DataTable GetAlerts(IContext context)
        {
            DBConnect dbc = new DBConnect(context);
            try
            {
                if (dbc.Open())
                {
                    string sql = @"Select * From Alerts where bServerChanged = 1";
                    // The finally block still closes and disposes the connection after this
                    // return.
                    return dbc.ExecuteDataTable(sql);
                }
            }
            catch (Exception ex)
            {
                dbc.LogException(ex, "AlertData.GetAlerts");
            }
            finally
            {
                dbc.Close();
                dbc.Dispose();
            }
            // Null means the open failed or an exception was logged, which differs from an empty
            // table, meaning no flagged alerts.
            return null;
        }

        public static void DeleteAlerts(IContext context)
        {
            DBConnect dbc = new DBConnect(context);
            try
            {
                if (dbc.Open())
                {
                    // Removes every row, including those not flagged bServerChanged.
                    string sql = "delete from Alerts";
                    dbc.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                dbc.LogException(ex, "AlertData.DeleteAlerts");
            }
            finally
            {
                dbc.Close();
                dbc.Dispose();
            }
        }
    }
}
