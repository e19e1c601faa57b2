/*
 * Supplies and stores the map position of one dispatch for the shared MapSection. The constructors
 * put the activity id, the dispatch GUID and a map-enabled flag (true unless given) into
 * Arguments. OnCreate copies them into the fields and the base's mapEnabled. GetMapLocation reads
 * the layer and coordinates from matching TDispatch rows, and UpdateMapLocation writes them back
 * through DSPData and then saves the dispatch dataset.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Resco.Controls.DetailView;
using System.Data;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.DSP
{
    public class FDispatch_MapSection : MapSection
    {
        int m_ActivityID = 0;
        string m_DispatchGuID;

        public FDispatch_MapSection() : base() { }
        public FDispatch_MapSection(int activityid, string dispatchGuid) : base() 
        {
            Bundle args = new Bundle();
            args.PutInt("ActivityID", activityid);
            args.PutString("DispatchGuID", dispatchGuid);
            args.PutBoolean("MapEnabled", true);
            this.Arguments = args;
        }
        public FDispatch_MapSection(int activityid, string dispatchGuid, bool mapEnabled ) : base() 
        {
            Bundle args = new Bundle();
            args.PutInt("ActivityID", activityid);
            args.PutString("DispatchGuID", dispatchGuid);
            args.PutBoolean("MapEnabled", mapEnabled);
            this.Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null)
            {
                m_ActivityID = this.Arguments.GetInt("ActivityID");
                m_DispatchGuID = this.Arguments.GetString("DispatchGuID");
                this.mapEnabled = this.Arguments.GetBoolean("MapEnabled");
            }


        }
        public override MapLocation GetMapLocation()
        {
            MapLocation location = new MapLocation();

            // A row matches by GUID when its own GUID is non-empty and equals m_DispatchGuID. A
            // row with an empty GUID matches by Activity_ID instead. Each match overwrites the
            // values it sets, so the last matching row wins.
            foreach (DataRow dr in Global.g_Dispatch.TDispatch.Select(
                "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + m_DispatchGuID + "' " +
                "or isnull(Activity_GUID,'')='' and Activity_ID='" + m_ActivityID + "'"))
            {

                if (Global.NewDispatchFeatureInZALROBEX && Global.NewDispatchFeatureInZALROBEX)
                {
                    if (dr["AssociatedLayerID"] != DBNull.Value)
                    {
                        location.LayerId = Convert.ToInt32(dr["AssociatedLayerID"]);
                    }
                    // The checks are textual, on both coordinates. If either is empty or reads
                    // "1000" or "1000.0", Lat and Lng keep their MapLocation defaults.
                    if (dr["Latitude"].ToString() != "" && dr["Longitude"].ToString() != "" && dr["Latitude"].ToString() != "1000" && dr["Longitude"].ToString() != "1000" && dr["Latitude"].ToString() != "1000.0" && dr["Longitude"].ToString() != "1000.0")
                    {
                        location.Lat = Convert.ToDouble(dr["Latitude"]);
                        location.Lng = Convert.ToDouble(dr["Longitude"]);
                    }
                }
               
            }
            return location;
        }

        /// <summary>
        /// A null location sends null latitude, longitude and layer to UpdateDSPLocation. Only
        /// m_ActivityID identifies the dispatch here, not the GUID.
        /// </summary>
        public override void UpdateMapLocation(MapLocation location)
        {
            double? lat = null;
            double? lng = null;
            int? layerId = null;
            if (location != null)
            {
                lat = location.Lat;
                lng = location.Lng;
                layerId = location.LayerId;
            }
            DSPData.UpdateDSPLocation(this, m_ActivityID, lat, lng, layerId);

            // Saves the dispatch dataset right after the update, so the change is stored before
            // the fragment goes away.
            Global.g_Dispatch.Save();
        }
    }
}
