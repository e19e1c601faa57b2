/*
 * Shows the checklist form for one route checkpoint inside a fragment. The IDs travel in the
 * fragment's Arguments, so they survive when the platform recreates the fragment. OnCreateView
 * builds a DetailView and fills a DynamicForm through a chain of lookups: route checkpoint, then
 * checkpoint, then form template, then sections, elements and options. Answers are read from and
 * saved to the shared checklist tables on the activity. The form is disposed with the view, and
 * pending edits are saved on pause. IsChanged follows the view's dirty flag while the view exists.
 */
using System;
using System.Data;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Resco.Controls.DetailView;

using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Screens.GT
{
	public class FActivity_Checklist : ZALROBEX.Screens.Shared.BaseFragment
    {
        /// <summary>
        /// The fragment owns df. It is rebuilt on each OnCreateView and disposed in OnDestroyView.
        /// </summary>
        private DynamicForm df;
        private DetailView detailView;

        public int Activity_ID;
		public long RouteCheckPointID;

		/// <summary>
		/// The platform recreates fragments through this parameterless constructor; the IDs then
		/// come back from the Arguments stored by the other constructor.
		/// </summary>
		public FActivity_Checklist()
		{
		}

		public FActivity_Checklist(int activityID, long routeCheckPointID)
		{
			var arguments = new Bundle();

			arguments.PutInt("Activity_ID", activityID);
			arguments.PutLong("RouteCheckPointID", routeCheckPointID);

			this.Arguments = arguments;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// When there are no Arguments, both IDs stay at 0.
			if (this.Arguments != null)
			{
				Activity_ID = Arguments.GetInt("Activity_ID");
				RouteCheckPointID = Arguments.GetLong("RouteCheckPointID");
			}
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            detailView = RescoHelper.CreateDetailView(this.Activity);

            // LoadDynamicForm needs detailView to exist already, because the form is built into
            // it.
            LoadDynamicForm();

            df.SetupGroups(true);

            detailView.DataSource = df;
            // The dirty flag is cleared after loading, so the initial fill does not count as a
            // user edit.
            IsChanged = false;

			LinearLayout layout = new LinearLayout(this.Activity);
			layout.LayoutParameters = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            // This is 10 dp of padding; at density 2.0 it becomes 20 pixels.
            int padding = (int)(10 * this.Activity.Resources.DisplayMetrics.Density);
			layout.SetPadding(padding, padding, padding, padding);
			layout.AddView(detailView);

			return layout;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			if (df != null)
			{
				df.Dispose();
				// Clearing the reference stops a second OnDestroyView from disposing the form
				// twice.
				df = null;
			}
		}

		public override void OnFocus()
		{
			base.OnFocus();
			// ForceUpdate is set on every focus, so the next update pass runs even without edits.
			ForceUpdate = true;
		}

		public override void OnPause()
		{
			base.OnPause();
			// Pausing saves pending answers, so edits persist when the user leaves the fragment.
			UpdateData();
		}

        public override bool IsChanged
        {
            get
            {
				// Before the view exists, the flag falls back to the base value.
				if (detailView != null)
				{
					return detailView.IsDirty;
				}

                return base.IsChanged;
            }

            set
            {
				if (detailView != null)
				{
					detailView.IsDirty = value;
				}

                // Both flags are set so that the getter agrees with the setter whether or not the
                // view exists.
                base.IsChanged = value;
            }
        }

        public override void BeforeUpdateData()
        {
            // FinishEditing commits the field being edited into the data source before
            // OnUpdateData saves it.
            if (detailView != null)
                detailView.FinishEditing();
        }

        public override bool OnUpdateData()
        {
            if (df != null) { df.SaveData(); }
            return true;
        }
		
        private void LoadDynamicForm()
        {
            // Each Select(...)[0] expects a matching row, so the checkpoint must exist in both the
            // route and the initial-info tables.
            string checkPointId = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + RouteCheckPointID)[0]["CheckPointID"].ToString();
            df = new DynamicForm(this, detailView);
            df.PageName = "pChecklist";

            // The checkpoint's CheckPointDFID is used as IR_Typ_ID to filter every checklist
            // definition table below.
            string sctnId = Global.g_InitialInfo.TCPCheckPoint.Select("CheckPointID=" + checkPointId)[0]["CheckPointDFID"].ToString();
            df.SSection = DataHelper.GetTable(Global.g_InitialInfo.TCLSection.Select("IR_Typ_ID=" + sctnId)
                                              , Global.g_InitialInfo.TCLSection.Clone());

            // A template with no sections leaves the form unbuilt, so LoadData and BuildForm are
            // skipped and the view stays empty.
            if (df.SSection.Rows.Count == 0) { return; }

			// Only elements of the first section are loaded, ordered by Sctn_Item_Sort_Order.
			df.SElement = DataHelper.GetTable(Global.g_InitialInfo.TCLElement.Select("IR_Typ_ID=" + sctnId + " And Sctn_ID=" + df.SSection.Rows[0]["Sctn_ID"]
			                                                                        , "Sctn_Item_Sort_Order"), Global.g_InitialInfo.TCLElement.Clone());

            df.SOption = DataHelper.GetTable(Global.g_InitialInfo.TCLOption.Select("IR_Typ_ID=" + sctnId)
									 , Global.g_InitialInfo.TCLOption.Clone());

            df.SOptionElement = DataHelper.GetTable(Global.g_InitialInfo.TCLOptionElement.Select("IR_Typ_ID=" + sctnId)
									 , Global.g_InitialInfo.TCLOptionElement.Clone());

            // These are the activity's own answer tables, not copies. Owner_ID ties the answers
            // this form reads and writes to this route checkpoint.
            df.DOption = Global.g_Activity.TGTCheckListOption;
			df.DText = Global.g_Activity.TGTCheckListText;

            df.Owner_ID = RouteCheckPointID;

            // BuildForm creates the controls, and LoadData then fills them, so this order matters.
            df.BuildForm(true, ServerSettings.AllowEmptyForDropdownControl);

            df.LoadData();
        }

        private void SetEditing(bool editing)
        {
            foreach (DetailItem item in detailView.Items)
            {
                // Link items are always disabled, and every other item follows the editing flag.
                if (item.GetType() != typeof(DetailItemLink))
                    item.IsEnabled = editing;
                else
                    item.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true if any row with Initial_Load = 1 has Attribute "1", and false for an empty
        /// table.
        /// </summary>
        private bool CheckInitialRequiredField(DataTable dt)
        {
            bool isRegister = false;
			foreach (DataRow row in dt.Select("Initial_Load = 1"))
			{
				if (row["Attribute"].ToString() == "1")
				{
					isRegister = true;
					break;
				}
			}

            return isRegister;
        }

    }
}
