/*
 * Shows the picture notes of one dispatch event and lets the user add or edit them. The
 * constructors pack the ids into the fragment's Arguments, and OnCreate reads them back. When no
 * PP_GUID was given and the event id is negative, OnCreate takes the PP_GUID from the matching
 * request row. GetAdapter merges two image/memo queries into one list. Add and edit both open
 * EditDSPPictureNote with the same ids, and OnUpdateData writes the dispatch cache for the event
 * and PP_GUID.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Resco.Controls.DetailView;
using Android.Runtime;
using System.Data;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.DSP
{
    public class FDispatch_ImageSection : PictureFragment
    {

        int activityId;
        int eventId;
        string DispatchGuid;
        string pp_Guid;
        int editMode = 0;
        public FDispatch_ImageSection() : base() { }
        /// <summary>
        /// Stores an empty PP_GUID; OnCreate may later replace it with the one on the event's
        /// request row.
        /// </summary>
        public FDispatch_ImageSection(int eventid, int activityid, string dispatchGuid) : base() { 
            Bundle args = new Bundle();
            args.PutInt("Activity_ID", activityid);
            args.PutInt("Event_ID", eventid);
            args.PutString("PP_GUID", "");
            args.PutString("DispatchGuid", dispatchGuid);
            this.Arguments = args;
        }
        public FDispatch_ImageSection(int eventid, int activityid, string dispatchGuid, string pp_GUID)
            : base()
        {
            Bundle args = new Bundle();
            args.PutInt("Activity_ID", activityid);
            args.PutInt("Event_ID", eventid);
            args.PutString("DispatchGuid", dispatchGuid);
            args.PutString("PP_GUID", pp_GUID);
            this.Arguments = args;
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null)
            {
                this.activityId = this.Arguments.GetInt("Activity_ID");
                this.eventId = this.Arguments.GetInt("Event_ID");
                this.DispatchGuid = this.Arguments.GetString("DispatchGuid");
                this.pp_Guid = this.Arguments.GetString("PP_GUID");
                // The lookup runs only when pp_Guid is null or empty, eventId is negative, a
                // TRequest row matches, and that row's PP_GUID is non-empty. For example, eventId
                // -3 builds the filter Request_ID='-3', and that row's PP_GUID becomes pp_Guid.
                if (string.IsNullOrEmpty(pp_Guid)
                    && eventId < 0
                    && Global.g_Dispatch.TRequest.Select("Request_ID='" + eventId + "'").Length > 0
                    && !string.IsNullOrEmpty(Global.g_Dispatch.TRequest.Select("Request_ID='" + eventId + "'")[0]["PP_GUID"].ToString())
                    )
                {
                    pp_Guid = Global.g_Dispatch.TRequest.Select("Request_ID='" + eventId + "'")[0]["PP_GUID"].ToString();
                }
                
            }


        }


        protected override PictureNoteAdapter GetAdapter()
        {
            // The two calls differ only in the final flag; the rows from the false call are copied
            // first, so they lead the list.
            DataView unsyncedNotes = DSPData.GetDSPImgMemo(this, eventId, pp_Guid, -1, false);
            DataView syncedImgMemo = DSPData.GetDSPImgMemo(this, eventId, pp_Guid, -1, true);

            // Copy keeps the first table's schema. Appending by ItemArray needs the second table
            // to have the same column order.
            DataTable totalData = unsyncedNotes.Table.Copy();
            foreach (DataRow dr in syncedImgMemo.Table.Rows)
            {
                totalData.Rows.Add(dr.ItemArray);
            }
            
            // The adapter binds to the merged table's DefaultView, so rows keep the order in which
            // they were added.
            return new PictureNoteAdapter(this.Activity, totalData.DefaultView);

        }

        protected override void OnAddNote()
        {
            Intent intent = new Intent(this.Activity, typeof(EditDSPPictureNote));
            intent.PutExtra("Activity_ID", activityId);
            intent.PutExtra("Event_ID", eventId);
            // Position -1 tells the editor to create a note; OnEditNote passes the tapped list
            // position instead.
            intent.PutExtra("Position", -1);
            intent.PutExtra("PP_GUID", this.pp_Guid);
            // Marks the fragment as changed before the editor opens, whether or not anything is
            // saved there.
            this.IsChanged = true;
            StartActivity(intent);
        }

        protected override void OnEditNote(int position)
        {
            Intent intent = new Intent(this.Activity, typeof(EditDSPPictureNote));
            intent.PutExtra("Activity_ID", activityId);
            intent.PutExtra("Event_ID", eventId);
            intent.PutExtra("Position", position);
            intent.PutExtra("PP_GUID", pp_Guid);
            this.IsChanged = true;
            StartActivity(intent);
        }

        /// <summary>
        /// Writes the cache for this event and PP_GUID, then always reports success.
        /// </summary>
        public override bool OnUpdateData()
        {
            DSPData.SaveDispatchCache(this, eventId, pp_Guid);
            return true;
        }

        /// <summary>
        /// Both accessors only forward to the base, so the base class alone holds the flag.
        /// </summary>
        public override bool IsChanged
        {
            set
            {
                base.IsChanged = value;
            }
            get
            {
                return base.IsChanged;
            }
        }
    }
}
