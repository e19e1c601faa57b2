/*
 * Ranges beacons in a region built from the server-configured UUID and raises BeaconsFound with
 * only those beacons whose proximity UUID matches one of two fixed values, compared without regard
 * to case. A caller subscribes to BeaconsFound and calls FindBeacons to connect the manager.
 * OnServiceReady then starts ranging, and Stop stops ranging the region before running the base
 * stop.
 */
using System;
using TortaDor;
using UUID = Java.Util.UUID;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace ZALROBEX.AL.Scanner
{
    public class BeaconsFoundEventArgs : EventArgs
    {
        public BeaconsFoundEventArgs(IEnumerable<Beacon> beacons)
        {
            // A null sequence becomes an empty array; otherwise the beacons are copied into an
            // array, so handlers get a fixed snapshot.
            Beacons = beacons == null ? new Beacon[0] : beacons.ToArray();
        }

        public Beacon[] Beacons { get; private set; }
    }

    public class FindAllBeacons : FindBeacon
    {
        private Region region;

        /// <summary>
        /// Starts as an empty handler so that raising the event never needs a null check.
        /// </summary>
        public EventHandler<BeaconsFoundEventArgs> BeaconsFound = (c, e) => { };

        public FindAllBeacons(Context context) : base(context)
        {
            region = new Region("rid", ServerSettings.BeaconUUID, null , null);
            // Subscribed once per instance, in the constructor.
            BeaconManager.Ranging += HandleRanging;
        }

        public override void OnServiceReady()
        {
            BeaconManager.StartRanging(region);
        }

        protected virtual void HandleRanging(object sender, BeaconManager.RangingEventArgs e)
        {
            // Every ranging callback is filtered to the two listed proximity UUIDs, and the event
            // is raised even when no beacon passes, with an empty array.
            var beacons = e.P1.Select(item => new { item = item, uuid = item.ProximityUUID }).Where(c => c.uuid.Equals("B9407F30-F5F8-466E-AFF9-25556B57FE6D", StringComparison.OrdinalIgnoreCase) || c.uuid.Equals("8492E75F-4FD6-469D-B132-043FE94921D8", StringComparison.OrdinalIgnoreCase)).Select(c => c.item).ToList();
            BeaconsFound(this, new BeaconsFoundEventArgs(beacons));
        }

        public void FindBeacons(IContext context)
        {

            if (!BeaconManager.IsBluetoothEnabled)
            {
                // Shows the error and returns without connecting, so OnServiceReady never runs and
                // ranging never starts.
                context.ShowError("Bluetooth is not enabled.");
                return;
            }

            BeaconManager.Connect(this);
        }

        public override void Stop()
        {
            BeaconManager.StopRanging(region);
            base.Stop();
        }

    }
}
