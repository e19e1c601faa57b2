/*
 * Shows one dynamic form section of an asset or task screen inside a Resco DetailView. The
 * constructor packs the section parameters into the Arguments bundle, and OnCreate unpacks them
 * into fields. OnCreateView then loads the section definitions and stored values through AssetData
 * into a DynamicForm, builds the form and binds it as the DetailView's data source. When an asset
 * section sits inside a task, a row of buttons opens context menus that search for assets or
 * auto-fill values, and picking an entry swaps the form's option and text tables and reloads them.
 * Saving runs through OnUpdateData, which refuses a duplicate asset tag before writing with
 * AssetData.UpdateAMDetail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Android.Views.Animations;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.DAL;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;
using Resco.Controls.DetailView;

namespace ZALROBEX.Screens.Asset
{
    /// <summary>
    /// Fragment for one form page. The owner of the stored values is AssetEntityID in asset mode
    /// and TaskID in other modes, or ParentAssetId once an asset has been picked inside a task.
    /// </summary>
    public class FAM_DynamicSection : BaseFragment
    {
        /// <summary>
        /// Created anew in each OnCreateView and kept when BindAssetData swaps the form, so the
        /// form that BindAssetData builds draws into the same view.
        /// </summary>
        DetailView detailView;
        /// <summary>
        /// Holds the section definitions (SSection, SElement, SOption, SOptionElement) and the
        /// values (DOption, DText). OnDestroyView disposes it and sets it to null, and methods that
        /// check for null then do nothing.
        /// </summary>
        DynamicForm df;
        #region Properties
        /// <summary>
        /// Filled from the "ReadOnlyItemsId" argument and keeps -1 when the fragment has no
        /// arguments.
        /// </summary>
        int ReadOnlyItemId = -1;

        string m_Title = "";

        public DynamicForm Df
        {
            get
            {
                return this.df;
            }
        }

        /// <summary>
        /// Replaced by the AssetId of the asset picked from the search menu, and passed to
        /// ExistedAssetTagNumber during the duplicate-tag check.
        /// </summary>
        long AssetID;

        long AssetEntityID;

        long TaskID;
        /// <summary>
        /// Write-only, so the host can change the entity that reloadDynamicForm, RefreshAssetData
        /// and the tag check read from.
        /// </summary>
        public long SetParentAssetId { set { this.ParentAssetId = value; } }

        /// <summary>
        /// Compared against AssetSections.Asset and AssetSections.Task to choose the owner id and
        /// which buttons to show.
        /// </summary>
        int AssetMode;

        /// <summary>
        /// Passed to BuildForm unless the section is a location. BindAssetData and the search-menu
        /// pick overwrite it together with sectionId.
        /// </summary>
        int typeId;

        int sectionId;

        /// <summary>
        /// Passed to BuildForm. A value of 1 starts the section clean, and any other value marks it
        /// changed right away.
        /// </summary>
        int addNum;

        bool isLocation;

        /// <summary>
        /// Entity id of the asset chosen inside a task. A value of 0 or less means none is chosen
        /// yet, and OnCreateView then offers the type menu.
        /// </summary>
        long ParentAssetId;

        public bool IsAssetSectionInTask;

        /// <summary>
        /// Wraps isEditable, which starts true.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return this.isEditable;
            }
            set
            {
                this.isEditable = value;
            }
        }

        /// <summary>
        /// Raised by AssetSearchChanged when the search kind is 2. The handler receives an empty
        /// EventArgs.
        /// </summary>
        public event EventHandler DynAssetScan;

        bool isEditable = true;

        int _readOnlyItemId = -1;

        /// <summary>
        /// Set in OnFocus and cleared in Refresh.
        /// </summary>
        bool needUpdate;

        public bool SearchInVisibled;

        /// <summary>
        /// The search and type controls below are found in OnCreateView. Which of them stay visible
        /// depends on the mode, as set out there.
        /// </summary>
        Button DynTypeButton;
        Button DynSelectButton;
        EditText DynsearchText;
        Button DynSearchTypeButton;
        Button DynSearchSelectButton;
        RelativeLayout DynDetailPanel;
        #endregion

        /// <summary>
        /// Android re-creates fragments through the parameterless constructor and restores the
        /// Arguments bundle, so OnCreate still gets the values when the fragment is rebuilt this
        /// way.
        /// </summary>
        public FAM_DynamicSection()
        {
        }
        //  ---- Add Section  -- ---//
        public FAM_DynamicSection(long AssetID, long AssetEntityID, long TaskID, int AssetMode, int typeId, int sectionId, 
            int addNum, bool isLocation, string title, long _parentAssetId, int _readonlyItemId, bool _assetInTask)
        {
            // These keys must match the ones OnCreate reads, for example "Type_ID", "Section_ID"
            // and "ReadOnlyItemsId".
            var arguments = new Bundle();
            arguments.PutLong("AssetID", AssetID);
            arguments.PutLong("AssetEntityID", AssetEntityID);
            arguments.PutLong("TaskID", TaskID);
            arguments.PutInt("AssetMode", AssetMode);
            arguments.PutInt("Type_ID", typeId);
            arguments.PutInt("Section_ID", sectionId);
            arguments.PutInt("Add_Num", addNum);
            arguments.PutBoolean("IsLocation", isLocation);
            arguments.PutString("Title", title);
            arguments.PutLong("ParentAssetId", _parentAssetId);
            arguments.PutInt("ReadOnlyItemsId", _readonlyItemId);
            arguments.PutBoolean("IsAssetSectionInTask", _assetInTask);

            this.Arguments = arguments;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With no arguments, every field keeps its default: ids 0, flags false, ReadOnlyItemId
            // -1 and an empty title.
            if (this.Arguments != null)
            {
                this.AssetID = this.Arguments.GetLong("AssetID");
                this.AssetEntityID = this.Arguments.GetLong("AssetEntityID");
                this.TaskID = this.Arguments.GetLong("TaskID");
                this.AssetMode = this.Arguments.GetInt("AssetMode");
                this.typeId = this.Arguments.GetInt("Type_ID");
                this.sectionId = this.Arguments.GetInt("Section_ID");
                this.addNum = this.Arguments.GetInt("Add_Num");
                this.isLocation = this.Arguments.GetBoolean("IsLocation");
                this.m_Title = this.Arguments.GetString("Title");
                this.ParentAssetId = this.Arguments.GetLong("ParentAssetId");
                this.ReadOnlyItemId = this.Arguments.GetInt("ReadOnlyItemsId");
                this.IsAssetSectionInTask = this.Arguments.GetBoolean("IsAssetSectionInTask");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.detailView = RescoHelper.CreateDetailView(Activity);
            this.df = new DynamicForm(this, detailView);
            // StopWatch.Stop is called twice after this single Start. The first figure covers
            // loading the section data and the second covers the whole setup, including LoadData
            // and SetupGroups.
            StopWatch.Start();
            // Page name is "p" followed by the section id, for example section 12 gives "p12".
            this.df.PageName = "p" + this.sectionId.ToString();
            // Loads the four definition tables for this type and section. BuildForm uses them to
            // lay out the controls.
            this.df.SSection = AssetData.GetSctn(this, this.typeId, this.sectionId, this.AssetMode);
            this.df.SElement = AssetData.GetElementBySctn(this, this.typeId, this.sectionId, this.AssetMode);
            this.df.SOption = AssetData.GetOptionBySctn(this, this.sectionId, this.AssetMode);
            this.df.SOptionElement = AssetData.GetSelected_ElementBySctn(this, this.sectionId, this.AssetMode);
            // Asset mode keys the stored values by AssetEntityID, and every other mode keys them
            // by TaskID.
            if (this.AssetMode == (int)AssetSections.Asset)
            {
                this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.AssetEntityID, this.sectionId, true, this.AssetMode);
                this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.AssetEntityID, this.sectionId, true, this.AssetMode);
                this.df.Owner_ID = this.AssetEntityID;

                // Location sections pass the fixed -999 to BuildForm in place of typeId.
                if (isLocation)
                    this.df.BuildForm(-999, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
                else
                    this.df.BuildForm(this.typeId, this.addNum, ServerSettings.AllowEmptyForDropdownControl);

            }
            else
            {
                this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.TaskID, this.sectionId, true, this.AssetMode);
                this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.TaskID, this.sectionId, true, this.AssetMode);
                this.df.Owner_ID = this.TaskID;
                if (isLocation)
                    this.df.BuildForm(-999, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
                else
                    this.df.BuildForm(this.typeId, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
            }

            StopWatch.Stop(this, "Load IR Dynamic section data in {0} ms");
            // LoadData and SetupGroups run on the built form before it becomes the DataSource, so
            // the view's first bind shows the filled and grouped fields.
            this.df.LoadData();
            this.df.SetupGroups();
            this.detailView.DataSource = this.df;
            StopWatch.Stop(this, "Load IR Dynamic section all in {0} ms");
            // The IsChanged setter also writes DetailView.IsDirty. A section with addNum other
            // than 1 is marked changed, so the next save passes true to UpdateAMDetail even
            // without edits.
            if (this.addNum == 1)
            {
                this.IsChanged = false;
            }
            else
            {
                this.IsChanged = true;
            }
            // Inflated without a parent. The host attaches the returned view.
            View _view = inflater.Inflate(Resource.Layout.FAM_DynamicSection, null);

            DynDetailPanel = _view.FindViewById<RelativeLayout>(Resource.Id.DynDetailPanel);
            DynsearchText = _view.FindViewById<EditText>(Resource.Id.DynsearchText);

            DynTypeButton = _view.FindViewById<Button>(Resource.Id.DynTypeButton);
            DynSelectButton = _view.FindViewById<Button>(Resource.Id.DynSelectButton);
            // Both type buttons start disabled. DynTypeButton only carries the chosen type name,
            // which the search menus read back through assetTypeItems.
            DynTypeButton.Enabled = false;
            DynSelectButton.Enabled = false;
            DynSearchTypeButton = _view.FindViewById<Button>(Resource.Id.DynSearchTypeButton);
            DynSearchSelectButton = _view.FindViewById<Button>(Resource.Id.DynSearchSelectButton);

            DynDetailPanel.AddView(this.detailView);
            // Buttons appear only for task mode or an asset section inside a task. A location
            // keeps the search box (250 dp) and a search-icon button. An in-task asset with no
            // parent asset yet gets the type menu, a 150 dp box and a more-icon button. Every
            // other case hides all five controls.
            if ((this.AssetMode == (int)AssetSections.Task) || this.IsAssetSectionInTask)
            {
                if (isLocation)
                {
                    DynTypeButton.Visibility = ViewStates.Gone;
                    DynSelectButton.Visibility = ViewStates.Gone;
                    DynSearchTypeButton.Visibility = ViewStates.Gone;
                    DynsearchText.LayoutParameters.Width = dpToPx(250);
                    DynSearchSelectButton.SetBackgroundResource(Resource.Drawable.ic_search_black);
                }
                else
                {
                    if (this.IsAssetSectionInTask && this.ParentAssetId <= 0)
                    {
                        // Seeding assetTypeResId with the section id makes InitAssetTypeMenu label
                        // the button with the type whose Type_ID equals this section id.
                        this.assetTypeResId = this.sectionId;
                        this.InitAssetTypeMenu();
                        DynsearchText.LayoutParameters.Width = dpToPx(150);
                        DynSearchSelectButton.SetBackgroundResource(Resource.Drawable.ic_ic_more_black);
                    }
                    else
                    {
                        DynTypeButton.Visibility = ViewStates.Gone;
                        DynSelectButton.Visibility = ViewStates.Gone;
                        DynsearchText.Visibility = ViewStates.Gone;
                        DynSearchTypeButton.Visibility = ViewStates.Gone;
                        DynSearchSelectButton.Visibility = ViewStates.Gone;
                    }
                }
            }
            else
            {
                DynTypeButton.Visibility = ViewStates.Gone;
                DynSelectButton.Visibility = ViewStates.Gone;
                DynsearchText.Visibility = ViewStates.Gone;
                DynSearchTypeButton.Visibility = ViewStates.Gone;
                DynSearchSelectButton.Visibility = ViewStates.Gone;
            }

            // A registered context menu normally opens on a long press, so the click handlers
            // below open it on a plain tap as well.
            RegisterForContextMenu(DynSelectButton);
            RegisterForContextMenu(DynSearchSelectButton);
            RegisterForContextMenu(DynSearchTypeButton);

            SetHasOptionsMenu(true);
            
            DynSelectButton.Click += (sender, args) => {
                this.Activity.OpenContextMenu(DynSelectButton);
            };

            DynSearchSelectButton.Click += (sender, args) => {
                this.Activity.OpenContextMenu(DynSearchSelectButton);
            };

            DynSearchTypeButton.Click += (sender, args) => {
                this.Activity.OpenContextMenu(DynSearchTypeButton);
            };
            return _view;
        }

        /// <summary>
        /// Converts density-independent pixels to pixels with rounding, for example 250 dp at
        /// density 1.5 gives 375 px and at 2.0 gives 500 px.
        /// </summary>
        private int dpToPx(int dp)
        {
            float density = this.Activity.Resources.DisplayMetrics.Density;
            return (int)Math.Round(dp * density);
        }

        /// <summary>
        /// Maps each asset type name to its Type_ID. It stays null until InitAssetTypeMenu runs,
        /// and the context-menu code reads it for the select and search-type buttons.
        /// </summary>
        Dictionary<string, int> assetTypeItems;
        int assetTypeResId = 0;

        /// <summary>
        /// Fills assetTypeItems from AssetData.GetType for asset mode and sets the type button's
        /// label. Two types with the same Name make Dictionary.Add throw ArgumentException.
        /// </summary>
        private void InitAssetTypeMenu()
        {
            assetTypeItems = new Dictionary<string, int>();

            foreach (DataRow row in AssetData.GetType(this, (int)AssetSections.Asset).Rows)
            {
                assetTypeItems.Add(row["Name"].ToString(), Convert.ToInt32(row["Type_ID"]));
            }

            if (assetTypeResId != 0)
            {
                // If no type has this id, FirstOrDefault returns a default pair whose Key is null,
                // so the button text is set to null.
                DynTypeButton.Text = assetTypeItems.FirstOrDefault(m => m.Value == assetTypeResId).Key;
            }
            else
            {
                if (assetTypeItems.Count != 0)
                {
                    // With no type chosen yet, the name that sorts first wins, for example
                    // {"Pump": 7, "Crane": 3} gives "Crane" and id 3.
                    assetTypeResId = assetTypeItems.OrderBy(m => m.Key).First().Value;
                    DynTypeButton.Text = assetTypeItems.FirstOrDefault(m => m.Value == assetTypeResId).Key;
                }
                else
                {
                    // Without any asset types there is nothing to choose, so both type buttons are
                    // hidden.
                    DynTypeButton.Visibility = ViewStates.Gone;
                    DynSelectButton.Visibility = ViewStates.Gone;
                }
            }
        }

        Dictionary<string, int> dynSearchItems;
        int dynSearchResId = 0;
        
        /// <summary>
        /// Builds the search-kind choices: value 0 looks up an asset in the library and value 1
        /// auto-fills. Location sections get only auto-fill.
        /// </summary>
        private void InitDynSearchMenu()
        {
            dynSearchItems = new Dictionary<string, int>();
            if(!isLocation)
            {
                dynSearchItems.Add("Find Asset from Library", 0);
                dynSearchItems.Add("Asset Auto Fill", 1);
            }
            else
            {
                dynSearchItems.Add("Auto Fill", 1);
            }

            if (dynSearchResId != 0)
            {
                DynSearchTypeButton.Text = dynSearchItems.FirstOrDefault(m => m.Value == dynSearchResId).Key;
            }
            else
            {
                if (dynSearchItems.Count != 0)
                {
                    // With no prior choice, the alphabetically first label is taken: "Asset Auto
                    // Fill" sorts before "Find Asset from Library", so the id becomes 1. The
                    // single location entry also gives 1.
                    dynSearchResId = dynSearchItems.OrderBy(m => m.Key).First().Value;
                    DynSearchTypeButton.Text = dynSearchItems.FirstOrDefault(m => m.Value == dynSearchResId).Key;
                }
                else
                {
                    DynSearchSelectButton.Visibility = ViewStates.Gone;
                    DynSearchTypeButton.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Re-reads the option and text values owned by ParentAssetId and reloads them into the
        /// existing form without rebuilding its layout.
        /// </summary>
        public void reloadDynamicForm()
        {
            if (this.df != null)
            {
                this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.ParentAssetId, this.sectionId, true, this.AssetMode);
                this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.ParentAssetId, this.sectionId, true, this.AssetMode);

                this.df.LoadData();
            }
            else
                ResizeFrame();

        }
        /// <summary>
        /// Rebuilds the whole form for another asset entity. It runs the same steps as OnCreateView
        /// but reuses the existing DetailView and passes false as the fourth argument to the detail
        /// loaders. Nothing happens when the form is null or the id is 0.
        /// </summary>
        public void BindAssetData(long _assetEntityId)
        {
            if (this.df != null && _assetEntityId != 0)
            {
                // The old form is disposed before a new one takes over the same DetailView.
                this.df.Dispose();
                if (AssetMode == (int)AssetSections.Asset)
                    this.AssetEntityID = _assetEntityId;
                else
                    this.ParentAssetId = _assetEntityId;

                // The entity's type is looked up, and the section id is set equal to it, so the
                // page name and definitions follow the asset's type.
                this.typeId = AssetData.GetTypeValue(this, _assetEntityId, this.TaskID, (int)AssetSections.Asset);
                this.sectionId = this.typeId;
                this.df = new DynamicForm(this, this.detailView);
                StopWatch.Start();
                this.df.PageName = "p" + this.sectionId.ToString();
                this.df.SSection = AssetData.GetSctn(this, this.typeId, this.sectionId, this.AssetMode);
                this.df.SElement = AssetData.GetElementBySctn(this, this.typeId, this.sectionId, this.AssetMode);
                this.df.SOption = AssetData.GetOptionBySctn(this, this.sectionId, this.AssetMode);
                this.df.SOptionElement = AssetData.GetSelected_ElementBySctn(this, this.sectionId, this.AssetMode);

                if (AssetMode == (int)AssetSections.Asset)
                {
                    this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.AssetEntityID, this.sectionId, false, this.AssetMode);
                    this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.AssetEntityID, this.sectionId, false, this.AssetMode);
                    this.df.Owner_ID = this.AssetEntityID;

                    if (isLocation)
                        this.df.BuildForm(-999, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
                    else
                        this.df.BuildForm(this.typeId, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
                }
                else
                {
                    this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.TaskID, this.sectionId, false, this.AssetMode);
                    this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.TaskID, this.sectionId, false, this.AssetMode);
                    this.df.Owner_ID = this.TaskID;
                    if (isLocation)
                        this.df.BuildForm(-999, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
                    else
                        this.df.BuildForm(this.typeId, this.addNum, ServerSettings.AllowEmptyForDropdownControl);
                }
                StopWatch.Stop(this, "Load IR Dynamic section data in {0} ms");
                this.df.LoadData();
                this.df.SetupGroups();

                this.detailView.DataSource = this.df;
                StopWatch.Stop(this, "Load IR Dynamic section all in {0} ms");
                if (this.addNum == 1)
                {
                    this.IsChanged = false;
                }
                else
                {
                    this.IsChanged = true;
                }
            }
        }
        public void ResizeFrame()
        {
        }

        /// <summary>
        /// Disposing and clearing df here makes the null checks in reloadDynamicForm,
        /// BindAssetData, OnUpdateData and Update skip work after the view is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (this.df != null)
            {
                this.df.Dispose();
                this.df = null;
            }
        }

        public override void OnFocus()
        {
            base.OnFocus();
            this.needUpdate = true;
        }

        /// <summary>
        /// Each pause triggers the base UpdateData, so edits are saved when the user leaves the
        /// fragment.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            this.UpdateData();
        }

        /// <summary>
        /// Ends any editing still in progress in the DetailView before the data is saved, so the
        /// value being typed is included.
        /// </summary>
        public override void BeforeUpdateData()
        {
            if (this.detailView != null)
                this.detailView.FinishEditing();

        }

        /// <summary>
        /// Returns false when the form's own SaveData fails or the asset tag already belongs to
        /// another asset. In either case nothing is written. With no form it returns true.
        /// </summary>
        public override bool OnUpdateData()
        {
            if (this.df != null)
            {
                if (!this.df.SaveData())
                    return false;

                // The tag check runs for plain asset sections and for asset sections inside a
                // task. The local typeId holds an entity id: AssetEntityID, or ParentAssetId
                // inside a task.
                if (this.AssetMode == (int)AssetSections.Asset || (this.AssetMode == (int)AssetSections.Task && this.IsAssetSectionInTask))
                {
                    long typeId = this.AssetEntityID;
                    if (this.AssetMode == (int)AssetSections.Task && this.IsAssetSectionInTask)
                        typeId = this.ParentAssetId;

                    // Finds the asset's type, then the item id of that type's "Asset Tag Number"
                    // field, and scans DText for it. If several rows match, the last one wins.
                    int _assetType = Convert.ToInt32(AssetData.GetTypeValue(this, typeId, 0, (int)AssetSections.Asset, false));

                    var sectionId = AssetData.GetItemIdByName(this, "Asset Tag Number", _assetType, (int)AssetSections.Asset);
                    string assetTag = "";
                    foreach (DataRow row in this.df.DText.Rows)
                    {
                        if (row["Item_Id"].ToString() == sectionId.ToString())
                            assetTag = row["Text"].ToString();
                    }

                    // An empty tag skips the duplicate check. A tag that ExistedAssetTagNumber
                    // reports as existing for this AssetID and entity stops the save.
                    if (!string.IsNullOrEmpty(assetTag))
                        if (AssetManager.ExistedAssetTagNumber(this, assetTag, this.AssetID, typeId))
                        {
                            return false;
                        }
                }

                // Writes both value tables under the mode's owner id, passing IsChanged so the
                // data layer knows whether the user changed anything.
                if (this.AssetMode == (int)AssetSections.Asset)
                {
                    AssetData.UpdateAMDetail(this, this.AssetEntityID, this.AssetMode, this.sectionId, this.df.DOption, this.df.DText, this.IsChanged);
                }
                else
                {
                    AssetData.UpdateAMDetail(this, this.TaskID, this.AssetMode, this.sectionId, this.df.DOption, this.df.DText, this.IsChanged);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the values under a caller-chosen document id and mode. It does nothing when
        /// fromCache is true or the form is gone.
        /// </summary>
        public void Update(long docId, int assetMode, bool fromCache)
        {
            if (this.df != null && !fromCache)
            {
                AssetData.UpdateAMDetail(this, docId, assetMode, SectionId, this.df.DOption, this.df.DText, this.IsChanged, fromCache);
            }
        }

        /// <summary>
        /// Can change after construction, because BindAssetData and the search-menu pick reassign
        /// sectionId.
        /// </summary>
        public override int SectionId
        {
            get
            {
                return this.sectionId;
            }
        }

        /// <summary>
        /// While the DetailView exists its IsDirty flag is the value returned. The setter writes
        /// both, so base keeps a value when the view is absent.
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
                if (this.detailView != null) this.detailView.IsDirty = value;
                base.IsChanged = value;
            }
        }

        /// <summary>
        /// Clears the dirty and update flags first, runs the same duplicate-tag check as
        /// OnUpdateData (returning silently if the tag is taken), saves with the changed flag
        /// false, then asks the host to redraw the current section.
        /// </summary>
        public override void Refresh()
        {
            this.IsChanged = false;
            this.needUpdate = false;

            if (this.AssetMode == (int)AssetSections.Asset || (this.AssetMode == (int)AssetSections.Task && this.IsAssetSectionInTask))
            {
                long typeId = this.AssetEntityID;
                if (this.AssetMode == (int)AssetSections.Task && this.IsAssetSectionInTask)
                    typeId = this.ParentAssetId;

                int _assetType = Convert.ToInt32(AssetData.GetTypeValue(this, typeId, 0, (int)AssetSections.Asset, false));

                var sectionId = AssetData.GetItemIdByName(this, "Asset Tag Number", _assetType, (int)AssetSections.Asset);
                string assetTag = "";
                foreach (DataRow row in this.df.DText.Rows)
                {
                    if (row["Item_Id"].ToString() == sectionId.ToString())
                        assetTag = row["Text"].ToString();
                }

                if (!string.IsNullOrEmpty(assetTag))
                    if (AssetManager.ExistedAssetTagNumber(this, assetTag, this.AssetID, typeId))
                    {
                        return;
                    }
            }

            if (this.AssetMode == (int)AssetSections.Asset)
            {
                AssetData.UpdateAMDetail(this, this.AssetEntityID, this.AssetMode, this.sectionId, this.df.DOption, this.df.DText, false);
            }
            else
            {
                AssetData.UpdateAMDetail(this, this.TaskID, this.AssetMode, this.sectionId, this.df.DOption, this.df.DText, false);
            }
            ((ScrollSectionActivity)this.Activity).RefreshCurrentSection(this.df.AddNum);
        }

        #region Dynamic Asset ControlButton

        #region

        /// <summary>
        /// Fills the menu for whichever button opened it. Group 10 lists types, group 30 lists
        /// assets found by search ("EntityId:Name"), and group 50 lists auto-fill entries
        /// ("id:ItemValue"). OnContextItemSelected dispatches on these group numbers.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.DynSelectButton)
            {
                foreach (var item in assetTypeItems)
                {
                    menu.Add(10, item.Value, item.Value, item.Key);
                }
            }
            else if (v.Id == Resource.Id.DynSearchTypeButton)
            {
                if (IsAssetSectionInTask)
                {
                    // The chosen type is found by matching the button's label back to
                    // assetTypeItems. If nothing matches, the default pair gives type id 0.
                    var kvpType = assetTypeItems.FirstOrDefault(m => m.Key == DynTypeButton.Text);
                    var _typeid = kvpType.Value;

                    // Search kind 0 looks up assets by the text in the search box. The type id is
                    // passed as both the type and the section argument.
                    DataSet _searchds = AssetManager.GetAssetFormFillData(this, DynsearchText.Text, 0, _typeid, _typeid, this.AssetMode);
                    foreach (DataRow row in _searchds.Tables[0].Rows)
                    {
                        menu.Add(30, Convert.ToInt32(row["EntityId"].ToString()), Convert.ToInt32(row["EntityId"].ToString()), row["EntityId"].ToString() + ":" + row["Name"].ToString());
                    }
                }
            }
            else if (v.Id == Resource.Id.DynSearchSelectButton)
            {
                // Auto-fill searches by this section's id. For an asset section inside a task that
                // is not a location, the type chosen on the type button is used instead.
                int secId = this.SectionId;
                if (IsAssetSectionInTask && !isLocation)
                {
                    var kvpType = assetTypeItems.FirstOrDefault(m => m.Key == DynTypeButton.Text);
                    secId = kvpType.Value;
                }

                DataSet _searchdataset = AssetManager.GetAssetFormFillData(this, DynsearchText.Text, 1, secId, secId, this.AssetMode);
                foreach (DataRow row in _searchdataset.Tables[0].Rows)
                {
                    // Each entry's id serves as both its item id and its order, so entries are
                    // sorted by id.
                    menu.AddSubMenu(50, Convert.ToInt32(row["id"].ToString()), Convert.ToInt32(row["id"].ToString()), row["id"].ToString() + ":" + row["ItemValue"].ToString());
                }
            }
        }

        /// <summary>
        /// Dispatches on the group id that OnCreateContextMenu assigned, and uses the menu item's
        /// id as the picked entity or entry id.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;
            switch (item.GroupId)
            {
                case 10:
                    var selected = assetTypeItems.FirstOrDefault(m => m.Key == DynTypeButton.Text).Value;
                    break;
                // Loads the picked asset's details, stores them locally, and if the Dt_Asset table
                // has a row, re-points this fragment at that asset and links it to the task.
                case 30://sub menu
                    {
                        int _typeid = assetTypeItems.FirstOrDefault(m => m.Key == DynTypeButton.Text).Value;
                        int _mode = (int)AssetSections.Asset;
                        // Location pickers look the item up in task mode under this section's id,
                        // not under the type chosen on the button.
                        if (isLocation)
                        {
                            _mode = (int)AssetSections.Task;
                            _typeid = this.SectionId;
                        }
                        var _ds = AssetManager.GetSelectItemDetail(this, itemId.ToString(), 0, _mode, _typeid, isLocation);
                        AssetData.UpdateMobileAMData(this, _ds, (int)AssetSections.Asset, true);
                        if (_ds != null && _ds.Tables["Dt_Asset"] != null && _ds.Tables["Dt_Asset"].Rows.Count > 0)
                        {
                            long _assetId = Convert.ToInt64(_ds.Tables["Dt_Asset"].Rows[0]["AssetId"]);
                            long _EntityId = Convert.ToInt64(_ds.Tables["Dt_Asset"].Rows[0]["AssetEntityId"]);
                            long _Originid = Convert.ToInt64(_ds.Tables["Dt_Asset"].Rows[0]["EntityOriginId"]);
                            int _sectionid = Convert.ToInt32(_ds.Tables["Dt_Asset"].Rows[0]["For_Sctn"]);

                            // The picked asset's tag value becomes the stored asset search term
                            // before ResetAssetForTask ties the asset, its entity and its origin
                            // to this task.
                            string tagid = AssetData.GetItemValue(this, "Asset Tag Number",
                                _typeid, _EntityId, (int)AssetSections.Asset);

                            AssetData.SetAssetSearchTerm(this, (int)AssetSections.Asset, tagid, 0, 0, tagid);
                            AssetData.ResetAssetForTask(this, _assetId, _EntityId, _Originid, this.TaskID);
                            // typeId and sectionId both become the asset's For_Sctn. The form is
                            // not rebuilt here; only its value tables are replaced and reloaded.
                            this.typeId = _sectionid;
                            this.sectionId = _sectionid;
                            this.AssetID = _assetId;
                            this.ParentAssetId = _EntityId;
                            this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.ParentAssetId, this.sectionId, false, this.AssetMode);
                            this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.ParentAssetId, this.sectionId, false, this.AssetMode);
                            // The long id is cast to int, and in C#'s default unchecked context
                            // values above int.MaxValue wrap around.
                            this.df.ID = (int)this.ParentAssetId;
                            this.df.Owner_ID = (int)(this.ParentAssetId);

                            this.df.LoadData();
                            // Marking the section changed makes the next save pass true to
                            // UpdateAMDetail.
                            this.IsChanged = true;
                        }

                        break;
                    }

                case 40:
                    {
                        View rootView = DynsearchText.RootView;
                        PopupMenu popup = new PopupMenu(this.Activity, rootView);
                        popup.Menu.Add("aaaa");
                        popup.Menu.Add("bbbb");
                        popup.Show();
                        break;
                    }
                // Auto-fill: it fetches field values for the picked entry and builds new option
                // and text tables with the columns that DOption and DText use, sorting each value
                // by the element type of its field.
                case 50:
                    {
                        int _sectionId = this.SectionId;
                        var _ds = AssetManager.GetSelectItemDetail(this, itemId.ToString(), 1, (int)AssetSections.Task, _sectionId, isLocation);

                        DataTable dtOption = new DataTable();
                        dtOption.Columns.Add("ID", typeof(int));
                        dtOption.Columns.Add("Option_ID", typeof(int));
                        dtOption.Columns.Add("Element_ID", typeof(int));
                        dtOption.Columns.Add("Page_ID", typeof(int));
                        dtOption.Columns.Add("Owner_ID", typeof(long));
                        dtOption.Columns.Add("Item_ID", typeof(int));
                        dtOption.Columns.Add("Add_Num", typeof(int));

                        DataTable dtText = new DataTable();
                        dtText.Columns.Add("ID", typeof(int));
                        dtText.Columns.Add("Text", typeof(string));
                        dtText.Columns.Add("Element_ID", typeof(int));
                        dtText.Columns.Add("Page_ID", typeof(int));
                        dtText.Columns.Add("Owner_ID", typeof(long));
                        dtText.Columns.Add("Item_ID", typeof(int));
                        dtText.Columns.Add("Add_Num", typeof(int));

                        if (_ds != null && _ds.Tables.Count > 0)
                        {
                            int _itemId = 0;
                            string elementType = "";
                            foreach (DataRow row in _ds.Tables[0].Rows)
                            {
                                _itemId = Convert.ToInt32(row["ItemId"]);
                                // Looks up the field's element in SElement by Item_ID. elementType
                                // is declared outside the loop, so a row whose item matches no
                                // element keeps the previous row's type, and only rows before the
                                // first match are skipped.
                                DataRow[] elements = this.df.SElement.Select("Item_ID='" + _itemId.ToString() + "'");
                                if (elements.Length != 0)
                                    elementType = elements[0]["Element_Type"].ToString();

                                if (!string.IsNullOrEmpty(elementType))
                                {
                                    // Choice controls store the value as an Option_ID in the
                                    // option table. Every other element type stores it as text.
                                    if (elementType == "Dropdown Control" || elementType == "Check Box" || elementType == "Radio Box" || elementType == "ListBox" || elementType == "Country DropDown")
                                    {
                                        DataRow optionRow = dtOption.NewRow();
                                        optionRow["ID"] = 0;
                                        optionRow["Option_ID"] = row["FieldValue"];
                                        optionRow["Element_ID"] = row["ElementId"];
                                        optionRow["Page_ID"] = row["Sectionid"];
                                        optionRow["Owner_ID"] = this.ParentAssetId;
                                        // The column was added as "Item_ID". DataRow lookup by
                                        // name ignores case when no other column differs only by
                                        // case, so "Item_Id" reaches it.
                                        optionRow["Item_Id"] = row["ItemId"];
                                        optionRow["Add_Num"] = 1;
                                        dtOption.Rows.Add(optionRow);
                                    }
                                    else
                                    {
                                        DataRow textRow = dtText.NewRow();
                                        textRow["ID"] = 0;
                                        textRow["Text"] = row["FieldValue"];
                                        textRow["Element_ID"] = row["ElementId"];
                                        textRow["Page_ID"] = row["Sectionid"];
                                        textRow["Owner_ID"] = this.ParentAssetId;
                                        textRow["Item_Id"] = row["ItemId"];
                                        textRow["Add_Num"] = 1;
                                        dtText.Rows.Add(textRow);
                                    }
                                }
                            }

                            // The tables are replaced outright, so fields absent from the
                            // auto-fill result end up empty after LoadData.
                            this.df.DOption = dtOption;
                            this.df.DText = dtText;
                            this.df.ID = (int)this.ParentAssetId;
                            this.df.Owner_ID = (int)this.ParentAssetId;

                            this.df.LoadData();
                            this.IsChanged = true;
                        }
                        break;
                    }
                case 20:
                    break;
            }
            // Every case, including unhandled groups, ends by returning the base handler's result.
            return base.OnContextItemSelected(item);
        }

        /// <summary>
        /// Turns search results into submenu entries in group 30. resflag 0 reads the asset-search
        /// columns EntityId and Name, and any other value reads the auto-fill columns id and
        /// itemValue. A repeated id makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public void CreateAssetItemList(DataSet ds, int resflag, IMenuItem item)
        {
            List<string> ls = new List<string>();
            Dictionary<long, string> dls = new Dictionary<long, string>();

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    string tagvalue = "";
                    long tagid = 0;
                    if (resflag == 0)
                    {
                        tagvalue = row["Name"].ToString();
                        tagid = Convert.ToInt64(row["EntityId"]);
                        ls.Add(tagid + ":" + tagvalue);
                        dls.Add(tagid, tagvalue);
                    }
                    else
                    {
                        tagvalue = row["itemValue"].ToString();
                        tagid = Convert.ToInt64(row["id"]);
                        ls.Add(tagid + ":" + tagvalue);
                        dls.Add(tagid, tagvalue);
                    }

                }
            }

            
            if (ls.Count > 0)
            {
                foreach (var dlsi in dls)
                {
                    // The id is cast to int and used as both the item id and its order, so entries
                    // appear sorted by id.
                    item.SubMenu.Add(30, (int)dlsi.Key, (int)dlsi.Key, dlsi.Value);
                }
                item.SubMenu.SetGroupVisible(30, true);
            }
        }

        public void CreateItemSubMenu(IMenuItem mi, List<string> ls, Dictionary<long, string> dls)
        {
        }

        /// <summary>
        /// Reacts only for asset sections inside a task or for locations. Kind 2 raises
        /// DynAssetScan for scanning, and any other kind passes the fetched search results to the
        /// private CreateAssetItemList.
        /// </summary>
        private void AssetSearchControl_AssetSearchChanged(object sender, int e)
        {
            if (this.IsAssetSectionInTask || isLocation)
            {
                DataSet _searchdataset = AssetManager.GetAssetFormFillData(this, this.DynsearchText.Text, e, this.typeId, this.SectionId, this.AssetMode);
                if (e == 2)
                {
                    //qr or OCR
                    if (DynAssetScan != null)
                    {
                        var arg = new EventArgs();
                        this.DynAssetScan(this, arg);
                    }
                }
                else
                {
                    CreateAssetItemList(_searchdataset, e);
                }
            }

        }

        /// <summary>
        /// Reloads the value tables from storage for the current owner: ParentAssetId for an asset
        /// section inside a task, AssetEntityID in asset mode. Other modes leave the form
        /// untouched. A reload marks the section changed.
        /// </summary>
        public void RefreshAssetData()
        {
            if (this.AssetMode == (int)AssetSections.Task && this.IsAssetSectionInTask)
            {
                this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.ParentAssetId, this.SectionId, false, this.AssetMode);
                this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.ParentAssetId, this.SectionId, false, this.AssetMode);

                this.df.ID = (int)this.ParentAssetId;
                this.df.Owner_ID = (int)this.ParentAssetId;

                this.df.LoadData();
                this.IsChanged = true;
            }
            else  if( this.AssetMode == (int)AssetSections.Asset)
            {
                this.df.DOption = AssetData.GetAssetDetailOptionBySctn(this, this.AssetEntityID, this.SectionId, false, this.AssetMode);
                this.df.DText = AssetData.GetAssetDetailTextBySctn(this, this.AssetEntityID, this.SectionId, false, this.AssetMode);

                this.df.ID = (int)this.AssetEntityID;
                this.df.Owner_ID = (int)this.AssetEntityID;

                this.df.LoadData();
                this.IsChanged = true;

            }
        }

        /// <summary>
        /// Reads result rows the same way as the public overload, choosing columns by resflag, but
        /// adds no menu entries.
        /// </summary>
        private void CreateAssetItemList(DataSet ds, int resflag)
        {
            List<string> ls = new List<string>();
            Dictionary<long, string> dls = new Dictionary<long, string>();

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    string tagvalue = "";
                    long tagid = 0;
                    if (resflag == 0)
                    {
                        tagvalue = row["Name"].ToString();
                        tagid = Convert.ToInt64(row["EntityId"]);
                        ls.Add(tagid + ":" + tagvalue);
                        dls.Add(tagid, tagvalue);
                    }
                    else
                    {
                        tagvalue = row["itemValue"].ToString();
                        tagid = Convert.ToInt64(row["id"]);
                        ls.Add(tagid + ":" + tagvalue);
                        dls.Add(tagid, tagvalue);
                    }

                }
            }
        }
        #endregion // All dynamic menu action

        #endregion

    }
}
