/*
 * One checkpoint entry: name, scheduled time as text, location, coordinates, status and route
 * checkpoint id.
 */
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Core.DM
{
    public class CP
    {
        public string CPName { get; set; }
        public string CPScheduledDT { get; set; }
        public string CPLocation { get; set; }
        public double CPLat { get; set; }
        public double CPLng { get; set; }
        public enumCheckPointStatus CPStatus { get; set; }
        public long RouteCheckPointID { get; set; }
    }
}
