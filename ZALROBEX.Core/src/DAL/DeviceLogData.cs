/*
 * Keeps a device record and an action log in two local SQLite tables, Dt_DeviceInfo and
 * Dt_DeviceLog, through DBConnect. InitDeviceInfo writes the device row and UpdateDeviceInfo
 * refreshes its network fields. AddDeviceLog appends one entry per call and DeleteDeviceLog
 * empties the log. GetLogData reads both tables back as one DataSet. Every method opens its own
 * connection, logs any exception instead of throwing it, and closes and disposes the connection in
 * a finally block.
 */
using System;
using System.Linq;
using System.Data;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DL;

namespace ZALROBEX.Core.DAL
{
    public class DeviceLogData
    {
        /**
           * @purpose init Device Info
        */
        public static void InitDeviceInfo(IContext context)
        {
            // The finally block closes and disposes the connection on every path, including when
            // Open returns false. Exceptions are only logged, so a caller cannot tell whether the
            // write took place.
            var dbCon = new DBConnect(context);
            try
            {
                if (dbCon.Open())
                {
                    // Deleting before inserting leaves the table with exactly one row, and both
                    // statements run in a single ExecuteNonQuery call. IsUpdated starts out false.
                    string sql = @"delete from Dt_DeviceInfo;insert into Dt_DeviceInfo (FactoryDeviceId, OemInfo, SN, OS, NetFramework, DeviceToken, ZalrobexVersion, IsUpdated) 
									values (@FactoryDeviceId, @OemInfo, @SN, @OS, @NetFramework, @DeviceToken, @ZalrobexVersion, @IsUpdated)";

                    SqliteParameter[] parameters = { new SqliteParameter("@FactoryDeviceId", DeviceInfo.DeviceID),
													 new SqliteParameter("@OemInfo", DeviceInfo.DeviceModel),
                                                     new SqliteParameter("@SN", DeviceInfo.SerialNumber),
													 new SqliteParameter("@OS", DeviceInfo.OS),
													 new SqliteParameter("@NetFramework", DeviceInfo.NetFramework),
													 new SqliteParameter("@DeviceToken", Global.AppState.DeviceToken ?? ""), // not nullable
													 new SqliteParameter("@ZalrobexVersion", Global.AppState.ZalroBexVersion),
                                                     new SqliteParameter("@IsUpdated",false)
                                               };
                    dbCon.ExecuteNonQuery(sql, parameters);
                }
            }
            catch (Exception ex)
            {
                dbCon.LogException(ex, "DeviceLogData.InitDeviceInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }


        /**
         * @purpose update Device Info
         */
        public static void UpdateDeviceInfo(IContext context)
        {
            var dbCon = new DBConnect(context);
            try
            {
                if (dbCon.Open())
                {
                    // There is no WHERE clause, so every row in the table is updated. After
                    // InitDeviceInfo that is the single device row; if InitDeviceInfo has not run,
                    // the table is empty and nothing changes. IsUpdated is reset to false.
                    string sql = @"update Dt_DeviceInfo set ConnectionState = @ConnectionState, NetFramework = @NetFramework, MacAddress = @MacAddress, IPAddress = @IPAddress, IsUpdated = @IsUpdated";

                    SqliteParameter[] parameters = { new SqliteParameter("@ConnectionState", DeviceInfo.ConnectionState),
													 new SqliteParameter("@NetFramework", DeviceInfo.NetFramework),
													 new SqliteParameter("@MacAddress", DeviceInfo.MacAddress),
													 new SqliteParameter("@IPAddress", DeviceInfo.IPAddress),
                                                     new SqliteParameter("@IsUpdated",false)
                                               };
                    dbCon.ExecuteNonQuery(sql, parameters);
                }
            }
            catch (Exception ex)
            {
                dbCon.LogException(ex, "DeviceLogData.UpdateDeviceInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }

		/**
         * @purpose add Device Log
         */
		public static void AddDeviceLog(IContext context, string action)
        {
            var dbCon = new DBConnect(context);
            try
            {
                if (dbCon.Open())
                {
					// Each call appends one row. Nothing here trims the table; only
					// DeleteDeviceLog removes rows.
					string sql = @"insert into Dt_DeviceLog (FactoryDeviceId, SiteId, UserId, Action, SiteDate, UtcDate, VirtualMemory, PhysicalMemory, ConnectionState, MacAddress, IPAddress, DeviceToken) values (@FactoryDeviceId, @SiteId, @UserId, @Action, @SiteDate, @UtcDate, @VirtualMemory, @PhysicalMemory, @ConnectionState, @MacAddress, @IPAddress, @DeviceToken)";

                    // SiteDate comes from the device's local clock and UtcDate from UTC. Both are
                    // stored as zero-padded 24-hour text, so sorting the strings also sorts by
                    // time.
                    SqliteParameter[] parameters = { new SqliteParameter("@FactoryDeviceId", DeviceInfo.DeviceID),
													 new SqliteParameter("@SiteId", Global.AppState.SiteId),
													 new SqliteParameter("@UserId", Global.AppState.UserId),
													 new SqliteParameter("@Action", action),
                                                     new SqliteParameter("@SiteDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                                                     new SqliteParameter("@UtcDate", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")),
													 new SqliteParameter("@VirtualMemory", DeviceInfo.VirtualMemory),
													 new SqliteParameter("@PhysicalMemory", DeviceInfo.PhysicalMemory),
													 new SqliteParameter("@ConnectionState", DeviceInfo.ConnectionState),
													 new SqliteParameter("@MacAddress", DeviceInfo.MacAddress),
													 new SqliteParameter("@IPAddress", DeviceInfo.IPAddress),
													 new SqliteParameter("@DeviceToken", Global.AppState.DeviceToken ?? "") // not nullable
                                               };
                    dbCon.ExecuteNonQuery(sql, parameters);
                }
            }
            catch (Exception ex)
            {
				// Unlike the other methods, this one also writes the full exception to the debug
				// log before the DBConnect log.
				context.LogDebug(ex.ToString());
                dbCon.LogException(ex, "DeviceLogData.AddDeviceLog");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }

		/**
         * @purpose delete Device Log
         */
		public static void DeleteDeviceLog(IContext context)
        {
            var dbCon = new DBConnect(context);
            try
            {
                if (dbCon.Open())
                {
					// Without a filter, every log row is removed; the device row in Dt_DeviceInfo
					// is left alone.
					string sql = @"delete from Dt_DeviceLog";

                    dbCon.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                dbCon.LogException(ex, "DeviceLogData.DeleteDeviceLog");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }

		/// <summary>
        /// Get Both Tables
        /// </summary>
		public static DataSet GetLogData(IContext context)
        {
            var dbCon = new DBConnect(context);
			var ds = new DataSet();
            try
            {
                if (dbCon.Open())
                {
                    string sql = @"select * from Dt_DeviceInfo";
                    DataTable dtInfo = dbCon.ExecuteDataTable(sql);
                    // A null table is skipped rather than added. If the info query fails but the
                    // log query succeeds, the log table ends up at index 0, so callers that read
                    // tables by position should check table names.
                    if (dtInfo != null)
                    {
                        ds.Tables.Add(dtInfo);
                    }

                    sql = @"select * from Dt_DeviceLog";
                    DataTable dtLog = dbCon.ExecuteDataTable(sql);
                    if (dtLog != null)
                    {
                        ds.Tables.Add(dtLog);
                    }

                    // Returning from inside the try still runs the finally block, so the
                    // connection is closed before the caller receives the DataSet.
                    return ds;
                }
            }
            catch (Exception ex)
            {
				context.LogDebug(ex.ToString());
                dbCon.LogException(ex, "LogData.GetData");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
            // This is reached only when Open returns false or an exception was caught, so null
            // signals failure. A non-null but empty DataSet means both queries returned null.
            return null;
        }
    }
}
