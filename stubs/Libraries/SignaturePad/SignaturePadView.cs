// Stand-in for the SignaturePad control (SignaturePad): a pad that keeps the strokes it is given (the device host's pen is
// "type NAME X,Y X,Y ..."); nothing is drawn on it, so its image is blank.
using PointF = System.Drawing.PointF;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace SignaturePad
{
    public class SignaturePadView : View
    {
        private PointF[] points = new PointF[0];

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
            get { return points.Length == 0 ? null : points; }
        }

        public void LoadPoints(PointF[] loadedPoints)
        {
            points = loadedPoints ?? new PointF[0];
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
            points = points.Concat(stroke.Select(p => new PointF(float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
            return true;
        }

        public override string DescribeForHost()
        {
            return "(signature pad: " + (points.Length == 0 ? "empty" : points.Length + " points") + ")";
        }

        /// <summary>
        /// The pad as a picture in its background colour: cropped to the signature, or the pad's size.
        /// </summary>
        public Bitmap GetImage(bool shouldCrop, bool keepAspectRatio)
        {
            int width = Width, height = Height;
            if (shouldCrop && points.Length > 0)
            {
                width = (int)(points.Max(p => p.X) - points.Min(p => p.X)) + 1;
                height = (int)(points.Max(p => p.Y) - points.Min(p => p.Y)) + 1;
            }
            Bitmap image = Bitmap.CreateBitmap(System.Math.Max(width, 1), System.Math.Max(height, 1), Bitmap.Config.Argb8888);
            new Canvas(image).DrawColor(BackgroundColor);
            return image;
        }
    }
}
