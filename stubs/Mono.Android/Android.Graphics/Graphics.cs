// Stand-in for the Android platform (Mono.Android): colours, decoded bitmaps holding their bytes, bitmaps made in code
// holding their pixels (System.Drawing), which a canvas fills and draws lines on; other drawing draws nothing.
using System;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

        public byte A { get { return (byte)(argb >> 24); } }
        public byte R { get { return (byte)(argb >> 16); } }
        public byte G { get { return (byte)(argb >> 8); } }
        public byte B { get { return (byte)argb; } }

        public int ToArgb() { return argb; }

        public static Color Rgb(int red, int green, int blue) { return new Color(red, green, blue); }

        public static Color Argb(int alpha, int red, int green, int blue) { return new Color(red, green, blue, alpha); }

        /// <summary>
        /// Colour names such as "red", which Android accepts, make Convert throw a FormatException
        /// here; the leading # is also optional here, while Android reads a string without it as a
        /// name.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            string hex = colorString.TrimStart('#');
            int value = Convert.ToInt32(hex, 16);
            return new Color(hex.Length == 6 ? unchecked((int)0xFF000000) | value : value);
        }

        public static implicit operator int(Color color) { return color.argb; }

        public static explicit operator Color(int argb) { return new Color(argb); }

        public static bool operator ==(Color a, Color b) { return a.argb == b.argb; }

        public static bool operator !=(Color a, Color b) { return a.argb != b.argb; }

        public override bool Equals(object obj) { return obj is Color c && c.argb == argb; }

        public override int GetHashCode() { return argb; }

        public override string ToString() { return "#" + argb.ToString("X8"); }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 255, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Gray { get { return new Color(136, 136, 136); } }
        public static Color DarkGray { get { return new Color(68, 68, 68); } }
        public static Color LightGray { get { return new Color(204, 204, 204); } }
        public static Color Transparent { get { return new Color(0); } }
    }

    /// <summary>A decoded picture: its encoded bytes and size (read from the PNG, JPEG, GIF or BMP header). One made in
    /// code holds its pixels instead.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(byte[] data, int width, int height) { Data = data; Width = width; Height = height; }

        public byte[] Data { get; private set; }

        /// <summary>The pixels of a bitmap made in code; null for a decoded one.</summary>
        internal System.Drawing.Bitmap Pixels { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool IsRecycled { get; private set; }

        public void Recycle() { IsRecycled = true; }

        /// <summary>A decoded picture is written as it came; pixels are encoded as PNG or JPEG (WebP is not encoded here).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (Pixels == null) { stream.Write(Data, 0, Data.Length); return true; }
            if (format == CompressFormat.Webp) { return false; }
            // The quality argument is ignored, so JPEG is saved at System.Drawing's default
            // quality, while Android encodes JPEG at the quality given.
            Pixels.Save(stream, format == CompressFormat.Png ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg);
            return true;
        }

        /// <summary>
        /// Nothing is resampled: the copy keeps the source's encoded bytes under the new size, and
        /// a bitmap made in code loses its pixels, so compressing the copy writes no bytes; Android
        /// scales the pixels.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) { return new Bitmap(src.Data, dstWidth, dstHeight); }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(new byte[0], width, height) { Pixels = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb) };
        }

        public enum CompressFormat
        {
            Jpeg = 0,
            Png = 1,
            Webp = 2
        }

        public enum Config
        {
            Alpha8 = 1,
            Rgb565 = 3,
            Argb8888 = 5
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
            public bool InPurgeable { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { return DecodeByteArray(data, offset, length, null); }

        /// <summary>Null when the bytes are no picture; with InJustDecodeBounds only the options get the size.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            int w, h;
            string mime;
            if (!Size(bytes, out w, out h, out mime)) { return null; }
            int sample = opts == null || opts.InSampleSize < 1 ? 1 : opts.InSampleSize;
            if (opts != null)
            {
                opts.OutWidth = w / sample;
                opts.OutHeight = h / sample;
                opts.OutMimeType = mime;
                if (opts.InJustDecodeBounds) { return null; }
            }
            return new Bitmap(bytes, w / sample, h / sample);
        }

        public static Bitmap DecodeFile(string pathName) { return DecodeFile(pathName, null); }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName)) { return null; }
            byte[] bytes = File.ReadAllBytes(pathName);
            return DecodeByteArray(bytes, 0, bytes.Length, opts);
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] bytes = ms.ToArray();
            return DecodeByteArray(bytes, 0, bytes.Length);
        }

        static bool Size(byte[] b, out int w, out int h, out string mime)
        {
            w = h = 0;
            mime = null;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                mime = "image/png";
                return true;
            }
            if (b.Length > 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                w = b[6] | b[7] << 8;
                h = b[8] | b[9] << 8;
                mime = "image/gif";
                return true;
            }
            if (b.Length > 26 && b[0] == 'B' && b[1] == 'M')
            {
                w = BitConverter.ToInt32(b, 18);
                h = Math.Abs(BitConverter.ToInt32(b, 22));
                mime = "image/bmp";
                return true;
            }
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                // JPEG: walk the segments to a start-of-frame marker, which holds the size.
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    int marker = b[i + 1];
                    int len = b[i + 2] << 8 | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = b[i + 5] << 8 | b[i + 6];
                        w = b[i + 7] << 8 | b[i + 8];
                        mime = "image/jpeg";
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    /// <summary>Paints a bitmap made in code: its colour and lines; text, rectangles and bitmaps are not drawn.</summary>
    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap bitmap;

        public Canvas() { }

        public Canvas(Bitmap bitmap) { this.bitmap = bitmap; }

        void Draw(Action<System.Drawing.Graphics> draw)
        {
            if (bitmap?.Pixels == null) { return; }
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap.Pixels)) { draw(graphics); }
        }

        public void DrawText(string text, float x, float y, Paint paint) { }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }

        /// <summary>
        /// The paint's AntiAlias flag is not read here, while Android smooths the line when it is
        /// set.
        /// </summary>
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            Draw(g => { using (var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(paint.Color.ToArgb()))) { g.DrawLine(pen, startX, startY, stopX, stopY); } });
        }

        public void DrawColor(Color color) { Draw(g => g.Clear(System.Drawing.Color.FromArgb(color.ToArgb()))); }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }

        public Color Color { get; set; }

        public float TextSize { get; set; }

        public bool AntiAlias { get; set; }

        public bool UnderlineText { get; set; }

        /// <summary>
        /// The typeface is returned but not kept on the paint, while Android keeps it for later
        /// drawing and measuring.
        /// </summary>
        public Typeface SetTypeface(Typeface typeface) { return typeface; }

        /// <summary>
        /// This gives a rough width in which each character counts as half the text size, so "abcd"
        /// at size 20 measures 40; Android measures the real glyphs of the typeface.
        /// </summary>
        public float MeasureText(string text) { return text == null ? 0 : text.Length * TextSize / 2; }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        public TypefaceStyle Style { get; private set; }

        public static readonly Typeface Default = new Typeface();

        public static readonly Typeface DefaultBold = new Typeface { Style = TypefaceStyle.Bold };

        /// <summary>
        /// The family is ignored and only the style is kept, while Android derives the new typeface
        /// from the family.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) { return new Typeface { Style = style }; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The drawable (or animation) resource it came from, 0 when made in code.</summary>
        public int ResourceId { get; set; }

        public int Alpha { get; set; } = 255;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; private set; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; private set; }
    }

    /// <summary>A frame animation (an &lt;animation-list&gt;): started and stopped, drawn by no one.</summary>
    public class AnimationDrawable : Drawable
    {
        public bool IsRunning { get; private set; }

        public void Start() { IsRunning = true; }

        public void Stop() { IsRunning = false; }
    }
}
