/*
 * Wraps the whole text in a URL span whose target is that same text, so the text view shows it
 * styled as a link.
 */
using Android.Text;
using Android.Widget;

namespace ZALROBEX.AL
{
    public class TextViewHelper
    {
        public static void SetLinkStyle(TextView textView, string text)
        {
            SpannableString spanstring = new SpannableString(text);
            spanstring.SetSpan(new Android.Text.Style.URLSpan(text), 0, spanstring.Length(), SpanTypes.ExclusiveExclusive);
            textView.SetText(spanstring, TextView.BufferType.Normal);
        }
    }
}
