// Stand-in for the SignaturePad control (SignaturePad): a pad that keeps the strokes it is given (the device host's pen is
// "type NAME X,Y X,Y ..."); its image is the background colour with each stroke drawn as lines in the stroke colour.
using PointF = System.Drawing.PointF;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace SignaturePad
{
    public class SignaturePadView : View
    {
        private readonly List<PointF[]> strokes = new List<PointF[]>();

        public SignaturePadView(Context context) : base(context)
        {
        }

        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Color SignatureLineColor { get; set; }
        public Color StrokeColor { get; set; }
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// The signature's points, or null when the pad is empty.
        /// </summary>
        public PointF[] Points
        {
            get { return strokes.Count == 0 ? null : strokes.SelectMany(s => s).ToArray(); }
        }

        public void LoadPoints(PointF[] loadedPoints)
        {
            strokes.Clear();
            if (loadedPoints != null && loadedPoints.Length > 0)
                strokes.Add(loadedPoints);
        }

        /// <summary>
        /// A stroke from the host: points as "X,Y" pairs separated by spaces, added to the signature.
        /// </summary>
        public override bool HostType(string name, string text)
        {
            var stroke = text.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',')).ToList();
            float x, y;
            if (stroke.Count == 0 || stroke.Any(p => p.Length != 2 || !float.TryParse(p[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
                || !float.TryParse(p[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y)))
                return false;
            strokes.Add(stroke.Select(p => new PointF(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture))).ToArray());
            return true;
        }

        public override string DescribeForHost()
        {
            return "(signature pad: " + (strokes.Count == 0 ? "empty" : strokes.Sum(s => s.Length) + " points") + ")";
        }

        /// <summary>
        /// The pad as a picture in its background colour with the strokes on it: cropped to the signature, or the pad's size.
        /// </summary>
        public Bitmap GetImage(bool shouldCrop, bool keepAspectRatio)
        {
            PointF[] all = strokes.SelectMany(s => s).ToArray();
            int width = Width, height = Height;
            float left = 0, top = 0;
            if (shouldCrop && all.Length > 0)
            {
                left = all.Min(p => p.X);
                top = all.Min(p => p.Y);
                width = (int)(all.Max(p => p.X) - left) + 1;
                height = (int)(all.Max(p => p.Y) - top) + 1;
            }
            Bitmap image = Bitmap.CreateBitmap(System.Math.Max(width, 1), System.Math.Max(height, 1), Bitmap.Config.Argb8888);
            var canvas = new Canvas(image);
            canvas.DrawColor(BackgroundColor);
            var paint = new Paint { Color = StrokeColor };
            foreach (PointF[] stroke in strokes)
            {
                for (int i = 1; i < stroke.Length; i++)
                    canvas.DrawLine(stroke[i - 1].X - left, stroke[i - 1].Y - top, stroke[i].X - left, stroke[i].Y - top, paint);
            }
            return image;
        }
    }
}
