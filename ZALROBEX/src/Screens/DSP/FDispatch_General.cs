/*
 * Shows and edits the general details of one dispatch activity: its type, required and actual
 * start and end times, the time the call was received, and its description. The constructors pack
 * the activity id, dispatch GUID, PP GUID and actual-time flag into Arguments, and OnCreate reads
 * them back. OnCreateView then builds a Resco detail view. Which items exist depends on
 * Global.NewDispatchFeatureInZALROBEX, a server-version comparison and ActualTimeVisible.
 * FDispatch_Load fills those items from the shared Global.g_Dispatch data set. When saving,
 * OnUpdateData gathers values through GetData and hands them to DspManager.UpdateActivity; on
 * success, UpdateActivityStatus advances the local dispatch rows and saves the data set.
 */
using System;
using System.Data;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Media;
using Android.App;

using Resco.Controls;
using Resco.Controls.DetailView;
using Resco.Controls.CommonControls;

using ZALROBEX.Core;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.AL;

using ZALROBEX.Screens.Shared;
using DSPData = ZALROBEX.Core.DAL.DSPData;

namespace ZALROBEX.Screens.DSP
{
    public class FDispatch_General : BaseFragment
    {
        #region Variables
        /// <summary>
        /// GetData puts these status values in DispatchData.Status: the first when an actual end
        /// time is present, the second when it is not.
        /// </summary>
        private const int DispatchStatusComplete = 250;
        private const int DispatchStatusInProgress = 251;

        /// <summary>
        /// Holds every item the fragment builds. Its IsDirty flag backs IsChanged once it exists.
        /// </summary>
        private DetailView detailView;
        /// <summary>
        /// Free-text type item. It is created on every OnCreateView, but it is added to the view
        /// only when the new dispatch feature is off.
        /// </summary>
        private DetailItemTextBox item_Type1;
        /// <summary>
        /// Type combo, bound to Name and Type_ID. It is created only when the new dispatch feature
        /// is on and stays null otherwise, so every use is guarded by that flag.
        /// </summary>
        private DetailItemComboBox item_Type;
        /// <summary>
        /// The required-time labels and items are created only when Util.VersionCompare returns
        /// false; otherwise they stay null, and code checks dStartDate_R before touching them.
        /// </summary>
        private DetailItemLabel label_RequiredStartDate;
        private DetailItemDateTime item_RequiredStartDate;
        private DetailItemLabel label_RequiredEndDate;
        private DetailItemDateTime item_RequiredEndDate;
        /// <summary>
        /// The actual-time labels and items are created only when ActualTimeVisible is true.
        /// </summary>
        private DetailItemLabel label_ActualStartDate;
        private DetailItemDateTime item_ActualStartDate;
        private DetailItemLabel label_ActualEndDate;
        private DetailItemDateTime item_ActualEndDate;
        /// <summary>
        /// The call-received time and the description area are created only with the new dispatch
        /// feature on.
        /// </summary>
        private DetailItemDateTime item_TimeCallReceived;
        private DetailItemTextBox item_Description;

        /// <summary>
        /// Starts as the GUID from Arguments. FDispatch_Load replaces it with the Activity_GuID of
        /// the matching TDispatch row, or with an empty string for a new dispatch. Together with
        /// Activity_ID it forms every row filter below.
        /// </summary>
        public String m_DispatchGuID;
        /// <summary>
        /// Decides whether the actual start and end items are built and read. HasActualTime is only
        /// a property over this field.
        /// </summary>
        public Boolean ActualTimeVisible;

        
        private DataTable dspDetailTable;
        /// <summary>
        /// Filled lazily by DSPTypeView. The DSPTypeId setter and the first-type selection in
        /// FDispatch_Load rely on it already being loaded.
        /// </summary>
        private DataTable dspTypeTable;

        public event EventHandler TypeChanged;

        // Activity_ID + m_DispatchGuID used to Service
        public int Activity_ID { get; set; }
        /// <summary>
        /// The Request_ID of the dispatch's TDispatch row, or Activity_ID itself for a local
        /// activity with no row. UpdateActivityStatus writes it into the TActivityOfficer row.
        /// </summary>
        public long EventID { get; set; }
        public bool HasActualTime { get { return ActualTimeVisible; } set { ActualTimeVisible = value; } }
        public bool IsNewActivity { get; set; }
        public bool LocationEnabled { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Comes from the PP_GUID argument. UpdateActivityStatus refreshes it from TRequest and
        /// passes it on when it reports a new negative-id activity.
        /// </summary>
        public string pp_Guid = "";
        #endregion

        #region Lookup Values
        /// <summary>
        /// Loads the types of category Constants.Cat_DSP on first use and caches the table. If the
        /// load returns null, the getter returns null, and the next call tries to load again
        /// because the table is still null.
        /// </summary>
        private DataView DSPTypeView
        {
            get
            {
                if (dspTypeTable == null)
                {
                    dspTypeTable = ZALROBEX.Core.DAL.DBData.GetType(this, ZALROBEX.Core.Constants.Cat_DSP);
                }
                if (dspTypeTable != null)
                {
                    return dspTypeTable.DefaultView;
                }
                return null;
            }
        }

        /// <summary>
        /// The getter returns the Type_ID of the selected combo row. If nothing is selected but
        /// types are loaded, it first selects row 0 as a side effect. It returns 0 only when
        /// nothing is selected and no types were loaded. The setter searches the view row by row:
        /// for Type_IDs 5, 7, 9 and value 7, it stops at index 1. A value with no match, or a call
        /// made before the types are loaded, leaves the selection unchanged.
        /// </summary>
        public int DSPTypeId
        {
            get
            {
                if (item_Type.SelectedIndex != -1)
                {
                    return Convert.ToInt32(((DataRowView)item_Type.SelectedItem)["Type_ID"].ToString());
                }
                else if (dspTypeTable != null)
                {
                    if (item_Type.SelectedIndex == -1)
                    {
                        item_Type.SelectedIndex = 0;
                    }
                    return Convert.ToInt32(((DataRowView)item_Type.SelectedItem)["Type_ID"].ToString());
                }
                return 0;
            }
            set
            {
                if (dspTypeTable == null)
                {
                    return;
                }
                for (int i = 0; i < DSPTypeView.Count; i++)
                {
                    if (Convert.ToInt32(DSPTypeView[i]["Type_ID"]) == value)
                    {
                        item_Type.SelectedIndex = i;
                        break;
                    }
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Android re-creates fragments through the public parameterless constructor. The values
        /// then come from the Arguments bundle that was saved with the fragment.
        /// </summary>
        public FDispatch_General()
        {

        }
        /// <summary>
        /// Same as the four-argument constructor, with PP_GUID stored as an empty string. Keeping
        /// the values in Arguments rather than fields lets them survive re-creation.
        /// </summary>
        public FDispatch_General(int activityID, bool hasActualTime, String dispatchGuid)
        {
            Bundle b = new Bundle();
            b.PutInt("Activity_ID", activityID);
            b.PutString("DispatchGuID", dispatchGuid);
            b.PutString("PP_GUID", "");
            b.PutBoolean("HasActualTime", hasActualTime);
            this.Arguments = b;
        }

        public FDispatch_General(int activityID, bool hasActualTime, String dispatchGuid, String pp_GUID)
        {
            Bundle b = new Bundle();
            b.PutInt("Activity_ID", activityID);
            b.PutString("DispatchGuID", dispatchGuid);
            b.PutString("PP_GUID", pp_GUID);
            b.PutBoolean("HasActualTime", hasActualTime);
            this.Arguments = b;
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Copies the constructor arguments into fields. EventID, IsNewActivity and LocationEnabled
        /// are not among them and keep their defaults here.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your fragment here
            if (Arguments != null)
            {
                Activity_ID = Arguments.GetInt("Activity_ID");
                pp_Guid = Arguments.GetString("PP_GUID");
                HasActualTime = Arguments.GetBoolean("HasActualTime");
                m_DispatchGuID = Arguments.GetString("DispatchGuID");
            }
        }

        /// <summary>
        /// Saved instance state, when present, overrides the values that OnCreate took from
        /// Arguments. After that, the items are built in a fixed order that the SetupGroups calls
        /// below depend on.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (savedInstanceState != null)
            {
                if (savedInstanceState.ContainsKey("Activity_ID"))
                {
                    Activity_ID = savedInstanceState.GetInt("Activity_ID");
                }
                if (savedInstanceState.ContainsKey("PP_GUID"))
                {
                    pp_Guid = savedInstanceState.GetString("PP_GUID");
                }
                if (savedInstanceState.ContainsKey("HasActualTime"))
                {
                    IsNewActivity = savedInstanceState.GetBoolean("HasActualTime");
                }
                if (savedInstanceState.ContainsKey("LocationEnabled"))
                {
                    LocationEnabled = savedInstanceState.GetBoolean("LocationEnabled");
                }
            }

            detailView = RescoHelper.CreateDetailView(Activity);

            // A positive Activity_ID marks an existing activity, whose type, call time, actual
            // times and description start disabled. Zero or negative ids are new, editable
            // activities.
            bool contentEnableFlag = true;
            if (Activity_ID > 0) { contentEnableFlag = false; }

            item_Type1 = new Resco.Controls.DetailView.DetailItemTextBox(Resources.GetString(Resource.String.dsp_type) + "")
            {
                Name = "dType",
                LabelAlignment = ContentAlignment.Left,
            };
            item_Type1.IsEnabled = contentEnableFlag;
            // Without the feature, the type is a single text box. With it, the type is a label
            // plus combo pair, and the text box is built but never shown.
            if (!Global.NewDispatchFeatureInZALROBEX)
            {
                detailView.AddItem(item_Type1);
            }
            else
            {
                RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_type) + "");
                item_Type = RescoHelper.AddComboBox(Activity, detailView, "dType", "", "Name", "Type_ID");
                item_Type.IsEnabled = contentEnableFlag;
            }

            // Required start and end times appear only when the server version check returns
            // false.
            if (!Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion))
            {
                label_RequiredStartDate = RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_required_start_time) + "");
                item_RequiredStartDate = RescoHelper.AddDateTime(Activity, detailView, "dStartDate_R", "");

                label_RequiredEndDate = RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_required_end_time) + "");
                item_RequiredEndDate = RescoHelper.AddDateTime(Activity, detailView, "dEndDate_R", "");
            }

            if (Global.NewDispatchFeatureInZALROBEX)
            {
                RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_time_cal_received) + "");
                item_TimeCallReceived = RescoHelper.AddDateTime(Activity, detailView, "dCallTime", "");
                item_TimeCallReceived.IsEnabled = contentEnableFlag;
            }

            if (ActualTimeVisible)
            {
                label_ActualStartDate = RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_actual_start_time) + "");
                item_ActualStartDate = RescoHelper.AddDateTime(Activity, detailView, "dStartDate_A", "");

                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion) && !Global.NewDispatchFeatureInZALROBEX)
                    item_ActualStartDate.IsEnabled = false;

                label_ActualEndDate = RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_actual_end_time) + "");
                item_ActualEndDate = RescoHelper.AddDateTime(Activity, detailView, "dEndDate_A", "");

                // Both actual-time items finally take contentEnableFlag, so they end up editable
                // only when Activity_ID is zero or negative.
                item_ActualStartDate.IsEnabled = contentEnableFlag;
                item_ActualEndDate.IsEnabled = contentEnableFlag;
            }

            if (Global.NewDispatchFeatureInZALROBEX)
            {
                RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.dsp_description) + "");
                item_Description = RescoHelper.AddTextArea(Activity, detailView, "tDesc", "", contentEnableFlag);
            }

            // Each array lists how many items make up each group, in the order the items were
            // added. For example, with the feature off, required times shown and actual times
            // shown, the layout is the type box (1) followed by label/date pairs for required
            // start, required end, actual start and actual end (2, 2, 2, 2), giving {1,2,2,2,2}.
            // Any change to which items are added must keep these arrays in step.
            if (!Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion))
            {
                if (!Global.NewDispatchFeatureInZALROBEX)
                {
                    if (ActualTimeVisible)
                        detailView.SetupGroups(new int[] { 1, 2, 2, 2, 2 });
                    else
                        detailView.SetupGroups(new int[] { 1, 2, 2 });
                }
                else
                {
                    if (ActualTimeVisible)
                        detailView.SetupGroups(new int[] { 2, 2, 2, 2, 2, 2, 2 });
                    else
                        detailView.SetupGroups(new int[] { 2, 2, 2, 2, 2 });
                }
            }
            else
            {
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (ActualTimeVisible)
                        detailView.SetupGroups(new int[] { 2, 2, 2, 2, 2 });
                    else
                        detailView.SetupGroups(new int[] { 2, 2, 2 });
                }
                else
                {
                    if (ActualTimeVisible)
                        detailView.SetupGroups(new int[] { 1, 2, 2 });
                    else
                        detailView.SetupGroups(new int[] { 1 });
                }
            }
            // A type change is written at once through DSPData.UpdateDSPType, and then the host
            // activity is refreshed. The empty catch covers hosts that are not a
            // ScrollSectionActivity. The handler is attached before FDispatch_Load runs, so a
            // Changed raised while loading also reaches it.
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                item_Type.Changed += delegate (object sender, EventArgs args)
                {
                    DSPData.UpdateDSPType(this, Activity_ID, Convert.ToInt32(item_Type.Value));
                    try
                    {
                        ((ScrollSectionActivity)Activity).Refresh();
                    }
                    catch { }
                };
            }

            // Wraps the detail view in a full-size layout with 10 density-independent pixels of
            // padding. For example, at density 2.0 the padding is 20 pixels on each side.
            var w = new LinearLayout(Activity);
            w.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            var p = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            w.SetPadding(p, p, p, p);
            w.AddView(detailView);

            FDispatch_Load();

            return w;
        }

        /// <summary>
        /// Stores the current field values, including an Activity_ID that UpdateActivityStatus may
        /// have replaced and the refreshed pp_Guid, so a re-created view starts from them.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt("Activity_ID", this.Activity_ID);
            outState.PutLong("EventID", this.EventID);
            outState.PutString("DispatchGuID", this.m_DispatchGuID);
            outState.PutBoolean("IsNewActivity", this.IsNewActivity);
            outState.PutBoolean("HasActualTime", this.HasActualTime);
            outState.PutString("PP_GUID", this.pp_Guid);
        }

        /// <summary>
        /// Before OnCreateView builds detailView, the base flag answers. Afterwards, the view's
        /// dirty flag does. The setter writes both, so setting false after a successful save clears
        /// the view's dirty state too.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                if (detailView != null)
                    return detailView.IsDirty;

                return base.IsChanged;
            }
            set
            {
                if (detailView != null)
                {
                    detailView.IsDirty = value;
                }
                base.IsChanged = value;
            }
        }
        #endregion

        #region Controls
        /// <summary>
        /// These accessors return the items under their Resco names. Each is null whenever the
        /// current flags skipped creating it.
        /// </summary>
        public DetailItemComboBox dType { get { return item_Type; } }
        public DetailItemTextBox dType1 { get { return item_Type1; } }

        public DetailItemDateTime dStartDate_R { get { return item_RequiredStartDate; } }
        public DetailItemDateTime dEndDate_R { get { return item_RequiredEndDate; } }

        public DetailItemDateTime dCallTime { get { return item_TimeCallReceived; } }

        public DetailItemDateTime dStartDate_A { get { return item_ActualStartDate; } }
        public DetailItemDateTime dEndDate_A { get { return item_ActualEndDate; } }

        public DetailItemTextBox tDesc { get { return item_Description; } }
        /// <summary>
        /// Both accessors need item_Description, so they work only with the new dispatch feature
        /// on. Each set also re-enables the item.
        /// </summary>
        public String EventDescription
        {
            get { return tDesc.Text; }
            set
            {
                item_Description.Text = value;
                item_Description.IsEnabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Every pause saves the fragment through UpdateData.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            UpdateData();
        }

        /// <summary>
        /// Ends any edit still open in the detail view. The null check covers calls made before
        /// OnCreateView has built it.
        /// </summary>
        public override void BeforeUpdateData()
        {
            if (detailView != null)
            {
                detailView.FinishEditing();
            }
        }

        /// <summary>
        /// On success, IsChanged is cleared first and then the local rows are advanced. On failure,
        /// Global.DSPStartEndTimeMsg is shown if it is set, and false tells the caller the save did
        /// not happen.
        /// </summary>
        public override bool OnUpdateData()
        {
            DispatchData data = this.GetData();
            if (DspManager.UpdateActivity(this, this.Activity_ID, this.m_DispatchGuID, data))
            {
                IsChanged = false;
                //----------------------------------------------Update Activity---------------------------------------------------
                UpdateActivityStatus(Activity_ID, m_DispatchGuID);
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(Global.DSPStartEndTimeMsg))
                {
                    this.ShowMessage(Global.DSPStartEndTimeMsg);
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the DispatchData that is sent to DspManager.UpdateActivity. StartDate and EndDate
        /// start as DateTime.MinValue and are filled only by the branches below.
        /// </summary>
        public DispatchData GetData()
        {
            DispatchData tempdata = new DispatchData();
            tempdata.StartDate = new DateTime();
            tempdata.EndDate = new DateTime();
            // The type goes out as the display text of whichever type item the feature flag
            // selects.
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                tempdata.Type = this.item_Type.Text;
            }
            else
            {
                tempdata.Type = this.item_Type1.Text;
            }
            if (ActualTimeVisible)
            {
                // Convert.ToDateTime turns a null item value into DateTime.MinValue. Seconds and
                // milliseconds are stripped so times are whole minutes: for example, 10:42:37.250
                // becomes 10:42:00.000.
                DateTime ActualStartTime = Convert.ToDateTime(dStartDate_A.Value);
                tempdata.StartDate = ActualStartTime.AddSeconds(-ActualStartTime.Second).AddMilliseconds(-ActualStartTime.Millisecond);

                DateTime ActualEndTime = Convert.ToDateTime(dEndDate_A.Value);

                // An empty actual end item yields MinValue, so the dispatch goes out as in
                // progress with no end time. A filled one yields the complete status.
                if (ActualEndTime != DateTime.MinValue)
                {
                    tempdata.EndDate = ActualEndTime.AddSeconds(-ActualEndTime.Second).AddMilliseconds(-ActualEndTime.Millisecond);
                    tempdata.Status = DispatchStatusComplete;
                }
                else
                {
                    tempdata.Status = DispatchStatusInProgress;
                    tempdata.EndDate = DateTime.MinValue;
                }
            }
            else
            {
                //----------------------------------------Specify the “Date/Time” if Receive Date is empty----------------------------
                DateTime currentTime = DateTime.Now;
                // Without actual-time items, the start time comes from the stored row. It is used
                // when it parses and falls on or after 2000-01-01; otherwise the current time is
                // used, truncated to the minute. If several rows match, the last one wins. If none
                // match, StartDate stays MinValue. This branch sets no Status.
                if (tempdata.StartDate == null || tempdata.StartDate == DateTime.MinValue)
                {
                    // AND binds tighter than OR in DataTable expressions, so a row matches either
                    // by a non-empty GUID equal to m_DispatchGuID, or by an empty GUID plus a
                    // matching Activity_ID. For example, with an empty m_DispatchGuID and
                    // Activity_ID 12, only GUID-less rows with id 12 match.
                    DataRow[] curActivityRequestRow = Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'" +
                                                                                                            "' and Activity_GuID='" + m_DispatchGuID +
                                                                                                            "' or isnull(Activity_GUID,'')='" +
                                                                            "' and Activity_ID='" + Activity_ID.ToString() + "'");
                    foreach (DataRow dr in curActivityRequestRow)
                    {
                        DateTime beginTime = DateTime.MinValue;

                        if (dr["Activity_Actual_Starting_Time"] != System.DBNull.Value)
                        {
                            if (DateTime.TryParse(dr["Activity_Actual_Starting_Time"].ToString(), out beginTime))
                            {
                                if (beginTime >= new DateTime(2000, 1, 1))
                                {
                                    tempdata.StartDate = beginTime;
                                }
                                else
                                {
                                    tempdata.StartDate = currentTime.AddSeconds(-currentTime.Second).AddMilliseconds(-currentTime.Millisecond);
                                }
                            }
                            else
                            {
                                tempdata.StartDate = currentTime.AddSeconds(-currentTime.Second).AddMilliseconds(-currentTime.Millisecond);
                            }
                        }
                        else
                        {
                            tempdata.StartDate = currentTime.AddSeconds(-currentTime.Second).AddMilliseconds(-currentTime.Millisecond);
                        }
                    }
                }
            }

            tempdata.Description = "";
            // With the feature on, the description comes from the text area, and the call-received
            // time is sent only when it is set, truncated to the minute like the actual times.
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                DateTime ActualCallTime = Convert.ToDateTime(dCallTime.Value);
                tempdata.Description = this.item_Description.Text;
                if (ActualCallTime != DateTime.MinValue)
                {
                    tempdata.TimeCallReceived = ActualCallTime.AddSeconds(-ActualCallTime.Second).AddMilliseconds(-ActualCallTime.Millisecond);
                }
            }
            else
            {
                //----------------------------------------Send Description to Server---------If allow.
                if (Global.DSPDescIncluded)
                {
                    // Without the feature, and only when Global.DSPDescIncluded is set, the stored
                    // Request_Description is sent with its HTML reduced to plain text. The column
                    // check skips data sets that lack this column.
                    DataRow[] curActivityRequestRow = Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'" +
                                                                                                         "' and Activity_GuID='" + m_DispatchGuID +
                                                                                                         "' or isnull(Activity_GUID,'')='" +
                                                                                                         "' and Activity_ID='" + Activity_ID.ToString() + "'");

                    foreach (DataRow dr in curActivityRequestRow)
                    {
                        if (Global.g_Dispatch.TDispatch.Columns.Contains("Request_Description") && dr["Request_Description"] != System.DBNull.Value)
                        {
                            tempdata.Description = Util.GetHTMLPlainText(dr["Request_Description"].ToString());
                        }
                    }
                }
            }

            return tempdata;
        }

        /// <summary>
        /// Fills the items with defaults before any stored dispatch is read: the current time
        /// converted with the site time-zone offset, an empty actual end time, and the type list
        /// bound to the combo, which also loads dspTypeTable. It then decides whether an existing
        /// activity stays editable.
        /// </summary>
        private void LoadInitializeData()
        {
            if (Global.g_Dispatch == null)
            {
                Global.g_Dispatch = new ZALROBEX.Core.DAL.DispatchDataSet();
            }

            DateTime curTimeDT = DateTime.Now;
            if (dStartDate_R != null)
            {
                // The default required start time is never editable.
                dStartDate_R.Value = Global.GetClientTimeFromServerTime(curTimeDT, Global.AppState.SiteTimeZoneOffset);
                dStartDate_R.IsEnabled = false;
            }
            if (ActualTimeVisible)
            {
                dStartDate_A.Value = Global.GetClientTimeFromServerTime(curTimeDT, Global.AppState.SiteTimeZoneOffset);
                dEndDate_A.Value = null;
            }
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                dCallTime.Value = Global.GetClientTimeFromServerTime(curTimeDT, Global.AppState.SiteTimeZoneOffset);
                item_Type.DataSource = DSPTypeView;
            }
            bool contentEnableFlag = false;

            // New activities get ServerSettings.EnableCreatorAlwaysEditable. Existing ones get
            // that setting only when the row's CreatedBy equals the current user; a missing
            // column, a missing row or a different creator gives false.
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                if (Activity_ID <= 0)
                {
                    contentEnableFlag = ServerSettings.EnableCreatorAlwaysEditable;
                }
                else
                {
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'").Length > 0)
                    {
                        // EventID is taken from the first row for this Activity_ID.
                        EventID = Convert.ToInt32(Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'")[0]["Request_ID"].ToString());
                    }
                    if (Global.g_Dispatch.TDispatch.Columns.Contains("CreatedBy"))
                    {
                        if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'").Length > 0)
                        {
                            DataRow dr = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'")[0];
                            if (dr["CreatedBy"] != DBNull.Value && Global.AppState.UserId == Convert.ToInt32(dr["CreatedBy"].ToString()))
                            {
                                contentEnableFlag = ServerSettings.EnableCreatorAlwaysEditable;
                            }
                            else
                            {
                                contentEnableFlag = false;
                            }
                        }
                        else
                        {
                            contentEnableFlag = false;
                        }
                    }
                    else
                    {
                        contentEnableFlag = false;
                    }
                }
            }
            
            // For an existing activity, the type and call time stay enabled only when
            // contentEnableFlag allows it. Required times are always disabled, and the description
            // is tied to ReadOnlyDescItem. Without the feature, the call-time item is null, so the
            // guarded branch does nothing.
            if (Activity_ID > 0)
            {
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (!contentEnableFlag)
                    {
                        DisableItem(dType);
                    }
                    ReadOnlyDescItem();
                }
                else
                {
                    DisableItem(dType1);
                }
                DisableTime();
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (!contentEnableFlag)
                    {
                        DisableItem(dCallTime);
                    }
                }
                else if (dCallTime != null)
                {
                    DisableItem(dCallTime);
                }
            }
        }
        private void DisableTime()
        {
            if (dStartDate_R != null)
            {
                DisableItem(dStartDate_R);
                DisableItem(dEndDate_R);
            }
        }
        /// <summary>
        /// Throws on a null item, so callers pass only items that exist under the current flags.
        /// </summary>
        private void DisableItem(DetailItem it)
        {
            it.IsEnabled = false;
        }
        /// <summary>
        /// After this runs, every Changed on the description assigns the item's current text back
        /// through EventDescription.
        /// </summary>
        private void ReadOnlyDescItem()
        {
            this.item_Description.Changed += item_Description_Changed; ;
        }

        private void item_Description_Changed(object sender, EventArgs e)
        {
            this.item_Description.Text = EventDescription;
        } 

        /// <summary>
        /// Order matters here. The data set is backed up, LoadInitializeData sets defaults and
        /// loads the types, and only then are stored values laid over those defaults. Any exception
        /// is logged, and the items keep whatever was filled before it.
        /// </summary>
        private void FDispatch_Load()
        {

            try
            {
                Global.BackupDispatchDataSet(true);

                LoadInitializeData();

                // The sentinel marks a blank new dispatch: -1 without the feature, 0 with it. An
                // Activity_ID equal to the sentinel skips loading, selects the first type (or
                // locks the text box), and clears the GUID.
                int loadActivityID = -1;
                if (Global.NewDispatchFeatureInZALROBEX)
                    loadActivityID = 0;
                //Load specific Dispatch
                if (Activity_ID != loadActivityID)
                {
                    // When a row exists for this Activity_ID, its GUID and Request_ID become the
                    // fragment's. With the feature on and no row, the activity is treated as local
                    // only: empty GUID and EventID equal to Activity_ID. For example, Activity_ID
                    // -3 with no row gives EventID -3.
                    if (Global.g_Dispatch.TDispatch.Rows.Count > 0 && Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'").Length > 0)
                    {
                        m_DispatchGuID = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'")[0]["Activity_GuID"].ToString();

                        if (Global.NewDispatchFeatureInZALROBEX)
                        {
                            try
                            {
                                if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'").Length > 0)
                                {
                                    EventID = Convert.ToInt32(Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'")[0]["Request_ID"].ToString());
                                }
                            }
                            catch
                            {
                                if ((Activity_ID <= 0))
                                {
                                    EventID = Activity_ID;
                                }
                            }
                        }
                    }
                    else if (Global.NewDispatchFeatureInZALROBEX)   //----------Backup OOB Activity Activity--------
                    {
                        m_DispatchGuID = "";
                        EventID = Activity_ID;
                    }
                    LoadDispatchData();
                }
                else
                {
                    if (Global.NewDispatchFeatureInZALROBEX)
                    {
                        // dspTypeTable was filled when LoadInitializeData bound the combo to
                        // DSPTypeView.
                        if (dspTypeTable.Rows.Count > 0)
                        {
                            this.dType.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        this.dType1.IsEnabled = false;
                    }
                    m_DispatchGuID = "";
                }

                // For existing activities, the type, call time and description are disabled here,
                // whatever LoadInitializeData decided.
                if (Activity_ID > 0)
                {
                    if (Global.NewDispatchFeatureInZALROBEX)
                    {
                        DisableItem(dType);
                    }
                    else
                    {
                        DisableItem(dType1);
                    }
                    if (dCallTime != null)
                    {
                        DisableItem(dCallTime);
                    }
                    if (tDesc != null)
                    {
                        DisableItem(tDesc);
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex, "FDispatch.FDispatch_Load");
            }
        }

        /// <summary>
        /// Lays stored values from the matching TDispatch rows, and their TRequest rows, over the
        /// defaults. Stored times on or before 2006-01-01 count as empty (MinValue). Stored times
        /// are converted with the user time-zone offset, while the defaults used the site offset.
        /// </summary>
        private void LoadDispatchData()
        {
            DataRow[] curActivityRequestRows = Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'" +
                                                                             "' and Activity_GuID='" + m_DispatchGuID +
                                                                             "' or isnull(Activity_GUID,'')='" +
                                                            "' and Activity_ID='" + Activity_ID.ToString() + "'");
            // With no stored row and the feature on, the first type is selected unless one is
            // already selected.
            if (curActivityRequestRows.Length <= 0)
            {
                if (Global.NewDispatchFeatureInZALROBEX)
                {
                    if (dspTypeTable.Rows.Count > 0 && dType.SelectedIndex == -1)
                    {
                        this.dType.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                DataRow[] tempRow = Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'" +
                                                                             "' and Activity_GuID='" + m_DispatchGuID +
                                                                             "' or isnull(Activity_GUID,'')='" +
                                                            "' and Activity_ID='" + Activity_ID.ToString() + "'");

                foreach (DataRow dr in tempRow)
                {
                    try
                    {
                        if (Global.g_Dispatch.TDispatch.Columns.Contains("Request_Description") && dr["Request_Description"] != System.DBNull.Value)
                        {
                            string description = Util.GetHTMLPlainText(dr["Request_Description"].ToString());
                            if (Global.NewDispatchFeatureInZALROBEX)
                            {
                                 // Turns literal backslash escapes into real control characters.
                                 // For example, the text Line1\nLine2 stored with a backslash and
                                 // an n becomes two lines.
                                 EventDescription = description.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure reading the description is logged with both versions, and
                        // loading continues with the type and times.
                        LogException(ex, "FDispatch.LoadDispatchDate Desc - Local Version: " + Global.AppState.ZalroBexVersion + "; Server Version: " + Global.AppState.ZALROBEXServerVersion);
                    }

                    // The type comes from the request's DynamicForm_Type_ID. Without the feature,
                    // it is looked up by Option_ID in g_InitialInfo.TDispatchType, showing N/A
                    // when absent. With the feature, it is selected through the DSPTypeId setter.
                    // A null type id gives the first combo entry or N/A.
                    DataRow[] rRows = Global.g_Dispatch.TRequest.Select("Request_ID='" + dr["Request_ID"].ToString() + "'");
                    foreach (DataRow r in rRows)
                    {
                        if (r["DynamicForm_Type_ID"] != System.DBNull.Value)
                        {
                            if (!Global.NewDispatchFeatureInZALROBEX)
                            {
                                DataRow[] typeRow = Global.g_InitialInfo.TDispatchType.Select("Option_ID='" + r["DynamicForm_Type_ID"].ToString() + "'");
                                this.dType1.Value = typeRow.Length > 0 ? typeRow[0]["Name"].ToString() : "N/A";
                            }
                            else
                            {
                                this.DSPTypeId = Convert.ToInt32(r["DynamicForm_Type_ID"]);
                            }
                        }
                        else
                        {
                            if (Global.NewDispatchFeatureInZALROBEX)
                            {
                                this.dType.SelectedIndex = 0;
                            }
                            else
                            {
                                this.dType1.Text = "N/A";
                            }
                        }

                        DateTime OfficerCallTime;
                        // The DBNull test runs first, so Convert.ToDateTime only ever sees a real
                        // value.
                        if (r["Request_Date_Time"] != System.DBNull.Value && Convert.ToDateTime(r["Request_Date_Time"]) > new DateTime(2006, 1, 1))
                        {
                            OfficerCallTime = Convert.ToDateTime(r["Request_Date_Time"]);
                        }
                        else
                        {
                            OfficerCallTime = DateTime.MinValue;
                        }
                        if (Global.NewDispatchFeatureInZALROBEX && OfficerCallTime > new DateTime(2006, 1, 1))
                        {
                            // Stored times are shown using the user's time-zone offset, which
                            // DspManager.UpdateActivity takes off again when they are saved.
                            this.dCallTime.Value = Global.GetClientTimeFromServerTime(OfficerCallTime, Global.AppState.UserTimeZoneOffset);
                        }
                    }

                    DateTime beginTime;
                    if (dr["Activity_Actual_Starting_Time"] != System.DBNull.Value && Convert.ToDateTime(dr["Activity_Actual_Starting_Time"]) > new DateTime(2006, 1, 1))
                    {
                        beginTime = Convert.ToDateTime(dr["Activity_Actual_Starting_Time"]);
                    }
                    else
                    {
                        beginTime = DateTime.MinValue;
                    }

                    DateTime endTime;
                    // A stored completion time locks the actual end item. The item is then written
                    // even when the end is MinValue, which clears it.
                    if (ActualTimeVisible && dr["Activity_Actual_Complete_Time"] != System.DBNull.Value && Convert.ToDateTime(dr["Activity_Actual_Complete_Time"]) > new DateTime(2006, 1, 1))
                    {
                        endTime = Convert.ToDateTime(dr["Activity_Actual_Complete_Time"]);
                        this.dEndDate_A.IsEnabled = false;
                    }
                    else
                    {
                        endTime = DateTime.MinValue;
                    }

                    if (ActualTimeVisible && beginTime > new DateTime(2006, 1, 1))
                        dStartDate_A.Value = Global.GetClientTimeFromServerTime(beginTime, Global.AppState.UserTimeZoneOffset);

                    if (ActualTimeVisible)
                        dEndDate_A.Value = Global.GetClientTimeFromServerTime(endTime, Global.AppState.UserTimeZoneOffset);

                    DateTime reqBeginTime;
                    DateTime reqEndTime;

                    if (dr["Activity_Required_Starting_Time"] != System.DBNull.Value && Convert.ToDateTime(dr["Activity_Required_Starting_Time"]) > new DateTime(2006, 1, 1))
                    {
                        reqBeginTime = Convert.ToDateTime(dr["Activity_Required_Starting_Time"]);
                    }
                    else
                    {
                        reqBeginTime = DateTime.MinValue;
                    }

                    if (dr["Activity_Required_Complete_Time"] != System.DBNull.Value && Convert.ToDateTime(dr["Activity_Required_Complete_Time"]) > new DateTime(2006, 1, 1))
                    {
                        reqEndTime = Convert.ToDateTime(dr["Activity_Required_Complete_Time"]);
                    }
                    else
                    {
                        reqEndTime = DateTime.MinValue;
                    }

                    // Required times are written whenever those items exist, including MinValue
                    // for empty stored values.
                    if (dStartDate_R != null)
                    {
                        dStartDate_R.Value = Global.GetClientTimeFromServerTime(reqBeginTime, Global.AppState.UserTimeZoneOffset);
                        dEndDate_R.Value = Global.GetClientTimeFromServerTime(reqEndTime, Global.AppState.UserTimeZoneOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a successful DspManager.UpdateActivity. Every exception is swallowed, so
        /// OnUpdateData still returns true if this fails partway.
        /// </summary>
        private void UpdateActivityStatus(int activityID, string dispatchGuid)
        {
            try
            {
                if(Global.NewDispatchFeatureInZALROBEX)
                {
                    // An empty combo value is sent as type -1. SaveDSPGeneral returns the id that
                    // replaces Activity_ID, and EventID and pp_Guid are then re-read for that id.
                    // Only a still-negative id is reported with status New.
                    string contentStr = ((dType.Value)).ToString();
                    int dspType = -1;
                    if (!String.IsNullOrEmpty(contentStr))
                    {
                        dspType = Convert.ToInt32(contentStr);
                    }
                    this.Activity_ID = DSPData.SaveDSPGeneral(this, Activity_ID, dspType);
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'").Length != 0)
                    {
                        EventID = Convert.ToInt32(Global.g_Dispatch.TDispatch.Select("Activity_ID='" + Activity_ID.ToString() + "'")[0]["Request_ID"].ToString());
                    }
                    if (Activity_ID != 0)
                    {
                        if (Global.g_Dispatch.TRequest.Select("Request_ID='" + EventID.ToString() + "'").Length != 0)
                        {
                            pp_Guid = Global.g_Dispatch.TRequest.Select("Request_ID='" + EventID.ToString() + "'")[0]["PP_GUID"].ToString();
                        }
                    }
                    if (Activity_ID < 0)
                    {
                        EventManager.UpdateDispatchStatus(Activity_ID, enumOfficerActivityStatus.New, pp_Guid);
                    }
                }
                bool startedFromOpen = false;

                // This lookup uses the activityID and dispatchGuid arguments, which hold the
                // values from before SaveDSPGeneral may have replaced Activity_ID. The same AND/OR
                // matching applies as in GetData.
                DataRow[] updateDataRow = Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'" +
                                                                       "' and Activity_GuID='" + dispatchGuid +
                                                                       "' or isnull(Activity_GuID,'')='" +
                                                    "' and Activity_ID='" + activityID.ToString() + "'");


                foreach (DataRow dr in updateDataRow)
                {
                    // An Open row becomes InProgress, with the current time as its actual start
                    // and New and Updated reset to 0. Rows in either recall status each report
                    // RecallCreate.
                    if (Convert.ToInt32(dr["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.Open)
                    {
                        startedFromOpen = true;

                        dr["Activity_Actual_Starting_Time"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        dr["New"] = 0;
                        dr["Updated"] = 0;
                        dr["Activity_Status_ID"] = (int)enumOfficerActivityStatus.InProgress;
                    }
                    else if (Convert.ToInt32(dr["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.InProgressRecallWarningCreate || Convert.ToInt32(dr["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.RecallCreate)
                    {
                        EventManager.UpdateDispatchStatus(Activity_ID, enumOfficerActivityStatus.RecallCreate);
                    }
                }

                // InProgress is reported once, however many Open rows were moved.
                if (startedFromOpen)
                {
                    EventManager.UpdateDispatchStatus(Activity_ID, enumOfficerActivityStatus.InProgress);
                }


                // Adds a link row for the current officer and site only when none exists, so
                // repeated saves do not duplicate it. The whole data set is then saved.
                DataRow[] rows = Global.g_Dispatch.TActivityOfficer.Select("Activity_ID='" + Activity_ID + "' and Officer_ID='" + Global.AppState.UserId + "' and Site_ID='" + Global.AppState.SiteId + "'");
                if (rows.Length == 0)
                {
                    DataRow activityOfficerRow = Global.g_Dispatch.TActivityOfficer.NewRow();
                    activityOfficerRow["Activity_ID"] = Activity_ID.ToString();
                    activityOfficerRow["Request_ID"] = EventID.ToString();
                    activityOfficerRow["Officer_ID"] = Global.AppState.UserId.ToString();
                    activityOfficerRow["Site_ID"] = Global.AppState.SiteId.ToString();
                    Global.g_Dispatch.TActivityOfficer.Rows.Add(activityOfficerRow);
                }
                Global.g_Dispatch.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns an empty string for an empty or positive id. For zero or negative ids, it
        /// returns the PP_GUID of the TRequest row whose Request_ID equals the id, or an empty
        /// string if there is none. A non-numeric id makes Convert.ToInt32 throw.
        /// </summary>
        private string GetNewDispatch_PPGUID(string activityid)
        {
            string pp_ID = string.Empty;

            if (string.IsNullOrEmpty(activityid))
                return "";

            if (Convert.ToInt32(activityid) > 0)
                return "";

            if (string.IsNullOrEmpty(pp_ID))
            {
                if (Global.g_Dispatch.TRequest.Select("Request_ID='" + activityid + "'").Length > 0 &&
                    !string.IsNullOrEmpty(Global.g_Dispatch.TRequest.Select("Request_ID='" + activityid + "'")[0]["PP_GUID"].ToString()))
                {
                    pp_ID = Global.g_Dispatch.TRequest.Select("Request_ID='" + activityid + "'")[0]["PP_GUID"].ToString();
                }
                else if (string.IsNullOrEmpty(pp_ID))
                {
                    pp_ID = "";
                }
            }
            return pp_ID;
        }
    }
}
