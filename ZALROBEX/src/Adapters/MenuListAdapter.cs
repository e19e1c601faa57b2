/*
 * Builds menu rows, each an icon plus a text line, from a list of MenuListItem, and maps between
 * row positions and item Values so callers can select or read entries by Value.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace ZALROBEX.Adapters
{
	public class MenuListAdapter: BaseAdapter<MenuListItem>
	{
		protected Activity context;
		protected List<MenuListItem> dataList;

		public MenuListAdapter (Activity context, List<MenuListItem> dataList): base()
		{
			this.context = context;
			this.dataList = dataList;
		}

		public override MenuListItem this[int position] {
			get { return this.dataList[position]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count {
			get { return this.dataList.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			MenuListItem dataItem = this.dataList [position];

            var view = (convertView ?? context.LayoutInflater.Inflate (Resource.Layout.MenuListItem, parent, false)) as LinearLayout;

            view.FindViewById<ImageView> (Resource.Id.imageView_listIcon).SetImageResource (dataItem.ImageResourceId);
            // The row shows Value; Text is read only through GetText.
            view.FindViewById<TextView> (Resource.Id.textView1).Text = dataItem.Value;

            return view;
		}

        /// <summary>
        /// Returns the first index whose Value matches. If nothing matches, it falls back to 0 for
        /// a non-empty list, so values ["a","b"] searched for "c" give 0; it returns -1 only when
        /// the list is empty.
        /// </summary>
        public int GetPositionByValue(string value)
        {
            for(int i = 0; i < this.dataList.Count; i ++)
            {
                if (this.dataList[i].Value == value)
                {
                    return i;
                }
            }

            if (this.dataList.Count > 0)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        public string GetValue(int position)
        {
            return this.dataList[position].Value;
        }

        public string GetText(int position)
        {
            return this.dataList[position].Text;
        }
	}

	/// <summary>
	/// Menu entry: drawable resource id for the icon, display Value and a separate Text.
	/// </summary>
	public class MenuListItem
	{
		public int ImageResourceId{ get; set; }
        public string Text { get; set; }
		public string Value{ get; set; }
	}
}
