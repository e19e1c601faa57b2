// Stand-in for the Android platform (Mono.Android): what the phone's hardware reports, fed by the host (stubs/Device).
// Stand-ins of scanner, beacon and push libraries subscribe to these events; NFC tags and locations are handled here.
using System;
using System.Globalization;
using System.Linq;
using Android.Locations;
using Android.Nfc;

namespace Android.App
{
    public static class Phone
    {
        /// <summary>A barcode shown to the camera ("scan barcode TEXT"); a barcode scanner stand-in waiting for one subscribes.</summary>
        public static event Action<string> BarcodeScanned;

        /// <summary>A Bluetooth beacon in range ("scan beacon UUID MAC"): proximity UUID and MAC address.</summary>
        public static event Action<string, string> BeaconSeen;

        /// <summary>A push message arriving ("push TEXT"); the push stand-in subscribes.</summary>
        public static event Action<string> PushReceived;

        /// <summary>The picture or video file the camera takes or the gallery hands over next ("photo PATH"); with none the user comes back without one.</summary>
        public static string Media { get; set; }

        /// <summary>Feeds a barcode; false when nothing is scanning.</summary>
        public static bool ScanBarcode(string text) { return Raise(BarcodeScanned, h => h(text)); }

        /// <summary>Feeds a beacon; false when nothing is ranging.</summary>
        public static bool SeeBeacon(string uuid, string mac) { return Raise(BeaconSeen, h => h(uuid, mac)); }

        /// <summary>Feeds a push message; false when nothing receives pushes.</summary>
        public static bool Push(string text) { return Raise(PushReceived, h => h(text)); }

        /// <summary>Holds an NFC tag (hex id) to the phone: the activity with foreground dispatch on gets it in OnNewIntent.</summary>
        public static bool ScanNfc(string hexId) { return NfcAdapter.Discover(hexId); }

        /// <summary>Sets the phone's position: every location listener is told, and it becomes the last known location.</summary>
        public static void SetLocation(double latitude, double longitude) { LocationManager.Instance.Report(latitude, longitude); }

        static bool Raise<T>(T handlers, Action<T> call) where T : class
        {
            if (handlers == null) { return false; }
            foreach (Delegate d in ((Delegate)(object)handlers).GetInvocationList()) { call((T)(object)d); }
            return true;
        }
    }
}
