// Stand-in for Google Maps for Android (Android.Gms.Maps, Android.Gms.Maps.Model): a map that keeps its type, camera and markers and shows them as text on the device host; no tiles are drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapFragment : Fragment
    {
        private readonly GoogleMap map = new GoogleMap();

        public static MapFragment NewInstance()
        {
            return new MapFragment();
        }

        /// <summary>
        /// Hands the map to the callback once the queued work runs, as the real map is ready later.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            new Handler(Looper.MainLooper).Post(() => callback.OnMapReady(map));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new MapView(Activity, map);
        }

        /// <summary>
        /// The map's place on screen: it shows the map as text.
        /// </summary>
        internal class MapView : View
        {
            private readonly GoogleMap map;

            public MapView(Context context, GoogleMap map) : base(context)
            {
                this.map = map;
            }

            public override string DescribeForHost()
            {
                return map.Describe();
            }
        }
    }

    public class GoogleMap
    {
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeTerrain = 3;
        public const int MapTypeHybrid = 4;

        internal readonly List<Marker> Markers = new List<Marker>();

        public GoogleMap()
        {
            MapType = MapTypeNormal;
            UiSettings = new UiSettings();
            CameraPosition = new CameraPosition(new LatLng(0, 0), 2);
        }

        public int MapType { get; set; }
        /// <summary>
        /// The real map throws a SecurityException when this is turned on without location
        /// permission, but this stub stores any value with no check.
        /// </summary>
        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; private set; }
        public CameraPosition CameraPosition { get; private set; }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            Markers.Add(marker);
            return marker;
        }

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(CameraPosition);
        }

        /// <summary>
        /// One line for the map and one for each marker, as the host shows it.
        /// </summary>
        internal string Describe()
        {
            string type = MapType == MapTypeSatellite ? "satellite" : MapType == MapTypeHybrid ? "hybrid" : MapType == MapTypeTerrain ? "terrain" : "normal";
            var text = new StringBuilder();
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "map ({0}) centre {1} zoom {2}{3}",
                type, CameraPosition.Target, CameraPosition.Zoom, MyLocationEnabled ? ", my location shown" : ""));
            foreach (Marker marker in Markers)
                text.AppendLine("  marker " + marker.Describe());
            return text.ToString().TrimEnd();
        }
    }

    /// <summary>
    /// These flags are only stored and change nothing in the text the host shows, whereas the real
    /// map shows or hides its location button, compass and zoom controls by them.
    /// </summary>
    public class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
        public bool CompassEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
    }

    public class CameraUpdate
    {
        internal Func<CameraPosition, CameraPosition> Apply;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng)
        {
            return new CameraUpdate { Apply = camera => new CameraPosition(latLng, camera.Zoom) };
        }

        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate { Apply = camera => new CameraPosition(latLng, zoom) };
        }

        /// <summary>
        /// Centres the bounds, at the zoom (a power of two per level) where their larger side fills
        /// the screen.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
        {
            // Padding is ignored and the zoom comes from the larger span alone, unlike the real
            // factory, which fits the bounds to the map's laid-out size less the padding; for
            // example, a 10-degree span gives floor(log2 36) = 5.
            double span = Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, bounds.Northeast.Longitude - bounds.Southwest.Longitude);
            float zoom = span <= 0 ? 21 : (float)Math.Min(21, Math.Floor(Math.Log(360 / span, 2)));
            return new CameraUpdate { Apply = camera => new CameraPosition(bounds.Center, zoom) };
        }
    }

    public class CameraPosition
    {
        internal CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; private set; }
        public float Zoom { get; private set; }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng
    {
        /// <summary>
        /// Values are kept as given, whereas the real LatLng clamps latitude to -90..90 and wraps
        /// longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.######},{1:0.######}", Latitude, Longitude);
        }
    }

    public class LatLngBounds
    {
        private LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; private set; }
        public LatLng Northeast { get; private set; }

        public LatLng Center
        {
            get { return new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2); }
        }

        public class Builder
        {
            private readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                points.Add(point);
                return this;
            }

            public LatLngBounds Build()
            {
                if (points.Count == 0)
                    throw new InvalidOperationException("no included points");
                // Longitudes are plain minimum and maximum, so points on both sides of the 180th
                // meridian give a box the long way round the globe, which the real builder avoids.
                return new LatLngBounds(
                    new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
                    new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
            }
        }
    }

    public class MarkerOptions
    {
        internal LatLng Position;
        internal string Title;
        internal string Snippet;
        internal BitmapDescriptor Icon;

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        public MarkerOptions InvokeIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }
    }

    public class Marker
    {
        private readonly GoogleMap map;
        private readonly MarkerOptions options;
        private bool infoWindowShown;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            this.options = options;
        }

        public void Remove()
        {
            map.Markers.Remove(this);
        }

        /// <summary>
        /// Opens this marker's info window (title and snippet); the map has one open at a time.
        /// </summary>
        public void ShowInfoWindow()
        {
            foreach (Marker marker in map.Markers)
                marker.infoWindowShown = false;
            infoWindowShown = true;
        }

        internal string Describe()
        {
            string line = options.Position + " hue " + (options.Icon == null ? BitmapDescriptorFactory.HueRed : options.Icon.Hue);
            if (infoWindowShown)
                line += ": " + options.Title + (string.IsNullOrEmpty(options.Snippet) ? "" : " - " + options.Snippet);
            return line;
        }
    }

    public class BitmapDescriptor
    {
        internal float Hue;
    }

    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0f;

        public static BitmapDescriptor DefaultMarker(float hue)
        {
            return new BitmapDescriptor { Hue = hue };
        }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    /// <summary>
    /// Google Play services on this device: the maps and messaging stand-ins, always there.
    /// </summary>
    public class GoogleApiAvailability
    {
        private static readonly GoogleApiAvailability instance = new GoogleApiAvailability();

        public static GoogleApiAvailability Instance
        {
            get { return instance; }
        }

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }

        /// <summary>
        /// The real method gives true for resolvable codes such as missing or outdated services,
        /// but here every code gives false.
        /// </summary>
        public bool IsUserResolvableError(int errorCode)
        {
            return false;
        }

        public string GetErrorString(int errorCode)
        {
            return errorCode == ConnectionResult.Success ? "SUCCESS" : "UNKNOWN_ERROR_CODE(" + errorCode + ")";
        }
    }
}
