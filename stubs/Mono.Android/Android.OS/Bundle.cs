// Stand-in for the Android platform (Mono.Android): only what the project calls.
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}
