/*
 * Turns DataView task-list rows into TasklistItem views. Rows with SortOrder 0 are styled as
 * headers: white background, black text, disabled, no margin. All other rows are styled as tasks:
 * light gray text, enabled, with a 20-pixel left margin. Each branch sets every property it
 * touches, so a recycled view carries nothing over from the other style. The adapter disposes the
 * DataView it was given when it is itself disposed.
 */
using System;
using System.Data;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace ZALROBEX.Adapters
{
	public class TasklistAdapter: BaseAdapter< DataRowView >
	{
		protected Activity context;
		protected DataView dataView;

		public TasklistAdapter (Activity context, DataView dataView): base()
		{
			this.context = context;
			this.dataView = dataView;
		}

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                this.context = null;

                if (this.dataView != null)
                {
                    this.dataView.Dispose();
                    this.dataView = null;
                }
            }
        }

        public override DataRowView this[int position] {
			get { return this.dataView[position]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count {
			get { return this.dataView.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			DataRowView row = this.dataView [position];

            var view = (convertView ?? context.LayoutInflater.Inflate (Resource.Layout.TasklistItem, parent, false)) as RelativeLayout;
            var displayNameView = view.FindViewById<TextView>(Resource.Id.textView_id);

            displayNameView.Text = row["DisplayName"].ToString ();

            int sortOrder = Convert.ToInt32(row["SortOrder"]);
            // Example: a row with SortOrder 0 renders as a header, while SortOrder 3 renders as an
            // indented task.
            if (sortOrder == 0)
            {
               displayNameView.SetBackgroundColor(Color.White);
               displayNameView.SetTextColor(Color.Black);
               // Disabling the text view marks header rows as not enabled, unlike task rows.
               displayNameView.Enabled = false;

               ((ViewGroup.MarginLayoutParams) displayNameView.LayoutParameters).SetMargins(0, 0, 0, 0);
            }
            else
            {
               // Task rows clear the background so a reused header view does not keep its white
               // background.
               displayNameView.SetBackgroundColor(Color.Transparent);
               displayNameView.SetTextColor(Color.LightGray);
               // SetMargins takes pixels, so the 20 indent is in pixels, not dp.
               displayNameView.Enabled = true;
               ((ViewGroup.MarginLayoutParams) displayNameView.LayoutParameters).SetMargins(20, 0, 0, 0);
            }
            return view;
        }
	}
}
