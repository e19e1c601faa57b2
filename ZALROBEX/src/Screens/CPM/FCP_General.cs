/*
 * Edits one checkpoint's general details (name, type, code and owner) in a Resco detail view built
 * in code. The checkpoint id comes from the fragment arguments. OnCreateView builds the form and
 * scan menu and loads the cached row, OnResume refreshes the owner name, and OnPause writes name,
 * type and code back through CPData. A change of owner type is saved at once by UpdateOwnerType,
 * apart from the pause-time save. The chosen scan method is written back into the arguments, so a
 * recreated fragment keeps the same scan button label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.AL.Scanner;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using Resco.Controls.DetailView;

namespace ZALROBEX.Screens.CPM
{
    /// <summary>
    /// Passed as the listener to ScanManager; OnScan puts the returned code into the code field and
    /// re-enables the scan button.
    /// </summary>
    public class FCP_General : Shared.BaseFragment, IScanListener
    {
        LinearLayout controlPanel;
        DetailView detailView;
        DetailItemTextBox cpNameText;
        DetailItemTextBox cpCodeText;
        DetailItemComboBox cpTypeList;

        Shared.DetailItemLabel ownerTypeLink;
        DetailItemComboBox ownerTypeList;
        Shared.DetailItemLabel ownerLabelLink;
        DetailItemLink ownerLink;

        Button scanButton;
        Button selectButton;

        /// <summary>
        /// String resource id of the current scan method (ScanBarcode, ScanNfcTag or ScanBeacons),
        /// or 0 when none is chosen; it labels the scan button and picks the scanner in StartScan.
        /// </summary>
        int scanResId;
        /// <summary>
        /// Maps a scan method's string resource id to its server-set mode value (1..8), which also
        /// serves as the context menu order.
        /// </summary>
        Dictionary<int, int> scanMenuItems;

        long checkpointId;
        /// <summary>
        /// BindData fills this row, and BindOwner reads the owner name from it and then sets it to
        /// null, so each later resume fetches the row again.
        /// </summary>
        DataRow cpRow;

        public FCP_General() : base()
        {
        }

        /// <summary>
        /// The id goes into a Bundle rather than only a field because Android restores the
        /// arguments when it recreates the fragment through the parameterless constructor.
        /// </summary>
        public FCP_General(long checkpointId) : base()
        {
            Bundle bundle = new Bundle();
            bundle.PutLong("CheckPointID", checkpointId);
            Arguments = bundle;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                checkpointId = Arguments.GetLong("CheckPointID");
                // Stays 0 (no method chosen) unless StartScan has saved one into the arguments.
                scanResId = Arguments.GetInt("ScanResID", 0);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FCP_General, null);
            controlPanel = view.FindViewById<LinearLayout>(Resource.Id.controlPanel);
            scanButton = view.FindViewById<Button>(Resource.Id.scanButton);
            selectButton = view.FindViewById<Button>(Resource.Id.selectButton);

            // Order matters: InitScanMenu uses the buttons found above, and BindData needs the
            // combo boxes that InitDetailView creates.
            InitDetailView();
            InitScanMenu();
            BindData();

            RegisterForContextMenu(selectButton);
            // Sets the detail view's dirty flag, so the page counts as changed from the start.
            IsChanged = true;
            selectButton.Click += delegate (object sender, EventArgs args)
            {
                Activity.OpenContextMenu(selectButton);
            };
            scanButton.Click += delegate (object sender, EventArgs args)
            {
                StartScan(scanResId);
            };

            // Attached only after BindData has set the initial selections.
            ownerTypeList.Changed += ownerTypeList_Changed;
            ownerLink.Clicked += ownerLink_Clicked;
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            scanButton.Enabled = true;
            // NFC mode 9 turns on tag detection for as long as the page is resumed, and detected
            // tags arrive in OnNfcDetect; modes 1..8 instead put NFC into the scan menu.
            if (ServerSettings.NfcScanMode == 9)
            {
                EnableNfc();
            }
            // Runs on every resume, so the link text follows the cached row after the selection
            // screens started by ownerLink_Clicked return.
            BindOwner();
        }

        public override void OnPause()
        {
            // NFC is turned off before the base pause, and the save runs on every pause.
            DisableNfc();
            base.OnPause();
            UpdateData();
        }

        public override void BeforeUpdateData()
        {
            if (detailView != null)
            {
                detailView.FinishEditing();
            }
        }

        public override bool OnUpdateData()
        {
            string name = cpNameText.Text.Trim();
            // -1 is sent as the type when nothing is selected in the type list.
            int type = -1;
            if (cpTypeList.SelectedIndex != -1)
            {
                type = Convert.ToInt32(cpTypeList.Value);
            }
            string barCode = cpCodeText.Text.Trim();
            // Owner fields are not written here; UpdateOwnerType saves them when the owner type
            // changes.
            CPData.UpdateCheckpoint(this, checkpointId, name, type, barCode);
            return true;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.selectButton)
            {
                // Group 10 lets OnContextItemSelected recognise these items. The item id and the
                // title are both the string resource id, and the order is the mode value, so lower
                // mode numbers are listed first.
                foreach (KeyValuePair<int, int> item in scanMenuItems)
                {
                    menu.Add(10, item.Key, item.Value, item.Key);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.GroupId == 10)
            {
                // The item id is the scan method's string resource id, which is what StartScan
                // expects.
                StartScan(item.ItemId);
            }
            return base.OnContextItemSelected(item);
        }

        public override void OnNfcDetect(string tagId)
        {
            base.OnNfcDetect(tagId);
            // A detected tag id replaces the checkpoint code, just as a scanned code does in
            // OnScan.
            cpCodeText.Text = tagId;
        }

        /// <summary>
        /// Uses the detail view's dirty flag once the view exists and falls back to the base flag
        /// before OnCreateView; the setter keeps both flags in step.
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
                    detailView.IsDirty = value;
                base.IsChanged = value;
            }
        }

        #region UI Events

        private void ownerLink_Clicked(object sender, EventArgs e)
        {
            Intent intent;
            // Value holds Item1 of the selected owner-type tuple.
            OwnerType ownerType = (OwnerType)(int)ownerTypeList.Value;
            // Person and Row share the entity picker and Shift uses the evidence picker; None and
            // any other value open nothing.
            switch (ownerType)
            {
                case OwnerType.Person:
                case OwnerType.Row:
                    intent = new Intent(Activity, typeof(FCP_SelectEntity));
                    intent.PutExtra("CheckpointId", checkpointId);
                    StartActivity(intent);
                    break;
                case OwnerType.Shift:
                    intent = new Intent(Activity, typeof(FCP_SelectEvidence));
                    intent.PutExtra("CheckpointId", checkpointId);
                    StartActivity(intent);
                    break;
            }
        }

        private void ownerTypeList_Changed(object sender, EventArgs e)
        {
            // LoadOwner first updates which owner fields are shown, then UpdateOwnerType saves the
            // new type straight away.
            LoadOwner();
            UpdateOwnerType();
        }

        #endregion

        /// <summary>
        /// Builds five label/editor pairs. SetupGroups with five 2s groups each label with the
        /// control after it, so the order of the Add calls must keep that pattern.
        /// </summary>
        private void InitDetailView()
        {
            detailView = RescoHelper.CreateDetailView(Activity);
            detailView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.FillCheckpointGeneralDetails));
            cpNameText = RescoHelper.AddTextBox(Activity, detailView, "", "");

            RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.Type));
            // Shows TypeName and uses IR_Typ_ID as the value, matching the TCLSection rows that
            // BindData binds.
            cpTypeList = RescoHelper.AddComboBox(Activity, detailView, "", "", "TypeName", "IR_Typ_ID");

            RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.Code));
            cpCodeText = RescoHelper.AddTextBox(Activity, detailView, "", "");

            ownerTypeLink = RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.BelongsTo));
            // Bound to Tuple<int,string>: Item2 is the shown name and Item1 is the OwnerType
            // value.
            ownerTypeList = RescoHelper.AddComboBox(Activity, detailView, "", "", "Item2", "Item1");

            ownerLabelLink = RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.SelectEmployee));
            ownerLink = RescoHelper.AddLink(Activity, detailView, "", "");
            // The owner link rows stay hidden until LoadOwner sees an owner type other than None.
            ownerLabelLink.Visible = false;
            ownerLink.Visible = false;

            detailView.SetupGroups(new int[] { 2, 2, 2, 2, 2 });
            controlPanel.AddView(detailView);
        }

        private void InitScanMenu()
        {
            scanMenuItems = new Dictionary<int, int>();
            int barcodeMenu = ServerSettings.BarcodeScanMode;
            int nfcMenu = ServerSettings.NfcScanMode;
            int beaconMenu = ServerSettings.BeaconScanMode;
            // Only modes 1..8 enter the menu; any other value, such as NFC mode 9, leaves that
            // method out.
            if (barcodeMenu >= 1 && barcodeMenu <= 8)
                scanMenuItems.Add(Resource.String.ScanBarcode, barcodeMenu);
            if (nfcMenu >= 1 && nfcMenu <= 8)
                scanMenuItems.Add(Resource.String.ScanNfcTag, nfcMenu);
            if (beaconMenu >= 1 && beaconMenu <= 8)
                scanMenuItems.Add(Resource.String.ScanBeacons, beaconMenu);

            // A method saved in the arguments takes priority. Otherwise the method with the lowest
            // mode becomes the default, e.g. barcode 2 and beacon 1 gives ScanBeacons. With no
            // method at all, both buttons are hidden.
            if (scanResId != 0)
            {
                scanButton.Text = Resources.GetString(scanResId);
            }
            else if (scanMenuItems.Count != 0)
            {
                scanResId = scanMenuItems.OrderBy(m => m.Value).First().Key;
                scanButton.Text = Resources.GetString(scanResId);
            }
            else
            {
                scanButton.Visibility = ViewStates.Gone;
                selectButton.Visibility = ViewStates.Gone;
            }
        }

        private void BindData()
        {
            DataView tclView = Global.g_InitialInfo.TCLSection.DefaultView;
            cpTypeList.DataSource = tclView;

            List<Tuple<int, string>> ownerTypes = CPManager.GetOwnerTypes(this);
            ownerTypeList.DataSource = ownerTypes;
            // The first owner type is selected before the saved value is looked up, so a row with
            // a null or unlisted OwnerType shows the first entry.
            ownerTypeList.SelectedIndex = 0;

            // With one owner type or none there is nothing to choose, so the chooser is hidden.
            if (ownerTypes.Count <= 1)
            {
                ownerTypeLink.Visible = false;
                ownerTypeList.Visible = false;
            }

            cpRow = CPData.GetCachedCP(this, checkpointId);
            // Without a cached row the fields stay empty and LoadOwner is not called.
            if (cpRow == null)
                return;
            cpNameText.Text = cpRow["CheckPointName"].ToString();
            cpCodeText.Text = cpRow["CheckPointBarCode"].ToString();

            int type = Convert.ToInt32(cpRow["CheckPointDFID"]);
            // Linear search for the view row whose IR_Typ_ID matches; if no row matches, the type
            // list keeps its current selection.
            for (int i = 0; i < tclView.Count; i++)
            {
                if (Convert.ToInt32(tclView[i]["IR_Typ_ID"]) == type)
                {
                    cpTypeList.SelectedIndex = i;
                    break;
                }
            }

            if (cpRow["OwnerType"] != DBNull.Value)
            {
                int ownerType = Convert.ToInt32(cpRow["OwnerType"]);
                int index = ownerTypes.FindIndex(m => m.Item1 == ownerType);
                if (index != -1)
                {
                    ownerTypeList.SelectedIndex = index;
                }
            }
            LoadOwner();
        }

        /// <summary>
        /// Shows the owner link with a label that fits the selected owner type; None hides it.
        /// </summary>
        private void LoadOwner()
        {
            bool visible = true;
            switch ((OwnerType)(int)ownerTypeList.Value)
            {
                case OwnerType.None:
                    visible = false;
                    break;
                case OwnerType.Person:
                case OwnerType.Row:
                    ownerLabelLink.Label = Resources.GetString(Resource.String.SelectEmployee);
                    break;
                case OwnerType.Shift:
                    ownerLabelLink.Label = Resources.GetString(Resource.String.SelectEvidence);
                    break;
            }
            ownerLabelLink.Visible = visible;
            ownerLink.Visible = visible;
            // Redraws the detail view after the visibility changes.
            detailView.Invalidate();
        }

        private void BindOwner()
        {
            // On the first resume this reuses the row loaded by BindData; after that the row is
            // fetched again.
            if (cpRow == null)
            {
                cpRow = CPData.GetCachedCP(this, checkpointId);
            }
            if (cpRow == null)
                return;
            ownerLink.Text = cpRow["OwnerName"].ToString();
            // Dropped so that the next resume reloads the row instead of reusing this one.
            cpRow = null;
        }

        /// <summary>
        /// Saves the new owner type at once. The chosen owner id is kept only when switching
        /// between Person and Row, which share the entity picker; every other change writes a null
        /// OwnerId and blanks the link. Example: old Row and new Person writes only OwnerType,
        /// while old Person and new Shift also nulls OwnerId.
        /// </summary>
        private void UpdateOwnerType()
        {
            OwnerType newOwnerType = (OwnerType)(int)ownerTypeList.Value;
            if (newOwnerType == OwnerType.None)
            {
                CPData.UpdateCheckpointField(this, checkpointId, "OwnerType", DBNull.Value, "OwnerId", DBNull.Value);
                ownerLink.Text = "";
                return;
            }

            OwnerType oldOwnerType = (OwnerType)CPData.GetCheckpointOwnerType(this, checkpointId);
            if (oldOwnerType == OwnerType.Person || oldOwnerType == OwnerType.Row)
            {
                if (newOwnerType == OwnerType.Person || newOwnerType == OwnerType.Row)
                {
                    CPData.UpdateCheckpointField(this, checkpointId, "OwnerType", (int)newOwnerType);
                    return;
                }
            }
            CPData.UpdateCheckpointField(this, checkpointId, "OwnerType", (int)newOwnerType, "OwnerId", DBNull.Value);
            ownerLink.Text = "";
        }

        /// <summary>
        /// Launches the scanner for the given method, and id 0 returns at once. For any other id
        /// the label and the saved method are updated, and the button stays disabled until OnScan
        /// or OnResume enables it.
        /// </summary>
        private void StartScan(int resId)
        {
            switch (resId)
            {
                case Resource.String.ScanBarcode:
                    ScanManager.ScanBarcode(Activity, this);
                    break;
                case Resource.String.ScanNfcTag:
                    ScanManager.ScanNfc(Activity, this);
                    break;
                case Resource.String.ScanBeacons:
                    ScanManager.ScanBeacon(Activity, this, true);
                    break;
                case 0:
                    return;
            }
            scanResId = resId;
            scanButton.Text = Resources.GetString(resId);
            scanButton.Enabled = false;

            if (Arguments != null)
            {
                // Saved into the arguments so that OnCreate restores it when the fragment is
                // recreated.
                Arguments.PutInt("ScanResID", resId);
            }
        }

        public void OnScan(string code)
        {
            // An empty result is ignored and leaves the scan button disabled until the next
            // resume.
            if (string.IsNullOrEmpty(code))
                return;
            scanButton.Enabled = true;
            cpCodeText.Text = code;
        }
    }
}
