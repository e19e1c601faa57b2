/*
 * Stores WiFi scan results in the local WifiData table, reads them all back as a DataSet, and
 * deletes them all. Each method opens its own DBConnect and logs any exception through it instead
 * of throwing. The connection is closed and disposed in finally whether or not the work succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;

namespace ZALROBEX.Core.DAL
{
    public class WifiData
    {
        /// <summary>
        /// Writes one row per WiFiInfo. SSID, BSSID and RSSI come from each entry, while
        /// checkpoint, route checkpoint, site, time, zone, employee and shift are repeated on every
        /// row. An empty list writes nothing. An exception, such as from a null list, is logged and
        /// ends the loop, so entries after the failing one are not written.
        /// </summary>
        public static void AddWifiInfo(IContext context, long siteID, string dateTime, string timeZone,
            int checkPointID, long routeCheckPointID, int emplID, long shiftID, List<WiFiInfo> wifiList)
        {
            DBConnect dbCon = new DBConnect(context);
            try
            {
                if (dbCon.Open())
                {
                    // The statement text is built once and reused with fresh parameters for each
                    // entry.
                    String insertStatement = @"Insert Into WifiData (SSID, BSSID, RSSI, CheckpointID, RouteCheckpointID, SiteID, DateTime, TimeZone, EmplID, ShiftID)
                        Values (@SSID, @BSSID, @RSSI, @CheckpointID, @RouteCheckpointID, @SiteID, @DateTime, @TimeZone, @EmplID, @ShiftID)";

                    foreach (WiFiInfo wifi in wifiList)
                    {
                        dbCon.ExecuteNonQuery(insertStatement,
                            new SqliteParameter("@SSID", wifi.SSID),
                            new SqliteParameter("@BSSID", wifi.BSSID),
                            new SqliteParameter("@RSSI", wifi.RSSI),
                            new SqliteParameter("@CheckpointID", checkPointID),
                            new SqliteParameter("@RouteCheckpointID", routeCheckPointID),
                            new SqliteParameter("@SiteID", siteID),
                            new SqliteParameter("@DateTime", dateTime),
                            new SqliteParameter("@TimeZone", timeZone),
                            new SqliteParameter("@EmplID", emplID),
                            new SqliteParameter("@ShiftID", shiftID));
                    }
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "WifiData.AddWifiInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }

        /// <summary>
        /// Returns null when the database cannot be opened, the query throws, or WifiData has no
        /// rows.
        /// </summary>
        public static DataSet GetWifiInfo(IContext context)
        {
            DBConnect dbCon = new DBConnect(context);
            DataSet tags = new DataSet();

            try
            {
                if (dbCon.Open())
                {
                    DataTable DT = new DataTable();
                    tags.Tables.Add(DT);
                    string strSql = @"Select * From WifiData";

                    DT = dbCon.ExecuteDataTable(strSql);
                    if (DT != null && DT.Rows.Count != 0)
                    {
                        // The query result is added to the set that already holds the empty DT
                        // created above, and the set is returned from inside the try; finally
                        // still closes the connection.
                        tags.Tables.Add(DT);
                        return tags;
                    };
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "WifiData.GetWifiInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Empties WifiData. On failure the exception is logged and the rows remain.
        /// </summary>
        public static void DeleteWifiInfo(IContext context)
        {
            DBConnect dbCon = new DBConnect(context);

            try
            {
                if (dbCon.Open())
                {
                    string sqlStatement = @"delete from WifiData";
                    dbCon.ExecuteNonQuery(sqlStatement);
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "WifiData.DeleteWifiInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }
    }
}
