// Stand-in for the Android platform (Mono.Android): the camera preview surface's callback (named by the app, never called here).
namespace Android.Views
{
    public interface ISurfaceHolderCallback
    {
    }
}
