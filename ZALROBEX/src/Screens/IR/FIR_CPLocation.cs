/*
 * Edits where an IR happened relative to a checkpoint: a checkpoint chosen from the shared
 * checkpoint table, its barcode, an observed direction and a distance. BindData loads the IR
 * detail row into the controls, converting degrees to clock notation and meters to feet when
 * AdjustGPSSetting asks for those units. OnPause calls UpdateData, which ends in OnUpdateData
 * writing checkpoint id, direction and distance through IRData.UpdateCPLocation. A checkpoint can
 * also be chosen by barcode: scanned through ScanManager (results arrive in OnScan), read from an
 * NFC tag or cleared with the clear button. Each of these routes goes through the
 * CheckPointBarcode setter, which selects the matching combo row or shows a warning.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Data;
using System.Linq;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core;
using ZALROBEX.Screens.Shared;
using ZALROBEX.AL;
using Resco.Controls.DetailView;
using ZALROBEX.AL.Scanner;

namespace ZALROBEX.Screens.IR
{
    public class FIR_CPLocation : BaseFragment, IScanListener
    {
        /// <summary>
        /// Read from the fragment arguments, so it is restored when Android re-creates the fragment
        /// through the empty constructor.
        /// </summary>
        private Int64 IR_ID;
        private DetailView detailView;
        private DetailItemComboBox checkpointCombo;
        private DetailItemTextBox barcodeBox;
        private DetailItemTextBox directionBox;
        private DetailItemTextBox distanceBox;

        private LinearLayout controlPanel;
        private Button scanButton;
        private Button selectButton;
        private Button clearButton;

        /// <summary>
        /// String resource id of the scan mode the scan button starts; 0 means no scan mode is
        /// configured.
        /// </summary>
        int scanResId;
        /// <summary>
        /// Maps a scan label resource id to its configured mode number (1 to 8), which is also used
        /// as the menu item order.
        /// </summary>
        Dictionary<int, int> scanMenuItems;

        public FIR_CPLocation()
        {
        }

        /// <summary>
        /// Puts the IR id into Arguments instead of a field so the value survives re-creation of
        /// the fragment.
        /// </summary>
        public FIR_CPLocation(Int64 irId)
        {
            Bundle bundle = new Bundle();
            bundle.PutLong("IR_ID", irId);
            this.Arguments = bundle;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (this.Arguments != null)
            {
                IR_ID = this.Arguments.GetLong("IR_ID");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.IR_CPLocation, null);

            scanButton = view.FindViewById<Button>(Resource.Id.ButtonScan);
            selectButton = view.FindViewById<Button>(Resource.Id.ButtonSelect);
            clearButton = view.FindViewById<Button>(Resource.Id.ButtonClear);
            controlPanel = view.FindViewById<LinearLayout>(Resource.Id.ControlPanel);

            // The order of the Add calls below defines the items that SetupGroups splits into
            // groups.
            detailView = RescoHelper.CreateDetailView(Activity);


            RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.CheckPoint));

            checkpointCombo = RescoHelper.AddComboBox(Activity, detailView, "", "", "CheckPointName", "CheckPointID");
            checkpointCombo.DataSource = CheckPointData;
            // With no checkpoints loaded, the combo is disabled and the checkpoint stays
            // unselected.
            if (CheckPointData == null || CheckPointData.Count == 0)
                checkpointCombo.IsEnabled = false;

            // The checkpoint label, combo and this barcode box make up the first group of three.
            barcodeBox = RescoHelper.AddTextBox(Activity, detailView, "", Resources.GetString(Resource.String.CheckPointBarCode));

            // AdjustGPSSetting is read as "direction:distance", e.g. "clock:feet"; units[0] picks
            // the clock or observation label, units[1] the feet or meter label.
            string[] units = ServerSettings.AdjustGPSSetting.Split(':');

            string directionLabel = Resources.GetString(Resource.String.IR_Observation);
            if (units[0].ToLower() == "clock")
                directionLabel = Resources.GetString(Resource.String.IR_ClockDirection);

            string distanceLabel = Resources.GetString(Resource.String.IR_DistanceMeter);
            if (units[1].ToLower() == "feet")
                distanceLabel = Resources.GetString(Resource.String.IR_DistanceFeet);

            RescoHelper.AddLabel(Activity, detailView, directionLabel);
            directionBox = RescoHelper.AddTextBox(Activity, detailView, "", "");

            RescoHelper.AddLabel(Activity, detailView, distanceLabel);
            distanceBox = RescoHelper.AddTextBox(Activity, detailView, "", "");

            // Each group size must match the number of items added for its section.
            detailView.SetupGroups(3, 2, 2);

            controlPanel.AddView(detailView);

            // load data
            BindData();


            // Runs after the buttons are found, because it sets the scan button text and may hide
            // both scan buttons.
            InitScanMenu();

            // The select button opens a context menu listing every configured scan mode, built in
            // OnCreateContextMenu.
            RegisterForContextMenu(selectButton);

            scanButton.Click += (object sender, EventArgs args) =>
            {
                StartScan(scanResId);
            };

            selectButton.Click += (object sender, EventArgs args) =>
            {
                Activity.OpenContextMenu(selectButton);
            };

            clearButton.Click += (object sender, EventArgs args) =>
            {
                // Clearing through the barcode setter deselects the checkpoint and empties the
                // barcode box.
                CheckPointBarcode = "";
            };

            checkpointCombo.Changed += (object sender, EventArgs args) =>
            {
                // Keeps the barcode box matching the selected checkpoint, or empty when none is
                // selected.
                barcodeBox.Text = CheckPointBarcode;
            };

            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.ButtonSelect)
            {
                foreach (KeyValuePair<int, int> item in scanMenuItems)
                {
                    // Group 20 lets OnContextItemSelected recognise these items; the item id is
                    // the label resource id that StartScan switches on, and the mode number sets
                    // the order.
                    menu.Add(20, item.Key, item.Value, item.Key);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.GroupId == 20)
            {
                // ItemId is the label resource id, so StartScan gets the same kind of value the
                // scan button uses.
                StartScan(item.ItemId);
            }
            return base.OnContextItemSelected(item);
        }

        public override void OnNfcDetect(String tagId)
        {
            base.OnNfcDetect(tagId);
            // An NFC tag id is treated as a checkpoint barcode.
            CheckPointBarcode = tagId;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Re-enabled here because StartScan disables the button when a scan starts.
            scanButton.Enabled = true;

            // NFC mode 9 turns NFC on while the screen is resumed; InitScanMenu only takes modes 1
            // to 8, so mode 9 never shows up in the menu.
            if (ServerSettings.NfcScanMode == 9)
                EnableNfc();
        }

        public override void OnPause()
        {
            DisableNfc();
            base.OnPause();
            // Every pause saves the location, after NFC has been turned off.
            UpdateData();
        }

        public override void BeforeUpdateData()
        {
            // Commits any edit still open in a box so the text and IsDirty are current before
            // saving.
            if (detailView != null)
                detailView.FinishEditing();
        }

        public override bool OnUpdateData()
        {
            // Values are read back from the controls; CheckPointId is -1 when nothing is selected.
            IRData.UpdateCPLocation(this, IR_ID, CheckPointId, Direction, Distance);
            return true;
        }

        public override bool IsChanged
        {
            get {
                // Once the detail view exists its dirty flag decides; the base flag is only used
                // before that.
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

        public void BindData()
        {
            // Defaults used when the IR has no detail row or a column is null: no checkpoint,
            // empty observation and distance 0.
            int checkpointId = -1;
            string observation = "";
            double distance = 0;

            System.Data.DataTable dt = IRData.GetIRDetail(this, IR_ID);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];

                string[] units = ServerSettings.AdjustGPSSetting.Split(':');

                if (row["CheckPointID"] != System.DBNull.Value)
                    checkpointId = Convert.ToInt32(row["CheckPointID"]);

                if (row["Direction"] != System.DBNull.Value)
                {
                    observation = Convert.ToString(row["Direction"]);
                    // The stored direction is in degrees and is shown in clock notation when the
                    // direction unit is "clock".
                    if (units[0].ToLower() == "clock")
                        observation = Global.ConvertDegreeToClock(observation);
                }

                if (row["Distance"] != System.DBNull.Value)
                {
                    distance = Convert.ToDouble(row["Distance"]);
                    if (units[1].ToLower() == "feet")
                        distance = distance * Global.UnitConvert("meter", "feet");
                }
            }

            CheckPointId = checkpointId;
            Direction = observation;
            Distance = distance;

            // Resets the flag so the values just loaded are not treated as user edits.
            IsChanged = false;
        }

        // observation
        private string Direction
        {
            get
            {
                return directionBox != null ? directionBox.Text : "";

            }
            set
            {
                if (directionBox != null)
                    directionBox.Text = value;
            }
        }

        // distance
        private double Distance
        {
            get
            {
                double distance = 0;

                // Empty or unparsable text gives 0, because TryParse leaves distance at 0 when it
                // fails.
                if (distanceBox != null && distanceBox.Text != "")
                    double.TryParse(distanceBox.Text, out distance);

                return distance;
            }
            set
            {
                if (distanceBox != null)
                    distanceBox.Text = value.ToString();
            }
        }

        private int CheckPointId
        {
            get
            {
                // Combo items are DataRowView rows of CheckPointData, so the id is read from the
                // selected row by column name.
                if (checkpointCombo.SelectedIndex != -1)
                {
                    return Convert.ToInt32(((DataRowView)checkpointCombo.SelectedItem)["CheckPointID"]);
                }
                return -1;
            }
            set
            {
                // -1 clears both the selection and the barcode text.
                if (value == -1)
                {
                    checkpointCombo.SelectedIndex = -1;
                    barcodeBox.Text = "";
                    return;
                }

                DataView checkpoints = CheckPointData;

                if (checkpoints == null)
                    return;

                // Linear search by id; an id not in the list leaves the current selection as it
                // was.
                for (int i = 0; i < checkpoints.Count; i++)
                {
                    if (Convert.ToInt32(checkpoints[i]["CheckPointID"]) == value)
                    {
                        checkpointCombo.SelectedIndex = i;
                        barcodeBox.Text = Convert.ToString(checkpoints[i]["CheckPointBarCode"]);
                        break;
                    }
                }
            }
        }

        private string CheckPointBarcode
        {
            get
            {
                if (checkpointCombo.SelectedIndex == -1)
                    return "";
                else
                    return ((DataRowView)checkpointCombo.SelectedItem)["CheckPointBarCode"].ToString();
            }

            set
            {
                // An empty string clears the selection; any other value must equal a
                // CheckPointBarCode exactly.
                if (value == "")
                {
                    checkpointCombo.SelectedIndex = -1;
                    barcodeBox.Text = "";
                    return;
                }

                DataView checkpoints = CheckPointData;

                if (checkpoints == null)
                    return;

                bool found = false;
                for (int i = 0; i < checkpoints.Count; i++)
                {
                    if (Convert.ToString(checkpoints[i]["CheckPointBarCode"]) == value)
                    {
                        checkpointCombo.SelectedIndex = i;
                        barcodeBox.Text = value;
                        found = true;
                        break;
                    }
                }

                // An unknown code keeps the previous selection and shows a warning.
                if (!found)
                    ShowWarning(Resources.GetString(Resource.String.R_CheckPointBarCodeNotFound));
            }
        }

        private DataView CheckPointData
        {
            get
            {
                // Both the combo and the lookup loops use the default view of the shared table, so
                // their indexes refer to the same rows.
                DataTable checkpoint = Global.g_InitialInfo.TCPCheckPoint;
                return checkpoint == null ? null : checkpoint.DefaultView;
            }
        }

        private void InitScanMenu()
        {
            scanResId = 0;

            scanMenuItems = new Dictionary<int, int>();

            int barcode = ServerSettings.BarcodeScanMode;
            int nfc = ServerSettings.NfcScanMode;
            int beacon = ServerSettings.BeaconScanMode;

            // Only modes 1 to 8 become menu entries.
            if (barcode >= 1 && barcode <= 8)
                scanMenuItems.Add(Resource.String.ScanBarcode, barcode);

            if (nfc >= 1 && nfc <= 8)
                scanMenuItems.Add(Resource.String.ScanNfc, nfc);

            if (beacon >= 1 && beacon <= 8)
                scanMenuItems.Add(Resource.String.ScanBeacon, beacon);

            if (scanMenuItems.Count > 0)
            {
                // The entry with the lowest mode number becomes the default; e.g. barcode mode 3
                // and NFC mode 1 make NFC the default.
                scanResId = scanMenuItems.OrderBy(m => m.Value).First().Key;
                scanButton.Text = Resources.GetString(scanResId);
            }
            else
            {
                // With no scan mode configured, both scan buttons are hidden.
                scanButton.Visibility = ViewStates.Gone;
                selectButton.Visibility = ViewStates.Gone;
            }
        }

        private void StartScan(int resId)
        {
            switch (resId)
            {
                case Resource.String.ScanBarcode:
                    ScanManager.ScanBarcode(Activity, this);
                    break;
                case Resource.String.ScanNfc:
                    ScanManager.ScanNfc(Activity, this);
                    break;
                case Resource.String.ScanBeacon:
                    ScanManager.ScanBeacon(Activity, this, false);
                    break;
                // The 1D and 2D barcode ids start no scan here but still become the button label
                // below.
                case Resource.String.scan_barcode1D:
                    break;
                case Resource.String.scan_barcode2D:
                    break;
                case 0:
                    // 0 means no configured mode and returns before the button is touched.
                    return;
            }

            scanResId = resId;
            scanButton.Text = Resources.GetString(resId);
            // The button stays disabled until OnResume enables it again.
            scanButton.Enabled = false;
        }
        #region IScanListener
        public void OnScan(string code)
        {
            // Empty results are ignored; any other code goes through the barcode setter, which may
            // warn.
            if (!string.IsNullOrEmpty(code))
                CheckPointBarcode = code;
        }
        #endregion
    }
}
