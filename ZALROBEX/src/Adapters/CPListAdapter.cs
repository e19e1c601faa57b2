/*
 * Shows the rows of a DataView in a list, displaying the textField column and mapping list
 * positions to and from the valueField column. Rows with a positive EditState are tinted.
 */
using System;
using System.Data;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Adapters
{
    /// <summary>
    /// CPListAdapter
    /// </summary>
    public class CPListAdapter : BaseAdapter<DataRowView>
    {
        protected Activity context;
        protected DataView dataView;
        protected string textField;
        protected string valueField;
        public int LayoutId { get; set; }

        public CPListAdapter(Activity context, DataView dataView, string textField, string valueField)
        {
            this.context = context;
            this.dataView = dataView;
            this.textField = textField;
            this.valueField = valueField;
            this.LayoutId = 0;
        }

        public override DataRowView this[int position]
        {
            get { return this.dataView[position]; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return this.dataView.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DataRowView dataRowView = this.dataView[position];

            // A LayoutId left at 0 falls back to Location_row. The root of the layout must be a
            // RelativeLayout that contains rlitemtext.
            if (LayoutId == 0)
                LayoutId = Resource.Layout.Location_row;
            
            RelativeLayout layout = context.LayoutInflater.Inflate(LayoutId, parent, false) as RelativeLayout;
            TextView locationText = layout.FindViewById<TextView>(Resource.Id.rlitemtext);
            locationText.Text = dataRowView[textField].ToString();

            // Edited rows get a red background at alpha 102 of 255, about 40% opacity.
            if (System.Convert.ToInt32(dataRowView["EditState"]) > 0)
            {
                layout.SetBackgroundColor(Color.Argb(102, 255, 0, 0));
            }
        
            return layout;
        }

        /// <summary>
        /// Returns the first position whose value matches. With no match it returns 0 when the view
        /// has rows, selecting the first row, and -1 when the view is empty. With values "4" and
        /// "9", "9" gives 1 and "5" gives 0.
        /// </summary>
        public int GetPositionByValue(string value)
        {
            for (int i = 0; i < this.dataView.Count; i++)
            {
                if (this.dataView[i][valueField].ToString() == value)
                {
                    return i;
                }
            }

            if (this.dataView.Count == 0)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public string GetValue(int position)
        {
            return this.dataView[position][valueField].ToString();
        }

        public string GetText(int position)
        {
            return this.dataView[position][textField].ToString();
        }
    }
}
