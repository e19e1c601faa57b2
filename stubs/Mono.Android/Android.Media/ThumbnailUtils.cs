// Stand-in for the Android platform (Mono.Android): video thumbnails (a blank picture of the thumbnail's size; no video is decoded).
namespace Android.Media
{
    public enum ThumbnailKind
    {
        MiniKind = 1,
        FullScreenKind = 2,
        MicroKind = 3
    }

    public static class ThumbnailUtils
    {
        public static Android.Graphics.Bitmap CreateVideoThumbnail(string filePath, ThumbnailKind kind)
        {
            if (!System.IO.File.Exists(filePath)) { return null; }
            int size = kind == ThumbnailKind.MicroKind ? 96 : kind == ThumbnailKind.MiniKind ? 512 : 1024;
            return Android.Graphics.Bitmap.CreateBitmap(size, size * 3 / 4, Android.Graphics.Bitmap.Config.Argb8888);
        }
    }
}
