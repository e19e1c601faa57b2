/*
 * Shows NameValue items as two-column rows of name and value, using the NameValueItem layout
 * unless LayoutId is set to something else first.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Adapters
{
	public class NameValueListAdapter: BaseAdapter< NameValue >
	{
		protected Activity context;
		protected List< NameValue > nameValues;
		public int LayoutId {
			get;
			set;
		}

		public NameValueListAdapter (Activity context, List< NameValue > nameValues): base()
		{
			this.context = context;
			this.nameValues = nameValues;
			this.LayoutId = 0;
		}

		public override NameValue this[int position] {
			get { return this.nameValues[position]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count {
			get { return this.nameValues.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			NameValue nameValue = this.nameValues [position];

			// A LayoutId of 0 means unset, so the first bind makes NameValueItem permanent unless
			// a caller changes LayoutId.
			if (this.LayoutId == 0)
				this.LayoutId = Resource.Layout.NameValueItem;

			// The inflated or recycled root must be a RelativeLayout holding textView_name and
			// textView_value, since the cast result is used directly.
			var view = (convertView ?? context.LayoutInflater.Inflate (this.LayoutId, parent, false)) as RelativeLayout;

			view.FindViewById<TextView> (Resource.Id.textView_name).Text = nameValue.Name;
			view.FindViewById<TextView> (Resource.Id.textView_value).Text = nameValue.Value;

			return view;
		}
	}
}
