using Xunit;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Scanning checkpoints on the guard tour list: the device's reading (barcode, NFC tag, beacon) goes
    /// through the app's scanner code and ends as a visit of the roaming route's Yard lights (CP-104).
    /// </summary>
    public class ScanScreenTests : DeviceTestBase
    {
        const string Visited = "Completed | Roam |  | Yard lights";

        /// <summary>The server's scan settings, then home with the Yard roam started.</summary>
        string StartRoam(params string[] settings)
        {
            Settings(settings);
            // A new process: no visit is being edited (core-level tests leave one open).
            ZALROBEX.Core.BL.GTManager.IsActivityEditting = false;
            OpenHome();
            return host.Send("pick Button 5");
        }

        [Fact]
        public void BarcodeLogsTheVisit()
        {
            StartRoam();
            Assert.StartsWith("== ScannerActivity", host.Send("tap Scan"));
            Assert.Contains(Visited, host.Send("scan barcode CP-104"));
        }

        [Fact]
        public void NfcTagReadByTheNfcScreenLogsTheVisit()
        {
            // An NFC checkpoint's code is its tag's id.
            server.Store.Execute("UPDATE CP_CheckPoint SET CheckPointBarCode = NfcTagCode WHERE CheckPointID = 104");
            StartRoam("ScanMode.NFC", "2");
            Assert.StartsWith("== NfcActivity", host.Send("tap Nfc"));
            Assert.Contains(Visited, host.Send("scan nfc 04A1B2C6"));
        }

        [Fact]
        public void ExternalScannersResultComesBackWithTheConfiguredAction()
        {
            StartRoam("ScanMode.NFC", "2", "ScanCompletedString", "com.example.SCAN", "ScanIntentString", "data");
            host.Send("tap Nfc");
            // The app starts the scanner app of the configured action; that app answers with its own broadcast.
            Assert.Contains(Android.App.Platform.OtherIntents, i => i.Action == "com.example.SCAN");
            host.Current.SendOrderedBroadcast(new Android.Content.Intent("com.example.SCAN").PutExtra("data", "CP-104"), null);
            Assert.Contains(Visited, host.Send("screen"));
        }

        [Fact]
        public void NfcTagOnAStartedRouteLogsTheVisit()
        {
            server.Store.Execute("UPDATE CP_CheckPoint SET CheckPointBarCode = NfcTagCode WHERE CheckPointID = 104");
            StartRoam("ScanMode.NFC", "9");
            Assert.Contains(Visited, host.Send("scan nfc 04A1B2C6"));
        }

        [Fact]
        public void BeaconOfTheServersUuidIsListedAndChoosingItLogsTheVisit()
        {
            // A beacon checkpoint's code is its MAC address without colons; the gate van's beacon sends another UUID.
            server.Store.Execute("UPDATE CP_CheckPoint SET CheckPointBarCode = 'AABBCCDDEE04' WHERE CheckPointID = 104");
            server.Store.Execute("UPDATE CP_CheckPoint SET CheckPointBarCode = 'AABBCCDDEE05' WHERE CheckPointID = 105");
            StartRoam("ScanMode.Beacon", "2", "BeaconUUID", "B9407F30-F5F8-466E-AFF9-25556B57FE6D");
            host.Send("scan beacon 8492E75F-4FD6-469D-B132-043FE94921D8 AA:BB:CC:DD:EE:05");
            Assert.StartsWith("== BeaconActivity", host.Send("tap Beacon"));

            string menu = host.Send("scan beacon B9407F30-F5F8-466E-AFF9-25556B57FE6D AA:BB:CC:DD:EE:04");
            Assert.Contains("[0] Yard lights", menu);
            Assert.DoesNotContain("Gate van", menu);
            Assert.Contains(Visited, host.Send("pick menu 0"));
        }

        [Fact]
        public void WithBluetoothOffTheBeaconScreenAsksToTurnItOnThenFindsBeacons()
        {
            server.Store.Execute("UPDATE CP_CheckPoint SET CheckPointBarCode = 'AABBCCDDEE04' WHERE CheckPointID = 104");
            StartRoam("ScanMode.Beacon", "2", "BeaconUUID", "B9407F30-F5F8-466E-AFF9-25556B57FE6D");
            Java.Interop.JavaStandIn.BluetoothEnabled = false;
            try
            {
                Assert.Contains("turn on Bluetooth", host.Send("tap Beacon"));
                host.Send("tap Allow");
                Assert.Contains("[0] Yard lights", host.Send("scan beacon B9407F30-F5F8-466E-AFF9-25556B57FE6D AA:BB:CC:DD:EE:04"));
            }
            finally
            {
                Java.Interop.JavaStandIn.BluetoothEnabled = true;
            }
        }
    }
}
