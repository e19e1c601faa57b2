/*
 * Shows a guard-tour list of posts, routes and checkpoints in an AdvancedListEx bound to the
 * shared Global.g_ActivityList view. From that list the user can start and end routes, edit
 * activities, skip checkpoints and complete checkpoints by barcode, NFC or beacon scan.
 * OnCreateView builds the list and its row templates once. BindData lazily creates the shared data
 * set and view, then rebinds, and SelectTemplate picks a row template from each row's RowType and
 * status. Row taps fill actionList, which the context-menu handlers turn into menu items and then
 * dispatch on. ActiveRouteID, where -1 means no route in progress, is read and changed by nearly
 * every path here.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.AL.Scanner;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using Resco.Controls;
using Resco.Controls.AdvancedList;
using System;
using System.Collections.Generic;
using System.Data;


namespace ZALROBEX.Screens.GT
{
    /// <summary>
    /// Acts as its own template selector, activity context and scan listener, so the list,
    /// ActivityHelper callbacks and ScanManager all call back into this fragment.
    /// </summary>
    public class FList_GT : SyncFragment, IDataTemplateSelector, IActivityContext, IScanListener
    {
        #region Controls

        /// <summary>
        /// Container from the inflated layout that hosts the list; the list is added to it in code
        /// rather than declared in the layout.
        /// </summary>
        LinearLayout contentLayout;
        /// <summary>
        /// The single list control; every row-template index field below is an index into its
        /// RowTemplates collection.
        /// </summary>
        AdvancedListEx advancedList;

        #endregion

        #region Fields

        /// <summary>
        /// -1 is the sentinel for "no route started"; the scan, NFC, log-visit and template logic
        /// all compare against it.
        /// </summary>
        long m_ActiveRouteID = -1;
        /// <summary>
        /// Type of the active route. It is only meaningful while ActiveRouteID is not -1, and it is
        /// passed along with the ID to every scan-processing call.
        /// </summary>
        enumRouteType ActiveRouteType;

        /// <summary>
        /// Menu items are kept so EnableButtons and EnableLogVisit can toggle them later; they stay
        /// null until OnCreateOptionsMenu has run.
        /// </summary>
        IMenuItem refreshMenuItem;
        IMenuItem helpMenuItem;
        IMenuItem newActMenuItem;
        IMenuItem logVisitMenuItem;

        /// <summary>
        /// Context-menu entries as (item id, label) pairs. advancedList_RowClick rebuilds it on
        /// each tap, and OnCreateContextMenu adds its entries in list order. The ids 1 to 4 are
        /// exactly the cases handled in OnContextItemSelected.
        /// </summary>
        List<KeyValuePair<int, string>> actionList;
        List<CheckpointCode> checkpointCodes;

        #region Template indices

        /// <summary>
        /// Each index is returned by AddTemplate in InitTemplates and looked up again in
        /// SelectTemplate, so both methods must be changed together.
        /// </summary>
        int headerTemplateIndex;
        int rowTemplatePostSelectedIndex;
        int rowTemplateCheckPointSelectedIndex;
        int rowTemplatePostIndex;
        int rowTemplateRouteStartIndex;
        int rowTemplateRouteStartDisabledIndex;
        int rowTemplateRouteEndIndex;
        int rowTemplateRouteEndDisabledIndex;
        int rowTemplateCheckPointIndex;
        int rowTemplatePostCompleteIndex;
        int rowTemplateCheckPointCompletedIndex;
        int rowTemplateCheckPointSkippedIndex;
        int rowTemplateCheckPointMissedIndex;
        int rowTemplateCheckPointInProgressIndex;
        int rowTemplateCheckPointInProgressRequiredIndex;
        int rowTemplateCheckPointRequiredIndex;
        int rowTemplateCheckPointCompletedRequiredIndex;
        int rowTemplateCheckPointExtraCompletedIndex;
        int rowTemplateCheckPointExtraSkippedIndex;
        int rowTemplateCheckPointExtraMissedIndex;
        int rowTemplateCheckPointExtraInProgressIndex;
        int rowTemplateCheckPointUnderInactiveRouteIndex;

        #endregion

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Builds the view once per fragment view. Templates must be registered before the list is
        /// added and bound, because SelectTemplate indexes into them as soon as rows are drawn.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Common_AdvancedListEx_Layout, null);
            contentLayout = view.FindViewById<LinearLayout>(Resource.Id.advancedListLayout);

            // Created here so row clicks and context-menu creation always find a non-null list,
            // even before any row has been tapped.
            actionList = new List<KeyValuePair<int, string>>();

            // Setting ItemTemplateSelector to this routes every row's template choice through
            // SelectTemplate below.
            advancedList = new AdvancedListEx(Activity)
            {
                ItemTemplateSelector = this,
                ScrollIndicatorWidth = ScaleUIValue(3),
            };
            advancedList.SetSeparatorColors((int)Color.DarkGray, (int)Color.DarkGray);

            InitTemplates();

            // The two -1 values are Android's MATCH_PARENT for width and height, so the list fills
            // the container.
            contentLayout.AddView(advancedList, -1, -1);

            // context menu
            RegisterForContextMenu(advancedList);

            // Needed for OnCreateOptionsMenu and OnOptionsItemSelected to be called for this
            // fragment at all.
            this.SetHasOptionsMenu(true);

            // add event handling
            advancedList.RowClick += new EventHandler<RowClickEventArgs>(advancedList_RowClick);
            advancedList.CellClick += new EventHandler<ListCellEventArgs>(advancedList_CellClick);

            return view;
        }

        /// <summary>
        /// Rebinds the list to the shared activity view. It creates the ActivityDataSet and its
        /// grid view only when they are null. That is why other code sets Global.g_ActivityList to
        /// null before calling here: doing so forces the view to be rebuilt from the saved data.
        /// </summary>
        public override void BindData()
        {
            base.BindData();
           
            // With no initial info loaded there is nothing to bind, so the list keeps whatever it
            // showed before.
            if (Global.g_InitialInfo == null)
                return;

            if (Global.g_Activity == null)
            {
                Global.g_Activity = new ActivityDataSet(this);
            }
            if (Global.g_ActivityList == null)
            {
                Global.g_ActivityList = Global.g_Activity.GetDataGridTableView(this);
            }

            advancedList.BindData(Global.g_ActivityList);

            // Runs after every rebind, so a successful scan or a route start turns the scan
            // buttons back on whenever a route is active and no sync is running.
            EnableScanButton();
        }

        /// <summary>
        /// InitScanButtons adds the scan, NFC and beacon items first. The order values 5 to 8 then
        /// place refresh and help, which may show as icons, ahead of the two overflow-only items.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            InitScanButtons(menu);
           
            refreshMenuItem = menu.Add(0, Resource.String.strRefresh, 5, Resource.String.strRefresh);
            refreshMenuItem.SetIcon(Resource.Drawable.refresh).SetShowAsAction(ShowAsAction.IfRoom);

            helpMenuItem = menu.Add(0, Resource.String.strHelp, 6, Resource.String.strHelp);
            helpMenuItem.SetIcon(Resource.Drawable.help).SetShowAsAction(ShowAsAction.IfRoom);

            newActMenuItem = menu.Add(0, Resource.String.strNewActivity, 7, Resource.String.strNewActivity);
            newActMenuItem.SetShowAsAction(ShowAsAction.Never);

            logVisitMenuItem = menu.Add(0, Resource.String.strLogVisitWithoutChecklist, 8, Resource.String.strLogVisitWithoutChecklist);
            logVisitMenuItem.SetShowAsAction(ShowAsAction.Never);
        }
        
        /// <summary>
        /// Runs each time the menu is shown, so the log-visit item's visibility tracks the current
        /// ActiveRouteID and ActiveRouteType.
        /// </summary>
        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            EnableLogVisit();
        }
        
        /// <summary>
        /// Menu item ids are the string resource ids used for their titles, which is why the cases
        /// compare against Resource.String values.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.String.strRefresh:
                    Refresh();
                    break;

                case Resource.String.Scan:
                    // Scan buttons are disabled before the scanner opens so a second scan cannot
                    // be started. They come back through BindData after a successful scan, or
                    // through the other enable paths.
                    EnableScanButton(false);
                    ScanManager.ScanBarcode(Activity, this);
                    break;

                case Resource.String.Nfc:
                    EnableScanButton(false);
                    ScanManager.ScanNfc(Activity, this);
                    break;

                // Beacon scanning leaves the scan buttons enabled, unlike barcode and NFC.
                case Resource.String.Beacon:
                    ScanManager.ScanBeacon(Activity, this, false);
                    break;

                case Resource.String.strHelp:
                    App.ShowHelp(Activity, View, "FList_GT", "");
                    break;

                case Resource.String.strNewActivity:
                    // An Activity_ID of -1 asks ActivityHelper for a new activity rather than
                    // editing an existing one.
                    EditDA(-1);
                    break;

                case Resource.String.strLogVisitWithoutChecklist:
                    // The route ID is narrowed to int for the extra. The receiving screen
                    // therefore gets an int, not the long held in ActiveRouteID.
                    Intent intent = new Intent(Activity, typeof(FLogVisitCheckpoint));
                    intent.PutExtra("ActiveRouteID", (int)ActiveRouteID);
                    intent.PutExtra("ActiveRouteType", (int)ActiveRouteType);
                    StartActivity(intent);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds the menu opened by advancedList_RowClick. The header describes the selected row,
        /// and the items come straight from actionList. With no selection, the menu is left empty.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            DataView g_ActivityList = Global.g_ActivityList;
            int selectedIndex = advancedList.SelectedIndex;

            if (selectedIndex == -1)
                return;
            string title;

            // RowType 1 rows are checkpoints. Scheduled routes show the checkpoint's time window,
            // while unscheduled ones show the "no schedule" text. Any other row type gets the
            // post-style title built from activity type and dates.
            if (Convert.ToInt32(g_ActivityList[selectedIndex]["RowType"]) == 1)
            {
                if (Convert.ToInt32(g_ActivityList[selectedIndex]["RouteType"]) == (int)enumRouteType.Schedule)
                {
                    title = string.Format("{0} ({1} - {2})", g_ActivityList[selectedIndex]["CheckPointName"], g_ActivityList[selectedIndex]["CheckPointScheduledStartTime"], g_ActivityList[selectedIndex]["CheckPointScheduledEndTime"]);
                }
                else
                {
                    title = string.Format("{0} ({1})", g_ActivityList[selectedIndex]["CheckPointName"], Resources.GetString(Resource.String.strNoSchedule));
                }
            }
            else
            {
                title = string.Format("{0} {1} ({2} - {3})", g_ActivityList[selectedIndex]["Activity_Type"], Resources.GetString(Resource.String.strPost), g_ActivityList[selectedIndex]["Start_Date"], g_ActivityList[selectedIndex]["End_Date"]);
            }

            menu.SetHeaderTitle(title);
            int order = 0;
            // Items are numbered in insertion order, so the menu shows Edit, Scan and Complete,
            // Skip, Route Map in whatever subset RowClick added.
            foreach (var item in actionList)
            {
                menu.Add(0, item.Key, order++, item.Value);
            }
        }

        /// <summary>
        /// Item ids match the keys put into actionList by advancedList_RowClick. Each case re-reads
        /// the selected row from the shared view by the list's current SelectedIndex.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            DataView g_ActivityList = Global.g_ActivityList;
            int selectedIndex = advancedList.SelectedIndex;

            switch (item.ItemId)
            {
                case 1://Edit
                    // Post rows (RowType 0) edit the activity directly. Checkpoint rows (RowType
                    // 1) also pass their RouteCheckPointID, so the editor opens in the context of
                    // that checkpoint.
                    if (Int32.Parse(g_ActivityList[selectedIndex]["RowType"].ToString()) == 0)
                    {
                        EditDA(Convert.ToInt32(g_ActivityList[selectedIndex]["Activity_ID"]));
                    }
                    else if (Int32.Parse(g_ActivityList[selectedIndex]["RowType"].ToString()) == 1)
                    {
                        var activityID = int.Parse(g_ActivityList[selectedIndex]["Activity_ID"].ToString());
                        var routeCheckPointID = long.Parse(g_ActivityList[selectedIndex]["RouteCheckPointID"].ToString());
                        ActivityHelper.EditDA(Activity, activityID, routeCheckPointID, false, false);
                    }
                    break;

                case 2://Scan and Complete
                    // Feeds the checkpoint's stored barcode into the same path as a real scan,
                    // completing it without the camera.
                    string barcode = g_ActivityList[selectedIndex]["CheckPointBarCode"].ToString();
                    Scan_ScannerEvent(barcode);
                    break;

                case 3://Skip Checkpoint
                    EditSkipCP(Int32.Parse(g_ActivityList[selectedIndex]["Activity_ID"].ToString()), Convert.ToInt64(g_ActivityList[selectedIndex]["RouteCheckPointID"]));
                    break;

                case 4://Route Map
                    // Only checkpoint rows open the map. RowClick only offers this item for rows
                    // that carry a RouteCheckPointID under the active route.
                    DataRowView row = g_ActivityList[selectedIndex];
                    var routeID = Convert.ToInt32(row["RouteID"]);
                    var rowType = Convert.ToInt32(row["RowType"]);
                    var checkpointId = Convert.ToInt64(row["RouteCheckPointID"]);
                    if (rowType == 1)
                    {
                        Intent intent = new Intent(Activity, typeof(FRouteMap));
                        intent.PutExtra("RouteID", routeID);
                        intent.PutExtra("RouteType", Convert.ToInt32(row["RouteType"]));
                        intent.PutExtra("RouteCheckPointID", checkpointId);
                        StartActivity(intent);
                    }
                    break;
            }

            return base.OnContextItemSelected(item);
        }
        
        /// <summary>
        /// NFC listening is resumed only while a route is active and the server sets NFC as the
        /// scan mode. OnPause always stops it.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (ActiveRouteID != -1 && ServerSettings.NfcScanMode == (int)CPScanMode.NFC)
            {
                EnableNfc();
            }

            // The flag is consumed here, so the reminder appears once per setting of
            // Global.ActivityPassOn.
            if (Global.ActivityPassOn)
            {
                Global.ActivityPassOn = false;
                ShowMessage("Please synchronize to pass on this activity!");
            }
        }

        public override void OnPause()
        {
            DisableNfc();

            base.OnPause();
        }

        /// <summary>
        /// Menus and scanning are locked while a sync runs, so the shared data set is not changed
        /// under it.
        /// </summary>
        public override void SyncWillStart()
        {
            base.SyncWillStart();

            EnableButtons(false, false);
            EnableScanButton(false);
        }

        /// <summary>
        /// After a sync, the active route is derived again from the data rather than kept from
        /// before. ActiveRouteID is cleared, then set from the first TGTRoute row whose RouteStatus
        /// is Started. If there is none, scanning stays disabled and the route remains -1.
        /// </summary>
        public override void SyncWillEnd(bool alert)
        {
            ActiveRouteID = -1;

            // alwaysEnableRefreshButton is false here, so refresh follows the same enabled state
            // as the other items.
            EnableButtons(true, false);

            if (Global.g_Activity != null)
            {
                DataRow[] rows = Global.g_Activity.TGTRoute.Select("RouteStatus=" + (int)enumRouteStatus.Started);
                if (rows.Length > 0)
                {
                    ActiveRouteID = Convert.ToInt64(rows[0]["RouteID"]);

                    EnableScanButton(true);

                    if (ServerSettings.NfcScanMode == (int)CPScanMode.NFC)
                    {
                        EnableNfc();
                    }
                }
            }
        }

        /// <summary>
        /// NFC tags go through the same GTManager processing as barcodes. The list is rebound only
        /// when processing reports success.
        /// </summary>
        public override void OnNfcDetect(string tagId)
        {
            if (GTManager.ProcessBarcodeScan(this, tagId, true, ActiveRouteID, ActiveRouteType))
            {
                BindData();
            }
        }
        #endregion
        /// <summary>
        /// Plain wrapper over m_ActiveRouteID. It is set from several places, including
        /// SelectTemplate while rows are being drawn.
        /// </summary>
        public long ActiveRouteID
        {
            get { return m_ActiveRouteID; }
            set { m_ActiveRouteID = value; }
        }

        #region Menu Handling
        
        /// <summary>
        /// Handles taps on the route start/end button cell. With no active route, tapping a
        /// scheduled route's button starts that route. With a route active, tapping a started
        /// route's button asks for confirmation and then ends it. Tapping a scheduled route while
        /// another route is active only shows a warning. Taps are ignored during a sync and unless
        /// the scan mode is Barcode.
        /// </summary>
        private void advancedList_CellClick(object sender, ListCellEventArgs e)
        {
            if (e.Cell.Name == "Button")
            {
                // onSync flag to prevent indefine index when hook event
                if (Global.g_onSync || ScanMode != CPScanMode.Barcode)
                {
                    return;
                }

                try
                {
                    int selectedIndex = advancedList.SelectedIndex;

                    if (selectedIndex == -1)
                        return;

                    // Output slots for GTManager.GetActiveRouteInfo. Their values are filled by
                    // the call but are not read afterwards in this method.
                    int RouteStartIndex = -1;
                    int RouteEndIndex = -1;
                    long RouteCheckPointID = 0;
                    long Activity_ID = -1;
                    int Found = 0;
                    bool SelfInitiatedRevisit = false;
                    string checkpointStatus = null;

                    // Checked before the start branch, so only one route can be started at a time.
                    if (ActiveRouteID != -1 && GTManager.IsRouteScheduled(selectedIndex))
                    {
                        ShowWarning(Resources.GetString(Resource.String.strActivityWarning));
                        return;
                    }

                    if (ActiveRouteID == -1 && GTManager.IsRouteScheduled(selectedIndex))
                    {
                        // The active route is taken from the tapped row before its status is
                        // changed, because SetRouteStatus and the later rebind depend on it.
                        ActiveRouteID = Convert.ToInt64(Global.g_ActivityList[selectedIndex]["RouteID"]);
                        ActiveRouteType = (enumRouteType)Convert.ToInt32(Global.g_ActivityList[selectedIndex]["RouteType"]);
                        int iNewActivity_ID = Convert.ToInt32(Global.g_ActivityList[selectedIndex]["Activity_ID"]);
                        Global.g_Activity.SetRouteStatus(this, ActiveRouteID, enumRouteStatus.Started, iNewActivity_ID);
                        GTManager.GetActiveRouteInfo(ActiveRouteID, ActiveRouteType, ref RouteStartIndex, ref RouteEndIndex, ref RouteCheckPointID, ref Activity_ID, ref Found, null, ref SelfInitiatedRevisit, out checkpointStatus);

                        // Only the first matching activity row gets the actual start time, because
                        // the loop breaks after one pass. The time is stored as a "yyyy-MM-dd
                        // HH:mm:ss" string.
                        DataRow[] rows = Global.g_Activity.TActivity.Select("Activity_ID = " + iNewActivity_ID.ToString());

                        for (int i = 0; i < rows.Length; i++)
                        {
                            rows[i]["Post_Actual_Start_Time"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        }

                        // Save comes first, then the shared view is cleared so BindData rebuilds
                        // it from the saved data and the rows show their new status.
                        Global.g_Activity.Save();
                        Global.g_ActivityList = null;
                        BindData();

                        // A send-only sync is started at once unless the login-without-network
                        // setting is on.
                        if (!ServerSettings.LoginNoNetworkLogoutEnabled)
                        {
                            StartSyncService((int)SyncService.enService.Send);
                        }

                        LogManager.AddDeviceLog(this, string.Format("Start Route {0}", ActiveRouteID));

                        if (ServerSettings.NfcScanMode == (int)CPScanMode.NFC)
                        {
                            EnableNfc();
                        }

                        return;
                    }

                    // Ending a route. The active ID is cleared while the confirmation is open and
                    // restored first thing in the callback, so Cancel leaves the route active just
                    // as before. selectedIndex is captured by the lambda, so the row is read again
                    // at confirm time by that same index.
                    if (ActiveRouteID != -1 && GTManager.IsRouteStarted(selectedIndex))
                    {
                        var temp_ActiveRouteID = ActiveRouteID;
                        ActiveRouteID = -1;
                        MessageBox.Confirm(Activity, "", Resources.GetString(Resource.String.strEndRouteConfirmation), (result) =>
                        {
                            ActiveRouteID = temp_ActiveRouteID;

                            if (result == DialogResult.Cancel)
                            {
                                return;
                            }

                            // GTManager decides whether the route may end yet. If it may not, the
                            // route stays active and a warning is shown.
                            if (GTManager.CanRouteBeEnded(ActiveRouteID))
                            {
                                long iNewActivity_ID = Convert.ToInt64(Global.g_ActivityList[selectedIndex]["Activity_ID"]);
                                Global.g_Activity.SetRouteStatus(this, ActiveRouteID, enumRouteStatus.Completed, iNewActivity_ID);
                                // Checkpoint statuses for the route are updated in the same step
                                // as the route status, before the view is refreshed.
                                GTManager.SetCheckPointStatus(this, Convert.ToInt64(Global.g_ActivityList[selectedIndex]["RouteID"]), iNewActivity_ID);

                                GTManager.GetActiveRouteInfo(ActiveRouteID, ActiveRouteType, ref RouteStartIndex, ref RouteEndIndex, ref RouteCheckPointID, ref Activity_ID, ref Found, null, ref SelfInitiatedRevisit, out checkpointStatus);

                                DataRow[] rows = Global.g_Activity.TActivity.Select("Activity_ID = " + iNewActivity_ID.ToString());

                                for (int i = 0; i < rows.Length; i++)
                                {
                                    rows[i]["Post_Actual_End_Time"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    break;
                                }

                                // Cleared before saving and rebinding, so templates and scan
                                // buttons treat the route as ended. temp_ActiveRouteID keeps the
                                // ID for the log entry.
                                ActiveRouteID = -1;
                                Global.g_Activity.Save();
                                Global.g_ActivityList = null;
                                BindData();

                                if (!ServerSettings.LoginNoNetworkLogoutEnabled)
                                {
                                    StartSyncService((int)SyncService.enService.Send);
                                }

                                // NFC listening stops with the route, matching the EnableNfc call
                                // made when it started.
                                DisableNfc();

                                LogManager.AddDeviceLog(this, string.Format("End Route {0}", temp_ActiveRouteID));

                                return;
                            }
                            else
                            {
                                ShowWarning(Resources.GetString(Resource.String.strActivityWarning1));
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    LogDebug(ex.ToString());
                    LogException(ex, "FList_GT.advancedList_ButtonClick");
                }
            }
        }

        /// <summary>
        /// Builds the action list for the tapped row, then opens the context menu only if at least
        /// one action applies. The same sync and scan-mode guard as the button tap applies, and
        /// actionList is cleared first so actions from a previous row never carry over.
        /// </summary>
        private void advancedList_RowClick(object sender, RowClickEventArgs e)
        {
            if (Global.g_onSync || ScanMode != CPScanMode.Barcode)
            {
                return;
            }

            actionList.Clear();

            try
            {
                // A RowIndex past the end of the shared view, or a row without a RowType, gives no
                // actions.
                if (e.RowIndex >= Global.g_ActivityList.Count)
                {
                    return;
                }
                DataRowView row = Global.g_ActivityList[e.RowIndex];
                if (row["RowType"] == System.DBNull.Value)
                {
                    return;
                }

                if (Convert.ToInt32(row["RowType"]) == 1)
                {
                    if (Convert.ToInt32(row["RouteType"]) == (int)enumRouteType.Schedule)
                    {
                        string.Format("{0} ({1} - {2})", row["CheckPointName"], row["CheckPointScheduledStartTime"], row["CheckPointScheduledEndTime"]);
                    }
                    else
                    {
                        string.Format("{0} ({1})", row["CheckPointName"], Resources.GetString(Resource.String.strNoSchedule));
                    }
                }
                else
                {
                    string.Format("{0} Post ({1} - {2})", row["Activity_Type"], row["Start_Date"], row["End_Date"]);
                }

                // && binds tighter than ||, so Edit is offered in two cases. The first is any post
                // row (RowType 0). The second is a checkpoint row (RowType 1) whose status is
                // Completed or InProgress while its route's RouteStatus is Started.
                if (Convert.ToInt32(row["RowType"]) == 1 && row["CheckPointStatus"] != System.DBNull.Value && (row["CheckPointStatus"].ToString() == ((int)enumCheckPointStatus.Completed).ToString() || row["CheckPointStatus"].ToString() == ((int)enumCheckPointStatus.InProgress).ToString()) && row["RouteStatus"] != System.DBNull.Value && Convert.ToInt32(row["RouteStatus"]) == (int)enumRouteStatus.Started || Convert.ToInt32(row["RowType"]) == 0)
                {
                    actionList.Add(new KeyValuePair<int, string>(1, Resources.GetString(Resource.String.strEdit)));
                }

                // Scan and Skip are offered only for checkpoints of the currently active route. A
                // row with a null RouteID or RouteCheckPointID never qualifies.
                if (row["RouteID"] != System.DBNull.Value && row["RouteCheckPointID"] != System.DBNull.Value && long.Parse(row["RouteID"].ToString()) == ActiveRouteID)
                {
                    // A null status converts to 0 through ConvertValue's default.
                    int status = DataHelper.ConvertValue<int>(row["CheckPointStatus"], 0);
                    long id = GTManager.GetCheckPointID(Convert.ToInt64(row["RouteCheckPointID"]));

                    // Scan and Complete needs three things: the checkpoint is still Need2Do, the
                    // server allows a checklist without a scan, and the checkpoint is not marked
                    // scan-only.
                    if (status == (int)enumCheckPointStatus.Need2Do && ServerSettings.ChecklistWithoutScan && !Global.g_InitialInfo.IsCheckPointScanOnly(id))
                    {
                        actionList.Add(new KeyValuePair<int, string>(2, Resources.GetString(Resource.String.strScanAndComplete)));
                    }

                    // Skip is offered for every status except Skipped, so a checkpoint cannot be
                    // skipped twice.
                    if (status != (int)enumCheckPointStatus.Skipped)
                    {
                        actionList.Add(new KeyValuePair<int, string>(3, Resources.GetString(Resource.String.strSkipCheckpoint)));

                    }


                }

                // Same condition as above, so Route Map appears for every checkpoint of the active
                // route regardless of its status.
                if (row["RouteID"] != System.DBNull.Value && row["RouteCheckPointID"] != System.DBNull.Value && long.Parse(row["RouteID"].ToString()) == ActiveRouteID)
                {
                    actionList.Add(new KeyValuePair<int, string>(4, Resources.GetString(Resource.String.strRouteMap)));
                }
            }
            catch (Exception ex)
            {
                LogDebug(ex.ToString());
                LogException(ex, "FList_GT.advancedList_RowClick");
            }

            // The menu is opened even if the try block exited early. Because actionList was
            // cleared first, an early exit adds nothing and no menu opens.
            if (actionList.Count > 0)
            {
                Activity.OpenContextMenu(advancedList);
            }
        }

        #endregion

        #region Templates

        /// <summary>
        /// Registers every row template and records its index. Sizes pass through ScaleUIValue, and
        /// widths are laid out against the full display width. Example at scale 1 with a 720 px
        /// display: column2Left = 2+73+4 = 79, column3Left = 2+73+40+6 = 121, column4Left =
        /// 2+73+40+40+8 = 163, giving column4Width = 720-163-2 = 555. The button starts at
        /// 720-100-4 = 616.
        /// </summary>
        private void InitTemplates()
        {
            int cellHeight = ScaleUIValue(73);
            int cellWidth1 = ScaleUIValue(40);
            int cellWidth2 = ScaleUIValue(40);
            int borderWidth = ScaleUIValue(2);
            int rowTopPadding = ScaleUIValue(6);
            int rowHeight = ScaleUIValue(20);
            int rowBottomPadding = ScaleUIValue(24);
            int buttonWidth = ScaleUIValue(100);
            int buttonVPadding = ScaleUIValue(9);
            int buttonHeight = ScaleUIValue(30);

            int displayWidth = Resources.DisplayMetrics.WidthPixels;

            int left = borderWidth;
            // The first column's width is cellHeight, so the status cell is as wide as a row is
            // tall. Each later column adds one more border width of spacing.
            int column2Left = left + cellHeight + borderWidth * 2;
            int column3Left = left + cellHeight + cellWidth1 + borderWidth * 3;
            int column4Left = left + cellHeight + cellWidth1 + cellWidth2 + borderWidth * 4;
            int column4Width = displayWidth - column4Left - borderWidth;
            int displaySecondColumnWidth = displayWidth - borderWidth * 2;
            // Width left for a checkpoint title once the right-hand button and its borders are
            // removed. At scale 1 on 720 px this is 720-100-8 = 612.
            int column2area = displayWidth - buttonWidth - borderWidth * 4;
            int column2areaWithoutIcon = cellHeight + borderWidth * 3;
            int buttonLeft = displayWidth - buttonWidth - borderWidth * 2;

            // Each bounds array is x, y, width, height. Header cells sit at y 0 and are two border
            // widths wider and taller than the row cells below them.
            int[] HeaderCell1 = { 0, 0, (cellHeight + 2 * borderWidth), rowHeight + borderWidth * 2 };
            int[] HeaderCell2 = { column2Left, 0, (cellWidth1 + 2 * borderWidth), rowHeight + borderWidth * 2 };
            int[] HeaderCell3 = { column3Left, 0, (cellWidth2 + 2 * borderWidth), rowHeight + borderWidth * 2 };
            int[] HeaderCell4 = { column4Left, 0, (column4Width + 2 * borderWidth), rowHeight + borderWidth * 2 };

            int[] Cell1 = { left, rowTopPadding, cellHeight, rowHeight };
            int[] Cell2 = { column2Left, rowTopPadding, cellWidth1, rowHeight };
            int[] Cell3 = { column3Left, rowTopPadding, cellWidth2, rowHeight };
            int[] Cell4 = { column4Left, rowTopPadding, column4Width, rowHeight };
            // Second-line cells use rowBottomPadding as their y. Cell5 spans the row's full width
            // less the borders, under the four first-line columns.
            int[] Cell5 = { left, rowBottomPadding, displaySecondColumnWidth, rowHeight };
            int[] Cell1CheckPoint = { left, rowTopPadding, column2area, rowHeight };
            int[] Cell2CheckPoint = { left, rowBottomPadding, cellHeight, rowHeight };
            int[] Cell3CheckPoint = { column2areaWithoutIcon, rowBottomPadding, cellHeight, rowHeight };
            int[] Cell4Checkpoint = { left, rowTopPadding, cellHeight, rowHeight };
            // The button cell is the only one sized by button dimensions. It is right-aligned at
            // buttonLeft and vertically offset by buttonVPadding.
            int[] Cell5Checkpoint = { buttonLeft, buttonVPadding, buttonWidth, buttonHeight };
            int[] Cell6 = { left, rowBottomPadding, column2area, rowHeight };
            int[] Cell7 = { column2areaWithoutIcon, rowTopPadding, cellHeight, rowHeight };

            #region HeaderRow

            ListCellStyle headerStyle = new ListCellStyle();
            {
                headerStyle.ForeColor = Color.Black;
                headerStyle.FontSize = ScaleFontSize(12);
                headerStyle.Border = ListCellBorder.Bottom | ListCellBorder.Top | ListCellBorder.Left | ListCellBorder.Right;
                headerStyle.BackColor = Color.Rgb(191, 239, 255);
                headerStyle.BorderColor = Color.Rgb(191, 239, 255);
                headerStyle.VerticalAlignment = ContentAlignment.MiddleLeft;
            }

            // The header is the first template added, and it is set as the static header, so it
            // stays at the top while the rows scroll.
            headerTemplateIndex = this.advancedList.AddTemplate("HeaderTemplate", -1, ScaleUIValue(24));
            // For header cells the fourth argument is true and the text is a literal resource
            // string. Row cells instead pass false with a column name, so their text comes from
            // the bound row.
            this.advancedList.AddCell(headerTemplateIndex, ListCellKind.Label, "Status", true, Resources.GetString(Resource.String.strStatus), HeaderCell1, ListCellAnchor.none, headerStyle);
            this.advancedList.AddCell(headerTemplateIndex, ListCellKind.Label, "Start", true, Resources.GetString(Resource.String.strStart), HeaderCell2, ListCellAnchor.none, headerStyle);
            this.advancedList.AddCell(headerTemplateIndex, ListCellKind.Label, "End", true, Resources.GetString(Resource.String.strEnd), HeaderCell3, ListCellAnchor.none, headerStyle);
            this.advancedList.AddCell(headerTemplateIndex, ListCellKind.Label, "Activity", true, Resources.GetString(Resource.String.strActivity), HeaderCell4, ListCellAnchor.none, headerStyle);

            this.advancedList.RowTemplates[headerTemplateIndex].BackColor = Color.Rgb(191, 239, 255);
            advancedList.StaticHeaderTemplateIndex = headerTemplateIndex;

            #endregion

            #region TemplatePostSelected

            ListCellStyle PostStyleSelected = new ListCellStyle();
            {
                PostStyleSelected.ForeColor = Color.Black;
                PostStyleSelected.FontSize = ScaleFontSize(12);
            }

            // Used for any selected post row, regardless of its status.
            rowTemplatePostSelectedIndex = this.advancedList.AddTemplate("rowTemplatePostSelected", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplatePostSelectedIndex, ListCellKind.Label, "Status", false, "Activity_Status", Cell1, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostSelectedIndex, ListCellKind.Label, "Start", false, "Start_Date", Cell2, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostSelectedIndex, ListCellKind.Label, "End", false, "End_Date", Cell3, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostSelectedIndex, ListCellKind.Label, "Activity", false, "Activity_Type", Cell4, ListCellAnchor.none, PostStyleSelected);

            this.advancedList.RowTemplates[rowTemplatePostSelectedIndex].BackColor = Color.Rgb(208, 235, 254);

            #endregion

            #region TemplatePost

            // This style is used by the checkpoint templates below; the post templates here reuse
            // PostStyleSelected.
            ListCellStyle TemplatePostStyle = new ListCellStyle();
            {
                TemplatePostStyle.ForeColor = Color.Rgb(204, 204, 204);
                TemplatePostStyle.FontSize = ScaleFontSize(12);
            }

            // Unselected post row whose Activity_Status is anything other than "completed".
            rowTemplatePostIndex = this.advancedList.AddTemplate("rowTemplatePost", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplatePostIndex, ListCellKind.Label, "Status", false, "Activity_Status", Cell1, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostIndex, ListCellKind.Label, "Start", false, "Start_Date", Cell2, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostIndex, ListCellKind.Label, "End", false, "End_Date", Cell3, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostIndex, ListCellKind.Label, "Activity", false, "Activity_Type", Cell4, ListCellAnchor.none, PostStyleSelected);

            // Post row whose trimmed, lower-cased Activity_Status equals "completed"; it gets its
            // own background color.
            rowTemplatePostCompleteIndex = this.advancedList.AddTemplate("rowTemplatePostComplete", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplatePostCompleteIndex, ListCellKind.Label, "Status", false, "Activity_Status", Cell1, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostCompleteIndex, ListCellKind.Label, "Start", false, "Start_Date", Cell2, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostCompleteIndex, ListCellKind.Label, "End", false, "End_Date", Cell3, ListCellAnchor.none, PostStyleSelected);
            this.advancedList.AddCell(rowTemplatePostCompleteIndex, ListCellKind.Label, "Activity", false, "Activity_Type", Cell4, ListCellAnchor.none, PostStyleSelected);

            this.advancedList.RowTemplates[rowTemplatePostCompleteIndex].BackColor = Color.Rgb(144, 238, 144);

            #endregion

            #region TemplateCheckPoints

            ListCellStyle TemplatePostStyleLight = new ListCellStyle();
            {
                TemplatePostStyleLight.ForeColor = Color.White;
                TemplatePostStyleLight.FontSize = ScaleFontSize(12);
            }

            ListCellStyle TemplatePostStyleSkipped = new ListCellStyle();
            {
                TemplatePostStyleSkipped.ForeColor = Color.Rgb(153, 153, 153);
                TemplatePostStyleSkipped.FontSize = ScaleFontSize(12);
            }

            // Checkpoint templates differ only in background color and the three styles. style2
            // styles the name cell, so the Required variants use bold names and the Extra variants
            // use italic grey names.
            rowTemplateCheckPointSelectedIndex = AddCheckPointTemplate("rowTemplateCheckPointSelected",
                Color.Rgb(208, 235, 254), PostStyleSelected, PostStyleSelected,
                PostStyleSelected, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointIndex = AddCheckPointTemplate("rowTemplateCheckPoint",
                Color.White, PostStyleSelected, PostStyleSelected,
                TemplatePostStyle, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointSkippedIndex = AddCheckPointTemplate("rowTemplateCheckPointSkipped",
                Color.Yellow, PostStyleSelected, PostStyleSelected,
                TemplatePostStyleSkipped, Cell1, Cell2, Cell3, Cell4, Cell5);


            rowTemplateCheckPointCompletedIndex = AddCheckPointTemplate("rowTemplateCheckPointCompleted",
                Color.Rgb(255, 192, 203), PostStyleSelected, PostStyleSelected,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointMissedIndex = AddCheckPointTemplate("rowTemplateCheckPointMissed",
                Color.Rgb(209, 238, 238), PostStyleSelected, PostStyleSelected,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointInProgressIndex = AddCheckPointTemplate("rowTemplateCheckPointInProgress",
                Color.Rgb(144, 238, 144), PostStyleSelected, PostStyleSelected,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            // Bold name style for checkpoints with IsRequired = "1".
            ListCellStyle templatePostStyleWithImageRequired = new ListCellStyle();
            {
                templatePostStyleWithImageRequired.ForeColor = Color.Black;
                templatePostStyleWithImageRequired.FontSize = ScaleFontSize(12);
                templatePostStyleWithImageRequired.FontStyle = FontStyle.Bold;
            }

            rowTemplateCheckPointInProgressRequiredIndex = AddCheckPointTemplate("rowTemplateCheckPointInProgressRequired",
                Color.Rgb(144, 238, 144), PostStyleSelected, templatePostStyleWithImageRequired,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointRequiredIndex = AddCheckPointTemplate("rowTemplateCheckPointRequired",
                Color.White, PostStyleSelected, templatePostStyleWithImageRequired,
                TemplatePostStyle, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointCompletedRequiredIndex = AddCheckPointTemplate("rowTemplateCheckPointCompletedRequired",
                Color.Rgb(255, 192, 203), PostStyleSelected, templatePostStyleWithImageRequired,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            // ForeColor is assigned twice, and the later grey value is the one that applies.
            ListCellStyle templatePostStyleWithImageExtra = new ListCellStyle();
            {
                templatePostStyleWithImageExtra.ForeColor = Color.Black;
                templatePostStyleWithImageExtra.FontSize = ScaleFontSize(12);
                templatePostStyleWithImageExtra.FontStyle = FontStyle.Italic;
                templatePostStyleWithImageExtra.ForeColor = Color.Rgb(102, 102, 102);
            }

            rowTemplateCheckPointExtraCompletedIndex = AddCheckPointTemplate("rowTemplateCheckPointExtraCompleted",
                Color.Rgb(255, 192, 203), PostStyleSelected, templatePostStyleWithImageExtra,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointExtraSkippedIndex = AddCheckPointTemplate("rowTemplateCheckPointExtraSkipped",
                Color.Yellow, PostStyleSelected, templatePostStyleWithImageExtra,
                TemplatePostStyleSkipped, Cell1, Cell2, Cell3, Cell4, Cell5);


            rowTemplateCheckPointExtraMissedIndex = AddCheckPointTemplate("rowTemplateCheckPointExtraMissed",
                Color.Rgb(209, 238, 238), PostStyleSelected, templatePostStyleWithImageExtra,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            rowTemplateCheckPointExtraInProgressIndex = AddCheckPointTemplate("rowTemplateCheckPointExtraInProgress",
                Color.Rgb(144, 238, 144), PostStyleSelected, templatePostStyleWithImageExtra,
                TemplatePostStyleLight, Cell1, Cell2, Cell3, Cell4, Cell5);

            // Used for every checkpoint whose RouteID differs from ActiveRouteID, whatever its
            // status or selection.
            rowTemplateCheckPointUnderInactiveRouteIndex = AddCheckPointTemplate("rowTemplateCheckPointUnderInactiveRoute",
                Color.Rgb(239, 235, 230), PostStyleSelected, PostStyleSelected,
                TemplatePostStyle, Cell1, Cell2, Cell3, Cell4, Cell5);

            #endregion

            #region TemplateCheckPointButtonRow

            ListCellStyle LabelStyleCheckPoint = new ListCellStyle();
            {
                LabelStyleCheckPoint.ForeColor = Color.White;
                LabelStyleCheckPoint.FontSize = ScaleFontSize(12);
            }

            ListCellStyle ButtonStyleCheckPoint = new ListCellStyle();
            {
                ButtonStyleCheckPoint.ForeColor = Color.Black;
                ButtonStyleCheckPoint.BackColor = Color.Rgb(191, 239, 255);
                ButtonStyleCheckPoint.FontSize = ScaleFontSize(12);
                ButtonStyleCheckPoint.Border = ListCellBorder.Bottom | ListCellBorder.Top | ListCellBorder.Left | ListCellBorder.Right;
                ButtonStyleCheckPoint.BorderColor = Color.Black;
                ButtonStyleCheckPoint.VerticalAlignment = ContentAlignment.MiddleLeft;
                ButtonStyleCheckPoint.HorizontalAlignment = ContentAlignment.MiddleLeft;
            }

            ListCellStyle ButtonStyleCheckPointAlreadyStarted = new ListCellStyle();
            {
                ButtonStyleCheckPointAlreadyStarted.ForeColor = Color.Rgb(153, 153, 153);
                ButtonStyleCheckPointAlreadyStarted.BackColor = Color.Rgb(191, 239, 255);
                ButtonStyleCheckPointAlreadyStarted.FontSize = ScaleFontSize(12);
                ButtonStyleCheckPointAlreadyStarted.Border = ListCellBorder.Bottom | ListCellBorder.Top | ListCellBorder.Left | ListCellBorder.Right;
                ButtonStyleCheckPointAlreadyStarted.BorderColor = Color.Rgb(102, 102, 102);
                ButtonStyleCheckPointAlreadyStarted.VerticalAlignment = ContentAlignment.MiddleLeft;
                ButtonStyleCheckPointAlreadyStarted.HorizontalAlignment = ContentAlignment.MiddleLeft;
            }

            ListCellStyle LabelStyleCheckPointRouteEnd = new ListCellStyle();
            {
                LabelStyleCheckPointRouteEnd.ForeColor = Color.White;
                LabelStyleCheckPointRouteEnd.FontSize = ScaleFontSize(12);
            }

            // Route start row. The Start label is a fixed resource string, the other cells bind to
            // RouteName, RouteStartTime and ButtonTitle. Its button cell is named "Button", which
            // is what advancedList_CellClick checks for.
            rowTemplateRouteStartIndex = this.advancedList.AddTemplate("rowTemplateRouteStart", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplateRouteStartIndex, ListCellKind.Label, "", false, "RouteName", Cell1CheckPoint, ListCellAnchor.none, LabelStyleCheckPoint);
            this.advancedList.AddCell(rowTemplateRouteStartIndex, ListCellKind.Label, "", true, Resources.GetString(Resource.String.strStart), Cell2CheckPoint, ListCellAnchor.none, LabelStyleCheckPoint);
            this.advancedList.AddCell(rowTemplateRouteStartIndex, ListCellKind.Label, "", false, "RouteStartTime", Cell3CheckPoint, ListCellAnchor.none, LabelStyleCheckPoint);
            this.advancedList.AddCell(rowTemplateRouteStartIndex, ListCellKind.Label, "Button", false, "ButtonTitle", Cell5Checkpoint, ListCellAnchor.none, ButtonStyleCheckPoint);

            this.advancedList.RowTemplates[rowTemplateRouteStartIndex].ForeColor = Color.White;
            this.advancedList.RowTemplates[rowTemplateRouteStartIndex].BackColor = Color.Rgb(135, 206, 235);

            // Disabled twin used during sync. Its button cell has an empty name, so taps on it
            // fail the "Button" check in advancedList_CellClick and do nothing.
            rowTemplateRouteStartDisabledIndex = this.advancedList.AddTemplate("rowTemplateRouteStartDisabled", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplateRouteStartDisabledIndex, ListCellKind.Label, "", false, "RouteName", Cell1CheckPoint, ListCellAnchor.none, LabelStyleCheckPoint);
            this.advancedList.AddCell(rowTemplateRouteStartDisabledIndex, ListCellKind.Label, "", true, Resources.GetString(Resource.String.strStart), Cell2CheckPoint, ListCellAnchor.none, LabelStyleCheckPoint);
            this.advancedList.AddCell(rowTemplateRouteStartDisabledIndex, ListCellKind.Label, "", false, "RouteStartTime", Cell3CheckPoint, ListCellAnchor.none, LabelStyleCheckPoint);
            this.advancedList.AddCell(rowTemplateRouteStartDisabledIndex, ListCellKind.Label, "", false, "ButtonTitle", Cell5Checkpoint, ListCellAnchor.none, ButtonStyleCheckPointAlreadyStarted);

            this.advancedList.RowTemplates[rowTemplateRouteStartDisabledIndex].ForeColor = Color.White;
            this.advancedList.RowTemplates[rowTemplateRouteStartDisabledIndex].BackColor = Color.Rgb(135, 206, 235);

            // Route end row. The Start row's cell layout is mirrored here: the End label goes on
            // the first line and the route name and end time on the second.
            rowTemplateRouteEndIndex = this.advancedList.AddTemplate("rowTemplateRouteEnd", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplateRouteEndIndex, ListCellKind.Label, "", false, "RouteName", Cell6, ListCellAnchor.none, LabelStyleCheckPointRouteEnd);
            this.advancedList.AddCell(rowTemplateRouteEndIndex, ListCellKind.Label, "", true, Resources.GetString(Resource.String.strEnd), Cell4Checkpoint, ListCellAnchor.none, LabelStyleCheckPointRouteEnd);
            this.advancedList.AddCell(rowTemplateRouteEndIndex, ListCellKind.Label, "", false, "RouteEndTime", Cell7, ListCellAnchor.none, LabelStyleCheckPointRouteEnd);
            this.advancedList.AddCell(rowTemplateRouteEndIndex, ListCellKind.Label, "Button", false, "ButtonTitle", Cell5Checkpoint, ListCellAnchor.none, ButtonStyleCheckPoint);

            this.advancedList.RowTemplates[rowTemplateRouteEndIndex].ForeColor = Color.White;
            this.advancedList.RowTemplates[rowTemplateRouteEndIndex].BackColor = Color.Rgb(135, 206, 235);

            // Disabled end-row twin. Like the start version, its unnamed button cell ignores taps.
            rowTemplateRouteEndDisabledIndex = this.advancedList.AddTemplate("rowTemplateRouteEndDisabled", -1, ScaleUIValue(48));
            this.advancedList.AddCell(rowTemplateRouteEndDisabledIndex, ListCellKind.Label, "", false, "RouteName", Cell6, ListCellAnchor.none, LabelStyleCheckPointRouteEnd);
            this.advancedList.AddCell(rowTemplateRouteEndDisabledIndex, ListCellKind.Label, "", true, Resources.GetString(Resource.String.strEnd), Cell4Checkpoint, ListCellAnchor.none, LabelStyleCheckPointRouteEnd);
            this.advancedList.AddCell(rowTemplateRouteEndDisabledIndex, ListCellKind.Label, "", false, "RouteEndTime", Cell7, ListCellAnchor.none, LabelStyleCheckPointRouteEnd);
            this.advancedList.AddCell(rowTemplateRouteEndDisabledIndex, ListCellKind.Label, "", false, "ButtonTitle", Cell5Checkpoint, ListCellAnchor.none, ButtonStyleCheckPointAlreadyStarted);

            this.advancedList.RowTemplates[rowTemplateRouteEndDisabledIndex].ForeColor = Color.White;
            this.advancedList.RowTemplates[rowTemplateRouteEndDisabledIndex].BackColor = Color.Rgb(135, 206, 235);

            #endregion
        }

        /// <summary>
        /// Adds one checkpoint template with five cells: status, scheduled start, scheduled end,
        /// name and location. It returns the new template's index. style1 covers the first three
        /// cells, style2 the name and style3 the location line.
        /// </summary>
        private int AddCheckPointTemplate(String templateName, Color backColor, ListCellStyle style1, ListCellStyle style2, ListCellStyle style3, int[] bounds1, int[] bounds2, int[] bounds3, int[] bounds4, int[] bounds5)
        {
            int templateIndex = this.advancedList.AddTemplate(templateName, -1, ScaleUIValue(48));
            this.advancedList.AddCell(templateIndex, ListCellKind.Label, "Status", false, "CheckPointStatusForDisplay", bounds1, ListCellAnchor.none, style1);
            this.advancedList.AddCell(templateIndex, ListCellKind.Label, "Start", false, "CheckPointScheduledStartTime", bounds2, ListCellAnchor.none, style1);
            this.advancedList.AddCell(templateIndex, ListCellKind.Label, "End", false, "CheckPointScheduledEndTime", bounds3, ListCellAnchor.none, style1);
            this.advancedList.AddCell(templateIndex, ListCellKind.Label, "Activity", false, "CheckPointName", bounds4, ListCellAnchor.none, style2);
            this.advancedList.AddCell(templateIndex, ListCellKind.Label, "", false, "LocationStr", bounds5, ListCellAnchor.none, style3);

            this.advancedList.RowTemplates[templateIndex].BackColor = backColor;

            return templateIndex;
        }

        #endregion

        #region GT Processing

        /// <summary>
        /// Runs the scan-processing path for a code taken from the row data. The list is rebound
        /// only when processing succeeds.
        /// </summary>
        private void Scan_ScannerEvent(String BarCode)
        {
            if (GTManager.ProcessBarcodeScan(this, BarCode, true, ActiveRouteID, ActiveRouteType))
            {
                BindData();
            }
        }

        /// <summary>
        /// Opens the skipping-reason screen for the checkpoint. The checkpoint's status is not
        /// changed here.
        /// </summary>
        private void EditSkipCP(int ActivityID, long RouteCheckPointID)
        {
            Intent intent = new Intent(Activity, typeof(FSkippingReason));
            intent.PutExtra("Activity_ID", ActivityID);
            intent.PutExtra("RouteCheckPointID", RouteCheckPointID);
            StartActivity(intent);
        }

        #endregion

        #region Activity Processing

        /// <summary>
        /// Passing 0 as the route checkpoint edits a post or new activity with no checkpoint
        /// attached.
        /// </summary>
        private void EditDA(int Activity_ID)
        {
            ActivityHelper.EditDA(Activity, Activity_ID, 0, false, false);
        }

        #endregion

        #region Extras

        # region Extras

        /// <summary>
        /// Enables or disables the refresh, help, new-activity and log-visit items together. The
        /// second flag keeps refresh enabled even when the others are off.
        /// </summary>
        private void EnableButtons(bool enabled, bool alwaysEnableRefreshButton)
        {
            if (alwaysEnableRefreshButton)
            {
                ControlHelper.EnableMenuItem(refreshMenuItem, true);
            }
            else
            {
                ControlHelper.EnableMenuItem(refreshMenuItem, enabled);
            }
            ControlHelper.EnableMenuItem(helpMenuItem, enabled);
            ControlHelper.EnableMenuItem(newActMenuItem, enabled);
            ControlHelper.EnableMenuItem(logVisitMenuItem, enabled);
        }

        /// <summary>
        /// Scan items are on only when a route is active and no sync is running; this is the check
        /// BindData applies after every rebind.
        /// </summary>
        private void EnableScanButton()
        {
            if (ActiveRouteID == -1 || Global.g_onSync)
            {
                EnableScanButton(false);
            }
            else
            {
                EnableScanButton(true);
            }
        }

        private void EnableScanButton(bool enabled)
        {
            ControlHelper.EnableMenuItem(scanMenuItem, enabled);
            ControlHelper.EnableMenuItem(nfcMenuItem, enabled);
            ControlHelper.EnableMenuItem(beaconMenuItem, enabled);
        }

        /// <summary>
        /// Shows log-visit-without-checklist only when the server setting is on and an unscheduled
        /// route is active. The null check covers calls made before the options menu exists, such
        /// as from SelectTemplate during the first bind.
        /// </summary>
        private void EnableLogVisit()
        {
            if (logVisitMenuItem != null)
            {
                if (ServerSettings.EnableLogVisitWithoutScan && ActiveRouteID != -1 && ActiveRouteType == enumRouteType.NoSchedule)
                {
                    logVisitMenuItem.SetVisible(true);
                }
                else
                {
                    logVisitMenuItem.SetVisible(false);
                }
            }
        }

        #endregion

        #region IDataTemplateSelector Members

        /// <summary>
        /// Picks a template for each row from RowType. 0 is a post, 1 is a checkpoint, 2, 3 and 31
        /// are route-start rows, and 4, 5 and 51 are route-end rows; start and end rows use their
        /// disabled twin during sync. i starts at 0, so any other item falls back to templates[0].
        /// A DBNull RowType makes Convert.ToInt32 throw.
        /// </summary>
        public RowTemplate SelectTemplate(TemplateSet templates, object item, bool forSelectedState)
        {
            int i = 0;
            if (item is DataRowView)
            {
                DataRowView row = (DataRowView)item;
                switch (Convert.ToInt32(row["RowType"]))
                {
                    case 0:
                        if (forSelectedState)
                        {
                            i = rowTemplatePostSelectedIndex;
                        }
                        else if (row["Activity_Status"].ToString().Trim().ToLower() != "completed")
                        {
                            i = rowTemplatePostIndex;
                        }
                        else
                        {
                            i = rowTemplatePostCompleteIndex;
                        }
                        break;

                    case 1://CheckPoint Item
                        // The route check comes before selection, so a checkpoint of an inactive
                        // route never shows the selected template.
                        if (Convert.ToInt64(row["RouteID"]) != ActiveRouteID)
                        {
                            i = rowTemplateCheckPointUnderInactiveRouteIndex;
                        }
                        else if (forSelectedState)
                        {
                            i = rowTemplateCheckPointSelectedIndex;
                        }
                        else
                        {
                            // A null CheckPointStatus converts to 0 through ConvertValue's
                            // default, and unknown values reach the default branch.
                            switch ((enumCheckPointStatus)DataHelper.ConvertValue<int>(row["CheckPointStatus"], 0))
                            {
                                case enumCheckPointStatus.Need2Do:
                                    if (row["IsRequired"].ToString() == "1")
                                    {
                                        i = rowTemplateCheckPointRequiredIndex;
                                    }
                                    else
                                    {
                                        i = rowTemplateCheckPointIndex;
                                    }

                                    break;
                                // For InProgress and Completed, IsRequired wins over
                                // CheckPointCAT. A required extra checkpoint still gets the
                                // Required template. A non-zero CheckPointCAT selects the Extra
                                // variants.
                                case enumCheckPointStatus.InProgress:
                                    if (row["IsRequired"].ToString() == "1")
                                    {
                                        i = rowTemplateCheckPointInProgressRequiredIndex;
                                    }
                                    else if (Convert.ToInt64(row["CheckPointCAT"]) == 0)
                                    {
                                        i = rowTemplateCheckPointInProgressIndex;
                                    }
                                    else
                                    {
                                        i = rowTemplateCheckPointExtraInProgressIndex;
                                    }
                                    break;
                                case enumCheckPointStatus.Completed:
                                    if (row["IsRequired"].ToString() == "1")
                                    {
                                        i = rowTemplateCheckPointCompletedRequiredIndex;
                                    }
                                    else if (Convert.ToInt64(row["CheckPointCAT"]) == 0)
                                    {
                                        i = rowTemplateCheckPointCompletedIndex;
                                    }
                                    else
                                    {
                                        i = rowTemplateCheckPointExtraCompletedIndex;
                                    }

                                    break;
                                // Missed and Skipped ignore IsRequired and only split on
                                // CheckPointCAT.
                                case enumCheckPointStatus.Missed:
                                    if (Convert.ToInt64(row["CheckPointCAT"]) == 0)
                                    {
                                        i = rowTemplateCheckPointMissedIndex;
                                    }
                                    else
                                    {
                                        i = rowTemplateCheckPointExtraMissedIndex;
                                    }
                                    break;
                                case enumCheckPointStatus.Skipped:
                                    if (Convert.ToInt64(row["CheckPointCAT"]) == 0)
                                    {
                                        i = rowTemplateCheckPointSkippedIndex;
                                    }
                                    else
                                    {
                                        i = rowTemplateCheckPointExtraSkippedIndex;
                                    }
                                    break;

                                default:
                                    i = rowTemplateCheckPointIndex;
                                    break;

                            }

                        }
                        break;

                    case 2:
                        if (Global.g_onSync)
                        {
                            i = rowTemplateRouteStartDisabledIndex;
                        }
                        else
                        {
                            i = rowTemplateRouteStartIndex;
                        }
                        break;

                    // Drawing a type 3 row also sets the active route from that row and updates
                    // the log-visit item. Rendering this row therefore changes ActiveRouteID,
                    // which later checkpoint rows compare against.
                    case 3://RouteStart
                        if (Global.g_onSync)
                        {
                            i = rowTemplateRouteStartDisabledIndex;
                        }
                        else
                        {
                            i = rowTemplateRouteStartIndex;
                        }
                        ActiveRouteID = Convert.ToInt32(row["RouteID"]);
                        ActiveRouteType = (enumRouteType)Convert.ToInt32(row["RouteType"]);

                        EnableLogVisit();
                        break;

                    case 31:
                        if (Global.g_onSync)
                        {
                            i = rowTemplateRouteStartDisabledIndex;
                        }
                        else
                        {
                            i = rowTemplateRouteStartIndex;
                        }
                        break;

                    case 4:
                        if (Global.g_onSync)
                        {
                            i = rowTemplateRouteEndDisabledIndex;
                        }
                        else
                        {
                            i = rowTemplateRouteEndIndex;
                        }
                        break;

                    case 5://RouteEnd
                        if (Global.g_onSync)
                        {
                            i = rowTemplateRouteEndDisabledIndex;
                        }
                        else
                        {
                            i = rowTemplateRouteEndIndex;
                        }
                        break;
                    case 51:
                        if (Global.g_onSync)
                        {
                            i = rowTemplateRouteEndDisabledIndex;
                        }
                        else
                        {
                            i = rowTemplateRouteEndIndex;
                        }
                        break;
                }
            }

            // The chosen index must refer to a template registered in InitTemplates.
            return templates[i];
        }

        #endregion

        #region IScanHelper members

        /// <summary>
        /// Delegates to ActivityHelper with this fragment's ActiveRouteID as the route.
        /// </summary>
        public void LogExtraCheckPoint(int activityID, long routeID, string barCode)
        {
            ActivityHelper.LogExtraCheckPoint(Activity, activityID, ActiveRouteID, barCode);
        }

        /// <summary>
        /// Both confirm callbacks call the same helper. They differ only in the dialog title, which
        /// is the without-checklist text here and the with-checklist text in ConfirmLogExtra2.
        /// </summary>
        public void ConfirmLogExtra(int activityID, long routeID, string barCode)
        {
            ActivityHelper.ConfirmLogExtra(Activity, activityID, routeID, barCode, Resources.GetString(Resource.String.strLogVisitWithoutChecklist));
        }

        public void ConfirmLogExtra2(int activityID, long routeID, string barCode)
        {
            ActivityHelper.ConfirmLogExtra(Activity, activityID, routeID, barCode, Resources.GetString(Resource.String.strLogVisitWithChecklist));
        }

        /// <summary>
        /// Passes the checkpoint and route checkpoint IDs through to WifiHelper together with the
        /// host activity.
        /// </summary>
        public void AddWifiInfo(int checkPointID, long routeCheckPointID)
        {
            WifiHelper.AddWifiInfo(Activity, checkPointID, routeCheckPointID);
        }

        #endregion

        #region IActivityContext Members

        /// <summary>
        /// Forwards every flag unchanged, unlike the private EditDA, which always sends route
        /// checkpoint 0 and false flags.
        /// </summary>
        public void EditActivity(int Activity_ID, long RouteCheckPointID, bool SetUpActualTime, bool isNewCheckPoint)
        {
            ActivityHelper.EditDA(Activity, Activity_ID, RouteCheckPointID, SetUpActualTime, isNewCheckPoint);
        }

        #endregion

        #region IScanListener Members

        /// <summary>
        /// ScanManager's callback for barcode and beacon results. Empty codes are dropped, and so
        /// are codes that arrive while GTManager reports an activity being edited; a successful
        /// scan rebinds the list, which also turns the scan buttons back on.
        /// </summary>
        public void OnScan(string code)
        {
            if (string.IsNullOrEmpty(code) || GTManager.IsActivityEditting)
            {
                return;
            }

            if (GTManager.ProcessBarcodeScan(this, code, true, ActiveRouteID, ActiveRouteType))
            {
                BindData();
            }
        }

        #endregion

        #endregion
    }
}
