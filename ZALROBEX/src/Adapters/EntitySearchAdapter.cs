/*
 * Shows entity search results from a DataSet whose first table holds the entities and whose second
 * holds their photos, with a checkbox and a thumbnail on each row. The constructor adds an
 * IsChecked column for multiple selection, and SelectRow, the checkbox handler and
 * SelectedEntityIds all read or write that column. Tapping a thumbnail stores the photo bytes in
 * the static CurrentPicture and opens EntityImageViewer. Dispose releases the data set and clears
 * that picture.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;

using ZALROBEX.AL;
using ZALROBEX.Screens.Entity;

namespace ZALROBEX.Adapters
{
    public class EntitySearchAdapter : BaseAdapter<DataRowView>
    {
        protected Activity context = null;
        protected DataSet data = null;
        protected DataView contentView = null;
        protected DataTable photoTable = null;
        /// <summary>
        /// Bytes of the photo for the last thumbnail tapped, or null when that entity had none.
        /// Because it is static, all instances share it, and it stays set until it is replaced or
        /// Dispose runs.
        /// </summary>
        public static byte[] CurrentPicture = null;

        public EntitySearchAdapter(Activity context, DataSet data)
        {
            this.context = context;
            this.data = data;

            if (data != null)
            {
                DataTable entityTable = data.Tables[0];
                // The column is added only once, so a data set passed in again keeps its earlier
                // selections. New cells start as DBNull, which every reader here treats as
                // unchecked.
                if (!entityTable.Columns.Contains("IsChecked"))
                {
                    entityTable.Columns.Add("IsChecked", Type.GetType("System.Boolean"));
                }
                contentView = entityTable.DefaultView;
                // Photos are matched to entities through their id column.
                photoTable = data.Tables[1];
            }
        }

        public bool IsValid
        {
            get { return contentView != null; }
        }

        public int GetEntityId(int position)
        {
            return Convert.ToInt32(contentView[position]["id"]);
        }

        public int[] SelectedEntityIds
        {
            get
            {
                List<int> entityIds = new List<int>();
                if (contentView != null)
                {
                    // Queries the underlying table, so checked rows hidden by any view filter
                    // still count, and DBNull rows never match.
                    foreach (DataRow row in contentView.Table.Select("IsChecked = 1"))
                    {
                        entityIds.Add(Convert.ToInt32(row["id"]));
                    }
                }
                return entityIds.ToArray();
            }
        }

        public System.Data.DataSet DataSource { get { return data; } }

        public bool IsSelected
        {
            get
            {
                return (SelectedEntityIds.Length != 0);
            }
        }

        /// <summary>
        /// Toggles the checked state and returns the new state, treating DBNull as false, so an
        /// unset row becomes true.
        /// </summary>
        public bool SelectRow(int position)
        {
            bool isChecked = false;
            if (contentView[position]["IsChecked"] != DBNull.Value)
            {
                isChecked = Convert.ToBoolean(contentView[position]["IsChecked"]);
            }
            contentView[position]["IsChecked"] = !isChecked;
            return !isChecked;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                context = null;
                contentView = null;
                photoTable = null;
                if (data != null)
                {
                    data.Dispose();
                    data = null;
                }
                // Clears the static picture as well, so it does not outlive the adapter's data.
                CurrentPicture = null;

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

            RelativeLayout layout = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.entity_search_list_item, parent, false)) as RelativeLayout;

            ImageView ivIconEntity = layout.FindViewById<ImageView>(Resource.Id.ivIconEntity);
            // Tags are refreshed on every call, so the handlers, which are attached once per
            // inflated view, read the row that the recycled view now shows.
            ivIconEntity.Tag = position;

            TextView tvEntitySummary = layout.FindViewById<TextView>(Resource.Id.tvEntitySummary);

            CheckBox cbEntity = layout.FindViewById<CheckBox>(Resource.Id.cbEntity);
            cbEntity.Tag = position;

            if (view["IsChecked"] != DBNull.Value && Convert.ToBoolean(view["IsChecked"]) == true)
            {
                cbEntity.Checked = true;
            }
            else
            {
                cbEntity.Checked = false;
            }

            // Handlers are added only to newly inflated views. Adding them again on reuse would
            // make them fire several times per tap.
            if (convertView == null)
            {
                // Writes the new checkbox state into the row, then raises an item click on the
                // parent, which must be a ListView.
                cbEntity.Click += (sender, e) =>
                {
                    int pos = (int)((CheckBox)sender).Tag;
                    contentView[pos]["IsChecked"] = cbEntity.Checked;
                    ((ListView)parent).PerformItemClick(null, pos, 0);
                };

                ivIconEntity.Click += (sender, e) =>
                {
                    int pos = (int)((ImageView)sender).Tag;
                    string id = contentView[pos]["id"].ToString();
                    // Opens the viewer only when the entity has a photo. Otherwise the shared
                    // picture is cleared and nothing opens.
                    DataRow[] rows = photoTable.Select("id = " + id);
                    if (rows.Length > 0)
                    {
                        CurrentPicture = (byte[])rows[0]["FileData"];
                        Intent intent = new Intent(context, typeof(EntityImageViewer));
                        context.StartActivity(intent);
                    }
                    else
                    {
                       CurrentPicture = null;
                    }
                };
            }

            tvEntitySummary.Text = (view["description"].ToString()).Trim();
            string entityId = view["id"].ToString();
            DataRow[] dataRows = photoTable.Select("id = " + entityId);
            if (dataRows.Length > 0)
            {
                byte[] photo = (byte[])dataRows[0]["FileData"];
                try
                {
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    // The first decode fills options with the image size. A sample size for a 160
                    // by 160 target is computed from it, and the second decode uses that size.
                    Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeByteArray(photo, 0, photo.Length, options);
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                        int inSampleSize = ImageHelper.CalculateInSampleSize(options, 160, 160);
                        options.InSampleSize = inSampleSize;
                        bitmap = BitmapFactory.DecodeByteArray(photo, 0, photo.Length, options);
                        ivIconEntity.SetImageBitmap(bitmap);
                        bitmap.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // A failed decode is only logged, and the icon keeps whatever image it already
                    // had.
                    D3Log.Debug("Error in DecodeByteArray: " + ex.ToString());
                }
            }
            else
            {
                ivIconEntity.SetImageResource(Resource.Drawable.no_image);
            }

            return layout;
        }
    }
}
