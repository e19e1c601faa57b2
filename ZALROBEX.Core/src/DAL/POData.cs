/*
 * Keeps one PO_Update record, an update date and a level, in the local SQLite database and mirrors
 * it in a static cache. GetInfo reads the table once and answers later calls from the cache.
 * UpdateInfo and DeleteInfo change both the cache and the table, and each call opens, closes and
 * disposes its own DBConnect, logging exceptions instead of throwing.
 */
using System;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Mono.Data.Sqlite;

namespace ZALROBEX.Core.DAL
{
    public class POData
    {
        /// <summary>
        /// Shared by all callers. Null means the table has not been read since start-up or since
        /// DeleteInfo.
        /// </summary>
        private static POInfo poInfo = null;

        public static POInfo GetInfo(IContext context)
        {
            if (poInfo != null)
                return poInfo;

            // The defaults go into the cache before the query. If the open fails, the query throws
            // or the table is empty, DateTime.MinValue and -1 stay cached and later calls do not
            // query again.
            poInfo = new POInfo() { DateUpdated = DateTime.MinValue, Level = -1 };

            DBConnect dbCon = new DBConnect(context);

            try
            {
                if (dbCon.Open())
                {
                    using (SqliteDataReader reader = dbCon.ExecuteReader("select * from PO_Update"))
                    {
                        // With several rows, the last one read wins.
                        while (reader.Read())
                        {
                            poInfo.DateUpdated = Convert.ToDateTime(reader["DateUpdated"]);
                            poInfo.Level = Convert.ToInt32(reader["Level"]);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "POData.GetUpdateInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }

            return poInfo;
        }

        /// <summary>
        /// The cache is updated before the write, so it holds the new values even when the database
        /// write fails and is only logged.
        /// </summary>
        public static void UpdateInfo(IContext context, POInfo info)
        {
            if (poInfo == null)
                poInfo = new POInfo();

            poInfo.DateUpdated = info.DateUpdated;
            poInfo.Level = info.Level;

            DBConnect dbCon = new DBConnect(context);

            try
            {
                if (dbCon.Open())
                {
                    // The delete runs before the insert so the table keeps just this record.
                    dbCon.ExecuteNonQuery(@"
                        delete from PO_Update;
                        insert into PO_Update (DateUpdated, Level) values (@DateUpdated, @Level);
                        ", new SqliteParameter("@DateUpdated", info.DateUpdated), new SqliteParameter("@Level", info.Level));
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "POData.UpdateInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }

        public static void DeleteInfo(IContext context)
        {
            // Clearing the cache makes the next GetInfo read the table again.
            poInfo = null;

            DBConnect dbCon = new DBConnect(context);

            try
            {
                if (dbCon.Open())
                {
                    dbCon.ExecuteNonQuery("delete from PO_Update");
                }
            }
            catch (Exception exp)
            {
                dbCon.LogException(exp, "POData.DeleteInfo");
            }
            finally
            {
                dbCon.Close();
                dbCon.Dispose();
            }
        }
    }
}
