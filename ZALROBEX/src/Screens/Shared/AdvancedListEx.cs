/*
 * Rebinds a Resco list to a new DataView and scrolls to the row after the previous selection,
 * clamped to the new row count.
 */
using Resco.Controls.AdvancedList;
using System;
using System.Linq;
using Android.Content;
using System.Data;

namespace ZALROBEX.Screens.Shared
{
    public class AdvancedListEx : AdvancedList
    {
        private int position = -1;

        public AdvancedListEx(Context context) : base(context) { }

        public void BindData(DataView view)
        {
            if (SelectedIndex != -1)
            {
                position = SelectedIndex + 1;
            }
            DataSource = view;
            // Selected 4 in a 5-row view gives 5, clamped to 4; an empty view gives -1, so nothing
            // scrolls.
            if (position >= view.Count) {
                position = view.Count - 1;
            }
            if (position != -1) {
                EnsureVisible(position);
            }
        }
    }
}
