/*
 * Shows a WebView's full-screen custom view inside a supplied FrameLayout. While the view is
 * shown, the action bar is hidden and the window background is black. OnShowCustomView adds the
 * view and keeps it together with the WebView's callback. OnHideCustomView restores the action bar
 * and a white background, removes the view, hides the frame and notifies the callback.
 */
using Android.Views;
using Android.Widget;
using Android.Webkit;

namespace ZALROBEX.Screens.Shared
{
    public class WebChromeClientEx : WebChromeClient
    {
        private WebChromeClient.ICustomViewCallback customCallback;

        private FrameLayout targetView;

        private View customView;

        private Android.App.Activity context;

        public WebChromeClientEx(Android.App.Activity context, FrameLayout view)
        {
            this.context = context;
            this.targetView = view;
        }

        public override void OnShowCustomView(View view, WebChromeClient.ICustomViewCallback callback)
        {
            if (context != null && context.ActionBar != null)
                context.ActionBar.Hide();

            context.Window.SetBackgroundDrawableResource(Resource.Color.Black);

            // The callback is kept so OnHideCustomView can tell the WebView that the custom view
            // is gone.
            this.customCallback = callback;
            this.targetView.AddView(view);
            this.customView = view;

            targetView.Visibility = ViewStates.Visible;
            targetView.BringToFront();
        }

        public override void OnHideCustomView()
        {
            if (context != null && context.ActionBar != null)
                context.ActionBar.Show();

            context.Window.SetBackgroundDrawableResource(Resource.Color.White);

            // When nothing is shown, only the action bar and background are restored.
            if (customView == null)
                return;

            customView.Visibility = ViewStates.Gone;
            targetView.RemoveView(customView);
            customView = null;

            targetView.Visibility = ViewStates.Gone;

            customCallback.OnCustomViewHidden();
        }
    }
}
