/*
 * Base fragment for screens hosted in FHome that reflect the state of the sync service through
 * overridable hooks. While Global.g_onSync is set, resuming and preparing the menu call
 * SyncWillStart; otherwise resuming calls SyncWillEnd(true). A finished sync calls
 * SyncWillEnd(false) and rebinds the data. If all three sync flags succeeded, it then either warns
 * about unsynced checkpoints or calls SyncDidEnd. InitScanButtons adds scan, NFC and beacon menu
 * items according to the server's scan modes.
 */
using Android.Views;

using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens;
using ZALROBEX.Screens.Home;

namespace ZALROBEX.Screens.Shared
{
    public class SyncFragment : BaseFragment
    {
        protected IMenuItem scanMenuItem;
        protected IMenuItem nfcMenuItem;
        protected IMenuItem beaconMenuItem;
        public override void OnResume()
        {
            base.OnResume();

            // Both branches rebind the data. Only the hook called differs: SyncWillEnd receives
            // true here and false after a completed sync.
            if (Global.g_onSync)
            {
                this.SyncWillStart();

                BindData();
            }
            else
            {
                    SyncWillEnd(true);

                BindData();
            }
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            if (Global.g_onSync)
            {
                this.SyncWillStart();
            }
        }

        public override void OnSyncCompleted()
        {
            base.OnSyncCompleted();

            this.SyncWillEnd(false);

            this.BindData();

            // SyncDidEnd runs only when the IR, activity and DSP syncs all succeeded and no
            // checkpoints remain unsynced.
            if (Global.AppState.IRSyncOK &&
                    Global.AppState.ActSyncOK &&
                    Global.AppState.DspSyncOK)
            {
                if (CPManager.ExistUnsyncCheckpoints())
                {
                    ShowWarning(Resources.GetString(Resource.String.I_ExistsUnsyncCPs));
                }
                else
                {
                    SyncDidEnd();
                }
            }
        }

        public virtual void BindData()
        {
        }

        public override void Refresh()
        {
            // A manual refresh starts the sync service in mode 1.
            this.StartSyncService(1);
        }

        public void StartSyncService(int mode)
        {
            // The start hook runs before the request is forwarded. The cast requires the hosting
            // activity to be FHome.
            this.SyncWillStart();

            ((FHome)this.Activity).StartSyncService(mode);
        }

        public virtual void SyncWillStart()
        {
        }

        public virtual void SyncWillEnd(bool alert)
        {
        }

        public virtual void SyncDidEnd()
        {

        }

        /// <summary>
        /// For each kind, a mode in the MenuItem_Collapse range gives an always-shown icon item
        /// ordered by the mode. A mode in the Overflow range gives an overflow item ordered by mode
        /// × 10; for example, mode 3 gives order 30. Any other mode adds nothing. The item id is
        /// the string resource id, so selection handlers can match it.
        /// </summary>
        public void InitScanButtons(IMenu menu)
        {
            int barcodeMode = ServerSettings.BarcodeScanMode;
            int nfcMode = ServerSettings.NfcScanMode;
            int beaconMode = ServerSettings.BeaconScanMode;

            if (barcodeMode >= (int)ServerSettings.ScanMode.MenuItem_Collapse &&
               barcodeMode <= (int)ServerSettings.ScanMode.MenuItem_Collapse_LaterUsed)
            {
                this.scanMenuItem = menu.Add(Menu.None, Resource.String.Scan, barcodeMode, Resource.String.Scan);
                this.scanMenuItem.SetIcon(Resource.Drawable.menu_scan).SetShowAsAction(ShowAsAction.Always);
            }
            else if (barcodeMode >= (int)ServerSettings.ScanMode.Overflow &&
                barcodeMode <= (int)ServerSettings.ScanMode.Overflow_LaterUsed)
            {
                this.scanMenuItem = menu.Add(Menu.None, Resource.String.Scan, barcodeMode * 10, Resource.String.Scan);
                this.scanMenuItem.SetShowAsAction(ShowAsAction.Never);
            }

            if (nfcMode >= (int)ServerSettings.ScanMode.MenuItem_Collapse &&
                nfcMode <= (int)ServerSettings.ScanMode.MenuItem_Collapse_LaterUsed)
            {
                this.nfcMenuItem = menu.Add(Menu.None, Resource.String.Nfc, nfcMode, Resource.String.Nfc);
                this.nfcMenuItem.SetIcon(Resource.Drawable.menu_nfc).SetShowAsAction(ShowAsAction.Always);
            }
            else if (nfcMode >= (int)ServerSettings.ScanMode.Overflow &&
                nfcMode <= (int)ServerSettings.ScanMode.Overflow_LaterUsed)
            {
                this.nfcMenuItem = menu.Add(Menu.None, Resource.String.Nfc, nfcMode * 10, Resource.String.Nfc);
                this.nfcMenuItem.SetShowAsAction(ShowAsAction.Never);
            }

            if (beaconMode >= (int)ServerSettings.ScanMode.MenuItem_Collapse &&
                beaconMode <= (int)ServerSettings.ScanMode.MenuItem_Collapse_LaterUsed)
            {
                this.beaconMenuItem = menu.Add(Menu.None, Resource.String.Beacon, beaconMode, Resource.String.Beacon);
                this.beaconMenuItem.SetIcon(Resource.Drawable.menu_beacon).SetShowAsAction(ShowAsAction.Always);
            }
            else if (beaconMode >= (int)ServerSettings.ScanMode.Overflow &&
                beaconMode <= (int)ServerSettings.ScanMode.Overflow_LaterUsed)
            {
                this.beaconMenuItem = menu.Add(Menu.None, Resource.String.Beacon, beaconMode * 10, Resource.String.Beacon);
                this.beaconMenuItem.SetShowAsAction(ShowAsAction.Never);
            }
        }
    }
}
