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
        /// Puts note on the line after notes. Line breaks at the ends of both are dropped first, so
        /// notes stored as "\n" + ConcatNotes(...) keep a single leading break however often notes
        /// are added.
        /// </summary>
        public static string ConcatNotes(string notes, string note)
        {
            notes = (notes ?? "").Trim('\r', '\n');
            note = (note ?? "").Trim('\r', '\n');
            if (notes == "")
                return note;
            if (note == "")
                return notes;
            return notes + "\n" + note;
        }

        /// <summary>
        /// Brackets the characters a DataView LIKE pattern treats as wildcards or sets (* % [ ]),
        /// so typed text is matched as it stands.
        /// </summary>
        public static string EscapeLikeValue(string value)
        {
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                    sb.Append('[').Append(c).Append(']');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
