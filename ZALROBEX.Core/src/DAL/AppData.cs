/*
 * Reads the database version text from the State column of the DBState row with ID 1, using a
 * DBConnect built with a null context.
 */
using System;
using System.Linq;
using ZALROBEX.Core.DL;
using Mono.Data.Sqlite;

namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// This class gets & sets data in the application database.
    /// </summary>
    public class AppData
    {
        public static string GetDbVer()
        {
            DBConnect dbc = new DBConnect(null);
            try
            {
                if (dbc.Open())
                {
                    object obj = dbc.ExecuteScalar("select State from DBState where ID = 1");
                    if (obj != null)
                        return obj.ToString();
                }
            }
            catch (Exception ex)
            {
                dbc.LogException(ex, "AppData.GetDbVer");
            }
            finally
            {
                dbc.Close();
                dbc.Dispose();
            }

            // An empty string covers a failed open, a null scalar and a logged exception alike.
            return "";
        }
    }
}
