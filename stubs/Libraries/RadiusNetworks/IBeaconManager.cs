// Stand-in for Radius Networks' iBeacon library (RadiusNetworks.IBeaconAndroid): ranging with no Bluetooth radio behind it; the beacons in range are the ones the device host reports (Phone.BeaconSeen).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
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

        /// <summary>
        /// Ranging listens to the beacons the phone sees while at least one region is ranged.
        /// </summary>
        public void StartRangingBeaconsInRegion(Region region)
        {
            if (rangedRegions.Count == 0)
                Phone.BeaconSeen += Ranged;
            rangedRegions.Add(region);
        }

        public void StopRangingBeaconsInRegion(Region region)
        {
            if (rangedRegions.Remove(region) && rangedRegions.Count == 0)
                Phone.BeaconSeen -= Ranged;
        }

        /// <summary>
        /// A beacon with this UUID and Bluetooth address is in range: each ranged region it belongs to
        /// is reported to the range notifier.
        /// </summary>
        private void Ranged(string proximityUuid, string bluetoothAddress)
        {
            var beacon = new IBeacon(proximityUuid, bluetoothAddress);
            foreach (Region region in rangedRegions.Where(r => r.Matches(beacon)).ToList())
                rangeNotifier?.DidRangeBeaconsInRegion(new List<IBeacon> { beacon }, region);
        }
    }
}
