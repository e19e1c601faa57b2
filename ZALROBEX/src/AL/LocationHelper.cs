using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Locations;

namespace ZALROBEX.AL
{
    public static class LocationHelper
    {
        /// <summary>
        /// The cached fix of the first enabled provider that has one, as FRouteMap does; no new
        /// fix is requested. Null when there is none.
        /// </summary>
        public static LatLng GetMyLocation(Activity activity)
        {
            try
            {
                LocationManager locationManager = (LocationManager)activity.GetSystemService(Context.LocationService);
                IList<string> enableProviders = locationManager.GetProviders(true);
                foreach (string provider in enableProviders)
                {
                    Location location = locationManager.GetLastKnownLocation(provider);
                    if (location != null)
                        return new LatLng(location.Latitude, location.Longitude);
                }
            }
            catch (Exception ex)
            {
                D3Log.Debug("Error in LocationHelper.GetMyLocation: " + ex.ToString());
            }
            return null;
        }
    }
}
