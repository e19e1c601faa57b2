// Stand-in for the Android platform (Mono.Android): the peer of an android.bluetooth.BluetoothGattService. No radio here.
using System;
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothGattService", DoNotGenerateAcw = true)]
    public class BluetoothGattService : Java.Lang.Object
    {
        protected BluetoothGattService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
