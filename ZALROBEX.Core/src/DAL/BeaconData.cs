/*
 * Reads, appends and clears rows of the BeaconLog table in the local SQLite database. Each method
 * opens its own DBConnect and closes and disposes it in its finally block, so no connection is
 * shared between calls. Exceptions are logged and swallowed, so callers get no error: GetLogData
 * returns null, and AddLog and DeleteLog simply return. AddLog leaves out any beacon, matched by
 * UUID, Major and Minor, that already has a row logged within the last
 * ServerSettings.BeaconLogInterval seconds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.DAL
{
	public class BeaconData
	{
		/// <summary>
		/// Returns the whole BeaconLog table, or null when the connection does not open, the query
		/// fails, or the table has no rows, so callers see an empty log as null.
		/// </summary>
		public static DataSet GetLogData(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			try
			{
				if (dBConnect.Open())
				{
					DataSet dataSet = dBConnect.ExecuteDataSet("select * from BeaconLog");
					if (dataSet != null && dataSet.Tables.Count != 0 && dataSet.Tables[0].Rows.Count != 0)
					{
						return dataSet;
					}
				}
			}
			catch (Exception ex)
			{
				context.LogDebug(ex.ToString());
				dBConnect.LogException(ex, "BeaconData.GetLogData");
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
			return null;
		}

		/// <summary>
		/// Adds one row per entry in logs, keeping the list order in LogIndex. Each row is stamped
		/// with the current time and the user and site from Global.AppState.
		/// </summary>
		public static void AddLog(IContext context, List<BeaconLog> logs)
		{
			DBConnect dBConnect = new DBConnect(context);
			try
			{
				if (dBConnect.Open())
				{
					int added = 0;
					DateTime now = DateTime.Now;
					// Example: with an interval of 60 seconds at 10:05:00, the cutoff is 10:04:00.
					now = now.AddSeconds(-ServerSettings.BeaconLogInterval);
					// DateLogged is written in this same text format, so the later text comparison
					// against the cutoff orders by time.
					string cutoff = now.ToString("yyyy-MM-dd HH:mm:ss");
					for (int i = 0; i < logs.Count; i++)
					{
						BeaconLog log = logs[i];
						// The insert runs only when no row for the same UUID, Major and Minor is
						// newer than the cutoff. The entries are inserted one after another, so a
						// second entry for the same beacon in one list is skipped, because the
						// first entry's fresh DateLogged is already past the cutoff.
						string cmdText = "\r\n\t\t\t\t\t\t\tinsert into BeaconLog (DateLogged, UserId, SiteId, UUID, Major, Minor, MacAddress, RSSI, Identifier, LogIndex) \r\n\t\t\t\t\t\t\tselect @DateLogged, @UserId, @SiteId, @UUID, @Major, @Minor, @MacAddress, @RSSI, @Identifier, @LogIndex\r\n\t\t\t\t\t\t\twhere not exists (select 1 from BeaconLog where UUID = @UUID and Major = @Major and Minor = @Minor and DateLogged > @DateEnded)\r\n\t\t\t\t\t\t";
						// A skipped insert affects 0 rows, so added counts only rows actually added.
						added += dBConnect.ExecuteNonQuery(cmdText, new SqliteParameter[11]
						{
							new SqliteParameter("@DateLogged", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
							new SqliteParameter("@UserId", Global.AppState.UserId),
							new SqliteParameter("@SiteId", Global.AppState.SiteId),
							new SqliteParameter("@UUID", log.UUID),
							new SqliteParameter("@Major", log.Major),
							new SqliteParameter("@Minor", log.Minor),
							new SqliteParameter("@MacAddress", log.MacAddress),
							new SqliteParameter("@RSSI", log.Rssi),
							new SqliteParameter("@Identifier", log.Identifier),
							new SqliteParameter("@LogIndex", i),
							new SqliteParameter("@DateEnded", cutoff)
						});
					}
					if (added != 0)
					{
						Console.WriteLine($"Add beacon log - {added}");
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				dBConnect.LogException(ex, "BeaconData.AddLog");
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}

		public static void DeleteLog(IContext context)
		{
			DBConnect dBConnect = new DBConnect(context);
			try
			{
				if (dBConnect.Open())
				{
					// Has no where clause, so every logged beacon row is removed.
					string sql = "delete from BeaconLog";
					dBConnect.ExecuteNonQuery(sql);
				}
			}
			catch (Exception ex)
			{
				dBConnect.LogException(ex, "BeaconData.DeleteLog");
			}
			finally
			{
				dBConnect.Close();
				dBConnect.Dispose();
			}
		}
	}
}
