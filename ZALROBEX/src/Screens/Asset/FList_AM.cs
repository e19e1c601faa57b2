/*
 * Shows a searchable list of either assets or tasks, chosen by AssetMode, and routes list taps,
 * menus and scans to an editor activity. OnCreateView builds the filter panel, restores the saved
 * search term and binds rows from AssetData. The search button saves the term, runs AssetManager
 * work off the UI thread and rebinds. Barcode, NFC and beacon results reach SearchData through
 * OnScan or OnNfcDetect; by how many assets and tasks match, it offers to create an asset or task,
 * opens the single task, or lists them. Every open ends in the six-argument EditAsset, which
 * checks the new-item limits, caches records and starts FAM with the ids as intent extras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Content;

using ZALROBEX.AL.Scanner;

using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using Resco.Controls.DetailView;
using ZALROBEX.Adapters;
using AL = ZALROBEX.AL;
using System.Data;

namespace ZALROBEX.Screens.Asset
{
    /// <summary>
    /// Implements IScanListener so ScanManager can call OnScan back with the read code; the
    /// SyncFragment base supplies BindData and the sync hooks overridden below.
    /// </summary>
    public class FList_AM : SyncFragment, IScanListener
    {
        /// <summary>
        /// Filter panel holding the two combo boxes; created in InitDetailView and shown or hidden
        /// by the filter button.
        /// </summary>
        private DetailView detailView;

        /// <summary>
        /// Both combo values feed SetSearchTerm: amTaskSearchType becomes the search task type and
        /// amCompleteTSKInList the completed-task option.
        /// </summary>
        private DetailItemComboBox amTaskSearchType;
        private DetailItemComboBox amCompleteTSKInList;
        /// <summary>
        /// Options menu items, assigned in OnCreateOptionsMenu and switched on or off by
        /// EnableButtons.
        /// </summary>
        private IMenuItem newMenuItem;
        private IMenuItem refreshMenuItem;
        private IMenuItem helpMenuItem;
        /// <summary>
        /// Its text shows the selected section's string resource, while SelectButton opens the
        /// section context menu.
        /// </summary>
        private Button AssetButton;
        private Button SelectButton;
        private ListView assetList;
        private EditText searchText;
        private Button SearchButton;
        private Button FilterButton;
        /// <summary>
        /// Section being listed, as an AssetSections value; it picks the data query, sort order,
        /// key column and rights checks throughout.
        /// </summary>
        private int assetMode = (int)AssetSections.Asset;

        public int AssetMode { get { return assetMode; } set { assetMode = value; } }

        private RelativeLayout loadingPanel;
        /// <summary>
        /// Built anew on each bind; list taps and context actions read row values from it by list
        /// position.
        /// </summary>
        private CPListAdapter adapter;

        private LinearLayout controlPanel;
        /// <summary>
        /// String resource id of the selected section, 0 until InitAssetMenu or a menu choice sets
        /// it; used as the AssetButton text.
        /// </summary>
        private int assetResId = 0;
        /// <summary>
        /// Maps each section's string resource id to its AssetSections value; the keys become
        /// context menu item ids and the values their order, which OnContextItemSelected reads back
        /// as the new mode.
        /// </summary>
        private Dictionary<int, int> assetMenuItems;

        /// <summary>
        /// Order matters here: controlPanel must be found before InitDetailView adds the filter
        /// panel to it, the two buttons before InitAssetMenu sets their text, and assetList before
        /// BindData assigns its adapter.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_am, null);

            controlPanel = view.FindViewById<LinearLayout>(Resource.Id.am_panel_control);
            searchText = view.FindViewById<EditText>(Resource.Id.searchText);
            SearchButton = view.FindViewById<Button>(Resource.Id.searchButton);
            FilterButton = view.FindViewById<Button>(Resource.Id.filterButton);

            loadingPanel = view.FindViewById<RelativeLayout>(Resource.Id.loadingPanel);

            AssetButton = view.FindViewById<Button>(Resource.Id.AssetButton);
            SelectButton = view.FindViewById<Button>(Resource.Id.SelectButton);
            // Restores the saved term and filter choices for the current mode, so each section
            // keeps its own last search.
            AssetSearchTerm assetSearchTerm = AssetData.GetAssetSearchTerm(this, AssetMode);
            searchText.Text = assetSearchTerm.SearchTerm;
            InitDetailView(assetSearchTerm.CompleteTask, assetSearchTerm.SearchTaskType);
            // The filter panel starts hidden; FilterButton toggles it between visible and gone.
            detailView.Visibility = ViewStates.Gone;

            InitAssetMenu();

            assetList = view.FindViewById<ListView>(Resource.Id.amList);
            assetList.EmptyView = view.FindViewById<TextView>(Resource.Id.empty);

            // Rows are loaded only if the user holds view, create or edit rights for the current
            // section; otherwise the list stays empty and shows its empty view.
            if (AssetMode == (int)AssetSections.Asset)
            {
                if (ServerSettings.EnableViewAsset || ServerSettings.EnableCreateAsset || ServerSettings.EnableEditAsset)
                {
                    BindData();
                }
            }
            else if(AssetMode == (int)AssetSections.Task)
            {
                if (ServerSettings.EnableViewTask || ServerSettings.EnableCreateTask || ServerSettings.EnableEditTask)
                {
                    BindData();
                }
            }
                

            // Both registrations let the OpenContextMenu calls below show the menu built in
            // OnCreateContextMenu for that view.
            RegisterForContextMenu(SelectButton);
            RegisterForContextMenu(assetList);

            IsChanged = true;

            SetHasOptionsMenu(true);

            SelectButton.Click += (sender, args) =>
            {
                Activity.OpenContextMenu(SelectButton);
            };

            AssetButton.Click += (sender, args) =>
            {
            };

            assetList.ItemClick += (sender, args) =>
            {
                // adapter is only assigned once BindData has run. A tap before that would fail
                // here, because adapter is still null.
                long assetId = long.Parse(adapter.GetValue(args.Position));

                // A tap opens the row context menu; the chosen row action then reads the row at
                // assetList.CheckedItemPosition.
                Activity.OpenContextMenu(assetList);
            };

            searchText.TextChanged += (sender, args) =>
            {
            };

            SearchButton.Click += (sender, args) =>
            {
                // The loading panel stays visible until the completion callback hides it.
                loadingPanel.Visibility = ViewStates.Visible;
                int res = 0;
                // The search runs off the UI thread through the activity's RunTask, which logs and
                // shows an error, and then runs the result handling below back on the UI thread.
                ((BaseActivity)Activity).RunTask(() =>
                {
                    SetSearchTerm();
                    // Search first runs AssetManager.UpdateAsset, then GetAMDetail, whose return
                    // code picks the branch below.
                    res = Search();
                }, () =>
                {
                    loadingPanel.Visibility = ViewStates.Gone;

                    // Code 1 rebinds the list; -1, -2 and -3 report that assets, tasks or both
                    // exceed the limit; any other code leaves the list as it was.
                    if (res==1)
                    {
                        BindData();
                    }

                    if (res==-1)
                    {
                        ShowMessage("Assets are over limit, please narrow your search.");
                    }
                    if (res == -2)
                    {
                        ShowMessage("Tasks are over limit, please narrow your search.");
                    }
                    if (res == -3)
                    {
                        ShowMessage("Assets and Tasks are over limit, please narrow your search.");
                    }
                });
            };

            FilterButton.Click += (sender, args) =>
            {
                if (detailView.Visibility == ViewStates.Visible)
                {
                    detailView.Visibility = ViewStates.Gone;
                }
                else
                {
                    detailView.Visibility = ViewStates.Visible;
                }
            };

            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The three items are looked up before EnableButtons runs so it can switch them on;
            // InitScanButtons handles the scan items for this menu.
            inflater.Inflate(Resource.Menu.fragment_am_menu, menu);

            newMenuItem = menu.FindItem(Resource.Id.menu_new_as);
            refreshMenuItem = menu.FindItem(Resource.Id.menu_refresh_as);
            helpMenuItem = menu.FindItem(Resource.Id.menu_help_am);

            InitScanButtons(menu);  //will change depending on server setting
            EnableButtons(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The scan, NFC and beacon entries are matched by string resource ids rather than view
            // ids.
            switch (item.ItemId)
            {
                case Resource.String.Scan:
                    // The scan items are disabled while the barcode reader runs; its result comes
                    // back through OnScan.
                    EnableScanButton(false);
                    ScanManager.ScanBarcode(Activity, this);
                    break;
                
                case Resource.String.Nfc:
                    ScanManager.ScanNfc(Activity, this);
                    break;
                
                case Resource.String.Beacon:
                    ScanManager.ScanBeacon(Activity, this, false);
                    break;
                
                // New opens an asset through EditAsset(0, 0), or in task mode a task with no
                // parent asset; both reach the limit check in the six-argument EditAsset.
                case Resource.Id.menu_new_as:
                    if (AssetMode == (int)AssetSections.Asset)
                    {
                        EditAsset(0, 0);                        
                    }
                    else
                    {
                        EditAsset("0", "0", "0", (int)AssetSections.Task);
                    }
                    break;

                case Resource.Id.menu_refresh_as:
                    Refresh();
                    break;

                case Resource.Id.menu_help_am:
                    AL.App.ShowHelp(Activity, View, "FList_AM", "");
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnResume()
        {
            base.OnResume();

            // NFC is turned on only when no sync is running and the server selects the NFC scan
            // mode; OnPause turns it off again before the base pause.
            if ((!Global.g_onSync) && (ServerSettings.NfcScanMode == (int)CPScanMode.NFC))
                EnableNfc();
        }

        public override void OnPause()
        {
            DisableNfc();
            base.OnPause();
        }

        public override void SyncWillStart()
        {
            // During a sync the menu items, scan items and list are disabled; SyncWillEnd enables
            // them and, in NFC scan mode, NFC again.
            base.SyncWillStart();
            EnableButtons(false);
        }

        public override void SyncWillEnd(bool alert)
        {
            base.SyncWillEnd(alert);
            EnableButtons(true);

            if (ServerSettings.NfcScanMode == (int)CPScanMode.NFC)
                EnableNfc();
        }

        /// <summary>
        /// Runs on a worker thread through RunTask; UpdateAsset runs before GetAMDetail fetches for
        /// the current mode, and the returned code drives the search handler in OnCreateView.
        /// </summary>
        public int Search()
        {

            Core.BL.AssetManager.UpdateAsset(this);
            return Core.BL.AssetManager.GetAMDetail(this, AssetMode);
        }

        public void SetSearchTerm()
        {
            // Saves the trimmed search box text and both filter values for the current mode; the
            // last argument is empty here, while the scan paths pass the barcode.
            string searchTerm = searchText.Text.Trim();
            // The combo values are parsed with Convert.ToInt32. A non-numeric value throws, and
            // the search handler shows the error.
            string completeTask = amCompleteTSKInList.Value.ToString();
            string searchTaskType = amTaskSearchType.Value.ToString();
            AssetData.SetAssetSearchTerm(this, AssetMode, searchTerm, Convert.ToInt32(completeTask), Convert.ToInt32(searchTaskType), "");

            
        }
        

        public override void BindData()
        {
            // Returns without touching the list when the user has none of the view, create or edit
            // rights for the mode, the same test EnableButtons uses to lock the search.
            if (assetMode == (int)AssetSections.Asset && !ServerSettings.EnableViewAsset && !ServerSettings.EnableCreateAsset && !ServerSettings.EnableEditAsset)
            {
                return;
            }
            if (assetMode == (int)AssetSections.Task && !ServerSettings.EnableViewTask && !ServerSettings.EnableCreateTask && !ServerSettings.EnableEditTask)
            {
                return;
            }

            base.BindData();

            // The DataView is sorted, then wrapped in a new CPListAdapter that shows DisplayName
            // and keys each row by AssetEntityId for assets or TSK_Id for tasks.
            DataTable existingAssets = AssetData.GetAllAM(this, AssetMode);
            // An empty table still replaces the adapter, so no rows of another mode or search stay.
            if (existingAssets == null) { return; }

            DataView dv = existingAssets.DefaultView;

            if (AssetMode == (int)AssetSections.Asset)
            {
                // Newest first, by EntityDateTime for assets and Assign_Date for tasks, with ties
                // ordered by Name.
                dv.Sort = "EntityDateTime desc, Name asc";
                adapter = new CPListAdapter(Activity, dv, "DisplayName", "AssetEntityId");
                assetList.Adapter = adapter;
            }
            else
            {
                dv.Sort = "Assign_Date desc, Name asc";
                adapter = new CPListAdapter(Activity, dv, "DisplayName", "TSK_Id");
                assetList.Adapter = adapter;
            }
        }

        /// <summary>
        /// Triggered by NFC
        /// </summary>
        /// <param name="tagId"></param>
        public override void OnNfcDetect(string tagId)
        {
            // NFC tags go through the same lookup as barcodes, with the tag id as the code.
            SearchData(tagId, true);
        }

        private void EditAsset(string barcode)
        {
            // Passes true, so the barcode lookup runs rather than a plain rebind.
            EditAsset(barcode, true);
        }

        /// <summary>
        /// Opens or creates an asset or task for a scanned code:
        /// a. asset not found: offer to create a new asset with the code as its tag number;
        /// b. asset found without tasks: offer to create a new installation task for it;
        /// c. one related task: open it;
        /// d. several related tasks: switch to the task list searched by the code.
        /// Without a scan the list is rebound.
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="IsBarScan"></param>
        private void EditAsset(string barcode,bool IsBarScan)
        {
            // Unlike SearchData, this flow checks no create or view rights before offering to
            // create or open a record.
            if (IsBarScan)
            {
                // The returned set holds a dt_Asset table of assets matching the code and a
                // dt_Task table of their tasks; the row counts pick the branch below.
                DataSet dt_AM = Core.BL.AssetManager.GetAssetDetailDSByBarcode(this, AssetMode, barcode);

                if (dt_AM !=null && dt_AM.Tables["dt_Asset"] != null && dt_AM.Tables["dt_Asset"].Rows.Count > 0)
                {
                    long assetId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetEntityId"]);
                }

                // A null set, no tables, no dt_Asset table or no rows in it all count as not
                // found.
                if ((dt_AM == null) || (dt_AM.Tables.Count==0) || (dt_AM.Tables["dt_Asset"] == null) || (dt_AM.Tables["dt_Asset"].Rows.Count == 0))
                {
                    //Not found, could create new asset
                    AL.MessageBox.Confirm(Activity, Resources.GetString(Resource.String.am_not_found), Resources.GetString(Resource.String.am_not_found_new_create),
                    result =>
                   {
                       if (result == AL.DialogResult.OK)
                       {
                           // The new asset's entity id equals its asset id. With a non-empty code,
                           // the asset's type is looked up, then the item named Asset Tag Number
                           // within that type, and the code is written into that item before the
                           // editor opens.
                           long newAssetId = ZALROBEX.Core.DAL.AssetData.GetNewAMID(this, (int)AssetSections.Asset);
                           long newAssetEntityId = newAssetId;
                           
                           if (barcode != "")//assign barcode value to barcode field
                           {
                               int TypeIdOfUpdatedItem = Convert.ToInt32(ZALROBEX.Core.DAL.AssetData.GetTypeValue(this, newAssetEntityId, 0, (int)AssetSections.Asset));
                               int updatedItemId = ZALROBEX.Core.DAL.AssetData.GetItemIdByName(this, "Asset Tag Number", TypeIdOfUpdatedItem, (int)AssetSections.Asset);

                               ZALROBEX.Core.DAL.AssetData.UpdateItemValue(this, TypeIdOfUpdatedItem, updatedItemId, barcode, 1, true, newAssetEntityId, (int)AssetSections.Asset,false);
                           }

                           // The third argument marks a new asset made from a scan: its id is not
                           // "0", so the limit check is skipped and no new id is used, but the
                           // editor still gets IsNew true and a fresh AMGUID.
                           EditAsset(newAssetId, newAssetEntityId, true);

                           // The barcode is saved as this mode's search term with 30 for both
                           // options and put in the search box; the combos are then set to 30 and
                           // 0.
                           ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, AssetMode, barcode, 30, 30, barcode);
                           searchText.Text = barcode;
                           amCompleteTSKInList.Value = 30;
                           amTaskSearchType.Value = 0;
                       }
                   });
                }              
                else if ((dt_AM.Tables["dt_task"].Rows.Count==0)&&(dt_AM.Tables["dt_Asset"].Rows.Count > 0))
                {
                   //find the asset, but no task related found, then create self-maintenance by install task
                   AL.MessageBox.Confirm(Activity, Resources.GetString(Resource.String.am_not_found), Resources.GetString(Resource.String.am_found_new_task),
                   result =>
                   {
                       if (result == AL.DialogResult.OK)
                       {
                           // The first dt_Asset row supplies the asset id, entity id and origin id
                           // for the new task.
                           long assetId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetId"]);
                           long assetEntityId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetEntityId"]);//Asset_Entity_Id
                           long entityOriginalId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["EntityOriginId"]);

                           long newTaskId = ZALROBEX.Core.DAL.AssetData.GetNewAMID(this, (int)AssetSections.Task);                           

                           int typeId = Convert.ToInt32(ZALROBEX.Core.DAL.AssetData.GetTypeValue(this, assetEntityId, 0, (int)AssetSections.Asset));
                           
                           string guid = System.Guid.NewGuid().ToString();

                           // The new task gets the type named Maintenance - New Installation and a
                           // fresh guid.
                           int TSK_TYPE_Id = ZALROBEX.Core.DAL.AssetData.GetTaskTypeIdByName(this, "Maintenance - New Installation");
                           
                           // The task is stored first, so the editor call below gets a task id
                           // other than "0": it skips the task limit check, sends IsNew as false
                           // and caches the task plus its parent asset, passed as the asset's
                           // entity id.
                           ZALROBEX.Core.DAL.AssetData.CreateUpdateTask(this, assetId, assetEntityId, typeId, newTaskId, TSK_TYPE_Id, "", guid,entityOriginalId);

                           //open the task editing detailed field
                           EditAsset("0", newTaskId.ToString(),(int)AssetSections.Task, assetEntityId.ToString(), assetEntityId.ToString(),false);         
                           
                           ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, AssetMode, barcode, 30, 30, barcode);
                           searchText.Text = barcode;
                           amCompleteTSKInList.Value = 30;
                           amTaskSearchType.Value = 0;
                       }
                   });

                }
                else //find asset with task related
                {                    
                   // Reached when dt_Asset has rows and dt_Task has at least one.
                   int taskCount = dt_AM.Tables["dt_Task"].Rows.Count;                   
                   
                   if (taskCount == 1)//only one task, open it.
                   {
                       long task_Id= Convert.ToInt64(dt_AM.Tables["dt_Task"].Rows[0]["TSK_Id"]);
                       long assetEntityId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetEntityId"]);
                       
                       // Only the asset's entity id goes in as the parent asset id, so the editor
                       // caches the asset together with the task.
                       EditAsset("0", task_Id.ToString(), (int)AssetSections.Task,assetEntityId.ToString(),"0",false);
                   }
                   else if(taskCount > 1)
                   {
                        //open the task tab and search the asset plus all the tasks about it.
                        ShowMessage("There are more than one task containing the asset, please check them and choose one to open. ");

                        // The term is saved for the asset section here, while the list is switched
                        // to the task section below.
                        ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, (int)AssetSections.Asset, barcode, 30, 30, barcode);
                        searchText.Text = barcode;
                        amCompleteTSKInList.Value = 30;
                        amTaskSearchType.Value = 0;
                        // Writes the looked-up set into mobile data for the asset section before
                        // the task list is bound.
                        ZALROBEX.Core.DAL.AssetData.UpdateMobileAMData(this, dt_AM, (int)AssetSections.Asset);

                        // The task section's key is found by its value and made the selected
                        // section, as if the user had picked it from the section menu.
                        int nodeToClick = assetMenuItems.Where(x => x.Value == (int)AssetSections.Task).FirstOrDefault().Key;

                        assetResId = nodeToClick;
                        AssetMode = (int) AssetSections.Task;

                        AssetButton.Text = Resources.GetString(assetResId);

                        BindData();
                        EnableButtons(true);

                    }
                                      
                }                
            
            }                          
            else
            {
                // Without a scan, the list is rebound from the current mode's data, without the
                // rights check that BindData makes.
                ReBindData(AssetData.GetAllAM(this, AssetMode));
            } 
        }


        /// <summary>
        /// Same sorting and adapter building as BindData, applied to a table the caller supplies.
        /// </summary>
        private void ReBindData(DataTable table)
        {
            DataView dv = table.DefaultView;

            if (AssetMode == (int)AssetSections.Asset)
            {
                dv.Sort = "EntityDateTime desc, Name asc";
                adapter = new CPListAdapter(Activity, dv, "DisplayName", "AssetEntityId");
                assetList.Adapter = adapter;
            }
            else
            {
                dv.Sort = "Assign_Date desc, Name asc";
                adapter = new CPListAdapter(Activity, dv, "DisplayName", "TSK_Id");
                assetList.Adapter = adapter;
            }
        }

        private void EnableButtons(bool enabled)
        {
            // Refresh and help follow the flag; New follows it only in asset mode with create
            // rights, and is turned off in the other cases where task creation is enabled.
            AL.ControlHelper.EnableMenuItem(refreshMenuItem, enabled);
            AL.ControlHelper.EnableMenuItem(helpMenuItem, enabled);

            if (AssetMode == (int)AssetSections.Asset && ServerSettings.EnableCreateAsset)
            {
                AL.ControlHelper.EnableMenuItem(newMenuItem, enabled);
            }
            else if (ServerSettings.EnableCreateTask)
            {
                AL.ControlHelper.EnableMenuItem(newMenuItem, false);
            }            
                        
            // Without any view, create or edit rights for the mode, scanning and search are locked
            // regardless of the enabled flag; a mode with rights unlocks the search again.
            if ((AssetMode == (int)AssetSections.Asset && !ServerSettings.EnableViewAsset && !ServerSettings.EnableCreateAsset && !ServerSettings.EnableEditAsset) ||
                (AssetMode == (int)AssetSections.Task && !ServerSettings.EnableViewTask && !ServerSettings.EnableCreateTask && !ServerSettings.EnableEditTask))
            {
                AL.ControlHelper.EnableMenuItem(scanMenuItem, false);
                AL.ControlHelper.EnableMenuItem(nfcMenuItem, false);
                AL.ControlHelper.EnableMenuItem(beaconMenuItem, false);

                searchText.Enabled = false;
                SearchButton.Enabled = false;
            }
            else
            {
                AL.ControlHelper.EnableMenuItem(scanMenuItem, enabled);
                AL.ControlHelper.EnableMenuItem(nfcMenuItem, enabled);
                AL.ControlHelper.EnableMenuItem(beaconMenuItem, enabled);

                searchText.Enabled = true;
                SearchButton.Enabled = true;
            }

            // The list itself follows the flag even when search is locked.
            assetList.Enabled = enabled;


        }

        /// <summary>
        /// Switches only the three scan items, leaving search and list unchanged.
        /// </summary>
        private void EnableScanButton(bool enabled)
        {
            AL.ControlHelper.EnableMenuItem(scanMenuItem, enabled);
            AL.ControlHelper.EnableMenuItem(nfcMenuItem, enabled);
            AL.ControlHelper.EnableMenuItem(beaconMenuItem, enabled);
        }


        /// <summary>
        /// Opens an existing asset, or a new one when assetId is 0, with no task or parent asset.
        /// </summary>
        private void EditAsset(long assetId, long assetEntityId)
        {
            EditAsset(assetId.ToString(), "0", (int)AssetSections.Asset, "0",assetEntityId.ToString(),false);
        }

        /// <summary>
        /// Same as above but passes the scan flag through, which forces IsNew to true for an asset
        /// already created by the barcode flow.
        /// </summary>
        private void EditAsset(long assetId, long assetEntityId, bool IsNewAssetByBarcode)
        {
            EditAsset(assetId.ToString(), "0", (int)AssetSections.Asset, "0", assetEntityId.ToString(),IsNewAssetByBarcode);
        }

        /// <summary>
        /// Reorders its arguments to fit the six-argument overload, with no parent asset.
        /// </summary>
        private void EditAsset(string _assetId, string _assetEntityId, string _taskId, int _assetMode)
        {
            EditAsset(_assetId,_taskId, _assetMode,"0",_assetEntityId,false);
        }

        private void EditAsset(string _assetId, string _taskId, int _assetMode, string _parentAssetId,string _assetEntityId,bool IsNewAssetByBarcode)
        {
            // A fresh id is requested on every call, though it is only used for the limit check
            // and when a new record is made.
            long newAMId = ZALROBEX.Core.DAL.AssetData.GetNewAMID(this, _assetMode);
            int maxNewAssetId = ServerSettings.MaxAssetNumber;
            int maxNewTaskId = ServerSettings.MaxTaskNumber;
            if (_assetMode == (int)AssetSections.Asset)
            {
                // The limit applies only to a new asset (_assetId "0") and is off when the setting
                // is -1. With MaxAssetNumber 5 and a new id of -6, Math.Abs gives 6, which exceeds
                // 5, so a warning shows and nothing opens.
                if (_assetId == "0" && maxNewAssetId != -1 && Math.Abs(newAMId) > maxNewAssetId)
                {
                    ShowWarning(Resources.GetString(Resource.String.am_max_new_asset_reached));
                    return;
                }
            }
            else if (_assetMode == (int)AssetSections.Task)
            {
                // Same rule for tasks, using MaxTaskNumber and a task id of "0".
                if (_taskId == "0" && maxNewTaskId != -1 && Math.Abs(newAMId) > maxNewTaskId)
                {
                    ShowWarning(Resources.GetString(Resource.String.am_max_new_task_reached));
                    return;
                }
            }

            bool isNew; 
            // && binds tighter than ||, so this is true for an asset with a set asset id or a task
            // with a set task id: the record exists and only needs caching.
            if (_assetMode == (int)AssetSections.Asset && _assetId != "0" || _assetMode == (int)AssetSections.Task && _taskId != "0")
            {
                if(IsNewAssetByBarcode)
                {
                    isNew = true;
                }
                else
                {
                    isNew = false;
                }
                if (_assetMode == (int) AssetSections.Asset)
                {
                    // A task id passed with an asset is cached too, before the asset's entity
                    // record.
                    if(_taskId != "0")
                        ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_taskId), (int)AssetSections.Task);
                    
                    ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_assetEntityId), _assetMode);
                }
                else
                {
                    ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_taskId), _assetMode);
                    if(_parentAssetId != "0")
                        ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_parentAssetId), (int)AssetSections.Asset);                    
                }
            }
            else
            {
                // For a new record the fresh id becomes the asset id and entity id, or the task
                // id, and it is cached along with any task or parent passed in.
                isNew = true;

                if (_assetMode == (int)AssetSections.Asset)
                {
                    _assetId = newAMId.ToString();
                    _assetEntityId = newAMId.ToString();
                    
                    ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_assetEntityId), _assetMode);
                    
                    if (_taskId != "0")
                    {
                        ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_taskId), (int)AssetSections.Task);
                    }
                }
                else if (_assetMode == (int)AssetSections.Task) //here creating new task, need to cache the parentAssetId
                {
                    _taskId = newAMId.ToString();
                    
                    ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_taskId), _assetMode);
                    
                    if(_parentAssetId != "0")
                        ZALROBEX.Core.DAL.AssetData.CacheAM(this, Convert.ToInt64(_parentAssetId), (int) AssetSections.Asset);
                }
            }

            // Ids travel as longs except ParentAssetId, which stays a string; AMGUID is set only
            // for new records and is empty otherwise.
            Intent intent = new Intent(Activity, typeof(FAM));
            string AMGUID = System.Guid.NewGuid().ToString();

            intent.PutExtra("AssetMode", _assetMode);
            intent.PutExtra("IsNew",isNew);
            intent.PutExtra("TaskID", Convert.ToInt64(_taskId));
            intent.PutExtra("AssetID", Convert.ToInt64(_assetId));
            intent.PutExtra("AssetEntityID", Convert.ToInt64(_assetEntityId));
            intent.PutExtra("AMGUID", isNew ? AMGUID : "");
            intent.PutExtra("ParentAssetId", _parentAssetId);
            StartActivity(intent);

            // Set once the editor starts; OnScan ignores codes while it is true.
            Core.BL.GTManager.IsActivityEditting = true;
        }

        public void OnScan(string code)
        {
            // Empty codes are dropped, and so is every code while GTManager.IsActivityEditting is
            // true, which the open routine sets when it starts FAM.
            if (!String.IsNullOrEmpty(code) && !Core.BL.GTManager.IsActivityEditting)
            {
                SearchData(code, true);
            }
        }

        public void SearchData(string barcode,bool IsBarScan)
        {
            // Like the barcode flow of EditAsset, but each branch first checks the server rights
            // and shows a message instead when they are missing.
            if (IsBarScan)
            {
                // Looked up for the field assetMode; a null set, missing tables or no dt_Asset
                // rows mean not found.
                DataSet dt_AM = Core.BL.AssetManager.GetAssetDetailDSByBarcode(this, assetMode, barcode);
                if (dt_AM != null && dt_AM.Tables["dt_Asset"] != null && dt_AM.Tables["dt_Asset"].Rows.Count > 0)
                {
                    long assetEntityId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetEntityId"]);
                }

                if ((dt_AM == null) || (dt_AM.Tables.Count == 0) || (dt_AM.Tables["dt_Asset"] == null) || (dt_AM.Tables["dt_Asset"].Rows.Count == 0))
                {
                    //Not found, could create new asset
                    if (ServerSettings.EnableCreateAsset)
                    {
                        // Confirming creates a new asset record with the code as its tag number,
                        // the same steps as in EditAsset.
                        AL.MessageBox.Confirm(Activity, Resources.GetString(Resource.String.barcode_not_recognized),
                        "The Asset is not in our system. \nDo you want to create a new Asset? \nYou have to confirm the asset is not logged in system yet, \notherwise duplicated asset record will be created. ",   
                        result =>
                        {
                            if (result == AL.DialogResult.OK)
                            {
                                long newAssetId = ZALROBEX.Core.DAL.AssetData.GetNewAMID(this, (int)AssetSections.Asset);
                                long newAssetEntityId = newAssetId;

                                if (barcode != "")//assign barcode value to barcode field
                                {
                                    int TypeIdOfUpdatedItem = Convert.ToInt32(ZALROBEX.Core.DAL.AssetData.GetTypeValue(this, newAssetEntityId, 0, (int)AssetSections.Asset));
                                    int updatedItemId = ZALROBEX.Core.DAL.AssetData.GetItemIdByName(this, "Asset Tag Number", TypeIdOfUpdatedItem, (int)AssetSections.Asset);

                                    ZALROBEX.Core.DAL.AssetData.UpdateItemValue(this, TypeIdOfUpdatedItem, updatedItemId, barcode, 1, true, newAssetEntityId, (int)AssetSections.Asset, false);
                                }

                                EditAsset(newAssetId, newAssetEntityId, true);
                                ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, assetMode, barcode, 30, 30, barcode);
                                searchText.Text = barcode;
                                amCompleteTSKInList.Value = 30;
                                amTaskSearchType.Value = 0;
                            }
                        });
                    }
                    else
                    {
                        AL.MessageBox.Show(Activity, "The Asset is not in our system. ");
                    }
                    
                }
                else if ((dt_AM.Tables["dt_task"].Rows.Count == 0) && (dt_AM.Tables["dt_Asset"].Rows.Count > 0))
                {
                    if (ServerSettings.EnableCreateTask)
                    {
                        //find the asset, but no task related found, then create self-maintenance by install task
                        AL.MessageBox.Confirm(Activity, "", "The Asset is found in our system. \nDo you want to create self-initiated New Installation task? \nThe asset data will be filled into the task. ",
                        result =>
                        {
                            if (result == AL.DialogResult.OK)
                            {
                                long assetId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetId"]);
                                long assetEntityId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetEntityId"]);//Asset_Entity_Id
                                long entityOriginalId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["EntityOriginId"]);

                                long newTaskId = ZALROBEX.Core.DAL.AssetData.GetNewAMID(this, (int)AssetSections.Task);                              

                                int typeId = Convert.ToInt32(ZALROBEX.Core.DAL.AssetData.GetTypeValue(this, assetEntityId, 0, (int)AssetSections.Asset));
                                
                                string guid = System.Guid.NewGuid().ToString();

                                int TSK_TYPE_Id = ZALROBEX.Core.DAL.AssetData.GetTaskTypeIdByName(this, "Maintenance - New Installation");
                                
                                // Before opening, the looked-up rows are written to mobile data
                                // with an extra true argument, unlike the matching call in
                                // EditAsset.
                                ZALROBEX.Core.DAL.AssetData.CreateUpdateTask(this, assetId, assetEntityId, typeId, newTaskId, TSK_TYPE_Id, "", guid, entityOriginalId);

                                //open the task editing detailed field
                                ZALROBEX.Core.DAL.AssetData.UpdateMobileAMData(this, dt_AM, (int)AssetSections.Asset,true);
                                EditAsset("0", newTaskId.ToString(), (int)AssetSections.Task, assetEntityId.ToString(), assetEntityId.ToString(), false);

                                ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, assetMode, barcode, 30, 30, barcode);
                                searchText.Text = barcode;
                                amCompleteTSKInList.Value = 30;
                                amTaskSearchType.Value = 0;
                            }
                        });
                    }
                    else
                    {
                        AL.MessageBox.Show(Activity, "The new task can't be created by you. Please contact with your administrator.");
                    }
                }
                else //find asset with task related
                {
                    int taskCount = dt_AM.Tables["dt_Task"].Rows.Count;

                    if (taskCount == 1)//only one task, open it.
                    {
                        // Opening the single task needs view or edit rights for tasks.
                        if (ServerSettings.EnableViewTask || ServerSettings.EnableEditTask)
                        {
                            long task_Id = Convert.ToInt64(dt_AM.Tables["dt_Task"].Rows[0]["TSK_Id"]);
                            long assetEntityId = Convert.ToInt64(dt_AM.Tables["dt_Asset"].Rows[0]["AssetEntityId"]);

                            // The term is saved under the asset section here, whatever the current
                            // mode is.
                            ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, (int)AssetSections.Asset, barcode, 30, 30, barcode);
                            searchText.Text = barcode;
                            amCompleteTSKInList.Value = 30;
                            amTaskSearchType.Value = 0;

                            ZALROBEX.Core.DAL.AssetData.UpdateMobileAMData(this, dt_AM, (int)AssetSections.Asset,true);
                            EditAsset("0", task_Id.ToString(), (int)AssetSections.Task, assetEntityId.ToString(), "0", false);
                        }
                        else
                        {
                            AL.MessageBox.Show(Activity, "The relative task can't be opened by you. Please contact with your administrator");
                        }
                    }
                    else if (taskCount > 1)
                    {
                        //open the asset tab and search it plus all the task about it.
                        ShowMessage("There are more than one task containing the asset, please check them and choose one to open. ");

                        ZALROBEX.Core.DAL.AssetData.SetAssetSearchTerm(this, (int)AssetSections.Asset, barcode, 30, 30, barcode);
                        searchText.Text = barcode;
                        amCompleteTSKInList.Value = 30;
                        amTaskSearchType.Value = 0;
                        ZALROBEX.Core.DAL.AssetData.UpdateMobileAMData(this, dt_AM, (int)AssetSections.Asset,true);

                        // Rebinds the current mode's list; unlike EditAsset, AssetMode is not
                        // switched to tasks here.
                        BindData();

                        // OrderBy with a constant key keeps the dictionary's enumeration order, so
                        // the first key enumerated becomes the selected section shown on
                        // AssetButton.
                        int nodeToClick = assetMenuItems.OrderBy(m => 1).First().Key;

                        assetResId = nodeToClick;

                        AssetButton.Text = Resources.GetString(assetResId);
                    }
                }

            }
            else
            {
                ReBindData(AssetData.GetAllAM(this, AssetMode));
            }
        }

        
        private void InitDetailView(int completed, int searchType)
        {
            // Builds the filter panel: a label and combo for the task search type, then a label
            // and combo for the completed option, each combo bound to an AssetOptions list through
            // its Name and Value fields.
            detailView = AL.RescoHelper.CreateDetailView(Activity);

            AL.RescoHelper.AddLabel(Activity, detailView, "Tasks");
            amTaskSearchType = AL.RescoHelper.AddComboBox(Activity, detailView, "dSearchType", "", "Name", "Value");
            AL.RescoHelper.AddLabel(Activity, detailView, "Completed In");
            amCompleteTSKInList = AL.RescoHelper.AddComboBox(Activity, detailView, "dComplete", "", "Name", "Value");
            amCompleteTSKInList.DataSource = AssetOptions.IdentifyTskOption;
            amTaskSearchType.DataSource = AssetOptions.IdentityTaskSearchType;

            // The saved value is applied only when options exist and the combo has no selection
            // yet; values are given as strings, and SetSearchTerm parses Value back with
            // Convert.ToInt32.
            if (AssetOptions.IdentifyTskOption.Count > 0 && amCompleteTSKInList.SelectedIndex == -1)
            {
                amCompleteTSKInList.Value = completed.ToString();
            }

            if (AssetOptions.IdentityTaskSearchType.Count > 0 && amTaskSearchType.SelectedIndex == -1)
            {
                amTaskSearchType.Value = searchType.ToString();
            }

            // Two groups of two items, one label and one combo each; the panel then goes into
            // controlPanel, which must already be found.
            detailView.SetupGroups(new int[] { 2, 2 });            
            controlPanel.AddView(detailView);
        }

        private void InitAssetMenu()
        {
            // Rebuilt on each view creation; a section chosen earlier in this fragment instance
            // keeps its resource id and button text.
            assetMenuItems = new Dictionary<int, int>();
            assetMenuItems.Add(Resource.String.amMenu_asset, (int)AssetSections.Asset);
            assetMenuItems.Add(Resource.String.amMenu_task, (int)AssetSections.Task);

            if (assetResId != 0)
            {
                AssetButton.Text = Resources.GetString(assetResId);
            }
            else if (assetMenuItems.Count > 0)
            {
                // With no earlier choice, the key with the lowest section value becomes the
                // selected section.
                assetResId = assetMenuItems.OrderBy(m => m.Value).First().Key;
                AssetButton.Text = Resources.GetString(assetResId);
            }
            else
            {
                AssetButton.Visibility = ViewStates.Gone;
                SelectButton.Visibility = ViewStates.Gone;
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // The section menu uses group 10, each item with its string resource id as both id and
            // title and its section value as order; row menus use group 20.
            if (v.Id == Resource.Id.SelectButton)
            {
                foreach (KeyValuePair<int, int> item in assetMenuItems)
                {
                    menu.Add(10, item.Key, item.Value, item.Key);
                }
            }
            else if (v.Id == Resource.Id.amList)
            {
                // Row actions by right: view (order 1) needs view or edit rights for the mode, new
                // task (2) needs task create rights, and decommission (4) is offered only for
                // assets with that right.
                Dictionary<int, int> detailMenuItems = new Dictionary<int, int>();
                
                if (AssetMode == (int)AssetSections.Asset)
                {
                    if (ServerSettings.EnableViewAsset || ServerSettings.EnableEditAsset)
                    {
                        detailMenuItems.Add(Resource.String.amMenu_view, 1);
                    }
                }
                else if (AssetMode == (int)AssetSections.Task)
                {
                    if (ServerSettings.EnableViewTask || ServerSettings.EnableEditTask)
                    {
                        detailMenuItems.Add(Resource.String.amMenu_view, 1);
                    }
                }

                if (ServerSettings.EnableCreateTask)
                {
                    detailMenuItems.Add(Resource.String.amMenu_new, 2);
                }

                

                if (assetMode == (int) AssetSections.Asset)
                {
                    if (ServerSettings.EnableDecommissionAsset)
                    {
                        detailMenuItems.Add(Resource.String.amMenu_demission, 4);
                    }                           
                }
                

                foreach (KeyValuePair<int, int> item in detailMenuItems)
                {
                    menu.Add(20, item.Key, item.Value, item.Key);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var itemId = item.ItemId;

            long assetId = 0;

            // Section items switch the mode using the order set in OnCreateContextMenu, then
            // rebind and refresh the buttons; the other items act on the row at
            // assetList.CheckedItemPosition.
            if (itemId == Resource.String.amMenu_asset || itemId == Resource.String.amMenu_task || itemId == Resource.String.amMenu_decommissioned)
            {
                assetResId = item.ItemId;
                AssetMode = item.Order;
                AssetButton.Text = Resources.GetString(assetResId);

                BindData();
                EnableButtons(true);
            }
            else if (itemId == Resource.String.amMenu_view)
            {
                // Assets open by AssetId and AssetEntityId from the row; tasks open by TSK_Id,
                // with the parent asset looked up from the task.
                if (AssetMode == (int)AssetSections.Asset)
                {
                    long assetId1 = Convert.ToInt64(adapter[assetList.CheckedItemPosition]["AssetId"]);
                    long assetEntityId = Convert.ToInt64(adapter[assetList.CheckedItemPosition]["AssetEntityId"]);
                    EditAsset(assetId1, assetEntityId);
                }
                else
                {
                    long taskId = Convert.ToInt64(adapter[assetList.CheckedItemPosition]["TSK_Id"]);
                    long assetId1 = ZALROBEX.Core.DAL.AssetData.GetAssetIdByTaskId(this, taskId);
                    long parentAssetId = ZALROBEX.Core.DAL.AssetData.GetParentAssetIdByTaskId(this, taskId);
                    EditAsset("0", taskId.ToString(), (int)AssetSections.Task, parentAssetId.ToString(), "0",false);
                }
            }
            else if (itemId == Resource.String.amMenu_new)
            {
                // The new task's parent is the row's entity id for assets, or the asset found from
                // the row's task in task mode.
                if (AssetMode == (int)AssetSections.Asset)
                {
                    assetId = Convert.ToInt64(adapter[assetList.CheckedItemPosition]["AssetEntityId"]);
                }
                else
                {
                    assetId = ZALROBEX.Core.DAL.AssetData.GetAssetIdByTaskId(this, Convert.ToInt64(adapter[assetList.CheckedItemPosition]["TSK_Id"]));
                }
                EditAsset("0", "0", (int)AssetSections.Task, assetId.ToString(),"0",false);
            }
            else if (itemId == Resource.String.barcodeMenuBarcode)
            {
                    EnableScanButton(false);
                    ScanManager.ScanBarcode(Activity, this);                
            }                        
            else if (itemId == Resource.String.amMenu_demission)
            {
                // The row's entity id is read before the dialog; the asset is decommissioned with
                // the current time only after OK.
                assetId = Convert.ToInt64(adapter[assetList.CheckedItemPosition]["AssetEntityId"]);                

                AL.MessageBox.Confirm(Activity,Resources.GetString(Resource.String.barcode_not_recognized),"Are you sure to decommission the Asset? ",
                result => 
                {
                    if (result == AL.DialogResult.OK)
                    {
                        AssetData.DemissionAsset(this, assetId, DateTime.Now);
                    }
                });
            }
            

            return base.OnContextItemSelected(item);
        }
    }
}
