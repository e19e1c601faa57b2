/*
 * Lets the user log a visit to a checkpoint picked from a searchable list. Clicking a row enables
 * the Visit button. OnSave looks up that checkpoint's barcode and runs it through
 * GTManager.ProcessBarcodeScan, the same path a scan takes. That processing calls back through the
 * IActivityContext methods, most of which close this screen and hand off to ActivityHelper.
 */
using System;
using System.Data;
using Android.App;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.GT
{
    [Activity]
    public class FLogVisitCheckpoint : BaseEditActivity, IActivityContext
    {
        private ListView checkpointList;
        private EditText searchText;
        private DataViewAdapter adapter;
        private int position;
        private int activeRouteID;
        private Core.DAL.enumRouteType activeRouteType;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetTitle(Resource.String.FormNameFLogVisit);
            // The secure window flag stops screenshots and screen recording of this screen when
            // the server setting asks for it.
            if (ServerSettings.DisableScreenShot)
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
            SetContentView(Resource.Layout.CheckpointList);

            checkpointList = FindViewById<ListView>(Resource.Id.ListView);

            searchText = FindViewById<EditText>(Resource.Id.edittext);

            activeRouteID = Intent.GetIntExtra("ActiveRouteID", -1);
            // Without extras, the route ID is -1 and the route type is the enum value 1.
            activeRouteType = (Core.DAL.enumRouteType)Intent.GetIntExtra("ActiveRouteType", 1);

            BindData("");

            checkpointList.ItemClick += (object sender, AdapterView.ItemClickEventArgs args) =>
            {
                // Only the index is kept; OnSave turns it into a checkpoint ID through the
                // adapter.
                position = args.Position;
                EnableSaveButton(true);
            };

            searchText.TextChanged += (object sender, TextChangedEventArgs args) =>
            {
                // Every edit rebinds the list, which also clears the selection and disables
                // saving.
                BindData(searchText.Text.Trim());
            };

        }

        /// <summary>
        /// The Save button is enabled only after a row click, so position then names a row. The
        /// adapter's value column is CheckPointID, and it is converted to an int for the barcode
        /// lookup.
        /// </summary>
        public override bool OnSave()
        {
            string barcode = GTManager.GetBarCodeByCheckPointID(Convert.ToInt32(adapter.GetValue(position)));
            GTManager.ProcessBarcodeScan(this, barcode, false, activeRouteID, activeRouteType);

            return false;
        }

        public override string SaveButtonTitle
        {
            get { return Resources.GetString(Resource.String.ButtonVisit); }
        }

        public override string HelpPage
        {
            get { return "FLogVisit"; }
        }

        public override bool AllowEventManager
        {
            get { return true; }
        }

        /// <summary>
        /// Replaces the adapter with a filtered one. Because old indexes no longer apply, the
        /// position is reset to -1 and Save is disabled.
        /// </summary>
        public void BindData(string cpName)
        {
            DataView dv = GTManager.GetCheckpoints(cpName, true);
            adapter = new DataViewAdapter(this, dv, "CheckPointName", "CheckPointID");

            checkpointList.Adapter = adapter;
            EnableSaveButton(false);
            position = -1;
        }

        #region Interface IActivityContext members

        public void LogExtraCheckPoint(int activityID, long routeID, string barCode)
        {
            // Each handoff first finishes this screen, so the next screen replaces it.
            Finish();
            ActivityHelper.LogExtraCheckPoint(this, activityID, activeRouteID, barCode);
        }

        public void ConfirmLogExtra(int activityID, long routeID, string barCode)
        {
            Finish();
            ActivityHelper.ConfirmLogExtra(this, activityID, routeID, barCode, Resources.GetString(Resource.String.TextExtraNamedCheckpoint));
        }

        public void ConfirmLogExtra2(int activityID, long routeID, string barCode)
        {
            Finish();
            ActivityHelper.ConfirmLogExtra(this, activityID, routeID, barCode, Resources.GetString(Resource.String.TextExtraCheckpoint));
        }

        /// <summary>
        /// Unlike the other callbacks, this one leaves the screen open.
        /// </summary>
        public void AddWifiInfo(int checkPointID, long routeCheckPointID)
        {
            WifiHelper.AddWifiInfo(this, checkPointID, routeCheckPointID);
        }

        public void EditActivity(int Activity_ID, long RouteCheckPointID, bool SetUpActualTime, bool isNewCheckPoint)
        {
            Finish();
            ActivityHelper.EditDA(this, Activity_ID, RouteCheckPointID, SetUpActualTime, isNewCheckPoint);
        }

        #endregion
    }
}
