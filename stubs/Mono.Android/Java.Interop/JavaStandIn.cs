// Stand-in for what the phone's Bluetooth radio gives the Java beacon SDK (BeaconSdk.cs): the host sets
// and feeds it.
namespace Java.Interop
{
    public static class JavaStandIn
    {
        /// <summary>
        /// Whether Bluetooth is on. While it is off no beacon is read.
        /// </summary>
        public static bool BluetoothEnabled { get; set; } = true;

        /// <summary>
        /// A beacon is read (the device's "scan beacon UUID MAC"): one scan cycle of every beacon manager
        /// that is ranging. False when none is.
        /// </summary>
        public static bool FeedBeacon(string proximityUuid, string macAddress)
        {
            return BeaconSdk.Feed(proximityUuid, macAddress);
        }
    }
}
