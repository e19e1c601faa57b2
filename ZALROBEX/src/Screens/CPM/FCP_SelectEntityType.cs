/*
 * Lists entity types without a search section and, on selection, saves the absolute value of the
 * chosen ID into the checkpoint's NewOwnerClassId. FCP_SelectEntity reads that field before any
 * existing owner type.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Screens.CPM
{
	[Activity]
	public class FCP_SelectEntityType: GT.SelectActivity
	{
		private long checkpointId;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetTitle (Resource.String.entity_type);
			checkpointId = Intent.GetLongExtra("CheckpointId", -1);
		}

		public override System.Data.DataView GetDataSource (string term)
		{
			return EntityData.GetEntityTypesView (this);
		}

		public override string DataTextField 
		{
			get { return "EntityType"; }
		}

		public override string DataValueField 
		{
			get { return "EntityTypeId"; }
		}

		public override void OnSelect(string name, string value)
		{
			// Math.Abs stores a value of -3 as 3, matching how FCP_SelectEntity treats its
			// fallback type.
			CPData.UpdateCheckpointField (this, checkpointId, "NewOwnerClassId", Math.Abs(Convert.ToInt32 (value)));
		}

        public override bool ShowSearchSection {
            get {
                return false;
            }
        }
	}
}
