/*
 * Lets the user pick a checkpoint's owner entity from a server search. BindHeader works out the
 * entity type from the cached checkpoint and shows it as a one-row header. Tapping that header
 * opens FCP_SelectEntityType, whose choice is saved as NewOwnerClassId. GetDataSource searches
 * entities of the current type through InspectionService, and OnSelect saves the chosen entity,
 * together with that type, as the checkpoint owner.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;
using ZALROBEX.Screens.GT;

namespace ZALROBEX.Screens.CPM
{
	[Activity]
	public class FCP_SelectEntity: SelectActivity
	{
		private long checkpointId;
		private int entityTypeId;
		private string entityType;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetTitle (Resource.String.select_entity);

			checkpointId = Intent.GetLongExtra("CheckpointId", -1);

			if (ServerSettings.DisableScreenShot)
			    Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
		}

		public override string DataTextField 
		{
			get { return "IdentityFields"; }
		}

		public override string DataValueField 
		{
			get { return "EntityID"; }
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
			
        public override bool LoadHeader(ListView listView)
        {
            // Any tap on the header list opens the entity type picker for this checkpoint.
            listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => 
            {
                Intent intent = new Intent(this, typeof(FCP_SelectEntityType));
                intent.PutExtra("CheckpointId", checkpointId);
                StartActivity(intent);
            };

            return true;
        }

		public override void OnSelect(string name, string value)
		{
			// Uses the type found by BindHeader, so the owner and its type are stored together.
			CPData.UpdateCheckpointOwner (this, checkpointId, Convert.ToInt32 (value), name, entityTypeId, entityType);
		}

		public override void BindHeader (ListView listView)
		{
			DataRow row = CPData.GetCachedCP(this, checkpointId);

			// EntityType
			this.entityTypeId = -1;
			this.entityType = "";
			if (row ["NewOwnerClassId"] != DBNull.Value) 
			{
				this.entityTypeId = Convert.ToInt32 (row ["NewOwnerClassId"]);
				this.entityType = EntityData.GetEntityType (this, entityTypeId);
			}
			else if (row ["OwnerClassId"] != DBNull.Value) 
			{
				this.entityTypeId = Convert.ToInt32 (row ["OwnerClassId"]);
				this.entityType = Convert.ToString(row ["OwnerClassName"]);
			} 
			else 
			{
				var entityTypes = Core.DAL.EntityData.GetEntityTypes (this);
				if (entityTypes.Count > 0) 
				{
					// Takes the absolute value, so a listed value of -5 is stored as 5.
					this.entityTypeId = Math.Abs (Convert.ToInt32 (entityTypes [0].Value));
					this.entityType = entityTypes [0].Name;
				}
			}

			List<NameValue> nvlist = new List<NameValue> ();
			nvlist.Add (new NameValue (Resources.GetString (Resource.String.entity_type), this.entityType));

			NameValueListAdapter adapter = new NameValueListAdapter (this, nvlist);
			listView.Adapter = adapter;
		}

		public override System.Data.DataView GetDataSource (string term)
		{
			using (ServiceProvider provider = new ServiceProvider ()) 
			{
				InspectionService service = new InspectionService (provider); 
				// The search is filtered by the type stored by BindHeader; a null data set gives
				// no list.
				System.Data.DataSet ds = service.SearchEntity (this, this.entityTypeId, term);
				if(ds != null) return ds.Tables [0].DefaultView; 
			} 
		  
			return null;
		}
	}
}
