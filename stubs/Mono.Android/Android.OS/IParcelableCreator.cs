// Stand-in for the Android platform (Mono.Android): the CREATOR of a Parcelable class.
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Parcelable$Creator", "", "Android.OS.IParcelableCreatorInvoker")]
    public interface IParcelableCreator : IJavaObject
    {
    }
}
