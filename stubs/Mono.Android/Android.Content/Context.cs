// Stand-in for the Android platform (Mono.Android): only what the project calls.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
    }
}
