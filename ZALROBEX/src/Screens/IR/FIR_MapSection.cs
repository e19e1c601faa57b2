/*
 * Reads and saves the map location of one incident report. GetMapLocation takes Latitude,
 * Longitude and LayerId from the report's detail row, and UpdateMapLocation writes them back
 * through IRData.UpdateIRLocation.
 */
using System;
using System.Data;
using Android.App;
using Android.OS;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Screens.IR
{
	public class FIR_MapSection: MapSection
	{

		long IR_ID;

		public FIR_MapSection ()
		{
		}

		public FIR_MapSection (long irId)
		{
			var args = new Bundle ();
			args.PutLong ("IR_ID", irId);
			Arguments = args;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			if (Arguments != null) {
				IR_ID = Arguments.GetLong ("IR_ID");
			}
		}

		/// <summary>
		/// Without a detail row, or when the columns hold DBNull, the returned location keeps its
		/// unset values.
		/// </summary>
		public override MapLocation GetMapLocation ()
		{
			var location = new MapLocation ();

			DataTable dt = IRData.GetIRDetail (this, IR_ID);
			if (dt != null && dt.Rows.Count > 0) 
			{
				var row = dt.Rows [0];
				if (row ["Latitude"] != DBNull.Value) {
					location.Lat = Convert.ToDouble (row ["Latitude"]);
					// A stored 1000 is turned into null, so a latitude of 1000 is reported as no
					// latitude. The same rule applies to longitude below.
					if (location.Lat == 1000)
						location.Lat = null;
				}
				if (row ["Longitude"] != DBNull.Value) {
					location.Lng = Convert.ToDouble (row ["Longitude"]);
					if (location.Lng == 1000)
						location.Lng = null;
				}
				if (row ["LayerId"] != DBNull.Value) {
					location.LayerId = Convert.ToInt32 (row ["LayerId"]);
				}
			}
			return location;
		}

		public override void UpdateMapLocation (MapLocation location)
		{ 
			double? lat = null;
			double? lng = null;
			int? layerId = null;

			// A null location stores null for latitude, longitude and layer.
			if (location != null) {
				lat = location.Lat;
				lng = location.Lng;
				layerId = location.LayerId;
			}

			IRData.UpdateIRLocation (this, IR_ID, lat, lng, layerId);
		}
	}
}
