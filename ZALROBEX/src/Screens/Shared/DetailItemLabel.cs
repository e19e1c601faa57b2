/*
 * Read-only label row for a Resco DetailView: the label is widened to the parent width minus an 8
 * dp margin, and the active part is collapsed to zero width.
 */
using Android.Content;
using Android.Graphics;
using Resco.Controls.DetailView;
using System.Drawing;

namespace ZALROBEX.Screens.Shared
{
    public class DetailItemLabel : DetailItem
    {
        private int margin;

        public DetailItemLabel(Context context) : this(context, false){}

        public DetailItemLabel(Context context, bool highlight) {
            // Highlight only turns the label text red on the default item style obtained from
            // RescoHelper.
            if (highlight) {
                DetailViewItemStyle style = ZALROBEX.AL.RescoHelper.GetDefaultItemStyle(context);
                style.LabelForeColor = Android.Graphics.Color.Red.ToArgb();
                ItemStyle = style;
            }
            LabelAlignment = Resco.Controls.ContentAlignment.MiddleLeft;
            LabelPosition = ItemLabelPosition.InsideCell;
            LabelBackColor = Android.Graphics.Color.White;
            LabelAutoHeight = true;
            LabelAutoWidth = false;
            margin = (int)(8 * context.Resources.DisplayMetrics.Density);
        }

        protected override Rectangle GetLabelBounds()
        {
            Rectangle rectangle = base.GetLabelBounds();
            // At density 2.0 the margin is 16 px, so a 720 px parent gives a 704 px label.
            rectangle.Width = Parent.Width - margin;
            return rectangle;
        }

        protected override Rectangle GetActivePartBounds()
        {
            Rectangle rectangle = base.GetActivePartBounds();
            rectangle.Width = 0;
            return rectangle;
        }
    }
}
