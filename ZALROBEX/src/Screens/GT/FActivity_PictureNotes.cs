/*
 * Lists the picture notes of an activity or route check point and opens EditActivityPictureNote to
 * add or edit one. The editor receives the activity ID, the route check point ID and a list
 * position, where -1 means a new note. The list's data comes from Global.g_Activity through
 * GetAdapter.
 */
using System.Data;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_PictureNotes : PictureFragment
    {
        private int activityID;
        private long routeCheckPointID;
        private bool isEnabled;

        /// <summary>
        /// Needed by Android to re-create the fragment; the IDs then come from Arguments.
        /// </summary>
        public FActivity_PictureNotes()
        {

        }
        public FActivity_PictureNotes(int activityID, long routeCheckPointID, bool enabled)
        {
            Bundle arguments = new Bundle();
            arguments.PutInt("Activity_ID", activityID);
            arguments.PutLong("RouteCheckPointID", routeCheckPointID);
            arguments.PutBoolean("IsEnabled", enabled);
            Arguments = arguments;
        }

        /// <summary>
        /// Read from Arguments in OnCreate; stays false when there are none.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                activityID = Arguments.GetInt("Activity_ID");
                routeCheckPointID = Arguments.GetLong("RouteCheckPointID");
                isEnabled = Arguments.GetBoolean("IsEnabled");
            }
        }

        public override void OnResume()
        {
            base.OnResume();
        }


        /// <summary>
        /// The adapter wraps the picture note view for this activity and route check point.
        /// </summary>
        protected override PictureNoteAdapter GetAdapter()
        {
            DataView dv = Global.g_Activity.GetPictureNoteView(this, activityID, routeCheckPointID, -1);
            return new PictureNoteAdapter(Activity, dv);
        }

        /// <summary>
        /// Position -1 tells the editor to create a note rather than open an existing one.
        /// </summary>
        protected override void OnAddNote()
        {
            Intent share = new Intent(Activity, typeof(EditActivityPictureNote));
            share.PutExtra("Activity_ID", activityID);
            share.PutExtra("RouteCheckPointID", routeCheckPointID);
            share.PutExtra("Position", -1);
            StartActivity(share);
        }

        /// <summary>
        /// The list position is passed unchanged, so the editor must read the same view order as
        /// the adapter.
        /// </summary>
        protected override void OnEditNote(int position)
        {
            Intent share = new Intent(Activity, typeof(EditActivityPictureNote));
            share.PutExtra("Activity_ID", activityID);
            share.PutExtra("RouteCheckPointID", routeCheckPointID);
            share.PutExtra("Position", position);
            StartActivity(share);
        }
    }
}
