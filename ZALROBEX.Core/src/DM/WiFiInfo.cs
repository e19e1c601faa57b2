/*
 * One Wi-Fi observation: SSID, BSSID and signal strength.
 */
namespace ZALROBEX.Core.DM
{
    public class WiFiInfo
    {
        public string SSID { get; set; }
        public string BSSID { get; set; }
        public int RSSI { get; set; }
    }
}
