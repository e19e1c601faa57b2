/*
 * Shows and edits the general fields of one incident report: type, an optional type description,
 * an optional title, a read-only status, and start and end dates. OnCreateView adds the fields to
 * a detail view and groups them according to which optional fields exist. BindData then fills them
 * from the saved report, or from defaults when no row is found. Type rows come from DBData.GetType
 * and are kept in irTypeTable, while the status choices come from a fixed in-memory table.
 * Changing the type saves the section and refreshes the hosting ScrollSectionActivity, and OnPause
 * also calls UpdateData; OnUpdateData writes the values back through IRData.UpdateIRGeneral.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Resco.Controls.DetailView;
using Resco.Controls.AdvancedList;
using ZALROBEX.Adapters;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using static ZALROBEX.Core.Constants;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using Util = ZALROBEX.Core.Helper.Util;

namespace ZALROBEX.Screens.IR
{
	public class FIR_General: BaseFragment
	{
		long IR_ID;
		bool isNew;

		public Action RefreshDelegate { get; set; }

		Resco.Controls.DetailView.DetailView detailView;
		ZALROBEX.Screens.Shared.DetailItemLabel label_Type;
		Resco.Controls.DetailView.DetailItemComboBox item_Type;
		Resco.Controls.DetailView.DetailItemTextBox item_TypeDesc;
		Resco.Controls.DetailView.DetailItemTextBox item_Title;
		Resco.Controls.DetailView.DetailItemComboBox item_Status;
		Resco.Controls.DetailView.DetailItemDateTime item_StartDate;
		Resco.Controls.DetailView.DetailItemDateTime item_EndDate;
		ZALROBEX.Screens.Shared.DetailItemLabel label_StartDate;
		ZALROBEX.Screens.Shared.DetailItemLabel label_EndDate;

		public FIR_General ()
		{
		}

		/// <summary>
		/// Puts the id and the new flag in Arguments rather than fields, because Android recreates
		/// fragments with the parameterless constructor and restores only Arguments.
		/// </summary>
		public FIR_General(long irId, bool isNew)
		{
			var bundle = new Bundle ();
			bundle.PutLong ("IR_ID", irId);
			bundle.PutBoolean ("IsNew", isNew);
			Arguments = bundle;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Without Arguments, IR_ID stays 0 and isNew stays false.
			if (Arguments != null) {
				IR_ID = Arguments.GetLong ("IR_ID");
				isNew = Arguments.GetBoolean ("IsNew");
			}
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			detailView = RescoHelper.CreateDetailView (Activity);
			label_Type = RescoHelper.AddLabel (Activity, detailView, Resources.GetString (Resource.String.irType));

			item_Type = RescoHelper.AddComboBox (Activity, detailView, "dType", "", "Name", "Type_ID");
			item_Type.Label = "Type";

			#region IRTypeDescription
			// The description row is added only when the type table has a DESC column. Otherwise a
			// detached text box keeps item_TypeDesc non-null, so SetTypeDesc can still write to
			// it.
			if (IRTypeDescAvailable) {
				item_TypeDesc = RescoHelper.AddRemark (Activity, detailView, "dTypeDesc", "", false);
			} else {
				item_TypeDesc = new DetailItemTextBox ();
			}
			#endregion

			#region IRTitle

			// When this is false, item_Title stays null. IRTitle checks IRTitleAvailable before
			// touching it.
			if (IRTitleAvailable) {
				RescoHelper.AddLabel (Activity, detailView, Resources.GetString (Resource.String.incidentTitle));
				item_Title = RescoHelper.AddTextBox (Activity, detailView, "dTitle", "", "", true, false);
				item_Title.MaxLength = 100;
			}
			#endregion

			#region IRStatus 
			item_Status = RescoHelper.AddComboBox (Activity, detailView, "dStatus", Resources.GetString (Resource.String.status), "StatusName", "StatusID");
			// Status is shown but cannot be edited here; it is only set from data in BindData.
			item_Status.IsEnabled = false;
			#endregion

			#region Date Group
			label_StartDate = RescoHelper.AddLabel (Activity, detailView, Resources.GetString (Resource.String.startDate));
			item_StartDate = RescoHelper.AddDateTime (Activity, detailView, "dStartDate", "");
			label_EndDate = RescoHelper.AddLabel (Activity, detailView, Resources.GetString (Resource.String.endDate));
			item_EndDate = RescoHelper.AddDateTime (Activity, detailView, "dEndDate", "");
			#endregion

			#region Setup groups

				// Each count is the number of items in one group, in the order they were added.
				// With both optional parts the groups are: type label, combo and description (3);
				// title label and box (2); status (1); start label and date (2); end label and
				// date (2). That adds up to 10 items. Each optional part that is absent removes
				// one item or a whole group.
				if (IRTypeDescAvailable) {

					if (IRTitleAvailable) {
				
						detailView.SetupGroups (new int[] {
							3, 
							2, 
							1,
							2,
							2
						});
					} else {
				
						detailView.SetupGroups (new int[] {
							3, 
							1, 
							2, 
							2
						});
					}

				} else {
			
					if (IRTitleAvailable) {
				
						detailView.SetupGroups (new int[] {
							2,
							2,
							1,
							2,
							2					
						});			
				
					} else {
				
						detailView.SetupGroups (new int[] {
							2,
							1,
							2,
							2					
						});
				
					
					}

				}

			#endregion

			var ll = new LinearLayout (Activity) { LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent,
			                                                ViewGroup.LayoutParams.MatchParent)};
			// Turns 10 dp into pixels, for example 20 px at density 2.0.
			int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
			ll.SetPadding (padding, padding, padding, padding);
			ll.AddView (detailView);

			// Loading values can mark the view dirty. Setting IsChanged to isNew afterwards means
			// an existing report counts as unchanged after loading, while a new one counts as
			// changed so it gets saved.
			BindData ();
			IsChanged = isNew;

			// The handler is attached after BindData, so the type selected during loading happens
			// before the handler exists.
			item_Type.Changed += (sender, args) => {
				UpdateData ();
				((ScrollSectionActivity)Activity).Refresh ();
			};

			return ll;
		}

		public override void OnPause ()
		{
			base.OnPause ();
			UpdateData ();
		}

		public override int SectionId
		{ 
			get
			{ 
				return -1;
			}
		}

		/// <summary>
		/// Once the view exists, the detail view's dirty flag is the source of truth. The setter
		/// keeps it and the base flag in step.
		/// </summary>
		public override bool IsChanged
		{
			get
			{
				if (detailView != null) {
					return detailView.IsDirty;
				}
				return base.IsChanged;
			}

			set
			{
				if (detailView != null) {
					detailView.IsDirty = value;
				}
				base.IsChanged = value;
			}
		}

		#region Incident type

		/// <summary>
		/// Returns 0 when no type is selected.
		/// </summary>
		public long IRTypeId
		{
			get
			{
				if (item_Type.SelectedIndex != -1) {
					return Convert.ToInt64 (item_Type.Value);
				}
				return 0;
			}

			set
			{
				// Does nothing until the type table has been loaded. If no row matches, the
				// current selection is left as it is.
				if (irTypeTable == null) {
					return;
				}

				for (int i = 0; i < IRTypeView.Count; i++) {
					if (Convert.ToInt32 (IRTypeView[i]["Type_ID"]) == value) {
						item_Type.SelectedIndex = i;
						return;
					}
				}
			}
		}
		#endregion

		#region IRTitle
		/// <summary>
		/// Checked again on every access, against the server version held in Global.AppState.
		/// </summary>
		public bool IRTitleAvailable
		{
			get {
				return Util.VersionCompare (Global.AppState.ZALROBEXServerVersion, "9.0.16.0");
			}
		}
		#endregion

		#region IRTypeDescription
		/// <summary>
		/// Finds the type row whose Type_ID equals the selected value. It uses DESC when that is
		/// non-null and non-empty, and falls back to Name otherwise; for example, a DESC of ""
		/// gives the Name. Any exception is logged, and the text found so far (initially "") is
		/// returned.
		/// </summary>
		public string IRTypeDesc
		{
			get
			{
				string desc = "";
				try
				{
					if (item_Type.SelectedIndex != -1) {

						for (int i = 0; i < IRTypeView.Count; i++) {

							if (Convert.ToInt64 (IRTypeView [i] ["Type_ID"]) == Convert.ToInt64 (item_Type.Value)) {

								if (IRTypeView [i] ["DESC"] != DBNull.Value) {

									try {
										desc = IRTypeView [i] ["DESC"].ToString ();

										if (desc == "") {
											desc = IRTypeView [i] ["Name"].ToString ();
										}
										break;
									} catch {
										desc = IRTypeView [i] ["Name"].ToString ();
										break;
									}

								} else {
									desc = IRTypeView [i] ["Name"].ToString ();
								}
							}
						}

					}
				}
				catch (Exception exc)
				{
					LogException (exc, "FIR_General.IRTypeDesc - Local Version: " + Global.AppState.ZalroBexVersion + "; Server Version: " + Global.AppState.ZALROBEXServerVersion);
				}

				return desc;
			}
		}
		#endregion

		#region IRTitle

		public string IRTitle
		{
			get
			{
				try
				{
					// Returns "" when titles are unsupported, when the box is empty, or when
					// reading it throws.
					if (!IRTitleAvailable || item_Title.Value == null) {
						return "";
					}
				
					return string.IsNullOrEmpty (item_Title.Value.ToString()) ? "" : item_Title.Value.ToString();
				}
				catch
				{
					return "";
				}

			}
			set
			{
				if (IRTitleAvailable)
				{
					item_Title.Value = value;
				}
			}
		}

		#endregion

		#region IR Status
		/// <summary>
		/// Returns 0 when no status is selected. The setter selects the first row whose StatusID
		/// equals the value and leaves the selection alone when none matches.
		/// </summary>
		public int IRStatus
		{
			get
			{
				if (item_Status.SelectedIndex != -1) {
					return Convert.ToInt32 (item_Status.Value);
				}
				return 0;
			}

			set
			{
				for (int i = 0; i < IRStatusView.Count; i++)
				{
					if (Convert.ToInt32 (IRStatusView[i]["StatusID"]) == value)
					{
						item_Status.SelectedIndex = i;
						return;
					}
				}
			}
		}
		#endregion

		#region IR Type Description Available
		/// <summary>
		/// True only when the type view exists and has a column named "desc", compared
		/// case-insensitively. Reading IRTypeView here can trigger the first load of the type
		/// table.
		/// </summary>
		public bool IRTypeDescAvailable
		{
			get
			{
				bool res = false;

				if (IRTypeView == null) {
					return res;
				}
				foreach (DataColumn tmpCol in IRTypeView.Table.Columns)

				{
					if (tmpCol.ColumnName.ToLower () == "desc")
					{
						res = true;
						break;
					}
				}

				return res;
			}
		}



		#endregion

		/// <summary>
		/// Loaded lazily through DBData.GetType(this, 0) on first access. If that returns null, the
		/// load is tried again on the next access.
		/// </summary>
		private DataTable irTypeTable;
		private DataView IRTypeView
		{
			get
			{
				if (irTypeTable == null) {
					irTypeTable = DBData.GetType (this, 0);
				}
				if (irTypeTable != null) {
					return irTypeTable.DefaultView;
				}
				return null;
			}
		}

		private DataTable irStatusTable;
		/// <summary>
		/// Built once with the nine enumIRStatus values in a fixed order. StatusID holds the enum's
		/// integer as text and StatusName holds its name. Row positions are the combo indices that
		/// IRStatus selects.
		/// </summary>
		private DataView IRStatusView
		{
			get
			{
			
				if (irStatusTable == null)
				{
					irStatusTable = new DataTable();
					irStatusTable.Columns.Add ("StatusID");
					irStatusTable.Columns.Add ("StatusName");
				
					DataRow row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.Open).ToString();
					row["StatusName"] = enumIRStatus.Open.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.InProgress).ToString();
					row["StatusName"] = enumIRStatus.InProgress.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.OnHold).ToString();
					row["StatusName"] = enumIRStatus.OnHold.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.Monitor).ToString();
					row["StatusName"] = enumIRStatus.Monitor.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.Closed).ToString();
					row["StatusName"] = enumIRStatus.Closed.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.Imported).ToString();
					row["StatusName"] = enumIRStatus.Imported.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.CreatedOnMobile).ToString();
					row["StatusName"] = enumIRStatus.CreatedOnMobile.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.NeedToExport).ToString();
					row["StatusName"] = enumIRStatus.NeedToExport.ToString();
					irStatusTable.Rows.Add(row);
				
					row = irStatusTable.NewRow();
					row["StatusID"] = ((int) enumIRStatus.Exported).ToString();
					row["StatusName"] = enumIRStatus.Exported.ToString();
					irStatusTable.Rows.Add(row);
				}
				return irStatusTable.DefaultView;
			}
		}

		/// <summary>
		/// Default dates are applied first so that dates stored on the report override them. Data
		/// sources are set before any index is selected.
		/// </summary>
		void BindData()
		{
			DateTime now = DateTime.Now;
			if (Global.AppState.IRSetDefaultOccurDate)
			{
				item_StartDate.Value = now;
			}
			if (Global.AppState.IRSetDefaultEndDate)
			{
				item_EndDate.Value = now;
			}

			item_Type.DataSource = IRTypeView;
			item_Status.DataSource = IRStatusView;
			
			DataTable dt = IRData.GetIRDetail (this, IR_ID);
			if (dt != null && dt.Rows.Count > 0) 
			{
				var row = dt.Rows[0];

				IRTypeId = Convert.ToInt64(row["For_Type"]);
				IRStatus = Convert.ToInt32(row["Status"]);

				// Set Incident Type Description
				SetTypeDesc (IRTypeDesc);

				if (dt.Columns.Contains("Title")) {
					IRTitle = string.IsNullOrEmpty (row["Title"].ToString ()) ? "" : row["Title"].ToString ();
				}

				if (row["Start_Date"] != DBNull.Value) 
				{
					item_StartDate.Value = DataHelper.ToDateTime (row["Start_Date"]);
				}

				if (row["End_Date"] != DBNull.Value) 
				{
					item_EndDate.Value = DataHelper.ToDateTime (row["End_Date"]);
				}
			}
			else 
			{
				// For a report with no saved row, the first type is selected and its description
				// is shown.
				if (IRTypeView != null && IRTypeView.Count != 0)
				{
					item_Type.SelectedIndex = 0;
					// Set Incident Type Description
					SetTypeDesc (IRTypeDesc);
				}
				// Selects the first status row, which is Open given the order the table is built
				// in.
				item_Status.SelectedIndex = 0;
			}
		}

		public override void BeforeUpdateData ()
		{
			if (detailView != null) 
			{
				detailView.FinishEditing ();
			}
		}

		public override bool OnUpdateData ()
		{
			// Drops seconds and fractions, for example 14:32:47.5 becomes 14:32:00. An empty date
			// value converts to DateTime.MinValue.
			DateTime startDate =  Convert.ToDateTime (item_StartDate.Value);
			startDate = new DateTime (startDate.Year, startDate.Month, startDate.Day, startDate.Hour, startDate.Minute, 0);
			DateTime endDate = Convert.ToDateTime (item_EndDate.Value);
			endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute, 0);

			long typeId = IRTypeId;
			int status = IRStatus;
			string title = IRTitle;

			IRData.UpdateIRGeneral (this, IR_ID, isNew, typeId, status, startDate, endDate, title);
			return true;
		}

		/// <summary>
		/// Empty input clears the field. Otherwise the text is trimmed and wrapped in newlines, so
		/// "  Slip  " becomes "\nSlip\n".
		/// </summary>
		private void SetTypeDesc(string description)
		{
			if (string.IsNullOrEmpty (description)) {
				item_TypeDesc.Text = "";
				return;
			}

			item_TypeDesc.Text = "\n" + description.Trim () + "\n";
		}
	}
}
