/*
 * Records the connected Wi-Fi access point against a checkpoint, but only when ServerSettings
 * enables Wi-Fi survey. GetWiFiInfo builds a list of zero or one entry from the Wi-Fi connection
 * state and connection info. AddWifiInfo passes a non-empty list to WifiInfoManager along with
 * both checkpoint IDs.
 */
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using System.Collections.Generic;

namespace ZALROBEX.AL
{
    public class WifiHelper
    {
        public static void AddWifiInfo(Context context, int checkPointID, long routeCheckPointID)
        {
            if (ServerSettings.WiFiSurveyEnabled)
            {
                List<Core.DM.WiFiInfo> items = GetWiFiInfo(context);
                if (items.Count > 0)
                {
                    // The cast needs the passed Android context to also implement IContext;
                    // otherwise it throws InvalidCastException.
                    WifiInfoManager.AddWifiInfo((IContext)context, checkPointID, routeCheckPointID, items);
                }
            }
        }

        public static List<Core.DM.WiFiInfo> GetWiFiInfo(Context context)
        {
            List<Core.DM.WiFiInfo> list = new List<Core.DM.WiFiInfo>();

            // Any exception here, including a missing service or a null network info, is
            // swallowed, and the caller gets an empty list.
            try
            {
                ConnectivityManager connManager = (ConnectivityManager)context.GetSystemService(Android.Content.Context.ConnectivityService);
                NetworkInfo info = connManager.GetNetworkInfo(ConnectivityType.Wifi);
                if (info.IsConnected)
                {
                    WifiManager wifiManager = (WifiManager)context.GetSystemService(Android.Content.Context.WifiService);
                    Android.Net.Wifi.WifiInfo wi = wifiManager.ConnectionInfo;

                    if (wi != null && !string.IsNullOrEmpty(wi.SSID))
                    {
                        list.Add(new Core.DM.WiFiInfo() { SSID = wi.SSID, BSSID = wi.BSSID, RSSI = wi.Rssi });
                    }
                }
            }
            catch
            {
            }

            return list;
        }
    }
}
