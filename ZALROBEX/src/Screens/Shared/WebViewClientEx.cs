/*
 * Keeps every navigation inside the same WebView by returning true and loading the URL itself.
 * URLs containing "UploadfileViewer.aspx" are not loaded, and load errors are ignored.
 */
using Android.Runtime;
using Android.Webkit;

namespace ZALROBEX.Screens.Shared
{
    public class WebViewClientEx : WebViewClient
    {
        public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (!url.Contains("UploadfileViewer.aspx"))
                view.LoadUrl(url);

            return true;
        }
    }
}
