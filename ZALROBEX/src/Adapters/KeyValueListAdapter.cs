/*
 * Shows a list of long/string pairs, one row per pair, with the pair's Value as the row text and
 * its Key as the row id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace ZALROBEX.Adapters
{
	public class KeyValueListAdapter: BaseAdapter< KeyValuePair<long, string> >
	{
		protected Activity context;
		protected List< KeyValuePair<long, string> > data;
		public int LayoutId {
			get;
			set;
		}

		public KeyValueListAdapter (Activity context, List<KeyValuePair<long, string>> data): base()
		{
			this.context = context;
			this.data = data;
			this.LayoutId = 0;
		}

		public override KeyValuePair<long, string> this[int position] {
			get { return this.data[position]; }
		}

		public override long GetItemId (int position)
		{
			// The row id is the pair's Key, not its position, so the pair (42, "x") at position 0
			// reports id 42.
			return this.data [position].Key;
		}

		//Get count of item
		public override int Count {
			get { return this.data.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			KeyValuePair<long, string> item = this.data [position];

			// A LayoutId of 0 means unset, so the first GetView switches it to MenuItem.
			if (this.LayoutId == 0)
				this.LayoutId = Resource.Layout.MenuItem;

			// A recycled convertView is reused as is; the layout's root must be a RelativeLayout
			// holding textView1.
			var view = (convertView ?? context.LayoutInflater.Inflate (this.LayoutId, parent, false)) as RelativeLayout;

            view.FindViewById<TextView> (Resource.Id.textView1).Text = item.Value;

			return view;
		}
	}
}
