/*
 * Shows the locally stored help pages in a WebView inside a fragment. A refresh flag decides
 * whether BindData loads the home page. The flag is set when the view is created, cleared when the
 * WebView is restored from saved state, and set again after a sync. The options menu moves back
 * and forward through the page history, returns to the home page, opens the feedback screen, or
 * hands the support number to the dialer.
 */
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Net;

using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Help
{
    public class FHelp : SyncFragment
    {
        private WebView webView;

        private string homeUrl;
        private bool refresh;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.Screen_Help_FHelp, null);
			webView = view.FindViewById<WebView>(Resource.Id.webView);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.Settings.AllowFileAccess = true;

            // A VmPolicy built with no detect options turns off all StrictMode VM checks for the
            // process.
            Android.OS.StrictMode.SetVmPolicy(new Android.OS.StrictMode.VmPolicy.Builder()
                                              .Build());

            refresh = true;
			if (savedInstanceState != null)
			{
				// A restored WebView already has its page and history back, so the reload in
				// BindData is skipped.
				webView.RestoreState(savedInstanceState);
				refresh = false;
			}
            
			SetHasOptionsMenu(true);
		    
			return view;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.FHelp, menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
			case Resource.Id.backButton:
				if (webView.CanGoBack())
				{
					webView.GoBack();
				}

				break;
			case Resource.Id.homeButton:

				if (!string.IsNullOrEmpty(homeUrl))
				{
					webView.LoadUrl(homeUrl);
				}

				break;
			case Resource.Id.forwardButton:
				if (webView.CanGoForward())
				{
					webView.GoForward();
				}

				break;
			case Resource.Id.feedbackButton:
				Intent feedbackIntent = new Intent(this.Activity, typeof(FHelp_Feedback));
				this.StartActivity(feedbackIntent);
				break;

			case Resource.Id.callSupportButton:
				string phoneNumber = ServerSettings.D3SupportPhone;

				if (!string.IsNullOrEmpty(phoneNumber))
				{
					// ActionView with a tel: URI opens the dialer with the number filled in; it
					// does not place the call.
					phoneNumber = "tel:" + phoneNumber;

					Android.Net.Uri number = Android.Net.Uri.Parse(phoneNumber);
					Android.Content.Intent callIntent = new Android.Content.Intent(Android.Content.Intent.ActionView, number);
					StartActivity(callIntent);
				}

				break;
                
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void BindData()
		{
			base.BindData();
            
            //to get the index.html's path, this is the main page of help
			homeUrl = "file://" + System.IO.Path.Combine(Global.HelpPath, "oxygen/index.html");

			if (refresh)
			{
				webView.LoadUrl(homeUrl);
			}
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			webView.SaveState(outState);
		}

		public override void OnSyncCompleted()
		{
			base.OnSyncCompleted();
			// After a sync the help files may have changed, so the next BindData reloads the home
			// page.
			refresh = true;
		}
    }
}
