/*
 * One panic report: coordinates, description and the factory device id.
 */
namespace ZALROBEX.Core.DM
{
    public class PanicLog
    {
        public double Lat { get; set; }

        public double Lng { get; set; }

        public string Description { get; set; }

        public string FactoryDeviceId { get; set; }
    }
}
