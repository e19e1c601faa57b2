/*
 * Records an inventory action for one route checkpoint, together with who issued the item, who
 * holds it, and a note. The people are chosen from user combo boxes rather than through a separate
 * selection screen. OnCreateView builds the detail view and loads it once from the checkpoint's
 * inventory row. OnPause writes the fields back through UpdateData, creating the row if it is
 * missing. IsChanged follows the detail view's dirty flag once the view exists.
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
    public class FActivity_Inventory : Screens.Shared.BaseFragment
    {
        DetailView detailView = null;
        DetailItemComboBox actionItem;
        DetailItemComboBox issuedByItem;
        DetailItemComboBox possessionByItem;
        DetailItemTextBox noteItem;
        /// <summary>
        /// Stays 0 until OnCreate reads it from the arguments. It keys both the row lookup and a
        /// newly added row.
        /// </summary>
        long routeCheckPointID = 0;

        public FActivity_Inventory() { }

        public FActivity_Inventory(long routeCheckPointID)
        {
            Bundle args = new Bundle();
            args.PutLong("RouteCheckPointID", routeCheckPointID);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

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

            //ISSUED BY
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_issued_by));
            // Both person combos show FullName and store UserId, so the value written to the row
            // is the user's ID.
            this.issuedByItem = RescoHelper.AddComboBox(Activity, detailView, "IssuedBy", "", "FullName", "UserId");

            //POSSESSION BY
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_possession_by));
            this.possessionByItem = RescoHelper.AddComboBox(Activity, detailView, "PossessionBy", "", "FullName", "UserId");

            // NOTE
            RescoHelper.AddLabel(Activity, detailView, Activity.Resources.GetString(Resource.String.fact_inv_note));
            this.noteItem = RescoHelper.AddTextArea(Activity, detailView, "Note", "", true);

            // The action box forms its own group, and each label is grouped with its field, which
            // accounts for the seven items added above.
            this.detailView.SetupGroups(new int[] { 1, 2, 2, 2 });

            Android.Widget.LinearLayout root = new Android.Widget.LinearLayout(Activity);
            root.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
            int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            root.SetPadding(padding, padding, padding, padding);
            root.AddView(this.detailView);

            this.LoadData();

            return root;
        }

        public override void OnPause()
        {
            base.OnPause();
            this.UpdateData();
        }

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
            // Without a chosen action, nothing is saved and no row is created, but the save still
            // succeeds.
            if (this.actionItem.SelectedIndex == -1)
                return true;

            // Uses the checkpoint's existing row, or adds one stamped with the checkpoint ID.
            DataRow inv = InspectionManager.GetInventoryRow(this.routeCheckPointID);
            if (inv == null)
            {
                inv = InspectionManager.AddInventoryRow();
                inv["RouteCheckPointID"] = this.routeCheckPointID;
            }

            inv["InvStatusId"] = this.actionItem.Value;

            // An unselected person combo leaves that column as it was, rather than clearing it.
            // The note is always overwritten.
            if (this.issuedByItem.SelectedIndex != -1)
                inv["IssuedBy"] = this.issuedByItem.Value;
            if (this.possessionByItem.SelectedIndex != -1)
                inv["PossessionBy"] = this.possessionByItem.Value;

            inv["Note"] = this.noteItem.Text;

            return true;
        }

        private void LoadData()
        {
            this.actionItem.DataSource = InspectionData.GetInventoryActionView(this);

            // One user view instance feeds both person combos.
            DataView dv2 = InspectionData.GetInventoryUserView(this);
            this.issuedByItem.DataSource = dv2;
            this.possessionByItem.DataSource = dv2;

            DataRow inv = InspectionManager.GetInventoryRow(this.routeCheckPointID);
            if (inv == null)
                return;

            this.actionItem.Value = Convert.ToInt64(inv["InvStatusId"]);
            if (inv["IssuedBy"] != DBNull.Value)
                this.issuedByItem.Value = Convert.ToInt64(inv["IssuedBy"]);
            if (inv["PossessionBy"] != DBNull.Value)
                this.possessionByItem.Value = Convert.ToInt64(inv["PossessionBy"]);

            this.noteItem.Text = Convert.ToString(inv["Note"]);

            // Reached only when a saved row exists. The early return above leaves the dirty flag
            // as it was, so only loaded values are treated as unchanged.
            this.IsChanged = false;
        }
    }
}
