/*
 * Optional latitude, longitude and layer id; any of them may be null.
 */
namespace ZALROBEX.Core.DM
{
    public class MapLocation
    {
        public double? Lat { get; set; }

        public double? Lng { get; set; }

        public int? LayerId { get; set; }
    }
}
