// Stand-in for the Android platform (Mono.Android): the Bluetooth adapter (on or off as the host sets it) and the GATT types the beacon SDK's bindings name.
namespace Android.Bluetooth
{
    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";

        /// <summary>Whether the phone has Bluetooth (the host may turn it off).</summary>
        public static bool Present { get; set; } = true;

        static readonly BluetoothAdapter adapter = new BluetoothAdapter();

        public static BluetoothAdapter DefaultAdapter { get { return Present ? adapter : null; } }

        public bool IsEnabled { get; set; } = true;

        public bool Enable() { IsEnabled = true; return true; }

        public bool Disable() { IsEnabled = false; return true; }
    }
}
