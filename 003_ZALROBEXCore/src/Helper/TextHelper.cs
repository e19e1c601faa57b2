using System;

namespace ZALROBEX.Core.Helper
{
    public class TextHelper
    {
        /// <summary>
        /// A note signed with the writer and the current time, in the same form as
        /// Util.GetFormatedNote.
        /// </summary>
        public static string GetFormatedNote(string name, string note)
        {
            return Util.GetFormatedNote(name, note, DateTime.Now);
        }

        /// <summary>
        /// Appends note to notes on a new line; an empty side gives the other one unchanged.
        /// </summary>
        public static string ConcatNotes(string notes, string note)
        {
            if (string.IsNullOrEmpty(notes))
                return note ?? "";
            if (string.IsNullOrEmpty(note))
                return notes;
            return notes + "\n" + note;
        }
    }
}
