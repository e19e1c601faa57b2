/*
 * Shows a half-transparent scanning popup with an animated beacon image and asks the user to turn
 * on Bluetooth when it is off. While the activity is resumed, it ranges beacons through
 * FindAllBeacons. The first ranging result that yields at least one entry stops ranging and fills
 * checkpointCodes and actionList in the same index order. It then opens a context menu on the scan
 * panel. Picking an item stores its code in scannedCode, and closing the menu, after a pick or a
 * dismissal, finishes the activity and reports scannedCode, or null if nothing was picked, through
 * OnScanCompleted.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using RadiusNetworks.IBeaconAndroid;
using ZALROBEX.Core.DM;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Scanner
{
    [Activity]
    public class BeaconActivity : ScanActivity
    {
        /// <summary>
        /// Request code passed along with the system prompt that asks the user to enable Bluetooth.
        /// </summary>
        private const int REQUEST_ENABLE_BLUETOOTH = 123321;

        /// <summary>
        /// Menu entries as pairs of an index into checkpointCodes and a display name; the index
        /// becomes the menu item id that OnContextItemSelected uses to look the code up again.
        /// </summary>
        private List<KeyValuePair<int, string>> actionList = new List<KeyValuePair<int, string>>();

        private RelativeLayout scanPanel;
        private ImageView scanImage;
        private Button cancelButton;
        private List<CheckpointCode> checkpointCodes = new List<CheckpointCode>();

        private FindAllBeacons findAllBeacons;

        private string scannedCode;
        private bool showAllBeacons;

        protected override void OnCreate(Bundle bundle)
        {
            // The popup theme is set before base.OnCreate so that it applies to the window being
            // created.
            SetTheme(Resource.Style.ScannerThemePopUp);

            base.OnCreate(bundle);
            ActionBar.Hide();

            // Marks the window secure so that its content is kept out of screenshots when the
            // server setting asks for it.
            if (ServerSettings.DisableScreenShot)
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);

            SetContentView(Resource.Layout.layout_fill);
            scanPanel = FindViewById<RelativeLayout>(Resource.Id.scanPanel);
            scanImage = FindViewById<ImageView>(Resource.Id.scanImage);
            cancelButton = FindViewById<Button>(Resource.Id.buttonSecondaryExpandable);

            // An alpha of 128 out of 255 gives a black backdrop at about half transparency.
            scanPanel.RootView.SetBackgroundColor(new Android.Graphics.Color(0, 0, 0, 128));
            scanPanel.Visibility = ViewStates.Visible;

            scanImage.SetImageResource(Resource.Animation.scan_beacon);
            (scanImage.Drawable as AnimationDrawable).Start();

            findAllBeacons = new FindAllBeacons(this);
            // This only prompts the user; ranging starts in OnResume, which checks Bluetooth again
            // after the prompt returns.
            if (!findAllBeacons.IsBluetoothEnabled)
            {
                var enableBtIntent = new Android.Content.Intent(Android.Bluetooth.BluetoothAdapter.ActionRequestEnable);
                StartActivityForResult(enableBtIntent, REQUEST_ENABLE_BLUETOOTH);
            }

            RegisterForContextMenu(scanPanel);
            // Read here because both the BeaconsFound handler and OnCreateContextMenu depend on
            // it.
            showAllBeacons = Intent.GetBooleanExtra("ShowAllBeacons", false);
            findAllBeacons.BeaconsFound += (sender, args) =>
            {
                // Ranging stops at the first result that lists a beacon, so the menu is built from
                // one snapshot and is not rebuilt while it is open.
                checkpointCodes.Clear();
                foreach (var beacon in args.Beacons)
                {
                    // The MAC address with its colons removed is the lookup key, e.g.
                    // 01:23:45:67:89:AB becomes 0123456789AB.
                    var code = beacon.MacAddress.Replace(":", "");
                    var row = Global.g_InitialInfo.GetCheckPointRowByBarCode(code);
                    var name = "";
                    // A known checkpoint is shown by name, or as code plus name in show-all mode;
                    // an unknown beacon is shown by code only in show-all mode and is otherwise
                    // dropped because its name stays empty.
                    if (row != null)
                    {
                        if (showAllBeacons)
                        {
                            name = code + " (" + row["CheckPointName"].ToString() + ")";
                        }
                        else
                        {
                            name = row["CheckPointName"].ToString();
                        }
                    }
                    else if (showAllBeacons)
                    {
                        name = code;
                    }

                    if (!String.IsNullOrEmpty(name))
                        checkpointCodes.Add(new CheckpointCode() { Name = name, Code = code });	
                }

                // An empty result leaves ranging running so that a later callback can still find a
                // match.
                if (checkpointCodes.Count == 0)
                    return;
                findAllBeacons.Stop();

                actionList.Clear();
                // Each key equals a position in checkpointCodes, so the two lists must be rebuilt
                // together.
                for (int i = 0; i < checkpointCodes.Count; i++)
                {
                    actionList.Add(new KeyValuePair<int, string>(i, checkpointCodes[i].Name));
                }

                // scannedCode is reset just before the menu opens, so dismissing the menu without
                // a pick reports null; the menu is opened through RunOnUiThread because it is a UI
                // call.
                RunOnUiThread(() =>
                {
                    scannedCode = null;
                    OpenContextMenu(scanPanel);
                });

            };

            // Cancel reports null as the scan result.
            cancelButton.Click += (sender, args) =>
            {
                Finish();
                OnScanCompleted(null);
            };

        }

        /// <summary>
        /// Items are rebuilt from actionList each time the menu opens; each item id is an index and
        /// the item order follows the list.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            var i = 0;
            foreach (var item in actionList)
            {
                menu.Add(0, item.Key, i++, item.Value);
            }

            if (showAllBeacons)
                menu.SetHeaderTitle(Resource.String.bea_select_beacon);
            else
                menu.SetHeaderTitle(Resource.String.bea_select_checkpoint);
            
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // ItemId is the index assigned in actionList, e.g. the second listed beacon has id 1
            // and maps to checkpointCodes[1].
            scannedCode = checkpointCodes[item.ItemId].Code;
            return base.OnContextItemSelected(item);
        }

        public override void OnContextMenuClosed(IMenu menu)
        {
            // Runs after a pick as well as after a dismissal, so this is the one place where the
            // chosen code or null is reported.
            base.OnContextMenuClosed(menu);
            Finish();
            OnScanCompleted(scannedCode);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Each resume with Bluetooth on connects again, and ranging then starts once the
            // service is ready.
            if (findAllBeacons.IsBluetoothEnabled)
                findAllBeacons.FindBeacons(this);

        }

        protected override void OnPause()
        {
            base.OnPause();

            // Stops ranging the region while the activity is hidden.
            if (findAllBeacons.IsBluetoothEnabled)
                findAllBeacons.Stop();

        }

    }
}
