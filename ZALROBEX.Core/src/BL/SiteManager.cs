/*
 * Keeps the selected site in Global.AppState and persists it in Group.xml. GetGroupInfo restores
 * the selection from the file, GetSites lists the sites from the server, and UpdateSite applies a
 * newly chosen site row and writes the file back. AuthManager.AuthenticateUser loads site data
 * only when SiteId is above zero.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using System;
using System.Data;

namespace ZALROBEX.Core.BL
{
    public class SiteManager
    {
        /// <summary>
        /// SiteId is reset to 0 first, so a missing or empty Group.xml returns false and leaves no
        /// site selected; login then skips the site-specific steps.
        /// </summary>
        public static bool GetGroupInfo()
        {
            Global.AppState.SiteId = 0;
            DataSet ds = new DataSet();
            XFile.OpenXML("Group.xml", ref ds);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                Global.AppState.SiteId = Convert.ToInt32(dr["Group_ID"]);
                Global.AppState.SiteName = Convert.ToString(dr["Group_Name"]);
                Global.AppState.SiteTimeZoneId = Convert.ToInt32(dr["GroupTimeZoneID"]);
                Global.AppState.SiteTimeZoneName = Convert.ToString(dr["GroupTimeZoneName"]);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static DataView GetSites(IContext context)
        {
            using (ServiceProvider sp = new ServiceProvider())
            {
                SiteService service = new SiteService(sp);
                return service.GetSites(context);
            }
        }

        public static void UpdateSite(IContext context, DataRowView dr)
        {
            // Choosing the current site again changes nothing.
            if (Convert.ToInt64(dr["Group_ID"]) != Global.AppState.SiteId)
            {
                // Post order info and PO.xml belong to the old site and are removed; a failure
                // deleting the file is ignored.
                POData.DeleteInfo(context);
                try
                {
                    XFile.DeleteFile(Global.UserDataPath, "PO.xml");
                }
                catch { }

                Global.AppState.LastSiteId = Global.AppState.SiteId;
                Global.AppState.SiteId = Convert.ToInt32(dr["Group_ID"]);
                // The site view calls the name column "Name", while Group.xml stores it as
                // Group_Name.
                Global.AppState.SiteName = Convert.ToString(dr["Name"]);
                Global.AppState.SiteTimeZoneId = Convert.ToInt32(dr["GroupTimeZoneID"]);
                Global.AppState.SiteTimeZoneName = Convert.ToString(dr["GroupTimeZoneName"]);

                DataSet dsg = new DataSet();
                DataTable dtg = new DataTable("Group");
                dtg.Columns.Add("Group_ID");
                dtg.Columns.Add("Group_Name");
                dtg.Columns.Add("GroupTimeZoneID");
                dtg.Columns.Add("GroupTimeZoneName");

                DataRow drg = dtg.NewRow();
                drg["Group_ID"] = Global.AppState.SiteId;
                drg["Group_Name"] = Global.AppState.SiteName;
                drg["GroupTimeZoneID"] = Global.AppState.SiteTimeZoneId;
                drg["GroupTimeZoneName"] = Global.AppState.SiteTimeZoneName;

                dtg.Rows.Add(drg);
                dsg.Tables.Add(dtg);
                // Writes the single-row Group table that GetGroupInfo reads back.
                XFile.SaveXML(dsg, "Group.xml");
            }
        }
    }
}
