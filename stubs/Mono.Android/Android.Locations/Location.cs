// Stand-in for the Android platform (Mono.Android): locations and the location manager, which know only what the host feeds (Phone.SetLocation).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; private set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Speed { get; set; }
        public float Bearing { get; set; }
        public long Time { get; set; }
        public bool HasAccuracy { get { return Accuracy > 0; } }

        /// <summary>
        /// Android measures on the WGS84 ellipsoid, so results here can differ from Android's by a
        /// fraction of a percent.
        /// </summary>
        public float DistanceTo(Location dest)
        {
            // Haversine on a 6371 km sphere.
            double r = 6371000, dLat = (dest.Latitude - Latitude) * Math.PI / 180, dLng = (dest.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Latitude * Math.PI / 180) * Math.Cos(dest.Latitude * Math.PI / 180) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return (float)(r * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public enum Accuracy
    {
        NoRequirement = 0,
        Fine = 1,
        Coarse = 2
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public enum Power
    {
        NoRequirement = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        internal static LocationManager Instance = new LocationManager();

        static LocationManager() { Android.App.Platform.OnReset(() => Instance = new LocationManager()); }

        readonly List<ILocationListener> listeners = new List<ILocationListener>();
        Location last;

        internal void Report(double latitude, double longitude)
        {
            var location = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude, Accuracy = 5, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
            lock (listeners) { last = location; }
            new Handler().Post(() =>
            {
                List<ILocationListener> current;
                lock (listeners) { current = listeners.ToList(); }
                foreach (var l in current) { l.OnLocationChanged(location); }
            });
        }

        public IList<string> GetProviders(bool enabledOnly) { return new List<string> { GpsProvider, NetworkProvider }; }

        /// <summary>
        /// Android's list of all providers also names the passive one, which is left out here.
        /// </summary>
        public IList<string> AllProviders { get { return GetProviders(false); } }

        /// <summary>
        /// The criteria are ignored, and GPS is always named.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) { return GpsProvider; }

        public bool IsProviderEnabled(string provider) { return provider != PassiveProvider; }

        /// <summary>
        /// The provider is ignored, so the last reported fix comes back for any name, or null
        /// before any report.
        /// </summary>
        public Location GetLastKnownLocation(string provider) { lock (listeners) { return last; } }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { lock (listeners) { if (!listeners.Contains(listener)) { listeners.Add(listener); } } }

        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper) { RequestLocationUpdates(provider, 0, 0, listener); }

        public void RemoveUpdates(ILocationListener listener) { lock (listeners) { listeners.Remove(listener); } }
    }
}
