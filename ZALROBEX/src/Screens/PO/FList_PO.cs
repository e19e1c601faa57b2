/*
 * Shows a locally stored HTML page in a WebView, together with back, forward, home, refresh and
 * help menu actions. BindData asks POData for a level and builds a file URL from PostOrderPath and
 * that level, and it loads that page unless the WebView state was just restored. homeUrl and
 * stateRestored link these steps. Saving state depends on homeUrl having been set, and restoring
 * it suppresses the next automatic load. The base sync callbacks disable and re-enable all five
 * menu items while a sync runs.
 */
using System.IO;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using ZALROBEX.Core.DAL;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;
using static ZALROBEX.Core.Global;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Screens.PO
{
    public class FList_PO : SyncFragment
    {
        WebView webView;
        FrameLayout fullScreenView;
        string homeUrl;
        bool stateRestored;
        IMenuItem refreshMenuItem;
        IMenuItem helpMenuItem;
        IMenuItem backMenuItem;
        IMenuItem forwardMenuItem;
        IMenuItem homeMenuItem;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_fullscreenweb, null);
            fullScreenView = view.FindViewById<FrameLayout>(Resource.Id.video_fullscreen);
            webView = view.FindViewById<WebView>(Resource.Id.main_webview);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.Settings.AllowFileAccess = true;
            // The chrome client receives the video_fullscreen frame, so it has a container to show
            // full-screen content in.
            webView.SetWebChromeClient(new Screens.Shared.WebChromeClientEx(Activity, fullScreenView));
            webView.SetWebViewClient(new Screens.Shared.WebViewClientEx());
            SetHasOptionsMenu(true);
            if (savedInstanceState != null)
            {
                // Restores the navigation history. The flag stops the next BindData from replacing
                // the restored page with the home page.
                webView.RestoreState(savedInstanceState);
                this.stateRestored = true;
            }
            return view;
        }

        // Called to ask the fragment to save its current dynamic state, so it can later be reconstructed in a new instance of its process is restarted.
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // State is saved only after BindData has found a level. Otherwise nothing is saved,
            // and the next creation loads the page afresh.
            if (!string.IsNullOrEmpty(homeUrl))
            {
                this.webView.SaveState(outState);
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.fullwebview, menu);
            refreshMenuItem = menu.FindItem(Resource.Id.action_refresh);
            helpMenuItem = menu.FindItem(Resource.Id.action_help);
            homeMenuItem = menu.FindItem(Resource.Id.action_home);
            backMenuItem = menu.FindItem(Resource.Id.action_back);
            forwardMenuItem = menu.FindItem(Resource.Id.action_forward);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_back:
                    if (webView.CanGoBack())
                    {
                        webView.GoBack();
                    }
                    break;
                case Resource.Id.action_home:
                    // Does nothing until BindData has set homeUrl, which requires a level other
                    // than -1.
                    if (!string.IsNullOrEmpty(homeUrl))
                    {
                        webView.LoadUrl(homeUrl);
                    }
                    break;
                case Resource.Id.action_forward:
                    if (webView.CanGoForward())
                    {
                        webView.GoForward();
                    }
                    break;
                case Resource.Id.action_refresh:
                    Refresh();
                    break;
                case Resource.Id.action_help:
                    App.ShowHelp(Activity, View, "FList_PO");
                    break;
                // No handling here; the item falls through to the base implementation below.
                case Resource.Id.action_settings:
                    break;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void SyncWillStart()
        {
            base.SyncWillStart();
            EnableButtons(false);
        }

        public override void SyncWillEnd(bool alert)
        {
            base.SyncWillEnd(alert);
            EnableButtons(true);
        }

        public override void BindData()
        {
            base.BindData();
            var info = POData.GetInfo(this);
            if (info.Level != -1)
            {
                homeUrl = "file://" + Path.Combine(PostOrderPath, "Level" + info.Level.ToString() + ".html");
                if (!stateRestored)
                {
                    webView.LoadUrl(homeUrl);
                }
                // Cleared after the first bind, so later binds, such as a refresh, reload the home
                // page.
                stateRestored = false;
            }
        }

        void EnableButtons(bool enabled)
        {
            // Each of the five navigation and help items receives the same enabled state, so none
            // can be used mid-sync.
            ControlHelper.EnableMenuItem(refreshMenuItem, enabled);
            ControlHelper.EnableMenuItem(helpMenuItem, enabled);
            ControlHelper.EnableMenuItem(homeMenuItem, enabled);
            ControlHelper.EnableMenuItem(backMenuItem, enabled);
            ControlHelper.EnableMenuItem(forwardMenuItem, enabled);
        }
    }
}
