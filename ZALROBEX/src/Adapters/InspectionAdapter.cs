/*
 * Lays out an inspection record as one list: an optional photo row, the field rows of the first
 * table, an optional Items header with the rows of a third table, a blank separator and a final
 * sign row. The constructor computes where each part starts. The indexer and Count use those
 * positions to map positions to rows, and they return null for the header, separator and sign
 * positions. GetView chooses a layout from the position and row and inflates a fresh view on every
 * call, ignoring convertView.
 */
using System.Data;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using ZALROBEX.AL;
using Android.Content.Res;
using Android.Graphics;

namespace ZALROBEX.Adapters
{
    public class InspectionAdapter : BaseAdapter<DataRow>
    {
        protected Activity context = null;
        protected DataSet data;
        /// <summary>
        /// photoCount is 1 when the second table has rows and 0 otherwise. itemCount is the number
        /// of third-table rows plus one for the Items header, or 0 when there is no third table.
        /// </summary>
        protected int photoCount;
        protected int splitIndex;
        protected int descIndex;
        protected int itemCount;
        /// <summary>
        /// itemIndex is the position of the Items header, or -1 when there is no third table.
        /// splitIndex is the separator, and SignIndex is the sign row just after it.
        /// </summary>
        protected int itemIndex;
        public int SignIndex { get; set; }
        protected bool isSigned;

        public InspectionAdapter(Activity context, DataSet data, bool isSigned)
        {
            this.context = context;
            this.data = data;
            this.photoCount = 0;
            this.itemCount = 0;
            this.itemIndex = -1;
            this.splitIndex = -1;
            this.SignIndex = -1;
            this.isSigned = isSigned;

            if (data != null)
            {
                if (data.Tables[1].Rows.Count != 0)
                {
                    this.photoCount = 1;
                }
                if (data.Tables.Count > 2)
                {
                    this.itemCount = data.Tables[2].Rows.Count + 1;
                    this.itemIndex = data.Tables[0].Rows.Count + photoCount;
                }
                // For example, with 3 field rows, a photo and 2 items, itemIndex is 4, splitIndex
                // is 7, SignIndex is 8 and Count is 9.
                this.splitIndex = data.Tables[0].Rows.Count + photoCount + itemCount;
                this.SignIndex = this.splitIndex + 1;
            }
        }

        public override DataRow this[int position]
        {
            get
            {
                if (data != null)
                {
                    // In that example, position 0 is the photo, 1 to 3 map to table 0 rows 0 to 2,
                    // 5 and 6 map to table 2 rows 0 and 1, and 4, 7 and 8 return null.
                    if (photoCount != 0 && position == 0)
                    {
                        return data.Tables[1].Rows[0];
                    }
                    else if (itemCount > 0 && position > itemIndex && position < splitIndex)
                    {
                        return data.Tables[2].Rows[position - itemIndex - 1];
                    }
                    else if (position < splitIndex && position != itemIndex)
                    {
                        return data.Tables[0].Rows[position - photoCount];
                    }
                }
                return null;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            // The two extra positions are the separator and the sign row. With no data, a single
            // blank position is shown.
            get { return (data != null) ? data.Tables[0].Rows.Count + photoCount + itemCount + 2 : 1; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DataRow view = this[position];
            View layout = null;

            if (view == null)
            {
                if (position == this.SignIndex)
                {
                    // sign
                    layout = context.LayoutInflater.Inflate(Android.Resource.Layout.ActivityListItem, parent, false);
                    TextView text1 = layout.FindViewById<TextView>(Android.Resource.Id.Text1);

                    // Ten density-independent pixels, for example 20 pixels at a density of 2.0.
                    int padding = (int)(10 * context.Resources.DisplayMetrics.Density);
                    layout.SetPadding(padding, padding, padding, padding);

                    text1.Text = context.Resources.GetString(Resource.String.Section_Attachphot1);
                    // An already signed record shows this entry greyed out.
                    if (this.isSigned)
                    {
                        text1.SetTextColor(Color.LightGray);
                    }
                    
                    layout.FindViewById<ImageView>(Android.Resource.Id.Icon).SetImageResource(Resource.Drawable.checkmark);

                }
                else if (position == this.itemIndex)
                {
                    // items
                    layout = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
                    layout.SetBackgroundColor(Color.Transparent);
                    var scale = context.Resources.DisplayMetrics.Density;
                    layout.FindViewById<TextView>(Android.Resource.Id.Text1).Text = "Items";
                }
                else if (position == this.splitIndex)
                {
                    // seperator
                    layout = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
                    layout.SetBackgroundColor(Color.Transparent);
                    var scale = context.Resources.DisplayMetrics.Density;
                    layout.FindViewById<TextView>(Android.Resource.Id.Text1).Text = " ";
                }
                else
                {
                    // Reached only when there is no data, because then every special index is -1
                    // and the indexer returns null.
                    layout = context.LayoutInflater.Inflate(Resource.Layout.inspection_list_item, parent, false) as LinearLayout;
                }

            }
            // photo
            else if (position == 0 && photoCount != 0)
            {
                layout = context.LayoutInflater.Inflate(Resource.Layout.inspection_list_photo, parent, false) as LinearLayout;
                ImageView ivBody = layout.FindViewById<ImageView>(Resource.Id.ivBody);
                // Photo rows carry their image bytes in File_Data.
                byte[] blob = (byte[])view["File_Data"];
                ImageHelper.LoadImage(ivBody, blob);
            }
            else
            {
                // Rows of both the first and third tables must have FieldName and FieldValue
                // columns.
                layout = context.LayoutInflater.Inflate(Resource.Layout.inspection_list_item_2, parent, false) as RelativeLayout;
                layout.FindViewById<TextView>(Resource.Id.vehicle_item_1_parm).Text = view["FieldName"].ToString();
                layout.FindViewById<TextView>(Resource.Id.vehicle_item_1_val).Text = view["FieldValue"].ToString();
            }

            return layout;
        }
    }
}
