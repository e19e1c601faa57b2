// Stand-in for the beacon SDK's Java classes that TortaDor binds (com/dravovia/sdk/BeaconManager, Region,
// Beacon), run on the Java VM stand-in of JavaVM.cs. There is no radio: the beacons in range are those the
// host has fed through JavaStandIn.FeedBeacon, and each reading is one scan cycle of every manager ranging.
using System;
using System.Collections.Generic;

namespace Java.Interop
{
    internal static class BeaconSdk
    {
        sealed class Manager
        {
            public JavaObject RangingListener;
            public readonly List<JavaObject> Ranged = new List<JavaObject>();
        }

        sealed class Region
        {
            public string Id;
            public string Uuid;
        }

        sealed class Beacon
        {
            public string Uuid;
            public string Mac;
        }

        static readonly List<JavaObject> connected = new List<JavaObject>();
        static readonly List<JavaObject> inRange = new List<JavaObject>();
        static JavaClass beaconClass;

        public static void Define()
        {
            var manager = JavaVM.Class("com/dravovia/sdk/BeaconManager");
            manager.Methods["<init>.(Landroid/content/Context;)V"] = (o, a) => o.Value = new Manager();
            manager.Methods["hasBluetooth.()Z"] = (o, a) => true;
            manager.Methods["isBluetoothEnabled.()Z"] = (o, a) => JavaStandIn.BluetoothEnabled;
            // The service is ready at once: the callback runs before connect returns.
            manager.Methods["connect.(Lcom/dravovia/sdk/BeaconManager$ServiceReadyCallback;)V"] = (o, a) =>
            {
                lock (connected)
                    if (!connected.Contains(o))
                        connected.Add(o);
                if (a[0] != null)
                    JavaVM.Call((JavaObject)a[0], "onServiceReady.()V");
                return null;
            };
            manager.Methods["disconnect.()V"] = (o, a) =>
            {
                lock (connected)
                    connected.Remove(o);
                ((Manager)o.Value).Ranged.Clear();
                return null;
            };
            manager.Methods["setRangingListener.(Lcom/dravovia/sdk/BeaconManager$RangingListener;)V"] = (o, a) => ((Manager)o.Value).RangingListener = (JavaObject)a[0];
            // A region is known by its identifier: ranging it again replaces it.
            manager.Methods["startRanging.(Lcom/dravovia/sdk/Region;)V"] = (o, a) =>
            {
                var ranged = ((Manager)o.Value).Ranged;
                ranged.RemoveAll(r => Id(r) == Id(a[0]));
                ranged.Add((JavaObject)a[0]);
                return null;
            };
            manager.Methods["stopRanging.(Lcom/dravovia/sdk/Region;)V"] = (o, a) => ((Manager)o.Value).Ranged.RemoveAll(r => Id(r) == Id(a[0]));

            JavaVM.Class("com/dravovia/sdk/Region").Methods["<init>.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;)V"] = (o, a) =>
                o.Value = new Region { Id = (string)((JavaObject)a[0])?.Value, Uuid = (string)((JavaObject)a[1])?.Value };

            beaconClass = JavaVM.Class("com/dravovia/sdk/Beacon");
            beaconClass.Methods["getMacAddress.()Ljava/lang/String;"] = (o, a) => JavaVM.NewString(((Beacon)o.Value).Mac);
            beaconClass.Methods["getProximityUUID.()Ljava/lang/String;"] = (o, a) => JavaVM.NewString(((Beacon)o.Value).Uuid);
        }

        static string Id(object region) => ((Region)((JavaObject)region).Value).Id;

        /// <summary>
        /// The beacon is in range from now on (a new reading of the same MAC address replaces the old one).
        /// Each connected manager's ranging listener then gets, for each region it ranges, the beacons in
        /// range whose proximity UUID is the region's (any, for a region with none). False when no manager
        /// was ranging.
        /// </summary>
        public static bool Feed(string uuid, string mac)
        {
            if (!JavaStandIn.BluetoothEnabled)
                return false;
            lock (inRange)
            {
                inRange.RemoveAll(b => string.Equals(((Beacon)b.Value).Mac, mac, StringComparison.OrdinalIgnoreCase));
                inRange.Add(new JavaObject(beaconClass, new Beacon { Uuid = uuid, Mac = mac }));
            }
            JavaObject[] managers;
            lock (connected)
                managers = connected.ToArray();
            bool ranging = false;
            foreach (var o in managers)
            {
                var m = (Manager)o.Value;
                foreach (var region in m.Ranged.ToArray())
                {
                    // A listener may stop ranging while handling an earlier region.
                    if (m.RangingListener == null || !m.Ranged.Contains(region))
                        continue;
                    ranging = true;
                    var r = (Region)region.Value;
                    var found = new List<JavaObject>();
                    lock (inRange)
                        foreach (var b in inRange)
                            if (r.Uuid == null || string.Equals(r.Uuid, ((Beacon)b.Value).Uuid, StringComparison.OrdinalIgnoreCase))
                                found.Add(b);
                    JavaVM.Call(m.RangingListener, "onBeaconsDiscovered.(Lcom/dravovia/sdk/Region;Ljava/util/List;)V", region, new JavaObject(JavaVM.Class("java/util/ArrayList"), found));
                }
            }
            return ranging;
        }
    }
}
