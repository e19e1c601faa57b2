/*
 * Edits the custody details of one inventory row tied to a route checkpoint: action, disposition,
 * issued-by and possession-by people, note, stored location and two dates. OnCreate reads the
 * checkpoint ID from the arguments, and OnCreateView builds the Resco detail view and binds the
 * two combo boxes. Each OnResume refills the fields from the inventory row, and each OnPause
 * writes them back through UpdateData. The two people are not edited here: tapping either link
 * opens the user-selection activity, and the next OnResume shows whatever names the row then
 * holds.
 */
using Android.OS;
using Android.Runtime;
using System;
using System.Data;
using Resco.Controls.DetailView;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.DAL;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_CustodyChange : Screens.Shared.BaseFragment
    {
        DetailView detailView = null;
        DetailItemComboBox actionItem;
        DetailItemComboBox dispItem;
        DetailItemLink issuedByItem;
        DetailItemLink possessionByItem;
        DetailItemTextBox noteItem;
        DetailItemTextBox locItem;
        DetailItemDateTime lastInvDateItem;
        DetailItemDateTime expReturnDateItem;
        /// <summary>
        /// Stays 0 until OnCreate reads it from the arguments. It keys both the inventory-row
        /// lookup and the extra passed to the user-selection activity.
        /// </summary>
        long routeCheckPointID = 0;

        public FActivity_CustodyChange() { }

        /// <summary>
        /// Stores the ID in the argument bundle, not only in a field, so a fragment that Android
        /// recreates through the parameterless constructor still gets the ID back in OnCreate.
        /// </summary>
        public FActivity_CustodyChange(long routeCheckPointID)
        {
            Bundle args = new Bundle();
            args.PutLong("RouteCheckPointID", routeCheckPointID);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without arguments the ID stays 0, and every row lookup uses 0.
            if (Arguments != null)
            {
                this.routeCheckPointID = Arguments.GetLong("RouteCheckPointID");
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            this.detailView = RescoHelper.CreateDetailView(Activity);

            this.actionItem = new DetailItemComboBox(Activity.Resources.GetString(Resource.String.fact_inv_action)) { Name = "Action", LabelAlignment = Resco.Controls.ContentAlignment.TopLeft };
            this.actionItem.DisplayMember = "ActionName";
            this.actionItem.ValueMember = "ActionId";
            this.detailView.AddItem(this.actionItem, null);

            // LOCATIONS
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_custody_location));
            this.dispItem = RescoHelper.AddComboBox(Activity, detailView, "Disposition", "", "DispositionName", "DispositionID");

            //ISSUED BY
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_issued_by));
            this.issuedByItem = RescoHelper.AddLink(Activity, detailView, "IssuedBy", "");

            //POSSESSION BY
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_possession_by));
            this.possessionByItem = RescoHelper.AddLink(Activity, detailView, "PossessionBy", "");

            // NOTE
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_note));
            this.noteItem = RescoHelper.AddTextArea(Activity, detailView, "Note", "", true);

            // Stored Location
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_stored_location));
            this.locItem = RescoHelper.AddTextArea(Activity, detailView, "StoredLocation", "", true);

            //LAST INVENTORY DATE
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_last_inventory_date));
            this.lastInvDateItem = RescoHelper.AddDateTime(Activity, detailView, "LastInventoryDate", "");

            //EXPECTED RETURN DATE
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_expected_return_date));
            this.expReturnDateItem = RescoHelper.AddDateTime(Activity, detailView, "ExpectedReturnDate", "");

            // The counts add up to the 15 items added above (1 + 7 × 2): one group for the action
            // box, then one group for each label-and-field pair.
            this.detailView.SetupGroups(new int[] { 1, 2, 2, 2, 2, 2, 2, 2 });

            Android.Widget.LinearLayout root = new Android.Widget.LinearLayout(Activity);
            root.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
            // Converts 10 dp to pixels. For example, density 2.0 gives 20 px on every side.
            int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            root.SetPadding(padding, padding, padding, padding);
            root.AddView(this.detailView);

            this.actionItem.DataSource = InspectionData.GetInventoryActionView(this);
            this.dispItem.DataSource = InspectionData.GetInventoryDispositionView(this);

            // Clears the dirty flag after the controls and data sources are in place, so only
            // later edits or link taps count as changes.
            this.IsChanged = false;

            // Marks the screen changed before leaving it. Starting another activity pauses this
            // fragment, so OnPause runs UpdateData while the user picks a person.
            this.issuedByItem.Clicked += delegate
            {
                this.IsChanged = true;

                Android.Content.Intent intent = new Android.Content.Intent(Activity, typeof(FActivity_SelectUser));
                intent.PutExtra("RouteCheckPointID", this.routeCheckPointID);
                // Type 1 marks the issued-by pick. The possession link below sends Type 2 with the
                // same checkpoint ID.
                intent.PutExtra("Type", 1);
                StartActivity(intent);
            };
            this.possessionByItem.Clicked += delegate
            {
                this.IsChanged = true;

                Android.Content.Intent intent = new Android.Content.Intent(Activity, typeof(FActivity_SelectUser));
                intent.PutExtra("RouteCheckPointID", this.routeCheckPointID);
                intent.PutExtra("Type", 2);
                StartActivity(intent);
            };

            return root;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloads on every resume, which includes returning from the user-selection activity,
            // so the link texts pick up the row's current IssuedBy and PossessionBy.
            this.LoadData();
        }

        public override void OnPause()
        {
            base.OnPause();
            this.UpdateData();
        }

        /// <summary>
        /// Once the view exists, the detail view's dirty flag is the source of truth. Before that,
        /// the base value is used. The setter updates both so they stay in step.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                if (this.detailView != null)
                    return this.detailView.IsDirty;
                else
                    return base.IsChanged;
            }
            set
            {
                if (this.detailView != null)
                    this.detailView.IsDirty = value;
                base.IsChanged = value;
            }
        }

        public override void BeforeUpdateData()
        {
            if (this.detailView != null)
                this.detailView.FinishEditing();
        }

        public override bool OnUpdateData()
        {
            // With no action chosen, nothing is written and no empty row is created, but the save
            // still reports success.
            if (this.actionItem.SelectedIndex == -1)
                return true;

            // Reuses the checkpoint's existing inventory row, or adds one and stamps it with the
            // checkpoint ID so later lookups find it.
            DataRow inv = InspectionManager.GetInventoryRow(this.routeCheckPointID);
            if (inv == null)
            {
                inv = InspectionManager.AddInventoryRow();
                inv["RouteCheckPointID"] = this.routeCheckPointID;
            }

            inv["InvStatusId"] = this.actionItem.Value;

            // Both a null value and the "-1" value clear the column to DBNull. For example, value
            // 5 is stored as 5, while -1 is stored as DBNull.
            if (this.dispItem.Value != null && this.dispItem.Value.ToString() != "-1")
                inv["DispositionID"] = this.dispItem.Value;
            else
                inv["DispositionID"] = DBNull.Value;

            inv["Note"] = this.noteItem.Text;
            inv["StoredLocation"] = this.locItem.Text;

            // Convert.ToDateTime(null) yields DateTime.MinValue, so an empty picker leaves the
            // stored date untouched rather than clearing it. A set date is written as text in the
            // form yyyy-MM-dd HH:mm:ss.
            DateTime lastInvDate = Convert.ToDateTime(this.lastInvDateItem.Value);
            if (lastInvDate != DateTime.MinValue)
                inv["LastInventoryDate"] = lastInvDate.ToString("yyyy-MM-dd HH:mm:ss");

            DateTime expReturnDate = Convert.ToDateTime(this.expReturnDateItem.Value);
            if (expReturnDate != DateTime.MinValue)
                inv["ExpectedReturnDate"] = expReturnDate.ToString("yyyy-MM-dd HH:mm:ss");

            return true;
        }

        private void LoadData()
        {
            DataRow inv = InspectionManager.GetInventoryRow(this.routeCheckPointID);
            // A checkpoint without a row keeps the blank controls.
            if (inv == null)
                return;

            // Each column is checked for DBNull before it is converted, so missing values leave
            // the control as it was.
            if (inv["InvStatusId"] != DBNull.Value)
                this.actionItem.Value = Convert.ToInt64(inv["InvStatusId"]);

            // The person IDs are stored in the row, and only the resolved display name goes into
            // the link text.
            if (inv["IssuedBy"] != DBNull.Value)
                this.issuedByItem.Text = InspectionData.GetPersonName(this, Convert.ToInt32(inv["IssuedBy"]));
            if (inv["PossessionBy"] != DBNull.Value)
                this.possessionByItem.Text = InspectionData.GetPersonName(this, Convert.ToInt32(inv["PossessionBy"]));

            // Convert.ToString turns a DBNull note into an empty string rather than throwing.
            this.noteItem.Text = Convert.ToString(inv["Note"]);

            if (inv["DispositionID"] != DBNull.Value)
                this.dispItem.Value = Convert.ToInt64(inv["DispositionID"]);
            this.locItem.Text = Convert.ToString(inv["StoredLocation"]);

            if (inv["LastInventoryDate"] != DBNull.Value)
                this.lastInvDateItem.Value = Convert.ToDateTime(inv["LastInventoryDate"]);
            if (inv["ExpectedReturnDate"] != DBNull.Value)
                this.expReturnDateItem.Value = Convert.ToDateTime(inv["ExpectedReturnDate"]);
        }
    }
}
