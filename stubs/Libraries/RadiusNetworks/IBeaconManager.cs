// Stand-in for Radius Networks' iBeacon library (RadiusNetworks.IBeaconAndroid): ranging with no Bluetooth radio behind it; the device host reports the beacons in range (FeedBeacon).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace RadiusNetworks.IBeaconAndroid
{
    public interface IBeaconConsumer
    {
        void OnIBeaconServiceConnect();
    }

    public interface IRangeNotifier
    {
        void DidRangeBeaconsInRegion(ICollection<IBeacon> beacons, Region region);
    }

    public class Region
    {
        /// <summary>
        /// The beacons of one UUID (null: all); major and minor numbers are not told apart here.
        /// </summary>
        public Region(string uniqueId, string proximityUuid, int? major, int? minor)
        {
            ProximityUuid = proximityUuid;
        }

        public string ProximityUuid { get; private set; }

        internal bool Matches(IBeacon beacon)
        {
            return ProximityUuid == null || string.Equals(ProximityUuid, beacon.ProximityUuid, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class IBeacon
    {
        internal IBeacon(string proximityUuid, string bluetoothAddress)
        {
            ProximityUuid = proximityUuid;
            BluetoothAddress = bluetoothAddress;
        }

        public string ProximityUuid { get; private set; }
        public string BluetoothAddress { get; private set; }
    }

    public class IBeaconManager
    {
        private static IBeaconManager instance;
        private readonly List<IBeaconConsumer> consumers = new List<IBeaconConsumer>();
        private readonly List<Region> rangedRegions = new List<Region>();
        private IRangeNotifier rangeNotifier;

        public static IBeaconManager GetInstanceForApplication(Context context)
        {
            return instance ?? (instance = new IBeaconManager());
        }

        /// <summary>
        /// Connects the consumer to the ranging service, which is there at once.
        /// </summary>
        public void Bind(IBeaconConsumer consumer)
        {
            if (consumers.Contains(consumer))
                return;
            consumers.Add(consumer);
            consumer.OnIBeaconServiceConnect();
        }

        public void UnBind(IBeaconConsumer consumer)
        {
            consumers.Remove(consumer);
        }

        public void SetRangeNotifier(IRangeNotifier notifier)
        {
            rangeNotifier = notifier;
        }

        public void StartRangingBeaconsInRegion(Region region)
        {
            rangedRegions.Add(region);
        }

        public void StopRangingBeaconsInRegion(Region region)
        {
            rangedRegions.Remove(region);
        }

        /// <summary>
        /// Device host hook: a beacon with this UUID and Bluetooth address is in range. Each ranged
        /// region it belongs to is reported to the range notifier. Returns false when none is.
        /// </summary>
        public static bool FeedBeacon(string proximityUuid, string bluetoothAddress)
        {
            IBeaconManager manager = instance;
            if (manager == null || manager.rangeNotifier == null)
                return false;
            var beacon = new IBeacon(proximityUuid, bluetoothAddress);
            var regions = manager.rangedRegions.Where(r => r.Matches(beacon)).ToList();
            foreach (Region region in regions)
                manager.rangeNotifier.DidRangeBeaconsInRegion(new List<IBeacon> { beacon }, region);
            return regions.Count > 0;
        }
    }
}
