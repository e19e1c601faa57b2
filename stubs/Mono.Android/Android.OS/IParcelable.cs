// Stand-in for the Android platform (Mono.Android): an object that can be written to a Parcel.
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Parcelable", "", "Android.OS.IParcelableInvoker")]
    public interface IParcelable : IJavaObject
    {
        int DescribeContents();

        void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags);
    }
}
