// Stand-in for the Android platform (Mono.Android): only what the project calls.
namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
    }
}
