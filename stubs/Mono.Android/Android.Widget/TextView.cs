// Stand-in for the Android platform (Mono.Android): android.widget.TextView (here only so that the
// namespace, imported by TortaDor's BeaconConnection.cs, exists; the Android stand-in's own replaces it).
namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
    }
}
