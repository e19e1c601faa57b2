using System;
using System.IO;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Widget;

using ZALROBEX.Core;

namespace ZALROBEX.AL
{
    /// <summary>
    /// Image files and bytes: temporary names in the image cache, decoding for display, and the
    /// bytes stored with a picture note.
    /// </summary>
    public static class ImageHelper
    {
        public static string GetTempFileName()
        {
            return Guid.NewGuid().ToString("N") + ".jpg";
        }

        public static string GetTempVideoFileName()
        {
            return Guid.NewGuid().ToString("N") + ".mp4";
        }

        /// <summary>
        /// The result is null when the file cannot be decoded.
        /// </summary>
        public static Task<Bitmap> DecodeBitmapAsync(string path)
        {
            return Task.Run(() => BitmapFactory.DecodeFile(path));
        }

        public static Task<Bitmap> DecodeBitmapAsync(byte[] bytes)
        {
            return Task.Run(() => BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
        }

        /// <summary>
        /// The largest power of two that keeps both sides at least the requested size.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int inSampleSize = 1;
            while (options.OutWidth / (inSampleSize * 2) >= reqWidth && options.OutHeight / (inSampleSize * 2) >= reqHeight)
            {
                inSampleSize *= 2;
            }
            return inSampleSize;
        }

        public static void LoadImage(ImageView imageView, byte[] bytes)
        {
            Bitmap bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            if (bitmap != null)
            {
                imageView.SetImageBitmap(bitmap);
            }
        }

        /// <summary>
        /// A picture file as stored with a note: sampled down to the server's picture resolution
        /// and saved as JPEG at the camera quality. Null when the file cannot be decoded.
        /// </summary>
        public static byte[] DecodeBytes(Context context, string imagePath)
        {
            try
            {
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeFile(imagePath, options);
                int size = (int)ServerSettings.PictureResolution;
                options.InSampleSize = CalculateInSampleSize(options, size, size);
                options.InJustDecodeBounds = false;
                using (Bitmap bitmap = BitmapFactory.DecodeFile(imagePath, options))
                {
                    if (bitmap == null)
                        return null;
                    int quality = ServerSettings.CameraQuality == "High" ? 100 : ServerSettings.CameraQuality == "Medium" ? 75 : 50;
                    return Compress(bitmap, Bitmap.CompressFormat.Jpeg, quality);
                }
            }
            catch (Exception ex)
            {
                D3Log.Debug("Error in ImageHelper.DecodeBytes: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// A drawn bitmap, such as a signature, as PNG bytes.
        /// </summary>
        public static byte[] DecodeBytes(Context context, Bitmap bitmap)
        {
            return Compress(bitmap, Bitmap.CompressFormat.Png, 100);
        }

        private static byte[] Compress(Bitmap bitmap, Bitmap.CompressFormat format, int quality)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(format, quality, stream);
                return stream.ToArray();
            }
        }
    }
}
