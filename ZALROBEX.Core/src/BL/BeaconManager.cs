/*
 * Uploads pending beacon log data through the service and clears the local log only after the
 * service reports success, so a failed upload keeps the entries for the next attempt.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
    public class BeaconManager
    {
        public static void UpdateBeaconLog(IContext context, ServiceProvider sp)
        {
            var log = BeaconData.GetLogData(context);
            if (log != null)
            {
                context.LogDebug("Update Beacon Log");
                var beaconService = new BeaconService(sp);
                if (beaconService.UpdateBeaconLog(context, log))
                {
                    BeaconData.DeleteLog(context);
                }
            }
        }
    }
}
