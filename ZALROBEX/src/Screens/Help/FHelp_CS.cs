/*
 * Opens the help topic that matches the screen that launched it. The "Page" extra plus ".htm" is
 * mapped to a page under the oxygen folder, and unknown names fall back to the index page. Visits
 * to any page other than the index are logged through HelpData.AddLog, together with the optional
 * bookmark anchor. The menu mirrors the help fragment: history navigation, home, feedback and call
 * support. The feedback and call items are hidden by server settings before the menu is shown.
 */
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Net;
using Android.Content.PM;

using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Help
{
    //To load the html pages
    [Android.App.Activity(UiOptions = UiOptions.SplitActionBarWhenNarrow)]
    public class FHelp_CS : ZALROBEX.Screens.Shared.BaseEditActivity
    {
        private WebView webView;

        private string homeUrl;
        private string page;
		private string bookmark;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			SetTitle(Resource.String.HelpTitle);

			if (ServerSettings.DisableScreenShot)
			{
				// The Secure flag stops screenshots and hides the window content in the
				// recent-apps preview.
				Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}
            
            SetContentView(Resource.Layout.Screen_Help_FHelp);

			webView = FindViewById<WebView>(Resource.Id.webView);
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.Settings.AllowFileAccess = true;

            //Receiving the page name and bookmark
            page = Intent.GetStringExtra("Page") + ".htm";
			bookmark = Intent.GetStringExtra("Bookmark");

			// For example, Page "FList_CP" becomes "FList_CP.htm" and maps to
			// "oxygen/Checkpoints.html". A missing extra concatenates to just ".htm" and falls
			// through to the index page.
			switch (page)
			{
				case "EntitySearchHome.htm":
					page = "oxygen/SearchEnt.html";
					break;
				case "FActivity1.htm":
					page = "oxygen/SelfInitiatedActivities.html";
					break;
				case "FActivity2.htm":
				case "FDispatch.htm":
				case "FList_DSP.htm":
                    page = "oxygen/AbDispatches.html";
					break;
				case "FCP.htm":
				case "FList_CP.htm":
				case "FSkippingReason.htm":
					page = "oxygen/Checkpoints.html";
					break;
				case "FIR.htm":
				case "FList_IR.htm":
					page = "oxygen/AboutIR.html";
					break;
				case "FList_GT.htm":
					page = "oxygen/Routes.html";
					break;
				case "FList_PO.htm":
					page = "oxygen/ViewingPst.html";
					break;
				case "FLogVisit.htm":
					page = "oxygen/LogIn.html";
					break;
				case "PictureAttach.htm":
					page = "oxygen/CreIRs.html";
					break;
				default:
					page = "oxygen/index.html";
					break;
			}

			homeUrl = "file://" + System.IO.Path.Combine(Global.HelpPath, "oxygen/index.html");

			//record help log
			if (!string.IsNullOrEmpty(page) && page != "oxygen/index.html")
			{
				if (!string.IsNullOrEmpty(bookmark))
				{
					page = page + "#" + bookmark;
				}

				ZALROBEX.Core.DAL.HelpData.AddLog(this, page);
			}

			// The anchor stays in the file URL, so the WebView scrolls to the bookmark once the
			// page loads.
			string targetPage = System.IO.Path.Combine(Global.HelpPath, page);
			targetPage = "file://" + targetPage;
			webView.LoadUrl(targetPage);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
			MenuInflater.Inflate(Resource.Menu.FHelp_CS, menu);
			return true;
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

                //home page's url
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
				Intent feedbackIntent = new Intent(this, typeof(FHelp_Feedback));
				this.StartActivity(feedbackIntent);
				break;

			case Resource.Id.callSupportButton:
				string phoneNumber = ServerSettings.D3SupportPhone;

				if (!string.IsNullOrEmpty(phoneNumber))
				{
					phoneNumber = "tel:" + phoneNumber;

					Android.Net.Uri number = Android.Net.Uri.Parse(phoneNumber);
					Android.Content.Intent callIntent = new Android.Content.Intent(Android.Content.Intent.ActionView, number);
					StartActivity(callIntent);
				}

				break;
                
			}
			return base.OnOptionsItemSelected(item);
        }

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			if (ServerSettings.DisableFeedBack)
			{
				// Server settings can hide the feedback item, and an empty support number hides
				// the call item, because that handler would do nothing.
				SetMenuItemVisible(menu, Resource.Id.feedbackButton, false);
			}

			if (string.IsNullOrEmpty(ServerSettings.D3SupportPhone))
			{
				SetMenuItemVisible(menu, Resource.Id.callSupportButton, false);
			}

			return base.OnPrepareOptionsMenu(menu);
		}

		public override bool ShowSaveButton => false;

		public override bool ShowHelpButton => false;

		public override bool AllowEventManager => true;


		/// <summary>
		/// FindItem returns null when the menu has no item with that id, so the null check keeps
		/// this safe for any menu resource.
		/// </summary>
		private void SetMenuItemVisible(IMenu menu, int id, bool visible)
		{
			IMenuItem item = menu.FindItem(id);
			if (item != null)
			{
				item.SetVisible(visible);
			}
		}
    }
}
