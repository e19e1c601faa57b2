// Stand-in for the Android platform (Mono.Android): the peer of an android.bluetooth.BluetoothDevice. No radio here.
using System;
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothDevice", DoNotGenerateAcw = true)]
    public class BluetoothDevice : Java.Lang.Object
    {
        public BluetoothDevice() { }

        public string Address { get; set; }

        public string Name { get; set; }

        protected BluetoothDevice(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
