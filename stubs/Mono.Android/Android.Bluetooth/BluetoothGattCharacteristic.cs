// Stand-in for the Android platform (Mono.Android): the peer of an android.bluetooth.BluetoothGattCharacteristic. No radio here.
using System;
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothGattCharacteristic", DoNotGenerateAcw = true)]
    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        protected BluetoothGattCharacteristic(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
