/*
 * Writes, reads and clears rows of the local ErrorLog table. Each entry records the local time,
 * the user name from Global.AppState, the source, the message, the device MAC address and the time
 * zone's standard name, with IsOnHandheld set to 1 and IsUploaded to 0. Failures go to
 * context.LogDebug when a context is given and are never rethrown or written back to the database.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.DAL
{
    public class ErrorLogData
    {
        /// <summary>
        /// Logs on a connection the caller owns: it calls Open but leaves Close and Dispose to the
        /// caller. If Open returns false, the entry is dropped silently.
        /// </summary>
        public static void AddErrorLog(IContext context, DBConnect db, string message, string source)
        {
            try
            {
                if (db.Open())
                {
                    string strSQL = "insert into ErrorLog (TimeOccured, LoginUserName, Source, Message, IsOnHandheld, IsUploaded, MacAddress, TZName) values (@TimeOccured, @LoginUserName, @Source, @Message, 1, 0, @MacAddress, @TZName)";
                    db.ExecuteNonQuery(strSQL, new SqliteParameter("@TimeOccured", DateTime.Now),
                                        new SqliteParameter("@LoginUserName", Global.AppState.UserName),
                                        new SqliteParameter("@Source", source),
                                        new SqliteParameter("@Message", message),
                                        new SqliteParameter("@MacAddress", DeviceInfo.MacAddress),
                                        new SqliteParameter("@TZName", TimeZone.CurrentTimeZone.StandardName));
                }
            }
            catch (Exception exp)
            {
                if (context != null) context.LogDebug(exp.ToString());
            }
        }

        /// <summary>
        /// Supplies its own connection. The other overload catches its own exceptions, so Close and
        /// Dispose are reached without a finally.
        /// </summary>
        public static void AddErrorLog(IContext context, string message, string source)
        {
            DBConnect dbConnect = new DBConnect(context);
            AddErrorLog(context, dbConnect, message, source);
            dbConnect.Close();
            dbConnect.Dispose();
        }

        public static void DeleteErrorLog(IContext context)
        {
            DBConnect dbConnect = new DBConnect(context);

            try
            {
                if (dbConnect.Open())
                {
                    string strSQL = @"delete from ErrorLog";
                    dbConnect.ExecuteNonQuery(strSQL);
                }
            }
            catch (Exception exp)
            {
                if (context != null) context.LogDebug(exp.ToString());
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }
        }

        /// <summary>
        /// Returns all rows in a DataSet whose single table is renamed ErrorLog, or an empty
        /// DataSet when ExecuteDataTable returns null. Null is returned when Open fails or an
        /// exception occurs.
        /// </summary>
        public static DataSet GetErrorLog(IContext context)
        {
            DBConnect dbConnect = new DBConnect(context);
            DataSet ds = new DataSet();

            try
            {
                if (dbConnect.Open())
                {
                    string strSQL = @"select * from ErrorLog";
                    DataTable dt = dbConnect.ExecuteDataTable(strSQL);
                    if (dt != null)
                    {
                        dt.TableName = "ErrorLog";
                        ds.Tables.Add(dt);
                    }
                    return ds;
                }
            }
            catch (Exception exp)
            {
                if (context != null) context.LogDebug(exp.ToString());
            }
            finally
            {
                dbConnect.Close();
                dbConnect.Dispose();
            }

            return null;
        }
    }
}
