/*
 * Confirms a visit to an extra checkpoint. OnCreate reads the label text, Activity_ID, RouteID and
 * BarCode from the intent, and OnSave uses them to store the "log always" choice for the route and
 * then log the checkpoint through ActivityHelper. Because OnSave reads the fields filled in
 * OnCreate, it depends on OnCreate having run first.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Resco.Controls.DetailView;
using ZALROBEX.Screens.Shared;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Screens.GT
{
    ///<summary>Represents the screen which for checking site visit</summary>
    [Activity()]
	public class FLogVisit : BaseEditActivity
	{
		private TextView label;
		private CheckBox logAlways;
		private int activityID;
		private long routeID;
		private string barCode;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (ServerSettings.DisableScreenShot)
			{
				this.Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}

			SetContentView(Resource.Layout.FLogVisit);
			this.label = this.FindViewById<TextView>(Resource.Id.label);
			this.label.Text = Intent.GetStringExtra("Label");
			this.logAlways = this.FindViewById<CheckBox>(Resource.Id.logAlways);
			// Missing extras leave the activity and route IDs at -1 and the bar code null.
			this.activityID = this.Intent.GetIntExtra("Activity_ID", -1);
			this.routeID = this.Intent.GetLongExtra("RouteID", -1);
			this.barCode = this.Intent.GetStringExtra("BarCode");
			SetTitle(Resource.String.LOGVISIT);
		}

		public override View RootView
		{
			get
			{
				// This depends on label, so it only works after OnCreate has found the views.
				return this.label.RootView;
			}
		}

		public override string HelpPage
		{
			get
			{
				return "FLogVisit";
			}
		}

		public override bool AllowEventManager
		{
			get
			{
				return true;
			}
		}

		public override bool OnSave()
		{
			// The option is stored before the checkpoint is logged, and OnSave returns true
			// without checking either call.
			GTManager.SetLogExtraOptions(this.routeID, this.logAlways.Checked);
			ActivityHelper.LogExtraCheckPoint(this, this.activityID, this.routeID, this.barCode);
			return true;
		}

		public override string SaveButtonTitle
		{
			get
			{
				return this.Resources.GetString(Resource.String.LOGVISIT);
			}
		}
	}
}
