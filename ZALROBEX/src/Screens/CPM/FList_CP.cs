/*
 * Lists checkpoints filtered by the search box and opens the FCP editor for a checkpoint chosen by
 * tap, by barcode, NFC or beacon scan, or for a new one. BindData rebuilds the adapter on every
 * text change, sorted by EditState descending and then by name. Scanned codes go through
 * EditCP(string), which finds the checkpoint by barcode, sets GTManager.IsActivityEditting and
 * opens it; OnScan ignores codes while that flag is set. When a sync starts, the menu items and
 * the list are disabled; when it ends, they are enabled again and NFC is restarted if NfcScanMode
 * is 9.
 */
using System;
using System.Data;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.AL.Scanner;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.CPM
{	
	public class FList_CP : Shared.SyncFragment, IScanListener
	{
		private IMenuItem newMenuItem;
		private IMenuItem refreshMenuItem;
		private IMenuItem helpMenuItem;

		private ListView checkpointList;
		private EditText searchText;

		Adapters.CPListAdapter adapter;
		
		public override View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{				
			View rootView = inflater.Inflate(Resource.Layout.CPList, null);
	
			checkpointList = rootView.FindViewById<ListView> (Resource.Id.checkpointList);
			searchText = rootView.FindViewById <EditText>(Resource.Id.searchText);

			SetHasOptionsMenu (true);

			checkpointList.ItemClick += (sender, args) => {
				// The adapter's value field is CheckPointID, so the tapped row's value parses as a
				// long ID.
				long checkpointId = long.Parse(this.adapter.GetValue (args.Position));
				EditCP(checkpointId);
			};

			searchText.TextChanged += (object sender, TextChangedEventArgs args) => {
				BindData ();
			};
			return rootView;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate (Resource.Menu.MenuScan, menu);

			newMenuItem = menu.FindItem (Resource.Id.newMenuItem);
			refreshMenuItem = menu.FindItem (Resource.Id.refreshMenuItem);
			helpMenuItem = menu.FindItem (Resource.Id.helpMenuItem);

			InitScanButtons (menu);
			EnableButtons (true);
		}

		public override bool OnOptionsItemSelected (Android.Views.IMenuItem item)
		{
			switch (item.ItemId) {			
			// The scan menu items use string resource IDs as their item IDs. The scan buttons are
			// disabled before a barcode scan starts, while NFC and beacon scans leave them
			// enabled.
			case Resource.String.Scan:
				EnableScanButton (false);
				ScanManager.ScanBarcode (this.Activity, this);
				break;
			case Resource.String.Nfc:
				ScanManager.ScanNfc (this.Activity, this);
				break;
			case Resource.String.Beacon:
				ScanManager.ScanBeacon (this.Activity, this, false);
				break;
		    case Resource.Id.newMenuItem:
					// An ID of 0 asks EditCP to create a new checkpoint.
					EditCP (0);
					break;
				case Resource.Id.refreshMenuItem: 
					Refresh ();
					break;
				case Resource.Id.helpMenuItem:
					App.ShowHelp (Activity, View, "FList_CP", "");
					break;
			}
			return base.OnOptionsItemSelected (item);
		}

		public override void OnResume ()
		{
			base.OnResume ();

			// NFC reading starts on resume only when no sync is running and NfcScanMode is 9.
			if (!Global.g_onSync && ServerSettings.NfcScanMode == 9) 
			{
				EnableNfc ();
			}
		}

		public override void OnPause ()
		{
			DisableNfc ();

			base.OnPause ();
		}

		public override void SyncWillStart ()
		{
			base.SyncWillStart ();
			EnableButtons (false);
		}

		public override void SyncWillEnd (bool alert)
		{
			base.SyncWillEnd (alert);
			
			EnableButtons (true);

			if (ServerSettings.NfcScanMode == 9) 
			{
				EnableNfc ();
			}
		}
			
		public override void BindData()
		{
			base.BindData();

			// Bind Data
			DataView data = GTManager.GetCheckpoints(this.searchText.Text);
			data.Sort = "EditState desc, CheckPointName asc";
			this.adapter = new Adapters.CPListAdapter (Activity, data, "CheckPointName", "CheckPointID");
			checkpointList.Adapter = this.adapter;
		}

		public override void OnNfcDetect (string tagId)
		{
			this.EditCP (tagId);
		}

		#region Helper Functions

		private void EditCP(string code)
		{
			DataRow row = Global.g_InitialInfo.GetCheckPointRowByBarCode (code);
			
			if (row != null)
			{
				// Set before the editor opens, so OnScan ignores further codes.
				GTManager.IsActivityEditting = true;
				EditCP(Convert.ToInt64(row["CheckPointID"]));
			}
			else
			{
				// An unknown code shows a warning and opens nothing.
				ShowWarning (Resources.GetString (Resource.String.no_entity));
			}
		}
			
		private void EnableButtons(bool enabled)
		{
			ControlHelper.EnableMenuItem (refreshMenuItem, enabled);
			ControlHelper.EnableMenuItem (helpMenuItem, enabled);

			ControlHelper.EnableMenuItem (this.newMenuItem, enabled);
			ControlHelper.EnableMenuItem (this.scanMenuItem, enabled);
			ControlHelper.EnableMenuItem (nfcMenuItem, enabled);
			ControlHelper.EnableMenuItem (beaconMenuItem, enabled);

			checkpointList.Enabled = enabled;
		}

		private void EnableScanButton(bool enabled)
		{
			ControlHelper.EnableMenuItem (this.scanMenuItem, enabled);
			ControlHelper.EnableMenuItem (nfcMenuItem, enabled);
			ControlHelper.EnableMenuItem (beaconMenuItem, enabled);
		}

		private void EditCP(long checkpointId)
		{
			Intent intent = new Intent(Activity, typeof(FCP));

			// An ID of 0 means a new checkpoint: a fresh ID comes from GTManager and IsNew is
			// true. Any other ID opens that checkpoint with IsNew false.
			if (checkpointId == 0)
			{
				intent.PutExtra ("CheckPointID", GTManager.GetNewCheckPointID ());
				intent.PutExtra ("IsNew", true);
			} 
			else 
			{
				intent.PutExtra ("CheckPointID", checkpointId);
				intent.PutExtra ("IsNew", false);
			}

			StartActivity (intent);
		}

		#endregion

		#region Callback

		#region IScanListener implementation

		public void OnScan(string code)
		{		
			// Empty codes are ignored, as are codes scanned while a checkpoint is being edited.
			if (!string.IsNullOrEmpty (code) && GTManager.IsActivityEditting == false)
			{
				this.EditCP (code);
			}
		}

		#endregion
		#endregion
	}
}
