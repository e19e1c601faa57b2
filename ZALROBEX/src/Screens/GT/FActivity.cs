/*
 * Hosts the sectioned screen for one activity. It passes the intent extras Activity_ID,
 * RouteCheckPointID, IsNewCheckPoint and HasActualTime to an ActivityAdapter that builds the
 * sections. A nonzero RouteCheckPointID means the screen opens for a route checkpoint, so it jumps
 * to the section at index 1 and uses the second help page.
 */
using System;
using Android.App;
using ZALROBEX.Screens.Shared;
using ZALROBEX.AL;
using ZALROBEX.Adapters;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Screens.GT
{
    ///<summary>Represents the screen for checking or doing the job</summary>
    [Activity()]
	public class FActivity : ScrollSectionActivity
	{
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			SetTitle(Resource.String.ACTIVITY);
			base.OnCreate(bundle);
			if (Intent.GetLongExtra("RouteCheckPointID", 0) != 0)
			{
				ShowSection(1);
			}
		}

		protected override SectionFragmentAdapter OnCreateFragmentAdapter(FragmentManager fm)
		{
			// Missing extras default to -1 for the activity ID, 0 for the checkpoint ID and false
			// for both flags.
			return new ActivityAdapter(this, fm, Intent.GetIntExtra("Activity_ID", -1), Intent.GetLongExtra("RouteCheckPointID", 0), Intent.GetBooleanExtra("IsNewCheckPoint", false), Intent.GetBooleanExtra("HasActualTime", false));
		}

		public override string HelpPage
		{
			get
			{
				if (Intent.GetLongExtra("RouteCheckPointID", 0) != 0)
				{
					return "FActivity2";
				}
				else
				{
					return "FActivity1";
				}
			}
		}

		public override bool AllowSave
		{
			get
			{
				// Before an adapter exists, the base class decides; once it exists, saving is
				// allowed only while the adapter reports the activity as not signed.
				if (Adapter != null)
				{
					ActivityAdapter adapter = (ActivityAdapter)Adapter;
					return !adapter.IsSigned;
				}

				return base.AllowSave;
			}
		}
	}
}
