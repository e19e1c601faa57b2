/*
 * Gives a map screen its starting position from the fragment's Arguments and stores positions the
 * user picks for a route check point through GTManager. A layer of -1 and coordinates of 0 stand
 * for "not set".
 */
using Android.OS;
using Android.Widget;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_MapSection:MapSection
    {
        private long routeCheckPointID;
        private int layerId;
        private double lat;
        private double lng;

        public FActivity_MapSection()
        {
        }

        public FActivity_MapSection(long routeCheckPointID, int layerId, double lat, double lng)
        {
            Bundle arguments = new Bundle();
            arguments.PutLong("RouteCheckPointID", routeCheckPointID);
            arguments.PutInt("LayerId", layerId);
            arguments.PutDouble("Lat", lat);
            arguments.PutDouble("Lng", lng);
            Arguments = arguments;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                routeCheckPointID = Arguments.GetLong("RouteCheckPointID");
                layerId = Arguments.GetInt("LayerId");
                lat = Arguments.GetDouble("Lat");
                lng = Arguments.GetDouble("Lng");
            }
        }

        /// <summary>
        /// Sentinel values leave the matching property unset. A coordinate that is exactly 0 is
        /// therefore treated as missing.
        /// </summary>
        public override MapLocation GetMapLocation()
        {
            MapLocation location = new MapLocation();

            if (layerId != -1)
                location.LayerId = layerId;
            if (lat != 0)
                location.Lat = lat;
            if (lng != 0)
                location.Lng = lng;

            return location;
        }
        /// <summary>
        /// Persists first, then mirrors the new position into the fields so a later GetMapLocation
        /// returns it. Any part the location lacks is reset to its sentinel.
        /// </summary>
        public override void UpdateMapLocation(MapLocation location)
        {
            GTManager.UpdateMapLocation(routeCheckPointID, location);
            if (Arguments != null)
            {
                layerId = -1;
                lat = 0;
                lng = 0;
                if (location.LayerId.HasValue)
                    layerId = location.LayerId.Value;
                if (location.Lat.HasValue)
                    lat = location.Lat.Value;
                if (location.Lng.HasValue)
                    lng = location.Lng.Value;
            }
        }
    }

}
