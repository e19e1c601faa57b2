/*
 * One beacon reading: UUID, major and minor numbers, MAC address, signal strength and an
 * identifier.
 */
namespace ZALROBEX.Core.DM
{
    public class BeaconLog
    {
        public string UUID { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public string MacAddress { get; set; }
        public float Rssi { get; set; }
        public string Identifier { get; set; } 
    }
}
