// Stand-in for the Android platform (Mono.Android): the peer of an android.os.Parcel.
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Parcel", DoNotGenerateAcw = true)]
    public sealed class Parcel : Java.Lang.Object
    {
    }
}
