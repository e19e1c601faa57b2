/*
 * Shows the dispatch rows of Global.g_Dispatch.DataGridTableView in a Resco AdvancedList and lets
 * the user change a dispatch's status from a context menu. OnCreateView builds the list with a
 * static header and two post templates, which SelectTemplate picks by selection state, and
 * BindData attaches the data view. A row click fills actionList with the actions allowed for that
 * row's status, and OnCreateContextMenu turns that list into menu items. OnContextItemSelected
 * then routes the chosen id to a handler, which updates the matching TDispatch rows, reports the
 * status through EventManager, saves the dataset and rebinds. Sync start and end toggle the
 * options menu items.
 */
using System;
using System.Collections.Generic;
using Resco.Controls.AdvancedList;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Graphics;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using Android.Widget;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.DSP
{
    public class FList_DSP : SyncFragment, IDataTemplateSelector
    {
        public int ViewPage = 2;


        private LinearLayout contentLayout;

        // List control for event
        private AdvancedList advancedList;
        /// <summary>
        /// Key is the context-menu item id that OnContextItemSelected switches on (1 view, 2 on
        /// route, 3 accept or on hold, 4 in progress or on scene, 5 clear or complete) and value is
        /// the shown label; rebuilt on every row click.
        /// </summary>
        private List<KeyValuePair<int, string>> actionList;
        /// <summary>
        /// Assigned only when Global.NewDispatchFeatureInZALROBEX is set; otherwise it stays null
        /// and EnableButtons hands it to ControlHelper.SetMenuItemVisible with false.
        /// </summary>
        private IMenuItem newMenuItem;
        private IMenuItem refreshMenuItem;
        private IMenuItem helpMenuItem;


        #region Template Index

        // Template index for row
        private int rowTemplateDispatchIndex;
        /// <summary>
        /// Template used when a data row is drawn selected; it has the same cells as
        /// rowTemplateDispatchIndex and differs only in its light blue back colour.
        /// </summary>
        private int rowTemplateDispatchSelectedIndex;
        #endregion

        #region Fragment life-cycle

        /// <summary>
        /// Creates a fragment view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Fragment_advancedlist, null);

            // Get the list layout
            contentLayout = view.FindViewById<LinearLayout>(Resource.Id.FrameLayoutContent);

            actionList = new List<KeyValuePair<int, string>>();            

            // Create the list view
            advancedList = new AdvancedList(Activity)
            {
                ItemTemplateSelector = this,
                ScrollIndicatorWidth = ScaleUIValue(3),
            };

            advancedList.SetSeparatorColors((int)Android.Graphics.Color.DarkGray, (int)Android.Graphics.Color.DarkGray);

            // Create/get list elements
            InitializeComponent();

            // Add list view to the layout
            contentLayout.AddView(advancedList, -1, -1);
            // Registering lets Activity.OpenContextMenu(advancedList) in advancedList_RowClick
            // show the menu that OnCreateContextMenu builds from actionList.
            RegisterForContextMenu(advancedList);
       

            // Without this OnCreateOptionsMenu is not called, and the menu item fields that
            // EnableButtons toggles stay unassigned.
            SetHasOptionsMenu(true);

            // Subscribe to the row click events
            advancedList.RowClick += advancedList_RowClick;
            advancedList.CellClick +=advancedList_CellClick;

            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            System.Data.DataView _dataSource = Global.g_Dispatch.DataGridTableView;
            var _selectedIndex = advancedList.SelectedIndex;
            int i = 0;
            // Items keep actionList order, with the key as item id and i as the sort order, so the
            // ids reaching OnContextItemSelected are exactly those filled by the last row click.
            foreach (KeyValuePair<int, string> kvp in actionList)
            {
                menu.Add(0, kvp.Key, i++, kvp.Value);
            }
        }
        public override bool OnContextItemSelected(IMenuItem item)
        {
            System.Data.DataView _dataSource = Global.g_Dispatch.DataGridTableView;
            var _selectedIndex = advancedList.SelectedIndex;
            // The row is taken from the list's current SelectedIndex; id 1 opens the editor with
            // that row's GUID and Activity_ID and passes the index as rowIndex.
            switch (item.ItemId)
            {
                case 1:
                    EditDP(_dataSource[_selectedIndex]["Activity_GUID"].ToString(), _dataSource[_selectedIndex]["Activity_ID"].ToString(), _selectedIndex);
                    break;
                case 2:
                    menuDPOnRoute_Click(_selectedIndex);
                    break;
                case 3:
                    menuDPAccept_Click(_selectedIndex);
                    break;
                case 4:
                    menuDPMarkStart_Click(_selectedIndex);
                    break;
                case 5:
                    menuDPMarkEnd_Click(_selectedIndex);
                    break;
                default:
                    break;
            }

            return base.OnContextItemSelected(item);
        }


        // Initialize the activity menu
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.activity_dispatch, menu);

            // Get refresh button to be able to disable it later
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                newMenuItem = menu.FindItem(Resource.Id.mi_New_Dispatch);
            }
            refreshMenuItem = menu.FindItem(Resource.Id.menu_refresh);
            helpMenuItem = menu.FindItem(Resource.Id.mi_help);
        }

        // Check menu item selection
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mi_New_Dispatch:

                    if (Global.NewDispatchFeatureInZALROBEX)
                    {
                        Int32 Dispatch_ID = 0;

                        // New dispatches get negative local ids: with no negative Activity_ID yet,
                        // Dispatch_ID stays 0 and becomes -1; if GetMinMaxValueinTable returned
                        // -3, the new id is -4.
                        if (Global.g_Dispatch.TDispatch.Select("Activity_ID < 0")?.Length > 0)
                            Dispatch_ID = DSPData.GetMinMaxValueinTable(Global.g_Dispatch.TDispatch, "Activity_ID", true);
                        

                        Dispatch_ID--;
                        Global.PocketGuid();
                        // Opens FDispatch with an empty GUID, the new negative id, rowIndex 0, an
                        // empty PP_GUID and IsNew true.
                        EditDP("", Dispatch_ID.ToString(), true);
                    }
                    break;

                case Resource.Id.menu_refresh:

                    Refresh();
                    break;

                case Resource.Id.mi_help:
                    App.ShowHelp(Activity, View, nameof(FList_DSP), System.String.Empty);
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

     
        #endregion
        #region Content initialization

        /// <summary>
        /// Initializes the visual components
        /// </summary>
        private void InitializeComponent()
        {
            advancedList.ItemTemplateSelector = this;



            int SW = ScaleUIValue(73);
            int ST = ScaleUIValue(40);
            int SA = ScaleUIValue(40);
            int margin = ScaleUIValue(2);

            int marginPadding = ScaleUIValue(6);
            int minHeight = ScaleUIValue(20);
            int minHeight2 = ScaleUIValue(24);
            int left2 = ScaleUIValue(100);


            int padding = ScaleUIValue(9);
            int gap = ScaleUIValue(30);
            int width = Resources.DisplayMetrics.WidthPixels;


            int SWLeft = margin;
            int STLeft = SW + margin * 2;
            int SALeft = SW + ST + margin * 3;
            int SILeft = SW + ST + SA + margin * 4;
            int SIWidth = width - (SW + ST + SA + margin *4) - margin * 1;
            if (Global.DSPEventGUIDIncluded)
            {
                SIWidth = ScaleUIValue(60); 
            }
            int SELeft = SW + ST + SA + SIWidth + margin * 5;
            int SEWidth = width - SELeft - margin;

            int AMWidth = width - margin * 2;

            // Define list cell layout for the header template
            Int32[] headerCellStatus = { 0, 0, SW + margin * 2, minHeight + margin * 2 };
            Int32[] headerCellStart = { STLeft, 0, ST + margin * 2, minHeight + margin * 2 };
            Int32[] headerCellAttend = { SALeft, 0, SA + margin * 2, minHeight + margin * 2 };
            Int32[] headerCellInform = { SILeft, 0, SIWidth + margin * 2, minHeight + margin * 2 };
            Int32[] headerCellEvent = { SELeft, 0, SEWidth + margin * 2, minHeight + margin * 2 };

            // Define list cell layout for the post template
            Int32[] CellStatus = { SWLeft, marginPadding, SW, minHeight };
            Int32[] CellStart = { STLeft, marginPadding, ST, minHeight };
            Int32[] CellAttend = { SALeft, marginPadding, SA, minHeight };
            Int32[] CellInform = { SILeft, marginPadding, SIWidth, minHeight };
            Int32[] CellEvent = { SELeft, marginPadding, SEWidth, minHeight };
            Int32[] CellAddress = { SWLeft, minHeight2, AMWidth, minHeight };

            ListCellStyle styleNew = new ListCellStyle()
            {
                ForeColor = unchecked((int)0xFF000000),
                BackColor = unchecked((int)0xFFBFEFFF),
                FontSize = ScaleFontSize(12f),
                Border = ListCellBorder.Bottom,
                BorderColor = unchecked((int)0xFFBFEFFF),
                VerticalAlignment = Resco.Controls.ContentAlignment.MiddleCenter
            };

            ListCellStyle styleUnselected = new ListCellStyle()
            {
                ForeColor = unchecked((int)0xFF000000),
                FontSize = ScaleFontSize(12f),
            };

            // Secondary post style
            ListCellStyle styleSecondary = new ListCellStyle()
            {
                ForeColor = unchecked((int)0xFFCCCCCC),
                FontSize = ScaleFontSize(12f),
            };


            #region Row template header
            // Header template

            var headerTemplateIndex = this.advancedList.AddTemplate("HeaderTemplate", -1, ScaleUIValue(24), 0);
            advancedList.AddCell(headerTemplateIndex, ListCellKind.AbsoluteText, "Status", true, Resources.GetString(Resource.String.headerStatus), headerCellStatus, ListCellAnchor.TopLeft, styleNew);
            advancedList.AddCell(headerTemplateIndex, ListCellKind.AbsoluteText, "Start", true, Resources.GetString(Resource.String.headerStart), headerCellStart, ListCellAnchor.TopLeft, styleNew);
            advancedList.AddCell(headerTemplateIndex, ListCellKind.AbsoluteText, "End", true, Resources.GetString(Resource.String.headerEnd), headerCellAttend, ListCellAnchor.TopLeft, styleNew);
            advancedList.AddCell(headerTemplateIndex, ListCellKind.AbsoluteText, "Activity", true, Resources.GetString(Resource.String.headerActivity), headerCellInform, ListCellAnchor.TopLeft, styleNew);
            if (Global.DSPEventGUIDIncluded)
            {
                advancedList.AddCell(headerTemplateIndex, ListCellKind.AbsoluteText, Resources.GetString(Resource.String.headerPostEvent), true, "Event", headerCellEvent, ListCellAnchor.TopLeft, styleNew);
            }
            advancedList.RowTemplates[headerTemplateIndex].BackColor = Color.Rgb(191, 239, 255);
            advancedList.StaticHeaderTemplateIndex = headerTemplateIndex;
            #endregion

            #region ListView row template
            // Post row (selection: Off)
            this.rowTemplateDispatchIndex = this.advancedList.AddTemplate("rowTemplatePost", -1, ScaleUIValue(52), 0);

            advancedList.AddCell(rowTemplateDispatchIndex, ListCellKind.AbsoluteText, "Status", false, "Activity_Status", CellStatus, ListCellAnchor.TopLeft, styleUnselected);
            advancedList.AddCell(rowTemplateDispatchIndex, ListCellKind.AbsoluteText, "Start", false, "Start_Date", CellStart, ListCellAnchor.TopLeft, styleUnselected);
            advancedList.AddCell(rowTemplateDispatchIndex, ListCellKind.AbsoluteText, "End", false, "End_Date", CellAttend, ListCellAnchor.TopLeft, styleUnselected);
            advancedList.AddCell(rowTemplateDispatchIndex, ListCellKind.AbsoluteText, "Activity", false, "Activity_GuID", CellInform, ListCellAnchor.TopLeft, styleUnselected);
            if (Global.DSPEventGUIDIncluded)
            {
                advancedList.AddCell(rowTemplateDispatchIndex, ListCellKind.AbsoluteText, Resources.GetString(Resource.String.headerPostEvent), false, "Event_GUID", CellEvent, ListCellAnchor.TopLeft,styleUnselected);
            }
            advancedList.AddCell(rowTemplateDispatchIndex, ListCellKind.AbsoluteText, "ReportType", false, "Dispatch_Type", CellAddress, ListCellAnchor.TopLeft, styleSecondary);

            // Post row (selection: On)
            this.rowTemplateDispatchSelectedIndex = this.advancedList.AddTemplate("rowTemplatePost", -1, ScaleUIValue(52), 0);

            advancedList.AddCell(rowTemplateDispatchSelectedIndex, ListCellKind.AbsoluteText, "Status", false, "Activity_Status", CellStatus, ListCellAnchor.TopLeft, styleUnselected);
            advancedList.AddCell(rowTemplateDispatchSelectedIndex, ListCellKind.AbsoluteText, "Start", false, "Start_Date", CellStart, ListCellAnchor.TopLeft, styleUnselected);
            advancedList.AddCell(rowTemplateDispatchSelectedIndex, ListCellKind.AbsoluteText, "End", false, "End_Date", CellAttend, ListCellAnchor.TopLeft, styleUnselected);
            advancedList.AddCell(rowTemplateDispatchSelectedIndex, ListCellKind.AbsoluteText, "Activity", false, "Activity_GuID", CellInform, ListCellAnchor.TopLeft, styleUnselected);
            if (Global.DSPEventGUIDIncluded)
            {
                advancedList.AddCell(rowTemplateDispatchSelectedIndex, ListCellKind.AbsoluteText, Resources.GetString(Resource.String.headerPostEvent), false, "Event_GUID", CellEvent, ListCellAnchor.TopLeft, styleUnselected);
            }
            advancedList.AddCell(rowTemplateDispatchSelectedIndex, ListCellKind.AbsoluteText, "ReportType", false, "Dispatch_Type", CellAddress, ListCellAnchor.TopLeft, styleSecondary);
            advancedList.RowTemplates[rowTemplateDispatchSelectedIndex].BackColor = Color.Rgb(208, 235, 254);


            #endregion
        }

        #endregion

        #region SyncFragment overrides
      
        // Bind the event table
        public override void BindData()
        {
            base.BindData();
            // Without initial info nothing is bound, and the list keeps whatever data source it
            // already had.
            if (Global.g_InitialInfo == null)
                return;

            // Creates the shared dataset on first use, so the handlers below can read
            // Global.g_Dispatch after a bind.
            if (Global.g_Dispatch == null)
                Global.g_Dispatch = new DispatchDataSet();

            advancedList.DataSource = Global.g_Dispatch.DataGridTableView;
        }

        public override void SyncWillStart()
        {
            base.SyncWillStart();

            // Rebinds before the sync runs and disables the new, refresh and help items until
            // SyncWillEnd enables them again.
            BindData();
            EnableButtons(false, false);

        }

        public override void SyncWillEnd(bool alert)
        {
            base.SyncWillEnd(alert);
            // Passing false as the force flag makes refresh follow enabled like the other items.
            EnableButtons(true, false);

        }

        #endregion

        #region IDataTemplateSelector implementation

        /// <summary>
        /// Data rows get the selected or unselected post template; any other item, such as the
        /// header, falls back to template index 0.
        /// </summary>
        public RowTemplate SelectTemplate(TemplateSet templates, object item, bool forSelectedState)
        {
            var _date = item as System.Data.DataRowView;

            var _index = 0;
            if (_date != null)
            {
                if (forSelectedState)
                {
                    _index = rowTemplateDispatchSelectedIndex;
                }
                else
                {
                    _index = rowTemplateDispatchIndex;
                }
            }
            return templates[_index];
        }
        #endregion

        #region Event handlers

        // Edit the selected item
        private void advancedList_ButtonClick(object sender, ButtonClickEventArgs e)
        {

            if (Global.g_onSync)
                return;
        }

        private void advancedList_RowClick(object sender, RowClickEventArgs e)
        {

             // Ignored while a sync runs, so no action menu is built over data that is being
             // replaced.
             if (Global.g_onSync)
                return;
            actionList.Clear();
            System.Data.DataView _dataSource = Global.g_Dispatch.DataGridTableView;
 
            actionList.Add(new KeyValuePair<int, string>(1, "View"));
            string MarkOnRoute = "On Route";
            string MarkOnHold = "On Hold";
            string MarkOnScene = "On Scene";
            string MarkClear = "Clear";
            // When VersionCompare is false and the server version isn't "*", the labels become
            // Accept, In-Progress and Complete. Ids 3, 4 and 5 and their handlers stay the same.
            if (!Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion) && Global.AppState.ZALROBEXServerVersion !="*"  )
            {
                MarkOnHold = "Accept";
                MarkOnScene = "In-Progress";
                MarkClear = "Complete";
            }
            // Column 0 of the view is compared in lower case against the status labels. A row
            // reading "cleared" or "completed" gets no ids 2 to 4, only View and possibly the
            // clear action.
            if ( _dataSource[e.RowIndex][0].ToString().ToLower() != "cleared" && _dataSource[e.RowIndex][0].ToString().ToLower() != "completed")
            {
                // On Route (id 2) is offered only when VersionCompare is true; like ids 3 and 4,
                // it is left out when the row already shows that status.
                if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion)
                    && _dataSource[e.RowIndex][0].ToString().ToLower() != MarkOnRoute.ToLower())
                    actionList.Add(new KeyValuePair<int, string>(2, MarkOnRoute));

                if (_dataSource[e.RowIndex][0].ToString().ToLower() != MarkOnHold.ToLower())
                    actionList.Add(new KeyValuePair<int, string>(3, MarkOnHold));

                if (_dataSource[e.RowIndex][0].ToString().ToLower() != MarkOnScene.ToLower())
                    actionList.Add(new KeyValuePair<int, string>(4, MarkOnScene));
            }

            // StartsWith hides the clear action for statuses that begin with its label, e.g.
            // "cleared" starts with "clear" and "completed" starts with "complete".
            if (!_dataSource[e.RowIndex][0].ToString().ToLower().StartsWith(MarkClear.ToLower()))
                actionList.Add(new KeyValuePair<int, string>(5, MarkClear));
            // View is always added above, so the count is at least one here and the menu opens on
            // every click outside a sync.
            if (actionList.Count != 0)
                Activity.OpenContextMenu(advancedList);
        }

        #endregion


        private void ZalroBexHelpView()
        {
        }
        private void menuDPMarkStart_Click(Int32 index)
        {
            try
            {
                string _Activity_GUID = Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString();
                string Activity_ID = Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString();


                // Rows that have a GUID match on Activity_GuID, and rows without one match on
                // Activity_ID. All rows of the same dispatch therefore change together.
                string condition = "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + _Activity_GUID + "' or isnull(Activity_GuID,'')='' and Activity_ID='" + Activity_ID + "'";
                foreach (System.Data.DataRow row in Global.g_Dispatch.TDispatch.Select(condition))
                {
                    // An existing start time is kept; only DBNull or empty values get the current
                    // local time as yyyy-MM-dd HH:mm:ss text.
                    if (row["Activity_Actual_Starting_Time"] == System.DBNull.Value || row["Activity_Actual_Starting_Time"].ToString() == "")
                        row["Activity_Actual_Starting_Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    row["New"] = 0;
                    row["Updated"] = 0;
                    row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.InProgress;
                }
                // PP_GUID is non-empty only for zero or negative ids found in TRequest; see
                // GetNewDispatch_PPGUID.
                var PP_GUID = GetNewDispatch_PPGUID(Activity_ID);
                EventManager.UpdateDispatchStatus(Convert.ToInt32(Activity_ID), enumOfficerActivityStatus.InProgress, PP_GUID);//sync the dispatch status to server
                // The dataset is saved after the status is reported, and BindData runs last so the
                // list shows the new status.
                Global.g_Dispatch.Save();
                BindData();

            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList_DSP.menuDPMarkStart_Click");
            }
        }

        private void menuDPAccept_Click(Int32 index)
        {
            try
            {
                bool changed = false;
                string _Activity_GUID = Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString();
                string Activity_ID = Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString();
                string condition = "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + _Activity_GUID + "' or isnull(Activity_GuID,'')='' and Activity_ID='" + Activity_ID + "'";
                foreach (System.Data.DataRow row in Global.g_Dispatch.TDispatch.Select(condition))
                {
                    
                    // Only rows that are Notified, InProgressOtherOfficer, OnRoute or InProgress
                    // become Acknowledged; rows in any other state are left as they are.
                    if (Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.Notified || Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.InProgressOtherOfficer || Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.OnRoute || Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.InProgress)
                    {
                        changed = true;
                        row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.Acknowledged;
                        row["New"] = 0;
                        row["Updated"] = 0;
                    }
                    
                }
                // Reporting, saving and rebinding happen only if at least one row changed, so
                // accepting an already acknowledged dispatch does nothing.
                if (changed)
                {
                    var PP_GUID = GetNewDispatch_PPGUID(Activity_ID);
                    EventManager.UpdateDispatchStatus(Convert.ToInt32(Activity_ID), enumOfficerActivityStatus.Acknowledged, PP_GUID);//sync the dispatch status to server
                    Global.g_Dispatch.Save();
                    BindData();
                }
            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList_DSP.menuDPAccept_Click");
            }
        }
        private void menuDPOnRoute_Click(Int32 index)
        {
            try
            {
                bool changed = false;
                string _Activity_GUID = Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString();
                string Activity_ID = Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString();
                string condition = "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + _Activity_GUID + "' or isnull(Activity_GuID,'')='' and Activity_ID='" + Activity_ID + "'";
                foreach (System.Data.DataRow row in Global.g_Dispatch.TDispatch.Select(condition))
                {

                    // Allowed source states are Notified, InProgressOtherOfficer, Acknowledged and
                    // InProgress; matching rows in other states keep their status.
                    if (Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.Notified || Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.InProgressOtherOfficer || Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.Acknowledged || Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.InProgress)
                    {
                        changed = true;
                        row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.OnRoute;
                        row["New"] = 0;
                        row["Updated"] = 0;
                    }

                }
                if (changed)
                {
                    var PP_GUID = GetNewDispatch_PPGUID(Activity_ID);
                    EventManager.UpdateDispatchStatus(Convert.ToInt32(Activity_ID), enumOfficerActivityStatus.OnRoute, PP_GUID);//sync the dispatch status to server
                    Global.g_Dispatch.Save();
                    BindData();
                }
            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList_DSP.menuDPAccept_Click");
            }
        }
        private void menuDPReject_Click(Int32 index)
        {
            try
            {
                var _Activity_GUID = Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString();
                var Activity_ID = Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString();
                string condition = "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + _Activity_GUID + "' or isnull(Activity_GuID,'')='' and Activity_ID='" + Activity_ID + "'";
                foreach (System.Data.DataRow row in Global.g_Dispatch.TDispatch.Select(condition))
                {
                    // Every matching row becomes Complete whatever its current status, with no
                    // start or completion time written.
                    row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.Complete;
                    row["New"] = 0;
                    row["Updated"] = 0;

                }
                
                // Reporting, Save and BindData run only when dispatch or PO notifications are
                // enabled; otherwise only the in-memory rows have changed.
                if (ServerSettings.DspNotiEnabled || ServerSettings.PONotiEnabled)
                {
                    var PP_GUID = GetNewDispatch_PPGUID(Activity_ID);
                    EventManager.UpdateDispatchStatus(Convert.ToInt32(Activity_ID), enumOfficerActivityStatus.Complete, PP_GUID);//sync the dispatch status to server
                    Global.g_Dispatch.Save();
                    BindData();
                }
            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList_DSP.menuDPReject_Click");
            }
        }

        private void menuDPMarkEnd_Click(Int32 index)
        {
            try
            {
                // Nothing changes unless the user confirms; index is captured and read from the
                // data view when the callback runs.
                MessageBox.Confirm(Activity, "","Are you sure you really want to clear the dispatch? If yes, the data will be synchronized to server automatically.", delegate (DialogResult result)
                {
                    if (result == DialogResult.OK)
                    {
                        var _Activity_GUID = Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString();
                        var Activity_ID = Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString();
                        string condition = "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + _Activity_GUID + "' or isnull(Activity_GuID,'')='' and Activity_ID='" + Activity_ID + "'";
                        foreach (System.Data.DataRow row in Global.g_Dispatch.TDispatch.Select(condition))
                        {
                            if (row["Activity_Actual_Starting_Time"] == System.DBNull.Value || row["Activity_Actual_Starting_Time"].ToString() == "")
                                row["Activity_Actual_Starting_Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                            // The completion time is written as text and parsed back with
                            // Convert.ToDateTime for CompletedDispatchAction below.
                            row["Activity_Actual_Complete_Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            row["New"] = 0;
                            row["Updated"] = 0;
                            row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.Complete;

                            // Called once per matching row, always with the selected row's GUID
                            // rather than that row's own value.
                            DispatchDataSet.CompletedDispatchAction(_Activity_GUID, Convert.ToDateTime(row["Activity_Actual_Complete_Time"]));
                        }
                        var PP_GUID = GetNewDispatch_PPGUID(Activity_ID);
                        EventManager.UpdateDispatchStatus(Convert.ToInt32(Activity_ID), enumOfficerActivityStatus.Complete, PP_GUID);//sync the dispatch status to server
                        Global.g_Dispatch.Save();
                        BindData();
                        // A sync starts right after saving, so the cleared dispatch is sent as the
                        // confirm message says.
                        SyncManager.SyncData(this, 1);
                    }

                });
            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList_DSP.menuDPMarkEnd_Click");
            }
        }

        private void menuDPEndAll_Click(Int32 index)
        {
            try
            {
                MessageBox.Confirm(Activity, "", "Are you sure you really want to clear the dispatch? If yes, the data will be synchronized to server automatically.", delegate (DialogResult result)
                {
                    if (result == DialogResult.OK)
                    {
                        var _Activity_GUID = Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString();
                        var Activity_ID = Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString();
                        string condition = "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + _Activity_GUID + "' or isnull(Activity_GuID,'')='' and Activity_ID='" + Activity_ID + "'";
                        foreach (System.Data.DataRow row in Global.g_Dispatch.TDispatch.Select(condition))
                        {
                            if (row["Activity_Actual_Starting_Time"] == System.DBNull.Value || row["Activity_Actual_Starting_Time"].ToString() == "")
                                row["Activity_Actual_Starting_Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                            row["Activity_Actual_Complete_Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            row["New"] = 0;
                            row["Updated"] = 0;
                            // Same flow as menuDPMarkEnd_Click, but rows and the reported status
                            // use ClearAll instead of Complete.
                            row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.ClearAll;

                            DispatchDataSet.CompletedDispatchAction(_Activity_GUID, Convert.ToDateTime(row["Activity_Actual_Complete_Time"]));
                        }
                        var PP_GUID = GetNewDispatch_PPGUID(Activity_ID);
                        EventManager.UpdateDispatchStatus(Convert.ToInt32(Activity_ID), enumOfficerActivityStatus.ClearAll, PP_GUID);//sync the dispatch status to server
                        Global.g_Dispatch.Save();
                        BindData();
                        SyncManager.SyncData(this, 1);
                    }

                });
            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList.menuDPEndAll_Click");
            }
        }
        private void menuDPEdit_Click(Int32 index)
        {
            try
            {
                // Opens the editor for the row with rowIndex 0 and IsNew false.
                EditDP(Global.g_Dispatch.DataGridTableView[index]["Activity_GuID"].ToString(), Global.g_Dispatch.DataGridTableView[index]["Activity_ID"].ToString(), false);
            }
            catch (Exception exc)
            {
                this.LogException(exc, "FList.menuDPEdit_Click");
            }
        }

        // Edit selected PP

        private void EditDP(string Dispatch_GuID, string Activity_ID, string PP_GUID)
        {
            EditDP(Dispatch_GuID, Activity_ID, 0, PP_GUID);
        }
        private void EditDP(string Dispatch_GuID, string Activity_ID, bool isNew)
        {
            EditDP(Dispatch_GuID, Activity_ID, 0, "", isNew);
        }
        // Edit selected PP
        private void EditDP(string Dispatch_GuID, string Activity_ID, int rowIndex)
        {
             EditDP(Dispatch_GuID, Activity_ID, rowIndex, "");
        }
        /// <summary>
        /// Every overload ends here, with rowIndex 0, an empty PP_GUID and isNew false filling
        /// whatever the caller leaves out. Activity_ID must be numeric text, since Convert.ToInt32
        /// throws on anything else.
        /// </summary>
        private void EditDP(string Dispatch_GuID, string Activity_ID, int rowIndex, string PP_GUID, bool isNew = false)
        {

            var _editPP = new Intent(Activity, typeof(FDispatch));
            _editPP.PutExtra("Activity_ID", Convert.ToInt32(Activity_ID));
            _editPP.PutExtra("PP_GUID", PP_GUID);
            _editPP.PutExtra("Dispatch_GuID", Dispatch_GuID);
            _editPP.PutExtra("rowIndex", rowIndex);
            _editPP.PutExtra("IsNew", isNew);
            StartActivity(_editPP);
        }

        /// <summary>
        /// An empty note gives an empty string, and DateTime.MinValue returns the note unchanged.
        /// Otherwise an HTML header with the name, the time and the site time zone name goes above
        /// the note, which is wrapped in a paragraph.
        /// </summary>
        private string FormatNarrative(string Note, DateTime changeTime, string first_Name, string last_Name)
        {
            string narration = "";
            if (Note != "")
            {
                if (changeTime == DateTime.MinValue)
                    narration = Note;
                else
                    narration = string.Format("<b>Name: {0} {1}</b><br><b>Time: {2} {3}</b><br><hr size=1><p>{4}</p>", first_Name, last_Name, changeTime, Global.AppState.SiteTimeZoneName, Note);
            }
            return narration;
        }

        /// <summary>
        /// Plain-text form: first "A", last "B" and note "x" give "Name: A B", a newline, "Time: "
        /// with the time and time zone, then "\nx\n\n". activityID and officerID don't change the
        /// result.
        /// </summary>
        public string FormatNarrative(int activityID, int officerID, DateTime changeTime, string note, string first_name, string last_name, string timezone)
        {
            string narration = "";
            narration += "Name: " + first_name + " " + last_name + "\n";
            narration += "Time: " + changeTime.ToString() + " " + timezone;
            narration += "\n" + note + "\n";
            narration += "\n";

            return narration;
        }


        private void advancedList_CellClick(object sender, ListCellEventArgs e)
        {
            if (Global.g_onSync)
                return;
        }



        /// <summary>
        /// With the feature off, the new item is hidden rather than disabled. Refresh can be forced
        /// on by the second argument, and help always follows enabled.
        /// </summary>
        private void EnableButtons(bool enabled,bool alwaysEnableFreshButton)
        {
            if (Global.NewDispatchFeatureInZALROBEX)
            ControlHelper.EnableMenuItem(newMenuItem, enabled);
            else
            ControlHelper.SetMenuItemVisible(newMenuItem, false);

            if(alwaysEnableFreshButton)
             ControlHelper.EnableMenuItem(refreshMenuItem, true);
            else
            ControlHelper.EnableMenuItem(refreshMenuItem, enabled);

            ControlHelper.EnableMenuItem(helpMenuItem, enabled);
        }

      
        /// <summary>
        /// Empty or positive ids return an empty string. For zero or negative ids, such as those
        /// mi_New_Dispatch creates, the first TRequest row whose Request_ID equals the id supplies
        /// its PP_GUID, e.g. "-2" selects Request_ID='-2'. Empty is returned when no such row or
        /// value exists.
        /// </summary>
        private string GetNewDispatch_PPGUID(string activityid)
        {
            string PP_GUID = string.Empty;
            if (string.IsNullOrEmpty(activityid)) return "";
            if (Convert.ToInt32(activityid) > 0) return "";
            if (string.IsNullOrEmpty(PP_GUID))
            {

                if (Global.g_Dispatch.TRequest.Select("Request_ID='" + activityid + "'").Length > 0 &&
                    !string.IsNullOrEmpty(Global.g_Dispatch.TRequest.Select("Request_ID='" + activityid + "'")[0]["PP_GUID"].ToString()))
                    PP_GUID = Global.g_Dispatch.TRequest.Select("Request_ID='" + activityid + "'")[0]["PP_GUID"].ToString();
                else if (string.IsNullOrEmpty(PP_GUID))
                    PP_GUID = "";
            }
            return PP_GUID;
        }
    }


}
