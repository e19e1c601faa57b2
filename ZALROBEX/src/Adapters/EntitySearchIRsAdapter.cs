/*
 * Lists IR search results from the first table of a DataSet, showing each row's title and
 * description columns in an item layout that can be reused. Dispose disposes the data set and
 * drops the references.
 */
using System.Data;

using Android.App;
using Android.Views;
using Android.Widget;

namespace ZALROBEX.Adapters
{
    public class EntitySearchIRsAdapter : BaseAdapter<DataRowView>
    {
        protected Activity context = null;
        protected DataSet data = null;
        protected DataView contentView = null;

        public EntitySearchIRsAdapter(Activity context, DataSet data)
        {
            this.context = context;
            this.data = data;

            if (data != null)
            {
                // Left null when no data set is given; IsValid then reports false and Count is
                // zero.
                contentView = data.Tables[0].DefaultView;
            }
        }

        public bool IsValid
        {
            get { return contentView != null; }
        }

        /// <summary>
        /// Base cleanup runs first, and the data set is disposed only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                context = null;
                contentView = null;
                if (data != null)
                {
                    data.Dispose();
                    data = null;
                }
            }
        }

        public override DataRowView this[int position]
        {
            get
            {
                return contentView[position];
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return contentView != null ? contentView.Count : 0; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DataRowView view = contentView[position];

            // A recycled row is reused, and only its two text views are refilled.
            LinearLayout layout = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.entity_search_ir_list_item, parent, false)) as LinearLayout;
            TextView tvTitle = layout.FindViewById<TextView>(Resource.Id.tvTitle);
            TextView tvDescription = layout.FindViewById<TextView>(Resource.Id.tvDescription);

            tvTitle.Text = (view["title"].ToString());
            tvDescription.Text = (view["description"].ToString());

            return layout;
        }
    }
}
