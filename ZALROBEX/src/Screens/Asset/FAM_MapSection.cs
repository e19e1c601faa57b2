/*
 * Reads and stores the map position of a single task for the shared map section. The constructor
 * puts the ids into Arguments, and OnCreate copies them back into fields when the fragment is
 * created. GetMapLocation builds a location from the first row of the task's detail table, leaving
 * any coordinate unset when it is missing or out of range. UpdateMapLocation writes latitude,
 * longitude and layer back through AssetData.UpdateTaskLocation.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Resco.Controls.CommonControls;
using Resco.Controls.OutlookControls;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using Location = ZALROBEX.Core.DM.Location;
using System.Data;
using Color = Android.Graphics.Color;

namespace ZALROBEX.Screens.Asset
{
    public class FAM_MapSection : MapSection
    {
        private long assetID;
        private long assetEntityID;
        private long taskID;
        private int assetMode;

        public FAM_MapSection() : base() { }

        public FAM_MapSection(long assetID, long taskID, int assetMode, long assetEntityID) : base()
        {
            Bundle args = new Bundle();

            args.PutLong("AssetID", assetID);
            args.PutLong("AssetEntityID", assetEntityID);
            args.PutLong("TaskID", taskID);
            args.PutInt("AssetMode", assetMode);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                assetID = Arguments.GetLong("AssetID");
                assetEntityID = Arguments.GetLong("AssetEntityID");
                taskID = Arguments.GetLong("TaskID");
                assetMode = Arguments.GetInt("AssetMode");
            }
        }

        /// <summary>
        /// If the detail table is null or has no rows, the MapLocation is returned exactly as its
        /// constructor left it.
        /// </summary>
        public override MapLocation GetMapLocation()
        {
            MapLocation mapLocation = new MapLocation();

            DataTable dataTable = AssetData.GetTaskDetail(this, taskID, false);
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                DataRow taskRow = dataTable.Rows[0];
                if (taskRow["Latitude"] != DBNull.Value)
                {
                    mapLocation.Lat = Convert.ToDouble(taskRow["Latitude"]);
                    // Latitude and longitude are cleared separately, so a row with latitude 95 and
                    // longitude 20 returns a null Lat and a Lng of 20.
                    if (mapLocation.Lat >= 90)    // [90, 90] is invalid
                        mapLocation.Lat = null;
                }
                if (taskRow["Longitude"] != DBNull.Value)
                {
                    mapLocation.Lng = Convert.ToDouble(taskRow["Longitude"]);
                    // A stored longitude of 180 or more is dropped; for example, 179.5 is kept.
                    if (mapLocation.Lng >= 180)   // [180, 180] is invalid
                        mapLocation.Lng = null;
                }
                // LayerId is set only when the column holds a value and is never range-checked.
                if (taskRow["LayerId"] != DBNull.Value)
                {
                    mapLocation.LayerId = Convert.ToInt32(taskRow["LayerId"]);
                }
            }

            return mapLocation;
        }

        /// <summary>
        /// A null location sends null for the latitude, longitude and layer to the update call.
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

            AssetData.UpdateTaskLocation(this, taskID, lat, lng, layerId);
        }
    }
}
