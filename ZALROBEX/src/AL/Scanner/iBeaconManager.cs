/*
 * Wraps the RadiusNetworks IBeaconManager for one region, built from the server beacon UUID and a
 * region id supplied by the caller. Bind and UnBind are paired through the bound flag.
 * SetRangeNotifier installs a notifier and starts ranging, and UnBind stops ranging before it
 * unbinds.
 */
using Android.Content;
using RadiusNetworks.IBeaconAndroid;
using System;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Scanner
{
    public class iBeaconManager
    {
        private IBeaconManager manager;
        private Region rangingRegion;
        private bool bound;

        public static iBeaconManager GetInstance(Context context, string regionId)
        {
            var uuid = ServerSettings.BeaconUUID;
            // Returns null when either the configured UUID or the region id is null or empty, so
            // callers must check the result.
            if (!String.IsNullOrEmpty(uuid) && !String.IsNullOrEmpty(regionId))
                return new iBeaconManager(context, uuid, regionId);
            
            return null;
        }

        public iBeaconManager(Context context, string uuid, string regionId)
        {
            manager = IBeaconManager.GetInstanceForApplication(context);
            rangingRegion = new Region(regionId, uuid, null, null);
        }

        public void Bind(IBeaconConsumer consumer)
        {
            // Repeated Bind calls bind only once, until UnBind resets the flag.
            if (!bound)
            {
                manager.Bind (consumer);
                bound = true;
            }
        }

        public void UnBind(IBeaconConsumer consumer)
        {
            if (bound)
            {
                manager.StopRangingBeaconsInRegion(rangingRegion);
                manager.UnBind (consumer);
                bound = false;
            }
        }

        public void SetRangeNotifier(IRangeNotifier rangeNotifier)
        {
            // The notifier is set before ranging starts, so the first results already have
            // somewhere to go.
            manager.SetRangeNotifier(rangeNotifier);
            manager.StartRangingBeaconsInRegion(rangingRegion);
        }
    }
}
