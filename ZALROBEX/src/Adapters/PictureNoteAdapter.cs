/*
 * Binds picture note rows from a DataView into PictureNoteItem views showing the modified date,
 * the description and a preview built from the row's ImageData bytes. The constructor makes sure
 * the image cache folder exists. A file name containing ".mp4" gets a video thumbnail through a
 * temporary file in that folder. Other data is decoded asynchronously and applied only if the view
 * has not been rebound in the meantime. The adapter owns the DataView it is given and disposes it
 * with itself.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Runtime;
using Android.Media;
using Android.Provider;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core;

namespace ZALROBEX.Adapters
{
    public class PictureNoteAdapter : BaseAdapter<DataRowView>
    {
        protected Activity context;
        protected DataView dataView;

        public PictureNoteAdapter(Activity context, DataView dataView) : base()
        {
            this.context = context;
            this.dataView = dataView;
            // A failure to create the folder is only logged, so construction still succeeds; a
            // later video write into it fails inside ShowVideo's own catch.
            try
            {
                if (!Directory.Exists(Global.ImageCachePath))
                {
                   Directory.CreateDirectory(Global.ImageCachePath);
                }
            }
            catch (System.Exception ex)
            {
                D3Log.Debug("Fail to create image cache path: " + ex.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                this.context = null;

                // Disposing the adapter also disposes the caller's DataView, so the view must not
                // be used after the adapter is disposed.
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
            var view = (convertView ?? context.LayoutInflater.Inflate (Resource.Layout.PictureNoteItem, parent, false)) as RelativeLayout;
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageView_image);
            // Clearing Tag on a recycled view makes any decode still pending from its earlier row
            // fail the token check, so an old bitmap cannot appear on the new row.
            imageView.Tag = null;
            var tvDateModified = view.FindViewById<TextView>(Resource.Id.textView1);
            var tvDescription = view.FindViewById<TextView>(Resource.Id.textView2);

            var fileName = row["ImageFileName"].ToString ();
            tvDateModified.Text = row["DateModified"].ToString();
            tvDescription.Text = row["Description"].ToString();

            byte[] buffer = row["ImageData"] as byte[];
            if (buffer != null)
            {
                // The check is a case-insensitive substring test, so "clip.MP4" is treated as
                // video.
                if (fileName.ToLower().Contains(".mp4"))
                {
                    this.ShowVideo(imageView, buffer);
                    return view;
                }

                if (row["ImageData"] != System.DBNull.Value)
                {
                    this.ShowImage(imageView, buffer);
                }
            }

            return view;
        }
        /// <summary>
        /// Runs on the calling thread: it writes the bytes to a temporary file, reads a MiniKind
        /// thumbnail from it, then deletes the file. Any exception is logged and the image is left
        /// unset.
        /// </summary>
        private void ShowVideo(ImageView imageView, byte[] bytes)
        {
            try
            {
                var filePath = System.IO.Path.Combine(Global.ImageCachePath, ImageHelper.GetTempVideoFileName());
                File.WriteAllBytes(filePath, bytes);
                using (Bitmap thumbnail = ThumbnailUtils.CreateVideoThumbnail(filePath, ThumbnailKind.MiniKind))
                {
                    imageView.SetImageBitmap(thumbnail);
                }
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                D3Log.Debug("Error in PictureNoteAdapter.ShowVideo: " + ex.ToString());
            }
        }

        private void ShowImage(ImageView imageView, byte[] bytes)
        {
            // A fresh object per call serves as a request token. For example, if the view is
            // rebound to another row before this decode ends, Tag holds the newer token, the
            // equality check fails and this result is skipped.
            var token = new Java.Lang.Object();
            imageView.Tag = token;
            // The continuation is scheduled on the context captured here, normally the UI thread,
            // so the ImageView is touched on that thread.
            ImageHelper.DecodeBitmapAsync(bytes).ContinueWith((t) =>
            {
                if (t.Result != null)
                {
                    if (token.Equals(imageView.Tag))
                    {
                        imageView.SetImageBitmap(t.Result);
                    }
                    t.Result.Dispose();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }
    }
}
