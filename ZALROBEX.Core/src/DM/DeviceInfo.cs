/*
 * Holds device details in static properties: ids, model, OS, connection state, network addresses,
 * framework and memory figures. One set of values is shared by the whole process, and nothing here
 * fills them in.
 */
namespace ZALROBEX.Core.DM
{
    public class DeviceInfo
    {
        public static string DeviceID { get; set; }

        public static string DeviceModel { get; set; }

        public static string SerialNumber { get; set; }

        public static string OS { get; set; }

        public static string ConnectionState { get; set; }

        public static string MacAddress { get; set; }

        public static string IPAddress { get; set; }

        public static string NetFramework { get; set; }

        public static int PhysicalMemory { get; set; }

        public static int VirtualMemory { get; set; }
    }
}
