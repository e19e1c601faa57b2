// Stand-in for the Android platform (Mono.Android): android.util.Log (here only so that the namespace,
// imported by TortaDor's BeaconConnection.cs, exists; the Android stand-in's own Log replaces it).
namespace Android.Util
{
    public static class Log
    {
    }
}
