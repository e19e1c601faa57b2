/*
 * Link item for a Resco DetailView that draws its text without an underline.
 */
using Android.Graphics;
using Resco.Controls.DetailView;
using System.Drawing;

namespace ZALROBEX.Screens.Shared
{
    public class DetailItemLinkEx : DetailItemLink
    {
        public DetailItemLinkEx(string label) : base(label)
        {

        }

        public override void Draw(Canvas canvas, Rectangle rect, Paint paint)
        {
            // Set on the paint before base.Draw renders the link with it.
            paint.UnderlineText = false;
            base.Draw(canvas, rect, paint);
        }
    }
}
