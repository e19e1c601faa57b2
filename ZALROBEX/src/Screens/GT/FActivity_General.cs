/*
 * Edits the general fields of an activity or route checkpoint: type, status, start time and end
 * time. OnCreate reads four arguments. OnCreateView builds the detail view and loads it once,
 * first with defaults and then with saved data, and locks fields according to status and shift
 * time. OnPause saves through UpdateData. OnUpdateData turns the fields into an ActivityData with
 * GetData and hands it to GTManager.UpdateActivity. Status and end time are worked out from the
 * route flag and the end-time setting, not taken directly from the status combo.
 */
using Android.OS;
using Android.Runtime;
using System;
using System.Data;
using Resco.Controls.DetailView;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_General : Screens.Shared.BaseFragment
    {
        DetailView detailView = null;

        DetailItemTextBox item_Type;
        DetailItemComboBox item_Status;
        DetailItemDateTime item_StartDate;
        DetailItemDateTime item_EndDate;
        Screens.Shared.DetailItemLabel label_StartDate;
        Screens.Shared.DetailItemLabel label_EndDate;

        /// <summary>
        /// Argument-backed values. A routeCheckPointID of 0 means the screen edits the activity
        /// itself rather than one route checkpoint.
        /// </summary>
        int activityID = 0;
        long routeCheckPointID = 0;
        bool isNewActivity = true;
        bool hasActualTime = true;

        public FActivity_General() { }

        public FActivity_General(int activityID, long routeCheckPointID, bool isNewActivity, bool hasActualTime)
        {
            Bundle args = new Bundle();
            args.PutInt("Activity_ID", activityID);
            args.PutLong("RouteCheckPointID", routeCheckPointID);
            args.PutBoolean("IsNewActivity", isNewActivity);
            args.PutBoolean("HasActualTime", hasActualTime);
            this.Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (this.Arguments != null)
            {
                this.activityID = this.Arguments.GetInt("Activity_ID");
                this.routeCheckPointID = this.Arguments.GetLong("RouteCheckPointID");
                this.isNewActivity = this.Arguments.GetBoolean("IsNewActivity");
                this.hasActualTime = this.Arguments.GetBoolean("HasActualTime");
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            this.detailView = RescoHelper.CreateDetailView(Activity);

            this.item_Type = new DetailItemTextBox(this.Resources.GetString(Resource.String.fact_inv_type) ?? "") { Name = "dType", LabelAlignment = Resco.Controls.ContentAlignment.TopLeft };
            this.detailView.AddItem(this.item_Type, null);

            this.item_Status = new DetailItemComboBox(this.Resources.GetString(Resource.String.fact_inv_status) ?? "") { Name = "dStatus", LabelAlignment = Resco.Controls.ContentAlignment.TopLeft };
            this.detailView.AddItem(this.item_Status);

            this.label_StartDate = RescoHelper.AddLabel(Activity, detailView, this.Resources.GetString(Resource.String.fact_inv_start_datetime) ?? "");
            this.item_StartDate = RescoHelper.AddDateTime(Activity, detailView, "dStartDate", "");

            this.label_EndDate = RescoHelper.AddLabel(Activity, detailView, this.Resources.GetString(Resource.String.enddate_label) ?? "");
            this.item_EndDate = RescoHelper.AddDateTime(Activity, detailView, "dEndDate", "");

            // Type and status each form their own group, and each date is grouped with its label,
            // which makes the six items added above.
            this.detailView.SetupGroups(new int[] { 1, 1, 2, 2 });

            Android.Widget.LinearLayout root = new Android.Widget.LinearLayout(Activity);
            root.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
            int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            root.SetPadding(padding, padding, padding, padding);
            root.AddView(this.detailView);

            // Loading happens here rather than in OnResume, so returning to the screen keeps the
            // user's edits instead of reloading them.
            this.LoadData();

            return root;
        }

        public override void OnResume()
        {
            base.OnResume();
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
            ActivityData data = this.GetData();
            // The result of UpdateActivity becomes the save result. isNewActivity is passed on so
            // the manager knows whether it is updating an existing activity.
            return GTManager.UpdateActivity(this, this.activityID, this.routeCheckPointID, this.isNewActivity, data);
        }

        private void LoadData()
        {
            if (Global.g_InitialInfo.TActivityType.Rows.Count > 0)
                this.item_Type.Text = this.Resources.GetString(Resource.String.detail_label_activity) ?? "";

            this.item_Status.DisplayMember = "StatusName";
            this.item_Status.ValueMember = "StatusID";

            // Without a checkpoint, status choices come from the initial-info view filtered by
            // isNewActivity, and the first choice is selected if any status rows exist. With a
            // checkpoint, the combo uses checkpoint statuses and is locked on the first entry
            // until LoadActivityData sets the saved value.
            if (this.routeCheckPointID == 0)
            {
                this.item_Status.DataSource = Global.g_InitialInfo.VActivityStatusView(this.isNewActivity);
                if (Global.g_InitialInfo.TActivityStatus.Rows.Count > 0)
                    this.item_Status.SelectedIndex = 0;
            }
            else
            {
                this.item_Status.DataSource = GTManager.GetCheckPointStatusData().DefaultView;
                this.item_Status.IsEnabled = false;
                this.item_Status.SelectedIndex = 0;
            }

            // The default start is the current time cut to the minute. For example, 14:37:52
            // becomes 14:37:00. It is then passed through GetClientTimeFromServerTime with the
            // site offset, and the field is locked.
            DateTime now = DateTime.Now;
            DateTime start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            this.item_StartDate.Value = Global.GetClientTimeFromServerTime(start, Global.AppState.SiteTimeZoneOffset);
            this.item_StartDate.IsEnabled = false;

            this.item_EndDate.Value = null;
            // Routes get a locked end field unless the server setting allows editing the scan end
            // time.
            if (!ServerSettings.Edit_Scan_End_Time && GTManager.IsRoute(this.activityID))
                this.item_EndDate.IsEnabled = false;

            this.item_Type.IsEnabled = false;
            this.LoadActivityData();

            // Leaves the screen marked changed, so the first pause saves it even without edits.
            this.IsChanged = true;
        }

        private void LoadActivityData()
        {
            ActivityData activityData = null;
            // Checkpoints load through GetCheckPointData, which also receives hasActualTime. A
            // status of 8 locks the status combo. Plain activities load through GetActivityData.
            if (this.routeCheckPointID != 0)
            {
                activityData = GTManager.GetCheckPointData(this.activityID, this.routeCheckPointID, this.hasActualTime);
                this.item_StartDate.IsEnabled = false;
                if (activityData.Status == 8)
                    this.item_Status.IsEnabled = false;
            }
            else
                activityData = GTManager.GetActivityData(this.activityID);

            if (activityData == null)
                return;

            this.item_Type.Text = activityData.Type;
            if (activityData.StartDate.HasValue)
                this.item_StartDate.Value = activityData.StartDate.Value;
            if (activityData.EndDate.HasValue)
                this.item_EndDate.Value = activityData.EndDate.Value;
            else
                this.item_EndDate.Value = null;
            this.item_Status.Value = activityData.Status;

            if (!activityData.ShiftTime.HasValue)
                return;

            // Shift time and status decide which fields stay editable. A planned status (2) locks
            // start, end and status for shift -1, 0 and 1. A skipped status (16) locks all three
            // for shift -1 but only the status for shift 0. Any other combination keeps the locks
            // already set.
            switch (activityData.ShiftTime.Value)
            {
                case -1:
                    switch (activityData.Status)
                    {
                        case 2: // planned
                            this.item_StartDate.IsEnabled = false;
                            this.item_EndDate.IsEnabled = false;
                            this.item_Status.IsEnabled = false;
                            break;
                        case 16: // skipped
                            this.item_StartDate.IsEnabled = false;
                            this.item_EndDate.IsEnabled = false;
                            this.item_Status.IsEnabled = false;
                            break;
                    }
                    break;
                case 0:
                    switch (activityData.Status)
                    {
                        case 2: // planned
                            this.item_StartDate.IsEnabled = false;
                            this.item_EndDate.IsEnabled = false;
                            this.item_Status.IsEnabled = false;
                            break;
                        case 16: // skipped
                            this.item_Status.IsEnabled = false;
                            break;
                    }
                    break;
                case 1:
                    switch (activityData.Status)
                    {
                        case 2: // planned
                            this.item_StartDate.IsEnabled = false;
                            this.item_EndDate.IsEnabled = false;
                            this.item_Status.IsEnabled = false;
                            break;
                    }
                    break;
            }
        }

        public ActivityData GetData()
        {
            ActivityData result = new ActivityData();
            result.StartDate = new DateTime();
            result.EndDate = new DateTime();
            result.Type = this.item_Type.Text;

            // The route flag decides later whether an end time means status 16 or 8, and whether a
            // missing end takes the combo value or 1.
            bool isNotRoute = !GTManager.IsRoute(this.activityID);
            if (isNotRoute)
                result.Status = 0;
            else
                result.Status = 0;

            // The start is converted to server time and its seconds and milliseconds are dropped.
            // For example, 09:15:42.500 becomes 09:15:00.000.
            DateTime start = Global.GetServerTimeFromClientTime(Convert.ToDateTime(this.item_StartDate.Value), Global.AppState.SiteTimeZoneOffset);
            result.StartDate = start.AddSeconds(-start.Second).AddMilliseconds(-start.Millisecond);

            DateTime end = Convert.ToDateTime(this.item_EndDate.Value);
            // For a route, the end is replaced with the current time when end-time editing is off
            // or the field is empty, so a route normally closes at save time.
            if (!isNotRoute)
            {
                if (!ServerSettings.Edit_Scan_End_Time || end == DateTime.MinValue)
                    end = DateTime.Now;
            }
            end = Global.GetServerTimeFromClientTime(end, Global.AppState.SiteTimeZoneOffset);
            // A real end time is cut to the minute and sets the finished status: 16 for a
            // non-route and 8 for a route.
            if (end != DateTime.MinValue)
            {
                result.EndDate = end.AddSeconds(-end.Second).AddMilliseconds(-end.Millisecond);
                result.Status = isNotRoute ? 16 : 8;
            }
            else
            {
                // Without an end time, a non-route keeps the status picked in the combo, while a
                // route gets status 1 and a MinValue end.
                if (isNotRoute)
                    result.Status = Convert.ToInt32(this.item_Status.Value);
                else
                {
                    result.Status = 1;
                    result.EndDate = DateTime.MinValue;
                }
            }

            return result;
        }
    }
}
