// Stand-in for the Android platform (Mono.Android): only what the project calls.
namespace Android.App
{
    public class Activity : Android.Content.Context
    {
    }
}
