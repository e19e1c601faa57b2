/*
 * Lets the user search evidence through InspectionService and sets the chosen item as the
 * checkpoint owner. Unlike entity owners, no type is recorded: both type arguments are passed as
 * DBNull.
 */
using System;
using System.Data;
using Android.App;
using Android.OS;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Screens.CPM
{
	[Activity]
	public class FCP_SelectEvidence: GT.SelectActivity
	{
		private long checkpointId;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetTitle (Resource.String.select_evidence);
			checkpointId = Intent.GetLongExtra("CheckpointId", -1);
		}

		public override string DataTextField 
		{
			get { return "EvidenceName"; }
		}

		public override string DataValueField 
		{
			get { return "EvidenceId"; }
		}

        public override string Description {
            get {
                return string.Format (Resources.GetString (Resource.String.descripion_list), 100);
            }
        }

        public override bool EnableSearchOnChange ()
        {
            return false;
        }
			
        public override void OnSelect(string name, string value)
		{
			CPData.UpdateCheckpointOwner (this, checkpointId, Convert.ToInt32(value), name, System.DBNull.Value, System.DBNull.Value);
		}

		public override System.Data.DataView GetDataSource (string term)
		{
			using (ServiceProvider provider = new ServiceProvider ()) 
			{
				InspectionService service = new InspectionService (provider);
				// The second search argument is passed as -1, and a null data set gives no list.
				DataSet ds = service.SearchEvidence (this, -1, term);
				if(ds != null) return ds.Tables [0].DefaultView;
			} 

			return null;
		}
	}
}
