/*
 * Lets the user choose why a route checkpoint is skipped and add notes, then saves the choice as a
 * SkipReason. OnCreate builds a Resco detail view in code with a reason label and combo box and a
 * notes label and text area. It then reads Activity_ID and RouteCheckPointID and calls BindData,
 * which fills the combo box from Global.g_InitialInfo and preselects any stored reason. Picking a
 * reason replaces the notes with that reason's stored description. OnSave copies the IDs and the
 * selected reason into a new SkipReason and returns the result of GTManager.UpdateSkipReason.
 */
using System;
using System.Data;
using Android.App;
using Android.OS;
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
    ///<summary>Represents the screen for choosing skipping reason</summary>
    [Activity()]
	public class FSkippingReason : BaseEditActivity
	{
		private DetailView detailView;
		private DetailItemLabel label_Reason;
		private DetailItemLabel label_Notes;
		private DetailItemComboBox item_Reason;
		private DetailItemTextBox item_Notes;
		private int activityID;
		private long routeCheckPointID;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			detailView = RescoHelper.CreateDetailView(this);
			label_Reason = RescoHelper.AddLabel(this, detailView, Resources.GetString(Resource.String.REASONLABEL) + "");
			// The combo box shows CheckPointSkippingReasonName and uses CheckPointSkippingReasonID
			// as its value.
			item_Reason = RescoHelper.AddComboBox(this, detailView, "", "", "CheckPointSkippingReasonName", "CheckPointSkippingReasonID");
			label_Notes = RescoHelper.AddLabel(this, detailView, Resources.GetString(Resource.String.NOTESLABEL) + "");
			item_Notes = RescoHelper.AddTextArea(this, detailView, "", "", true);
			detailView.SetupGroups(2, 2);
			LinearLayout layout = new LinearLayout(this);
			layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			// Converts 10 dp to pixels. For example, a density of 2.0 gives 20 px on each side,
			// and 1.5 gives 15 px; the cast truncates any fraction.
			int padding = (int)(10 * Resources.DisplayMetrics.Density);
			layout.SetPadding(padding, padding, padding, padding);
			layout.AddView(detailView);
			if (ServerSettings.DisableScreenShot)
			{
				this.Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}

			SetContentView(layout);
			activityID = Intent.GetIntExtra("Activity_ID", -1);
			routeCheckPointID = Intent.GetLongExtra("RouteCheckPointID", 0);
			// BindData runs before the Changed handler is attached, so its preselection does not
			// fire the handler. That is why BindData sets the notes text itself.
			BindData();
			item_Reason.Changed += delegate(object sender, EventArgs args)
			{
				// Selecting a reason overwrites any notes the user has typed with that reason's
				// description.
				item_Notes.Text = GTManager.GetSkipReasonDesciption(Convert.ToInt64(item_Reason.Value));
			};
		}

		public override string SaveButtonTitle
		{
			get
			{
				return this.Resources.GetString(Resource.String.SKIPTHEPOINT);
			}
		}

		public override View RootView
		{
			get
			{
				return detailView.RootView;
			}
		}

		public override string HelpPage
		{
			get
			{
				return "FSkippingReason";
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
			if (detailView != null)
			{
				// Ends editing on the detail view before the combo box and text area are read
				// below.
				detailView.FinishEditing();
			}

			SkipReason skipReason = new SkipReason();
			skipReason.Activity_ID = this.activityID;
			skipReason.RouteCheckPointID = this.routeCheckPointID;
			// With no reason selected, only the two IDs are set. The reason ID, text and
			// description keep SkipReason's defaults, so any typed notes are not sent.
			if (item_Reason.SelectedIndex != -1)
			{
				skipReason.SkipReasonID = Convert.ToInt64(item_Reason.Value);
				skipReason.SkipReasonText = item_Reason.Text;
				skipReason.Description = item_Notes.Text;
			}
			return GTManager.UpdateSkipReason(this, skipReason);
		}

		private void BindData()
		{
			item_Reason.DataSource = Global.g_InitialInfo.TCPSkippingReasonView;
			// With no reasons in the view, the combo box is disabled, so OnSave can only send the
			// IDs.
			if (Global.g_InitialInfo.TCPSkippingReasonView.Count == 0)
			{
				item_Reason.IsEnabled = false;
			}

			SkipReason skipReason = GTManager.GetSkipReasonForCheckPoint(activityID, routeCheckPointID);
			// With no stored record, the title and the selection are left unset.
			if (skipReason == null)
			{
				return;
			}

			SetTitle(skipReason.CheckPointName);
			// A SkipReasonID of -1 means no reason was recorded, so the first row of the reason
			// table becomes the default when the table has any rows.
			if (skipReason.SkipReasonID == -1 && Global.g_InitialInfo.TCPSkippingReason.Rows.Count != 0)
			{
				item_Reason.SelectedIndex = 0;
				skipReason.SkipReasonID = Convert.ToInt32(Global.g_InitialInfo.TCPSkippingReason.Rows[0]["CheckPointSkippingReasonID"]);
			}

			if (skipReason.SkipReasonID != -1)
			{
				// Converts the long ID to the column's own type so the value matches the data
				// source. For example, with an Int32 column, 7 is set as an Int32 rather than an
				// Int64.
				item_Reason.Value = Convert.ChangeType(skipReason.SkipReasonID, Global.g_InitialInfo.TCPSkippingReason.Columns["CheckPointSkippingReasonID"].DataType);
				item_Notes.Text = GTManager.GetSkipReasonDesciption(skipReason.SkipReasonID);
			}
		}
	}
}
