/*
 * Records, reads and clears page visits in Dt_HelpLog, each row holding the time, the current user
 * and site from Global.AppState, and the page name. Each method uses its own DBConnect, closed and
 * disposed in finally, and failures are logged through LogException without rethrowing.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.DAL
{
	public class HelpData
	{
		public static void AddLog(IContext context, string page)
		{
			DBConnect dbConnect = new DBConnect(context);
			try
			{
				if (dbConnect.Open())
				{
					string strSQL = "insert Into Dt_HelpLog (LogDate, UserId, SiteId, Page) values (@LogDate, @UserId, @SiteId, @Page)";
					// LogDate is stored as local-time text in yyyy-MM-dd HH:mm:ss form, which
					// sorts in time order as a string.
					dbConnect.ExecuteNonQuery(strSQL, new SqliteParameter("@LogDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), 
						new SqliteParameter("@UserId", Global.AppState.UserId),
						new SqliteParameter("@SiteId", Global.AppState.SiteId),
						new SqliteParameter("@Page", page));
				}
			}
			catch (Exception exp)
			{
				dbConnect.LogException(exp, "HelpData.AddLog");
			}
			finally
			{
			    dbConnect.Close();
			    dbConnect.Dispose();
			}

		}

		/// <summary>
		/// Returns null both when the table is empty and when Open or the query fails, so callers
		/// cannot tell these cases apart; otherwise it returns a DataSet with the one table.
		/// </summary>
		public static DataSet GetLogData(IContext context)
		{
		    DBConnect dbConnect = new DBConnect(context);

		    try
		    {
		        if (dbConnect.Open())
		        {
		            string strSQL = "select * from Dt_HelpLog";
		            DataTable dt = dbConnect.ExecuteDataTable(strSQL);
		            if (dt != null && dt.Rows.Count != 0)
		            {
		                DataSet ds = new DataSet();
		                ds.Tables.Add(dt);
		                return ds;
		            }
		        }
		    }
		    catch (Exception exp)
		    {
		        dbConnect.LogException(exp, "HelpData.GetLogData");
		    }
		    finally
		    {
		        dbConnect.Close();
		        dbConnect.Dispose();
		    }

		    return null;
		}

        /// <summary>
        /// Removes every logged visit, regardless of user or site.
        /// </summary>
        public static void DeleteLog(IContext context)
        {
            DBConnect dbConnect=new DBConnect(context);
            
            try
            {
                if (dbConnect.Open())
				{
					string strSQL = "delete from Dt_HelpLog";
					dbConnect.ExecuteNonQuery(strSQL);
				}
			}
			catch (Exception exp)
            {
                dbConnect.LogException(exp, "HelpData.DeleteLog");
			}
			finally
			{
			    dbConnect.Close();
                dbConnect.Dispose();
			}
		}
	}
}
