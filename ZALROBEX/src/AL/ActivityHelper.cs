/*
 * Opens the screens for editing an activity at a route checkpoint and for confirming an extra
 * checkpoint log, passing IDs through intent extras. LogExtraCheckPoint creates the checkpoint,
 * saves scan and Wi-Fi data against it, then hands off to EditDA, which builds the activity cache
 * before launching FActivity. Both launch paths set GTManager.IsActivityEditting afterwards to
 * flag that an edit screen has been opened.
 */
using Android.App;
using Android.Content;
using Android.OS;
using ZALROBEX.Core.DM;
using static ZALROBEX.Core.Global;
using ZALROBEX.Screens.GT;
using Android.Widget;
using ZALROBEX.Core.BL;

using System.Net.Sockets;

namespace ZALROBEX.AL
{
    public class ActivityHelper
    {
        public static void EditDA(Context context, int Activity_ID, long RouteCheckPointID, bool SetUpActualTime, bool isNewCheckPoint)
        {
            Intent intent = new Intent(context, typeof(FActivity));

            intent.PutExtra("Activity_ID", Activity_ID);
            intent.PutExtra("RouteCheckPointID", RouteCheckPointID);
            intent.PutExtra("HasActualTime", SetUpActualTime);
            intent.PutExtra("IsNewCheckPoint", isNewCheckPoint);
            // The cache for this activity and checkpoint is built before StartActivity is called,
            // so it already exists when the launch is requested.
            g_Activity.CreateActivityCache((IContext)context, Activity_ID, RouteCheckPointID);
            context.StartActivity(intent);
        }

        public static void LogExtraCheckPoint(Context context, int activityID, long routeID, string barCode)
        {
            // A returned ID of 0 is treated as failure: nothing is saved, no screen opens and the
            // editing flag is left unchanged.
            long checkPointID = GTManager.NewRouteCheckPoint(activityID, routeID, barCode);
            if (checkPointID != 0)
            {
                int testID = XpsManager.SaveXpsByCheckpoint((IContext)context, barCode);
                // save wifi information collected
                WifiHelper.AddWifiInfo(context, testID, checkPointID);
                // Opens the edit screen for the new checkpoint with both the actual-time flag and
                // the new-checkpoint flag set to true.
                EditDA(context, activityID, checkPointID, true, true);

                GTManager.IsActivityEditting = true;
            }
        }

        /// <summary>
        /// Unlike LogExtraCheckPoint, this creates no checkpoint itself; it passes the route and
        /// bar code on to FLogVisit and sets the editing flag straight away.
        /// </summary>
        public static void ConfirmLogExtra(Context context, int activityID, long routeID, string barCode, string label)
        {
            // show label
            Intent intent = new Intent(context, typeof(FLogVisit));

            intent.PutExtra("Activity_ID", activityID);
            intent.PutExtra("RouteID", routeID);
            intent.PutExtra("BarCode", barCode);
            intent.PutExtra("Label", label);

            context.StartActivity(intent);

            GTManager.IsActivityEditting = true;
        }
    }
}
