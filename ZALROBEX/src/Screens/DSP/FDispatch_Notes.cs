/*
 * Shows and extends the running notes of one dispatch. OnResume reloads the whole text from
 * DspManager.GetNotes, turning the HTML into plain text with line breaks. AddText turns each entry
 * into a Note stamped with the current time and stores it through DspManager.UpdateNotes. It then
 * appends a formatted line to the displayed text, marks the fragment as changed and saves the
 * dispatch dataset. addNotes collects the notes added while this fragment instance lives.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Resco.Controls.DetailView;
using Android.Runtime;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.DSP
{
    public class FDispatch_Notes : NoteFragment
    {
        List<Note> addNotes;
        string name;
        public int m_ActivityID = 0;
        public string m_DispatchGuID;
        string strOldNote;
        /// <summary>
        /// Both constructors create the list, because Android rebuilds fragments through the
        /// parameterless one.
        /// </summary>
        public FDispatch_Notes() : base() {
            this.addNotes = new List<Note>();
        }
        public FDispatch_Notes(int activityid, string dispatchGuid) : base() 
        {
            Bundle args = new Bundle();
            args.PutInt("ActivityID", activityid);
            args.PutString("DispatchGuID", dispatchGuid);
            this.Arguments = args;
            this.addNotes = new List<Note>();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null)
            {
                m_ActivityID = this.Arguments.GetInt("ActivityID");
                m_DispatchGuID = this.Arguments.GetString("DispatchGuID");
            }


        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Overwrites Text on every resume, so the stored notes replace whatever was only shown
            // on screen.
            Text = Util.GetHTMLPlainText(DspManager.GetNotes(m_ActivityID, m_DispatchGuID)).Replace("<br>", "\n");
            
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override void AddText(string text)
        {
            base.AddText(text);
            Note note = new Note();
            note.Description = text;
            note.DateModified = DateTime.Now;
            this.addNotes.Add(note);

            // The entry is formatted with the user's name and the note's own timestamp, so the
            // stored note and the shown line share one time.
            string str = Util.GetFormatedNote(Name, text, note.DateModified.Value);

            DspManager.UpdateNotes(this.m_ActivityID, m_DispatchGuID, note);
            Text += str;
            IsChanged = true;
            // Saves right away, so each added note is kept even if the screen is left without
            // saving.
            Global.g_Dispatch.Save();
        }

        public string Notes
        {
            set
            {
                // An empty string leaves Text unchanged. Other text is trimmed, unescaped and
                // wrapped in leading and trailing newlines.
                if (value != "")
                {
                    Text = "\n" + Util.GetHTMLPlainText(value.Trim()).Replace("\\r","\r").Replace("\\n","\n").Replace("\\t","\t").Replace("<br>", "\n") + "\n";
                }
            }
        }

        public List<Note> AddNotes
        {
            get
            {
                return this.addNotes;
            }
        }

        public string Name
        {
            get
            {
                // Built on first use from the first row of the user table as first name, a space
                // and last name, then cached for the fragment's lifetime.
                if (name == null)
                {
                    var row = Global.g_InitialInfo.TUser.DefaultView[0];
                    name = row["First_Name"] + " " + row["Last_Name"];
                }
                return name;
            }
        }
    }
}
