/*
 * Records WiFi scan results taken at checkpoints in local storage and uploads them during sync.
 * AddWifiInfo saves scans with the current site, user and shift. UpdateWifiInfo sends the stored
 * rows when WiFi survey is enabled and deletes them only after the service reports success.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using System;
using System.Collections.Generic;
using System.Data;

namespace ZALROBEX.Core.BL
{
    public class WifiInfoManager
    {
        /// <summary>
        /// The timestamp is device local time in "yyyy-MM-dd HH:mm:ss", stored together with the
        /// site's time zone name.
        /// </summary>
        public static void AddWifiInfo(IContext context, int checkPointID, long routeCheckPointID, List<WiFiInfo> wifiList)
        {
            WifiData.AddWifiInfo(context, Global.AppState.SiteId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Global.AppState.SiteTimeZoneName, checkPointID, routeCheckPointID, Global.AppState.UserId, 
                GTManager.GetShiftID(), wifiList);
        }

        public static void UpdateWifiInfo(IContext context, ServiceProvider sp)
        {
            // With survey disabled, stored rows are neither sent nor deleted.
            if (!ServerSettings.WiFiSurveyEnabled)
                return;

            DataSet ds = WifiData.GetWifiInfo(context);
            if (ds != null)
            {
                context.LogDebug("Update Wifi info");

                WifiService service = new WifiService(sp);

                // A failed upload keeps the rows for the next sync.
                if (service.UpdateWifiInfo(context, ds))
                {
                    WifiData.DeleteWifiInfo(context);
                }
            }
        }
    }
}
