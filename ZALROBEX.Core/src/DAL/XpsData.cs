/*
 * Records location fixes in the local Dt_Xps table, returns all of them as a DataSet, and clears
 * the table. Each call opens its own DBConnect and logs exceptions through it rather than
 * rethrowing. The connection is closed and disposed in finally.
 */
using System;
using System.Data;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;

namespace ZALROBEX.Core.DAL
{
    public class XpsData
    {
        /// <summary>
        /// Both times are stored as text using the pattern yyyy-MM-dd HH:mm:ss, a 24-hour clock
        /// with fractional seconds dropped. XpsUploaded starts as false, and XpsType holds the
        /// enum's integer value. Altitude, latitude and longitude are written as given.
        /// </summary>
        public static void AddXpsData(IContext context, DateTime dt, DateTime dtUtc, bool isDaylightSavingTime,
                double altitude, double latitude, double longitude, XpsDataType type)
        {
            DBConnect dbCon = new DBConnect(context);
            try
            {
                if (dbCon.Open())
                {
                    String insertStatement = @"Insert Into Dt_Xps (XpsDateTime,XpsTZName,XpsIsDaylightSavingTime,XpsDateTimeUTC,XpsAltitude,XpsLatitude,XpsLongitude,XpsUploaded,XpsType)
                        Values (@datetime,@tZName,@isDaylightSavingTime,@dateTimeUTC,@altitude,@latitude,@longitude,@uploaded,@XpsType)";
                    dbCon.ExecuteNonQuery(insertStatement,
                        new SqliteParameter("@datetime", dt.ToString("yyyy-MM-dd HH:mm:ss")),
                        new SqliteParameter("@tZName", (TimeZone.CurrentTimeZone.StandardName.Trim() == string.Empty) ? "N/A" : TimeZone.CurrentTimeZone.StandardName.Trim()),
                        new SqliteParameter("@isDaylightSavingTime", isDaylightSavingTime),
                        new SqliteParameter("@dateTimeUTC", dtUtc.ToString("yyyy-MM-dd HH:mm:ss")),
                        new SqliteParameter("@altitude", altitude),
                        new SqliteParameter("@latitude", latitude),
                        new SqliteParameter("@longitude", longitude),
                        new SqliteParameter("@Uploaded", false),
                        new SqliteParameter("@XpsType", (int)type));
                }
                // A null context falls back to the console for the debug message.
                if (context != null)
                    context.LogDebug("Location saved");
                else
                    Console.WriteLine("Location saved");
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "XpsData.AddXpsData");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }

        /// <summary>
        /// The result table is renamed Dt_Xps. Null comes back when the database cannot be opened,
        /// the query throws, or there are no rows.
        /// </summary>
        public static DataSet GetXpsData(IContext context)
        {
            DBConnect dbCon = new DBConnect(context);
            DataSet DS = new DataSet();

            try
            {
                if (dbCon.Open())
                {
                    string sqlStatement = @"Select * From Dt_Xps";
                    DataTable DT = dbCon.ExecuteDataTable(sqlStatement);
                    if (DT != null && DT.Rows.Count != 0)
                    {
                        DT.TableName = "Dt_Xps";
                        DS.Tables.Add(DT);
                        return DS;
                    };
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "XpsData.GetXpsData");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Removes every row from Dt_Xps. On failure the exception is logged and the rows remain.
        /// </summary>
        public static void DeleteXpsData(IContext context)
        {
            DBConnect dbCon = new DBConnect(context);

            try
            {
                if (dbCon.Open())
                {
                    string sqlStatement = @"delete from Dt_Xps";
                    dbCon.ExecuteNonQuery(sqlStatement);
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "XpsData.DeleteXpsData");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }
    }
}
