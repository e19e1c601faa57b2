/*
 * Binds the rows of a DataView to an Android adapter view. Each row shows one column as its text
 * and keeps another column as its value. GetView fills a row layout that can be reused, while
 * GetText, GetValue and GetPositionByValue translate between list positions and those two columns.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using System.Data;

namespace ZALROBEX.Adapters
{
    public class DataViewAdapter : BaseAdapter<DataRowView>
    {
        protected Activity context = null;
        protected DataView dataView;
        protected string textField;
        protected string valueField;

        /// <summary>
        /// Zero means unset, and the first GetView call replaces it with the dropdown item layout,
        /// so any other layout must be assigned before rows are drawn.
        /// </summary>
        public int LayoutId { get; set; }

        public DataViewAdapter(Activity context, DataView dataView, string textField, string valueField)
        {
            this.context = context;
            this.dataView = dataView;
            this.textField = textField;
            this.valueField = valueField;
            this.LayoutId = 0;
        }

        public override DataRowView this[int position]
        {
            get
            {
                return dataView[position];
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return dataView.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DataRowView rowView = dataView[position];
            if (this.LayoutId == 0)
            {
                this.LayoutId = Resource.Layout.dropdown_list_item;
            }
            // A recycled convertView is reused as it is. The root of the chosen layout must be a
            // RelativeLayout that holds tvDDLText, because the cast and lookup rely on both.
            RelativeLayout view = (convertView ?? context.LayoutInflater.Inflate(this.LayoutId, parent, false)) as RelativeLayout;
            TextView tvText = view.FindViewById<TextView>(Resource.Id.tvDDLText);
            tvText.Text = rowView[textField].ToString();
            return view;
        }

        /// <summary>
        /// Matches by comparing each row's value column as a string. With values "3" and "7",
        /// looking up "7" gives 1, an unmatched "9" falls back to 0 rather than -1, and only an
        /// empty view returns -1.
        /// </summary>
        public int GetPositionByValue(string value)
        {
            for (int i = 0; i < dataView.Count; i++)
            {
                if (dataView[i][valueField].ToString() == value)
                {
                    return i;
                }
            }
            return dataView.Count > 0 ? 0 : -1;
        }

        public string GetValue(int position)
        {
            return dataView[position][valueField].ToString();
        }

        public string GetText(int position)
        {
            return dataView[position][textField].ToString();
        }
    }
}
