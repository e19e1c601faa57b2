/*
 * Shows the notes of an activity or route check point, reloaded from GTManager on every resume.
 * New text is formatted with the current user's name, stored through GTManager and appended to the
 * shown text.
 */
using System.Data;
using Android.OS;
using Android.Views;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_Notes : NoteFragment
    {
        private string name;
        private int activityID;
        private long routeCheckPointID;
        private bool isEnabled;

        public FActivity_Notes()
        {
        }

        public FActivity_Notes(int activityID, long routeCheckPointID, bool enabled)
        {
            Bundle arguments = new Bundle();
            arguments.PutInt("Activity_ID", activityID);
            arguments.PutLong("RouteCheckPointID", routeCheckPointID);
            arguments.PutBoolean("IsEnabled", enabled);
            Arguments = arguments;
        }

        /// <summary>
        /// Taken from Arguments in OnCreate; false when there are no Arguments.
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

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume picks up notes saved while the fragment was away.
            Text = GTManager.GetNotes(activityID, routeCheckPointID);

        }

        public override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// The note is stored first and then appended locally, so the display matches the stored
        /// notes without reloading them.
        /// </summary>
        public override void AddText(string text)
        {
            base.AddText(text);
            string note = TextHelper.GetFormatedNote(Name, text);
            GTManager.UpdateNotes(activityID, routeCheckPointID, note);
            Text = TextHelper.ConcatNotes(Text, note);
            IsChanged = true;
        }

        /// <summary>
        /// Built on first use from the first row of the user table's default view, which must have
        /// at least one row, and then cached.
        /// </summary>
        public string Name
        {
            get
            {
                if (name == null)
                {
                    DataRowView row = Global.g_InitialInfo.TUser.DefaultView[0];
                    name = row["First_Name"] + " " + row["Last_Name"];
                }
                return name;
            }
        }
    }
}
