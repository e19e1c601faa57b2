/*
 * Acts as the launcher screen and sends the app to setup, site selection, SSO login or normal
 * login. A missing service URL, or a known user without a site, leads straight to setup. Otherwise
 * web request settings are loaded, and the known server version picks how credentials are
 * prepared; on the SOAP-header branch an APK signature check can stop start-up. With no known
 * server version, the URL is cleared so the app goes back to setup.
 */
using Android.App;
using Android.Content;
using Android.OS;

using ZALROBEX.Core;
using ZALROBEX.Core.SAL;
using ZALROBEX.AL;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Screens.Home
{
	/// <summary>
	/// NoHistory keeps the splash screen off the back stack once another activity starts.
	/// </summary>
	[Activity(MainLauncher = true, Label = "@string/ApplicationName", Icon = "@drawable/icon", Theme = "@style/Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
	public class FSplash : ZALROBEX.Screens.Shared.BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (string.IsNullOrEmpty(ServiceSettings.DataServiceUrl))
			{
				this.StartActivity(typeof(ZALROBEX.Screens.Setup.FSetup));
				return;
			}

			// A user id with no site means sign-in happened but no site was chosen yet.
			if (Global.AppState.SiteId <= 0 && Global.AppState.UserId > 0)
			{
				this.StartActivity(typeof(ZALROBEX.Screens.Setup.FSetup_Site));
				return;
			}

			if (string.IsNullOrEmpty(ServiceSettings.AppUserName) || string.IsNullOrEmpty(Global.AppState.ZALROBEXServerVersion))
			{
				ServiceSettings.SetWebRequestSettings();
			}

            // The current service URL is saved to app settings before it is checked against the
            // server version.
            AppSettings.PutString(this, "WebServiceUrl", ServiceSettings.DataServiceUrl);
            
			using (ServiceProvider sp = new ServiceProvider())
			{
                string username = ServiceSettings.AppUserName;
                string pwd1 = AesCrypto.Encrypt(ServiceSettings.IOSPass);

				if (!string.IsNullOrEmpty(Global.AppState.ZALROBEXServerVersion))
				{
					// The first version check that matches picks the branch; only that first
					// branch sets user name and password on the service's SOAP auth header.
					if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
					{
						sp.Service.AuthHeaderValue.UserName = username;
						sp.Service.AuthHeaderValue.Password = AesCrypto.Encrypt(ServiceSettings.AndroidPass);
					}
					else if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXAndroidSSOVersion))
					{
						var dec_pwd1 = CUtils.EncryptTripleDES(ServiceSettings.AndroidPass);	
					}
					else
					{
                        var dec_pwd1 = CUtils.EncryptTripleDES(ServiceSettings.IOSPass);	
					}

					ServiceSettings.SetWebRequestSettings();

					if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
					{
						if (!string.IsNullOrEmpty(ServiceSettings.CertSign))
						{
							// The signature check runs only when a CertSign value is configured. A
							// mismatch shows a message and returns, leaving the app on this
							// screen.
							if (Util.Sig_Hash() != ServiceSettings.CertSign)
							{
								MessageBox.Show(this, "APK signature is wrong.");
								return;
							}
						}
					}
				}
				else
				{
					// With no known server version the URL is cleared, so the check below sends
					// the user to setup.
					ServiceSettings.DataServiceUrl = "";
				}
			}

			if (string.IsNullOrEmpty(ServiceSettings.DataServiceUrl))
			{
				this.StartActivity(typeof(ZALROBEX.Screens.Setup.FSetup));
				return;
			}

			if (ServiceSettings.SSOEnabled.Value)
			{
				this.StartActivity(typeof(ZALROBEX.Screens.LogIn.FSSOLogin));
			}
			else
			{
				this.StartActivity(typeof(ZALROBEX.Screens.LogIn.FLogin));
			}
		}
	}
}
