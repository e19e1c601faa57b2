// Stand-in for the Android platform (Mono.Android): only what the project calls.
namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
