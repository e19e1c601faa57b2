/*
 * Stores Global.AppState as JSON in the AppState table of the local SQLite database and restores
 * it from there. SaveAppState and InitAppState each open, use and close their own DBConnect, and
 * they log errors rather than throw them.
 */
using System;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using Newtonsoft.Json;

namespace ZALROBEX.Core.BL
{
    public class AppStateManager
    {
        public static void SaveAppState(IContext context)
        {
            if (Global.AppState == null) return;
            DBConnect db = new DBConnect(context);
            try
            {
                string stateData = JsonConvert.SerializeObject(Global.AppState);
                if (db.Open())
                {
                    // A fixed ID of 1 with insert or replace keeps a single state row, which is
                    // overwritten on each save.
                    const string sql = "insert or replace into AppState (ID, State) values (1, @State)";
                    db.ExecuteNonQuery(sql, new SqliteParameter("@State", stateData));
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AppStateManager.SaveState");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
        }
        /// <summary>
        /// Falls back to a new empty AppState if the database won't open, the table has no row, the
        /// stored text is empty, or reading or deserializing throws. The return inside the using
        /// block still runs the finally block, so the connection is closed in every case.
        /// </summary>
        public static void InitAppState(IContext context)
        {
            DBConnect db = new DBConnect(context);
            try
            {
                if (db.Open())
                {
                    using (SqliteDataReader reader = db.ExecuteReader("select * from AppState"))
                    {
                        // Only the first row returned is read.
                        if (reader.Read())
                        {
                            string stateData = reader["State"].ToString();
                            if (!string.IsNullOrEmpty(stateData))
                            {
                                Global.AppState = JsonConvert.DeserializeObject<AppState>(stateData);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                db.LogException(ex, "AppStateManager.RestoreState");
            }
            finally
            {
                db.Close();
                db.Dispose();
            }
            Global.AppState = new AppState();
        }
    }
}
