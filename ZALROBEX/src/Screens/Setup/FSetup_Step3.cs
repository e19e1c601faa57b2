/*
 * Takes the data service address, checks that the server can be reached, then opens either the
 * normal login screen or the single-sign-on login screen. Next stores the address in
 * ServiceSettings, clears the server version and SSO state, and runs a connectivity check through
 * RunTask. The check blanks DataServiceUrl on failure, and the second action treats that blank as
 * its failure signal. On success, the address is saved as WebServiceUrl, request settings and the
 * auth header are prepared according to the server version, and the APK signature may be checked
 * before login.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZALROBEX.Screens.Home;
using ZALROBEX.Screens.LogIn;
using ZALROBEX.Screens.Shared;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using static ZALROBEX.Core.Global;

namespace ZALROBEX.Screens.Setup
{
	[Activity (Label = "@string/ApplicationName", Theme = "@style/Splash", ScreenOrientation = ScreenOrientation.Portrait)]
	public class FSetup_Step3 : BaseActivity
	{
		private ProgressDialog progressDialog;
		private ScrollView rootView;
		private TextView labelView;
		private EditText urlText;
		private Button prevButton;
		private Button nextButton;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Set our view from the "Setup_Step3" layout resource
			SetContentView (Resource.Layout.Setup_Step3);
			
			// Get our UI controls from the loaded layout
			this.rootView = FindViewById<ScrollView>(Resource.Id.rootView);
			this.labelView = FindViewById<TextView>(Resource.Id.labelView);
			this.urlText = FindViewById<EditText>(Resource.Id.urlText);
			this.prevButton = FindViewById<Button>(Resource.Id.prevButton);
			this.nextButton = FindViewById<Button>(Resource.Id.nextButton);
			
			this.urlText.Text = AppSettings.GetString(this, "WebServiceUrl", "");
			// A value of "1" turns the custom HTTP client on and any other non-empty value turns
			// it off; a missing or empty setting leaves the current choice unchanged.
			var customHttp = XFile.ReadAppSetting(this, "UseCustomHttpClient");
			if (!String.IsNullOrEmpty(customHttp))
				ServiceSettings.UseCustomHttpClient = customHttp == "1" ? true : false;
			
			this.urlText.AfterTextChanged +=
				delegate(object sender, Android.Text.AfterTextChangedEventArgs e) {
				// Any edit to the address clears the selected site, so a site chosen earlier does
				// not carry over to a newly typed address.
				Global.AppState.SiteId = -1;
				Global.AppState.SiteName = "";
			};
			
			this.prevButton.Click +=
				delegate(object sender, EventArgs e) {
				this.StartActivity(typeof(FSetup_Step2));
			};
			this.nextButton.Click +=
				delegate(object sender, EventArgs e) {
				// An empty address is ignored without a message, and the buttons stay enabled.
				if (String.IsNullOrEmpty(this.urlText.Text))
					return;
				
				this.prevButton.Enabled = false;
				this.nextButton.Enabled = false;
				this.progressDialog = ProgressDialog.Show(this, "", this.Resources.GetString(Resource.String.ConnectingMsg));
				ServiceSettings.DataServiceUrl = this.urlText.Text;
				// Version and SSO state are reset before connecting so that values from an earlier
				// attempt are not reused; the branches below read them after the check.
				Global.AppState.ZALROBEXServerVersion = "";
				ServiceSettings.SSOEnabled = null;
				
				this.RunTask(new System.Action(() =>
     {
					if (!ServiceProvider.IsConnected(this, 0))
						ServiceSettings.DataServiceUrl = "";
				}),
				             new System.Action(() =>
     {
					this.progressDialog.Dismiss();
					this.prevButton.Enabled = true;
					this.nextButton.Enabled = true;
					
					if (string.IsNullOrEmpty(ServiceSettings.DataServiceUrl))
					{
						MessageBox.Show(this, this.Resources.GetString(Resource.String.CannotConnectMsg));
					}
					else
					{
						AppSettings.PutString(this, "WebServiceUrl", ServiceSettings.DataServiceUrl);
						
						if (string.IsNullOrEmpty(ServiceSettings.AppUserName))
							ServiceSettings.SetWebRequestSettings();
						
						using (var serviceprovider = new ServiceProvider())
						{
							var sUserName = ServiceSettings.AppUserName;
							var sPassword = AesCrypto.Encrypt(ServiceSettings.IOSPass);
							
							var authService = new AuthService(serviceprovider);
							
							if (Global.AppState.ZALROBEXServerVersion != null)
							{
								// When VersionCompare holds against the SOAP header version, the
								// user name and an AES-encrypted Android password go into the
								// service's auth header. Otherwise only the local password
								// variable is recomputed with TripleDES.
								if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
								{
									serviceprovider.Service.AuthHeaderValue.UserName = sUserName;
									serviceprovider.Service.AuthHeaderValue.Password = AesCrypto.Encrypt(ServiceSettings.AndroidPass);
								}
								else if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXAndroidSSOVersion))
								{
									sPassword = CUtils.EncryptTripleDES(ServiceSettings.AndroidPass);
								}
								else
								{
									sPassword = CUtils.EncryptTripleDES(ServiceSettings.IOSPass);
								}
							}
							ServiceSettings.SetWebRequestSettings();
							
							// The signature check runs only in that same version case and only
							// when the server supplied a CertSign. A mismatch shows a message and
							// returns before any login screen opens, with the buttons already
							// enabled again.
							if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion) &&
							    !string.IsNullOrEmpty(ServiceSettings.CertSign))
							{
								if (Util.Sig_Hash() != ServiceSettings.CertSign)
								{
									MessageBox.Show(this, "APK signature is wrong.");
									return;
								}
							}
						}
						
						// SSOEnabled, which was cleared before the check, chooses FLogin when
						// false and FSSOLogin when true.
						if (!ServiceSettings.SSOEnabled.Value)
							this.StartActivity(typeof(FLogin));
						else
							this.StartActivity(typeof(FSSOLogin));
					}
				}));
			};
		}
	
		public override View LayoutView {
			get {
				return this.rootView;
			}
		}

		public override void OnBackPressed ()
		{
		}

		/// <summary>
		/// Runs on each layout pass: it scrolls to the bottom, hides the label while the keyboard
		/// is showing, and puts focus back in the address field.
		/// </summary>
		public override void OnGlobalLayout ()
		{
			base.OnGlobalLayout ();
			
			this.rootView.FullScroll (FocusSearchDirection.Down);
			
			if (IsKeyboardVisible)
				this.labelView.Visibility = Android.Views.ViewStates.Invisible;
			else
				this.labelView.Visibility = Android.Views.ViewStates.Visible;
			
			this.urlText.RequestFocus();
		}
	}
}
