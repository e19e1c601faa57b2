/*
 * Hosts one checkpoint, new or existing, as scrollable sections. OnCreate reads CheckPointID and
 * IsNew from the launching intent, sets the title, and either drops or loads the CPData cache. The
 * adapter gets the same two values, and NFC tag ids go to the fragment for section -1.
 */
using System;
using Android.App;
using Android.OS;
using ZALROBEX.Core;
using Android.Widget;
using Android.Content;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Adapters;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;


namespace ZALROBEX.Screens.CPM
{
	[Activity]
	public class FCP : ScrollSectionActivity
	{	
		private long CheckPointID { get { return Intent.GetLongExtra("CheckPointID", 0); } }
		/// <summary>
		/// Defaults to true, so an intent without this extra clears the cache and gets the
		/// new-checkpoint title.
		/// </summary>
		private bool IsNew { get {return Intent.GetBooleanExtra("IsNew", true);}}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			if (IsNew)
			{
				this.SetTitle (Resource.String.cp_new);
				CPData.RemoveCPCache (this);
			}
			else
			{
				long id = this.CheckPointID;
				this.Title = String.Format ("{0} ({1})", Resources.GetString (Resource.String.main_checkpoints), id);

				CPData.CreateCPCache (this, id);
			}
		}

		protected override SectionFragmentAdapter OnCreateFragmentAdapter(Android.App.FragmentManager fm)
		{
			return new CheckpointAdapter (this, fm, CheckPointID, IsNew);
		}

		public override void OnNfcDetect(string tagId)
		{
			BaseFragment fragment = (BaseFragment)this.GetFragmentBySection (-1);
			if (fragment != null)
				fragment.OnNfcDetect (tagId);
		}

		public override bool AllowNfcManager{get{ return true;}}
	}
}
