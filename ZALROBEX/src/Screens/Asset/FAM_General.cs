using System;
using System.Collections.Generic;
using System.Data;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Resco.Controls;
using Resco.Controls.AdvancedComboBox;
using Resco.Controls.AdvancedTypes;
using Resco.Controls.DetailView;
using Resco.Controls.OutlookControls;
using Resco.SimpleDialog;
using ZALROBEX.Core;
using ZALROBEX.AL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Asset
{
    [Activity(Label = "FAM_General")]
    public class FAM_General : BaseFragment
    {
        DetailView detailView;
        private DetailItemComboBox item_Type;
        private DetailItemTextBox item_Title;
        private DetailItemComboBox item_Status;
        private DetailItemDateTime item_StartDate;
        private DetailItemDateTime item_DueDate;
        private DetailItemDateTime item_CompleteDate;
        private DetailItemTextBox item_Narrative;
        private DetailItemComboBox item_Resolution;
        private DetailItemComboBox item_SiteName;
        private DetailItemComboBox item_Assignee;
        private DetailItemComboBox item_Severity;
        private DetailItemComboBox item_MaintenanceGroup;
        private DetailItemComboBox item_TimeZone;

        private DetailItemComboBox item_CurrentAsset;
        private DetailItemComboBox item_ReplaceAsset;

        private DetailItemTextBox item_TicketNumber;
        private DetailItemTextBox item_TicketType;
        private DetailItemTextBox item_TicketDescription;
        private DetailItemTextBox item_TicketErrorMessage;

        private Boolean isNew;
        private long assetId;
        private long assetEntityId;
        private long taskId;
        private string ppguid;
        private long parentEntityId;
        private DataTable amTypeTable;
        private DataTable amStatusTable;
        private DataTable amResolutionTable;
        private DataTable amSiteName;
        private DataTable amAssignee;
        private List<AssetSource> amAssetList;
        private DataTable amSeverity;
        private DataTable amMaintenanceGroup;
        private DataTable amTimezone;

        public event EventHandler TypeChanged;
        public event EventHandler ReplaceAssetChanged;
        public event EventHandler CurrentAssetChanged;

        public Action RefreshDelegate { get; set; }

        int assetMode = (int)AssetSections.Asset;
        public FAM_General()
        {

        }
        public FAM_General(long _assetId, long _taskId, int _assetMode, bool isNew, string ppguid, long _assetEntityId, long _parentEntityId)
        {
            var args = new Bundle();

            args.PutLong("AssetID", _assetId);
            args.PutLong("TaskID", _taskId);
            args.PutInt("AssetMode", _assetMode);
            args.PutBoolean("IsNew", isNew);
            args.PutString("AMGUID", ppguid);
            args.PutLong("AssetEntityID", _assetEntityId);
            args.PutLong("ParentEntityID", _parentEntityId);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (this.Arguments != null)
            {
                assetId = Arguments.GetLong("AssetID");
                assetEntityId = Arguments.GetLong("AssetEntityID");
                isNew = Arguments.GetBoolean("IsNew");
                taskId = Arguments.GetLong("TaskID");
                assetMode = Arguments.GetInt("AssetMode");
                ppguid = Arguments.GetString("AMGUID");
                parentEntityId = Arguments.GetLong("ParentEntityID");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.detailView = RescoHelper.CreateDetailView(Activity);

            // START << BUILD UI
            if (assetMode == (int)AssetSections.Asset)
            {
                RescoHelper.AddLabel(Activity, this.detailView, "Asset Type");
                this.item_Type = RescoHelper.AddComboBox(Activity, this.detailView, "dType", "", "Name", "Type_ID");
                item_Type.Label = "Type";
            }
            else if (assetMode == (int)AssetSections.Task)
            {
                RescoHelper.AddLabel(Activity, this.detailView, "Task Type");
                this.item_Type = RescoHelper.AddComboBox(Activity, this.detailView, "dType", "", "Name", "Type_ID");
                item_Type.Label = "Type";
            }
            if (assetMode == (int)AssetSections.Task)
            {

                RescoHelper.AddLabel(Activity, this.detailView, "Title");
                this.item_Title = RescoHelper.AddTextBox(Activity, this.detailView, "dTitle", "");

                RescoHelper.AddLabel(Activity, this.detailView, "Task Disposition");
                this.item_Resolution = RescoHelper.AddComboBox(Activity, this.detailView, "dResolution", "", "ResolutionName", "ResolutionID");

                RescoHelper.AddLabel(Activity, this.detailView, "Assigned to");
                this.item_Assignee = RescoHelper.AddComboBox(Activity, this.detailView, "dAssignee", "", "Name", "ID");


                RescoHelper.AddLabel(Activity, this.detailView, "Current Asset");

                this.item_CurrentAsset = RescoHelper.AddComboBox(Activity, this.detailView, "dCurrentAsset", "", "Name", "EntityID");
                item_CurrentAsset.Changed += Item_CurrentAsset_Changed;

                RescoHelper.AddLabel(Activity, this.detailView, "Replace Asset");
                this.item_ReplaceAsset = RescoHelper.AddComboBox(Activity, this.detailView, "dReplaceAsset", "", "Name", "EntityID");
                item_ReplaceAsset.Changed += Item_ReplaceAsset_Changed;

                RescoHelper.AddLabel(Activity, this.detailView, "Maintenance Group");
                this.item_MaintenanceGroup = RescoHelper.AddComboBox(Activity, this.detailView, "dMaintenanceGroup", "", "Name", "ID");

                RescoHelper.AddLabel(Activity, this.detailView, "Severity");
                this.item_Severity = RescoHelper.AddComboBox(Activity, this.detailView, "dSeverity", "", "Name", "ID");

                RescoHelper.AddLabel(Activity, this.detailView, "Time Zone");
                this.item_TimeZone = RescoHelper.AddComboBox(Activity, this.detailView, "dTimezone", "", "Name", "ID");

            }

            if (assetMode == (int)AssetSections.Task)
            {
                RescoHelper.AddLabel(Activity, this.detailView, "Assigned On");
                this.item_StartDate = RescoHelper.AddDateTime(Activity, this.detailView, "dAssignedDate", "");

                RescoHelper.AddLabel(Activity, this.detailView, "Task Due Date");
                this.item_DueDate = RescoHelper.AddDateTime(Activity, this.detailView, "dDueDate", "");

                RescoHelper.AddLabel(Activity, this.detailView, "Complete Date");
                this.item_CompleteDate = RescoHelper.AddDateTime(Activity, this.detailView, "dCompleteDate", "");

                RescoHelper.AddLabel(Activity, this.detailView, "Task Description");
                this.item_Narrative = RescoHelper.AddTextArea(Activity, this.detailView, "dNarrative", "", true);

                if (parentEntityId > 0)
                {
                    RescoHelper.AddLabel(Activity, this.detailView, "Ticket Number");
                    this.item_TicketNumber = RescoHelper.AddTextBox(Activity, this.detailView, "dTicketNumber", "", false);

                    RescoHelper.AddLabel(Activity, this.detailView, "Ticket Type");
                    this.item_TicketType = RescoHelper.AddTextBox(Activity, this.detailView, "dTicketType", "", false);

                    RescoHelper.AddLabel(Activity, this.detailView, "Ticket Description");
                    this.item_TicketDescription = RescoHelper.AddTextArea(Activity, this.detailView, "dTicketDescription", "", false);

                    RescoHelper.AddLabel(Activity, this.detailView, "Ticket Error Message");
                    this.item_TicketErrorMessage = RescoHelper.AddTextArea(Activity, this.detailView, "dTicketErrorMessage", "", false);
                }
            }
            // END << BUILD UI

            // START << DEFINE LAYOUT
            if (assetMode == (int)AssetSections.Asset)
            {
                // One group, holding the asset type label and combo box.
                this.detailView.SetupGroups(2);
            }
            else if (assetMode == (int)AssetSections.Task)
            {
                // One group of two rows (label and field) per field: 13 for the task fields, plus
                // 4 when the ticket fields were added.
                if (parentEntityId > 0)
                {
                    //has ticket data
                    this.detailView.SetupGroups(2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2);
                }
                else
                {
                    //has not ticket data
                    this.detailView.SetupGroups(2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2);
                }
            }

            LinearLayout ll = new LinearLayout(this.Activity);
            ll.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // 10 density-independent pixels; on a density of 2.0 this is 20 physical pixels.
            int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            ll.SetPadding(padding, padding, padding, padding);
            ll.AddView(this.detailView);
            // END << DEFINE LAYOUT

            this.BindData();

            //if a new entity then it is already "dirty" - needs to be saved due to default values
            //   *** and with the initial dirty setting ***
            this.IsChanged = isNew;

            // Runs after the severity and start date have been bound, since the calculation reads
            // both.
            if (assetMode == (int)AssetSections.Task && isNew)
            {
                UpdateDefaultDueDate();
            }

            //type change
            item_Type.Changed += (object sender, EventArgs args) =>
            {
                UpdateData();

                if (assetMode == (int)AssetSections.Asset)
                {
                    AssetData.UpdateAssetTypeValue(this, assetEntityId);
                }
                else if (assetMode == (int)AssetSections.Task)
                {
                    // As in UpdateDefaultDueDate, the due date comes from the parent asset.
                    int SiteType = AssetData.GetSiteTypeByAssetId(this, parentEntityId);
                    int Severity = this.AMSeverityId;
                    DateTime StartDate = this.StartDate;
                    long _AssetType = AssetData.GetTypeValue(this, parentEntityId, 0, (int)AssetSections.Asset);
                    int DueDateHrs = AssetData.GetDefaultHoursForDueDate(this, SiteType, Severity, _AssetType);
                    if (item_DueDate.DateTime == DateTime.MinValue || item_DueDate.DateTime == DateTime.MaxValue)
                    {
                        DateTime _DueDate = AssetData.UpdateDefaultDueDate(this, parentEntityId, taskId, StartDate, DueDateHrs);
                        if (_DueDate != DateTime.MaxValue)
                        {
                            item_DueDate.DateTime = _DueDate;
                        }
                    }
                }

                ((ScrollSectionActivity)this.Activity).Refresh();
            };

            // type cannot be modified after creation
            if (assetId > 0 && assetMode == (int)AssetSections.Asset)
            {
                item_Type.IsEnabled = false;
            }

            return ll;
        }

        /// <summary>
        /// Proposes a due date for a task from the parent asset's site type, the selected severity
        /// and the asset type, starting from the assigned date.
        /// </summary>
        public void UpdateDefaultDueDate()
        {
            if (this.assetMode == (int)AssetSections.Asset)
                return;


            int SiteType = AssetData.GetSiteTypeByAssetId(this, parentEntityId);
            int Severity = this.AMSeverityId;
            DateTime StartDate = this.StartDate;
            int _AssetType = AssetData.GetTypeValue(this, parentEntityId, 0, (int)AssetSections.Asset);
            int DueDateHrs = AssetData.GetDefaultHoursForDueDate(this, SiteType, Severity, _AssetType);
            // A value of -9999 or below means no default hours were found, so no due date is
            // proposed.
            if (DueDateHrs <= -9999)
            {
                return;
            }

            // Only an empty due date (MinValue or MaxValue) is replaced; a user-entered date is
            // never overwritten here.
            if (item_DueDate.DateTime == DateTime.MinValue || item_DueDate.DateTime == DateTime.MaxValue)
            {
                DateTime _DueDate = AssetData.UpdateDefaultDueDate(this, parentEntityId, taskId, StartDate, DueDateHrs);
                if (_DueDate != DateTime.MaxValue)
                {
                    item_DueDate.DateTime = _DueDate;
                }
            }
        }
        private void Item_CurrentAsset_Changed(object sender, EventArgs e)
        {
            // Only a real asset selection acts; the placeholder (0) is ignored.
            if (AMCurrentAssetId != 0)
            {

                // Starts as an empty source so that, if no list entry matches, the calls below
                // still receive a non-null object with default ids.
                AssetSource assetSource = new AssetSource();
                foreach (var asset in AMAssetList)
                {
                    if (asset.EntityId == AMCurrentAssetId)
                    {
                        assetSource = asset;
                        break;
                    }
                }

                // An asset not yet on the device is fetched, stored and cached before the task is
                // re-pointed to it, so the local lookups below can find its site and type.
                bool IsAssetDownloaded = AssetData.IsAssetDownloaded(this, assetSource.EntityOriginId, false);
                if (!IsAssetDownloaded)
                {
                    var itemDetail = AssetManager.GetSelectItemDetail(this, assetSource.EntityId.ToString(), 0, (int)AssetSections.Asset, assetSource.Sectionid, false);
                    AssetData.UpdateMobileAMData(this, itemDetail, (int)AssetSections.Asset, true);
                    AssetData.CacheAM(this, assetSource.EntityId, (int)AssetSections.Asset);
                }

                // The task is re-linked before the due date is worked out, so the date uses the
                // new asset's site type and asset type.
                AssetData.ResetAssetForTask(this, assetSource.AssetId, assetSource.EntityId, assetSource.EntityOriginId, taskId);

                int SiteType = AssetData.GetSiteTypeByAssetId(this, assetSource.EntityId);
                int Severity = this.AMSeverityId;
                DateTime StartDate = this.StartDate;
                long _AssetType = AssetData.GetTypeValue(this, assetSource.EntityId, 0, (int)AssetSections.Asset);
                int DueDateHrs = AssetData.GetDefaultHoursForDueDate(this, SiteType, Severity, _AssetType);
                // A default due date is proposed only while the field holds no real date (MinValue
                // or MaxValue), so a date already entered is kept.
                if (item_DueDate.DateTime == DateTime.MinValue || item_DueDate.DateTime == DateTime.MaxValue)
                {
                    DateTime _DueDate = AssetData.UpdateDefaultDueDate(this, assetSource.EntityId, taskId, StartDate, DueDateHrs);
                    if (_DueDate != DateTime.MaxValue)
                    {
                        item_DueDate.DateTime = _DueDate;
                    }
                }

                // parentEntityId follows the chosen asset so that later saves and due-date updates
                // use it.
                this.parentEntityId = this.AMCurrentAssetId;

                OnCurrentAssetChanged();
            }
        }
        void OnCurrentAssetChanged()
        {
            if (this.CurrentAssetChanged != null)
            {
                this.CurrentAssetChanged(this, null);
            }
        }
        private void Item_ReplaceAsset_Changed(object sender, EventArgs e)
        {
            if (AMReplaceAssetId != 0)
            {
                string tAM_Name = item_ReplaceAsset.Text;
                AssetData.SetReplaceAsset(this, taskId, AMCurrentAssetId, AMReplaceAssetId, tAM_Name, DateTime.Now);
                if (this.ReplaceAssetChanged != null)
                {
                    this.ReplaceAssetChanged(this, null);
                }
            }
        }
        private void Item_Status_Changed(object sender, EventArgs e)
        {
            // Index 3 is the fourth row of the status list, which exists only when closing tasks
            // is enabled; only then can a disposition be chosen.
            if (item_Status.SelectedIndex == 3)
            {
                item_Resolution.IsEnabled = true;
                item_Resolution.SelectedIndex = 0;
            }
            else
            {
                item_Resolution.IsEnabled = false;
                // -1 clears the disposition so the getter returns 0.
                item_Resolution.SelectedIndex = -1;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            this.UpdateData();
        }

        public override int SectionId
        {
            get
            {
                return -1;
            }
        }

        public override bool IsChanged
        {
            get
            {
                if (this.detailView != null)
                {
                    return this.detailView.IsDirty;
                }
                else
                {
                    return base.IsChanged;
                }
            }
            set
            {
                if (this.detailView != null)
                {
                    this.detailView.IsDirty = value;
                }
                // The base value is kept in step so it holds the right answer if asked before the
                // view is created.
                base.IsChanged = value;
            }
        }

        public long AMTypeId
        {
            get
            {
                // With no selection the type reads as 0.
                if (item_Type.SelectedIndex != -1)
                {
                    return Convert.ToInt64(item_Type.Value);
                }
                return 0;
            }
            set
            {
                // Setting the type before the table has been loaded is ignored.
                if (this.amTypeTable == null) return;
                for (int i = 0; i < this.AMTypeView.Count; i++)
                {
                    if (Convert.ToInt32(this.AMTypeView[i]["Type_ID"]) == value)
                    {
                        this.item_Type.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public string AMTitle
        {
            get
            {
                try
                {
                    // An unset title box throws on Value.ToString(); that is reported as an empty
                    // string.
                    return string.IsNullOrEmpty(this.item_Title.Value.ToString()) ? "" : this.item_Title.Value.ToString();
                }
                catch
                {
                    return "";
                }

            }
            set
            {
                this.item_Title.Value = value;
            }
        }

        public int AMStatus
        {
            get
            {
                if (item_Status.SelectedIndex != -1)
                {
                    return Convert.ToInt32(item_Status.Value);

                }
                return 0;
            }
            set
            {
                for (int i = 0; i < this.AMStatusView.Count; i++)
                {
                    if (Convert.ToInt32(this.AMStatusView[i]["StatusID"]) == value)
                    {
                        this.item_Status.SelectedIndex = i;
                        break;
                    }
                }
            }
        }


        public int AMResolution
        {
            get
            {
                if (item_Resolution.SelectedIndex != -1)
                {
                    return Convert.ToInt32(item_Resolution.Value);
                }
                return 0;
            }
            set
            {
                for (int i = 0; i < this.AMResolutionView.Count; i++)
                {
                    if (Convert.ToInt32(this.AMResolutionView[i]["ResolutionID"]) == value)
                    {
                        this.item_Resolution.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public int AMAssigneeId
        {
            get
            {
                if (this.item_Assignee.SelectedIndex != -1)
                {
                    return Convert.ToInt32(this.item_Assignee.Value);
                }
                return 0;
            }
            set
            {
                for (int i = 0; i < this.AMAssignee.Count; i++)
                {
                    if (Convert.ToInt32(this.AMAssignee[i]["ID"]) == value)
                    {
                        this.item_Assignee.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public long AMCurrentAssetId
        {
            get
            {
                long val = 0;
                if (this.item_CurrentAsset.SelectedIndex != -1)
                {
                    val = Convert.ToInt64(this.item_CurrentAsset.Value);
                }
                // The combo box holds EntityId for the selected asset; an id not in the asset list
                // gives 0.
                if (val != 0)
                {
                    foreach (var A in this.AMAssetList)
                    {
                        if (A.EntityId == val)
                        {
                            return A.EntityId;
                        }
                    }
                }
                return 0;
            }
            set
            {
                if (this.AMAssetList != null)
                {
                    // The setter selects by EntityId and is skipped when the current value already
                    // matches, so setting the same asset twice raises no Changed event.
                    if (AMCurrentAssetId != value)
                    {
                        // Index i into the asset list equals the combo box row index because the
                        // same list is bound as the DataSource, including the placeholder at index
                        // 0.
                        for (int i = 0; i < this.AMAssetList.Count; i++)
                        {
                            if (this.AMAssetList[i].EntityId == value)
                            {
                                this.item_CurrentAsset.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public long AMReplaceAssetId
        {
            get
            {
                if (this.item_ReplaceAsset.SelectedIndex != -1)
                {
                    return Convert.ToInt64(this.item_ReplaceAsset.Value);
                }
                return 0;
            }
            set
            {
                if (AMReplaceAssetId != value)
                {
                    for (int i = 0; i < this.AMAssetList.Count; i++)
                    {
                        if (this.AMAssetList[i].EntityId == value)
                        {
                            this.item_ReplaceAsset.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        public int AMMaintenanceGroupId
        {
            get
            {
                if (this.item_MaintenanceGroup.SelectedIndex != -1)
                {
                    return Convert.ToInt32(this.item_MaintenanceGroup.Value);
                }
                return 0;
            }
            set
            {
                for (int i = 0; i < this.AMMaintenanceGroup.Count; i++)
                {
                    if (Convert.ToInt32(this.AMMaintenanceGroup[i]["ID"]) == value)
                    {
                        this.item_MaintenanceGroup.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public int AMTimeZoneId
        {
            get
            {
                if (item_TimeZone.SelectedIndex != -1)
                {
                    return Convert.ToInt32(item_TimeZone.Value);
                }
                return 0;
            }
            set
            {
                for (int i = 0; i < this.AMTimezone.Count; i++)
                {
                    if (Convert.ToInt32(this.AMTimezone[i]["ID"]) == value)
                    {
                        this.item_TimeZone.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public int AMSeverityId
        {
            get
            {
                if (this.item_Severity.SelectedIndex != -1)
                {
                    return Convert.ToInt32(this.item_Severity.Value);
                }
                return 0;
            }
            set
            {
                for (int i = 0; i < this.AMSeverity.Count; i++)
                {
                    if (Convert.ToInt32(this.AMSeverity[i]["ID"]) == value)
                    {
                        this.item_Severity.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public DateTime StartDate
        {
            get
            {
                // Seconds are dropped so the start date matches the minute-precision value stored
                // on save.
                DateTime retVal = Convert.ToDateTime(item_StartDate.Value);
                return new DateTime(retVal.Year, retVal.Month, retVal.Day, retVal.Hour, retVal.Minute, 0);
            }
        }

        private DataView AMTypeView
        {
            get
            {
                if (amTypeTable == null)
                {
                    amTypeTable = AssetData.GetType(this, 0, 0, assetMode);
                }
                if (amTypeTable != null)
                {
                    return amTypeTable.DefaultView;
                }
                return null;
            }
        }

        private DataView AMStatusView
        {
            get
            {
                if (amStatusTable == null)
                {
                    amStatusTable = new DataTable();
                    amStatusTable.Columns.Add("StatusID");
                    amStatusTable.Columns.Add("StatusName");
                    DataRow dr = amStatusTable.NewRow();
                    dr["StatusID"] = (int)enumAMStatus.Task_Created;
                    dr["StatusName"] = "Task Created";
                    amStatusTable.Rows.Add(dr);
                    dr = amStatusTable.NewRow();
                    dr["StatusID"] = (int)enumAMStatus.Task_Due;
                    dr["StatusName"] = "Task Due";
                    amStatusTable.Rows.Add(dr);
                    dr = amStatusTable.NewRow();
                    dr["StatusID"] = (int)enumAMStatus.Task_Completed;
                    dr["StatusName"] = "Task Completed";
                    amStatusTable.Rows.Add(dr);
                    dr = amStatusTable.NewRow();
                    // A closed status is offered only when the server setting allows closing
                    // tasks, so the status list has three or four rows.
                    if (ServerSettings.EnableCloseTask)
                    {
                        dr["StatusID"] = (int)enumAMStatus.Task_Closed;
                        dr["StatusName"] = "Task Closed";
                        amStatusTable.Rows.Add(dr);
                        dr = amStatusTable.NewRow();
                    }
                }
                return amStatusTable.DefaultView;
            }
        }

        private DataView AMResolutionView
        {
            get
            {
                if (amResolutionTable == null)
                {
                    amResolutionTable = new DataTable();
                    amResolutionTable.Columns.Add("ResolutionID");
                    amResolutionTable.Columns.Add("ResolutionName");
                    DataRow dr = amResolutionTable.NewRow();
                    // Fixed disposition ids 1 to 6; AMResolution maps a stored Disposition to a
                    // row by these ids.
                    dr["ResolutionID"] = 1;
                    dr["ResolutionName"] = "Resolved";
                    amResolutionTable.Rows.Add(dr);
                    dr = amResolutionTable.NewRow();
                    dr["ResolutionID"] = 2;
                    dr["ResolutionName"] = "Resolved With Replacement";
                    amResolutionTable.Rows.Add(dr);
                    dr = amResolutionTable.NewRow();
                    dr["ResolutionID"] = 3;
                    dr["ResolutionName"] = "Resolved With Decommission";
                    amResolutionTable.Rows.Add(dr);
                    dr = amResolutionTable.NewRow();
                    dr["ResolutionID"] = 4;
                    dr["ResolutionName"] = "Unresolvable";
                    amResolutionTable.Rows.Add(dr);
                    dr = amResolutionTable.NewRow();
                    dr["ResolutionID"] = 5;
                    dr["ResolutionName"] = "Temporary Fix Only";
                    amResolutionTable.Rows.Add(dr);
                    dr = amResolutionTable.NewRow();
                    dr["ResolutionID"] = 6;
                    dr["ResolutionName"] = "Cancel";
                    amResolutionTable.Rows.Add(dr);
                }
                return amResolutionTable.DefaultView;
            }
        }
        private DataView AMSiteView
        {
            get
            {
                if (amSiteName == null)
                {
                    amSiteName = AssetData.GetSiteName(this);
                }
                if (amSiteName != null)
                {
                    return amSiteName.DefaultView;
                }
                return null;
            }
        }

        private DataView AMAssignee
        {
            get
            {
                if (amAssignee == null)
                {
                    amAssignee = AssetData.GetAssignee(this);
                }
                if (amAssignee != null)
                {
                    return amAssignee.DefaultView;
                }
                return null;
            }
        }

        private List<AssetSource> AMAssetList
        {

            get
            {
                // An empty list is rebuilt too, so the list is never cached while empty; after a
                // build it always holds at least the placeholder entry.
                if (amAssetList == null || amAssetList.Count == 0)
                {
                    amAssetList = new List<AssetSource>();

                    // Placeholder row with EntityId 0, so selecting it makes AMCurrentAssetId and
                    // AMReplaceAssetId return 0 and the change handlers do nothing.
                    amAssetList.Add(new AssetSource
                    {
                        Name = "Asset Choose",
                        EntityId = 0,
                        AssetId = 0,
                        EntityOriginId = 0,
                        Sectionid = 0
                    });

                    var dtLocal = AssetData.GetAllNewAsset(this, true);
                    if (dtLocal != null && dtLocal.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtLocal.Rows)
                        {
                            if (dr["AssetEntityId"] != DBNull.Value)
                            {
                                amAssetList.Add(new AssetSource
                                {
                                    Name = dr["DisplayName"].ToString(),
                                    EntityId = Convert.ToInt64(dr["AssetEntityId"]),
                                    AssetId = Convert.ToInt64(dr["AssetId"]),
                                    EntityOriginId = Convert.ToInt64(dr["EntityOriginId"]),
                                    Sectionid = Convert.ToInt32(dr["SectionId"])
                                });
                            }
                        }
                    }

                    // In task mode the asset list is filtered around the parent entity rather than
                    // the asset's own entity id.
                    long tEntityId = this.assetEntityId;
                    if (assetMode == (int)AssetSections.Task)
                        tEntityId = parentEntityId;
                    // -1 is passed when there is no entity to read a type from; otherwise the type
                    // is read from parentEntityId.
                    int AssetType = -1;
                    if (tEntityId > 0)
                    {
                        AssetType = AssetData.GetTypeValue(this, parentEntityId, 0, (int)AssetSections.Asset, false);
                    }
                    var ds = AssetManager.GetAMAssetList(this, "", AssetType, (int)AssetSections.Asset, tEntityId);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            if (dr["EntityId"] != DBNull.Value)
                            {
                                amAssetList.Add(new AssetSource
                                {
                                    Name = dr["name"].ToString(),
                                    EntityId = Convert.ToInt64(dr["EntityId"]),
                                    AssetId = Convert.ToInt64(dr["AssetId"]),
                                    EntityOriginId = Convert.ToInt64(dr["EntityOriginId"]),
                                    Sectionid = Convert.ToInt32(dr["SectionId"])
                                });
                            }
                        }
                    }
                }
                if (amAssetList != null)
                {
                    return amAssetList;
                }
                return null;
            }
        }

        private DataView AMSeverity
        {
            get
            {
                if (amSeverity == null)
                {
                    amSeverity = AssetData.GetSeverity(this);
                }
                if (amSeverity != null)
                {
                    return amSeverity.DefaultView;
                }
                return null;
            }
        }

        private DataView AMMaintenanceGroup
        {
            get
            {
                if (amMaintenanceGroup == null)
                {
                    amMaintenanceGroup = AssetData.GetMaintenanceGroup(this);
                }
                if (amMaintenanceGroup != null)
                {
                    return amMaintenanceGroup.DefaultView;
                }
                return null;
            }
        }

        private DataView AMTimezone
        {
            get
            {
                if (amTimezone == null)
                {
                    amTimezone = AssetData.GetTimezone(this);
                }
                if (amTimezone != null)
                {
                    return amTimezone.DefaultView;
                }
                return null;
            }
        }

 
        /// <summary>
        /// Fills every combo box and field, from the stored asset or task row when one exists,
        /// otherwise with defaults for a new record.
        /// </summary>
        void BindData()
        {
            DateTime dtNow = DateTime.Now;

            if (assetMode == (int)AssetSections.Task)
            {
                // The assigned date defaults to now and is replaced below when the record has its
                // own assigned date.
                this.item_StartDate.Value = dtNow;
            }
            item_Type.DataSource = AMTypeView;

            if (assetMode == (int)AssetSections.Task)
            {
                item_Resolution.DataSource = AMResolutionView;
                if (AMAssignee != null && AMAssignee.Count > 0)
                {

                    item_Assignee.DataSource = AMAssignee;
                }
                else
                {
                    item_Assignee.IsEnabled = false;
                }

                // The current and replacement combo boxes share one list, so their indices map to
                // the same assets.
                if (AMAssetList != null && AMAssetList.Count > 0)
                {
                    this.item_CurrentAsset.DataSource = this.AMAssetList;
                    this.item_ReplaceAsset.DataSource = this.AMAssetList;
                }
                if (AMSeverity != null && AMSeverity.Count > 0)
                {
                    this.item_Severity.DataSource = AMSeverity;
                }
                else
                {
                    item_Severity.IsEnabled = false;
                }
                if (AMMaintenanceGroup != null && AMMaintenanceGroup.Count > 0)
                {
                    this.item_MaintenanceGroup.DataSource = AMMaintenanceGroup;
                }
                else
                {
                    item_MaintenanceGroup.IsEnabled = false;
                }
                if (AMTimezone != null && AMTimezone.Count > 0)
                {
                    this.item_TimeZone.DataSource = AMTimezone;
                }
                // Time zone is always read-only here; it is set from the site time zone or the
                // stored task value.
                this.item_TimeZone.IsEnabled = false;
            }

            DataTable dtLocal = new DataTable();

            if (assetMode == (int)AssetSections.Asset)
            {
                dtLocal = AssetData.GetAssetDetail(this, assetEntityId, true);
            }
            else
            {
                dtLocal = AssetData.GetTaskDetail(this, taskId, true);
            }
            if (dtLocal != null && dtLocal.Rows.Count != 0)
            {
                DataRow dr = dtLocal.Rows[0];
                if (assetMode == (int)AssetSections.Asset)
                {
                    this.AMTypeId = Convert.ToInt64(dr["For_Sctn"]);
                    if (assetId > 0)
                    {
                        this.item_Type.IsEnabled = false;
                    }
                    else
                    {
                        this.item_Type.IsEnabled = true;
                    }
                }
                else
                {
                    this.AMTypeId = Convert.ToInt64(dr["For_Type"]);
                    this.item_Type.IsEnabled = true;
                }
                if (assetMode == (int)AssetSections.Task)
                {
                    // The site time zone is applied first, and a stored TimezoneId further down
                    // overrides it.
                    if (Global.AppState.SiteTimeZoneId > 0)
                    {
                        AMTimeZoneId = Global.AppState.SiteTimeZoneId;
                    }
                    if (dr["Disposition"] != DBNull.Value)
                    {
                        AMResolution = Convert.ToInt32(dr["Disposition"]);
                    }
                }
                if (assetMode == (int)AssetSections.Task && dtLocal.Columns.Contains("Title"))
                {
                    AMTitle = string.IsNullOrEmpty(dr["Title"].ToString()) ? "" : dr["Title"].ToString();
                }
                if (assetMode == (int)AssetSections.Task && dr["Assign_Date"] != DBNull.Value)
                {
                    item_StartDate.Value = DataHelper.ToDateTime(dr["Assign_Date"]);
                }
                if (assetMode == (int)AssetSections.Task)
                {
                    if (dr["Due_Date"] != DBNull.Value)
                    {
                        item_DueDate.Value = DataHelper.ToDateTime(dr["Due_Date"]);
                    }
                    if (dr["Complete_Date"] != DBNull.Value)
                    {
                        item_CompleteDate.Value = DataHelper.ToDateTime(dr["Complete_Date"]);
                    }
                    if (dr["Narrative"] != DBNull.Value)
                    {
                        item_Narrative.Value = string.IsNullOrEmpty(dr["Narrative"].ToString()) ? "" : dr["Narrative"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dr["AssigneeId"].ToString()))
                    {
                        this.AMAssigneeId = Convert.ToInt32(dr["AssigneeId"]);
                    }
                    if (!string.IsNullOrEmpty(dr["SeverityId"].ToString()))
                    {
                        this.AMSeverityId = Convert.ToInt32(dr["SeverityId"]);
                    }
                    if (!string.IsNullOrEmpty(dr["MGroupId"].ToString()))
                    {
                        this.AMMaintenanceGroupId = Convert.ToInt32(dr["MGroupId"]);
                    }
                    if (!string.IsNullOrEmpty(dr["TimezoneId"].ToString()))
                    {
                        this.AMTimeZoneId = Convert.ToInt32(dr["TimezoneId"]);
                    }

                    // The replacement asset can be picked only for tasks whose type is the one
                    // named "Maintenance - Replacement".
                    int TaskTypeId = AssetData.GetTaskTypeIdByName(this, "Maintenance - Replacement");
                    if (AMTypeId == TaskTypeId)
                    {
                        this.item_ReplaceAsset.IsEnabled = true;
                        if (dr["ReplaceEntityId"] != DBNull.Value)
                        {
                            this.AMReplaceAssetId = Convert.ToInt64(dr["ReplaceEntityId"]);
                        }
                        else
                        {
                            item_ReplaceAsset.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        this.item_ReplaceAsset.IsEnabled = false;
                    }

                    // Set last, after the type and other fields, because changing the current
                    // asset runs the asset-change handler and its due-date update.
                    if (parentEntityId != 0)
                    {
                        AMCurrentAssetId = parentEntityId;
                    }
                }
            }
            else
            {
                if (this.AMTypeView != null && this.AMTypeView.Count != 0)
                {
                    if (assetMode == (int)AssetSections.Asset)
                    {
                        this.item_Type.SelectedIndex = 0;
                    }
                    else if (assetMode == (int)AssetSections.Task)
                    {
                        // A new task defaults to the type named "Maintenance - New Installation";
                        // if it is not in the list, the type stays unselected.
                        int TaskTypeId = AssetData.GetTaskTypeIdByName(this, "Maintenance - New Installation");
                        for (int i = 0; i < this.AMTypeView.Count; i++)
                        {
                            if (Convert.ToInt32(this.AMTypeView[i]["Type_ID"]) == TaskTypeId)
                            {
                                this.item_Type.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }

                if (assetMode == (int)AssetSections.Task)
                {
                    this.item_Resolution.SelectedIndex = -1;
                    if (Global.AppState.SiteTimeZoneId > 0)
                    {
                        AMTimeZoneId = Global.AppState.SiteTimeZoneId;
                    }
                }

                if (parentEntityId != 0)
                {
                    AMCurrentAssetId = parentEntityId;
                }

                // Hide Replace Asset if loading data as default (which means Todo Task)
                if (assetMode == (int)AssetSections.Task)
                {
                    this.item_ReplaceAsset.Visible = false;
                }
            }
            // Ticket fields exist only when parentEntityId > 0, and BindTicketData writes to them.
            if (assetMode == (int)AssetSections.Task && taskId > 0 && parentEntityId > 0)
            {
                BindTicketData();
            }
        }

        /// <summary>
        /// Copies ticket number, type, description and notes into the read-only ticket fields;
        /// empty values leave the field blank.
        /// </summary>
        void BindTicketData()
        {
            DataTable dtLocal = AssetData.GetTicketByTaskId(this, taskId, true);
            if (dtLocal != null && dtLocal.Rows.Count > 0)
            {
                DataRow dr = dtLocal.Rows[0];

                if (!string.IsNullOrEmpty(dr["TicketNumber"].ToString()))
                {
                    this.item_TicketNumber.Text = dr["TicketNumber"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["TicketType"].ToString()))
                {
                    this.item_TicketType.Text = dr["TicketType"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["Narrative"].ToString()))
                {
                    this.item_TicketDescription.Text = dr["Narrative"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["Add_Notes"].ToString()))
                {
                    this.item_TicketErrorMessage.Text = dr["Add_Notes"].ToString();
                }
            }
        }

        /// <summary>
        /// Commits any edit still open in the view so its value is read by OnUpdateData.
        /// </summary>
        public override void BeforeUpdateData()
        {
            if (this.detailView != null)
            {
                this.detailView.FinishEditing();
            }
        }

        /// <summary>
        /// Saves the general details; asset mode fills the task-only values with -1, MinValue and
        /// empty strings.
        /// </summary>
        public override bool OnUpdateData()
        {
            // Asset
            if (assetMode == (int)AssetSections.Asset)
            {
                // Time assigned is the date & time it is created
                DateTime StartDate = DateTime.Now;

                // Not applicable to Asset
                DateTime DueDate = DateTime.MinValue;
                DateTime CompleteDate = DateTime.MinValue;

                int Disposition = -1;
                int TaskStatus = -1;


                string AssetTitle = "";
                string Notes = "";
                long sectiontype = this.AMTypeId;

                bool Istaskpart = true;
                AssetData.UpdateAssetGeneral(this, assetId, taskId, assetMode, isNew, sectiontype, TaskStatus, Disposition, StartDate, DueDate, CompleteDate, AssetTitle, Notes, -1, -1, -1, -1, -1, ppguid, assetEntityId, -1, Istaskpart);
            }
            // Task
            else if (assetMode == (int)AssetSections.Task)
            {
                DateTime StartDate = Convert.ToDateTime(item_StartDate.Value);
                // Seconds are dropped from all three dates so only hour and minute are stored.
                StartDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, StartDate.Hour, StartDate.Minute, 0);
                DateTime DueDate = Convert.ToDateTime(item_DueDate.Value);
                DueDate = new DateTime(DueDate.Year, DueDate.Month, DueDate.Day, DueDate.Hour, DueDate.Minute, 0);
                DateTime CompleteDate = Convert.ToDateTime(item_CompleteDate.Value);
                CompleteDate = new DateTime(CompleteDate.Year, CompleteDate.Month, CompleteDate.Day, CompleteDate.Hour, CompleteDate.Minute, 0);

                int TaskStatus = -1;
                int Disposition = -1;
                Disposition = AMResolution;

                string AssetTitle = AMTitle;
                long sectiontype = this.AMTypeId;
                string Notes = item_Narrative.Text;
                int SiteId = Global.AppState.SiteId;


                int AssigneeId = AMAssigneeId;
                int MGrpId = AMMaintenanceGroupId;
                int Severityid = AMSeverityId;
                int Timezoneid = AMTimeZoneId;
                long ReplaceAssetId = AMReplaceAssetId;
                // The task is saved against parentEntityId, which follows the currently chosen
                // asset.
                AssetData.UpdateAssetGeneral(this, assetId, taskId, assetMode, isNew, sectiontype, TaskStatus, Disposition, StartDate, DueDate, CompleteDate, AssetTitle, Notes, SiteId, AssigneeId, MGrpId, Severityid, Timezoneid, ppguid, parentEntityId, ReplaceAssetId, true);
            }

            return true;
        }
    }
}
