/*
 * Runs a single sign-on flow: on create it builds a D3Authenticator from the ServiceSettings OAuth
 * values and opens its sign-in UI. When authentication completes, the access token is used to
 * fetch the user name, Login authenticates that user with a password from ServiceSettings and
 * routes to site setup, the shift template screen or FHome, and the token is stored. Failure shows
 * a message; cancelling offers either to close the app or to start the sign-in UI again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using System.Timers;
using Android.Views;
using PushSharp.Client;

using ZALROBEX.AL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Home;
using ZALROBEX.Core;
using ZALROBEX.Screens;
using ZALROBEX.Core.SAL;
using ZALROBEX.Screens.Shared;
using System.Data;
using Android.Content.PM;
using Java.Net;
using Xamarin.Auth;
using System.Net.Http;
using System.Net.Http.Headers;
using ZALROBEX.Core.OAuth2;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace ZALROBEX.Screens.LogIn
{
    [Activity(Theme = "@style/Splash", ScreenOrientation = ScreenOrientation.Portrait, NoHistory =true)]
    public class FSSOLogin : BaseActivity, IAuthenticationDelegate
    {
        /// <summary>
        /// Static and replaced each time the sign-in UI is started, from OnCreate or from the Log
        /// in button after a cancel.
        /// </summary>
        public static D3Authenticator Auth;
        List<KeyValuePair<int, string>> actionList;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FSSOLogin);

            ServerSettings.SiteChooseAtNextLogon = AppSettings.GetBool(this, "SiteSetupAtNextLogon", false);

            string ClientId = ServiceSettings.ClientId;
            string ClientSecret = ServiceSettings.ClientSecret;
            string Scope = ServiceSettings.Scope;
            
            string RedirectUrl = ServiceSettings.ApplicationURL;
            string AuthorizeUrl = ServiceSettings.AuthenticationURL;
            string AccessTokenUrl = ServiceSettings.AccessTokenURL;

            // The authenticator is built and its sign-in activity started on the UI thread; this
            // activity passes itself as the delegate that receives the completion, failure or
            // cancel callback.
            Task.Run(() => RunOnUiThread(() =>
            {
                Auth = new D3Authenticator(ClientId, ClientSecret, Scope, AuthorizeUrl, RedirectUrl, AccessTokenUrl, this);

                var authenticator = Auth.GetAuthenticator();
                if (authenticator != null)
                {
                    // Cookies are cleared so the sign-in page does not reuse a previous session.
                    authenticator.ClearCookiesBeforeLogin = true;
                    var intent = authenticator.GetUI(this);
                    StartActivity(intent);
                }

            }));
        }

        public override void OnGlobalLayout()
        {
            base.OnGlobalLayout();
        }

        /// <summary>
        /// Empty and without a call to base, so this override adds no extras to the intents this
        /// screen starts.
        /// </summary>
        protected override void PutData(Intent intent)
        {
        }

        /// <summary>
        /// Back is ignored while the sign-in flow runs.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        
        /// <summary>
        /// The user name comes from the token; the password is not typed but taken from
        /// ServiceSettings.IOSPass, and validation gets an empty password with true as its last
        /// argument.
        /// </summary>
        void Login(string name)
        {
            var userName = name;
            var password = ServiceSettings.IOSPass;

            if (AuthManager.ValidateUser(this, userName, "", true) == false) return;

            AppManager.NeedCheckDbVersion = true;
            InspectionManager.IsInspectionDataUpdated = false;
            CPManager.ScopeLocationUpdated = false;
            EntityManager.EntityDataUpdated = false;

            var success = false;

            DataSet shiftTemplateData = null;

            // Authentication and routing both run inside RunOnUiThread, queued from a pool task.
            Task.Run(() =>
            {
                RunOnUiThread(() =>
                {
                    success = AuthManager.AuthenticateUser(this, userName, password, out shiftTemplateData);



                    if (success)
                    {
                        // No site yet or the choose-at-next-logon flag leads to site setup;
                        // otherwise App.Load runs and the user goes to FHome or FShiftTemplate by
                        // the same rules as the password login.
                        if (Global.AppState.SiteId < 0 || ServerSettings.SiteChooseAtNextLogon)
                            StartActivity(typeof(Screens.Setup.FSetup_Site));
                        else
                        {
                            App.Load(this);

                            if (ServerSettings.EnableRosterOnOff)
                            {
                                StartActivity(typeof(FHome));
                            }
                            else
                            {
                                if (ServerSettings.ShiftTemplateMode != 0 && shiftTemplateData != null && shiftTemplateData.Tables.Count > 0 && shiftTemplateData.Tables[0].Rows.Count > 0)
                                {
                                    StartActivityWithData(typeof(FShiftTemplate));
                                }
                                else
                                {
                                    StartActivity(typeof(FHome));
                                }
                            }
                        }

                        
                    }
                });
            });
        }

        /// <summary>
        /// Called by the authenticator with the token. The user name is fetched with the token type
        /// and access token; an empty result leaves the user on this screen with nothing stored.
        /// </summary>
        public async void OnAuthenticationCompleted(OAuthToken token)
        {
            var userName = await new D3Service().GetDataAsync(token.TokenType, token.AccessToken);

            if (String.IsNullOrEmpty(userName) == false)
            {
                this.Login(userName);

                // Saving of the access token and token type
                AppSettings.PutString(this, "TokenType", token.TokenType);
                // The token is kept both in persistent settings and in ServerSettings for use
                // during this session.
                AppSettings.PutString(this, "AccessToken", token.AccessToken);
                ServerSettings.Access_Token = token.AccessToken;
                ServerSettings.Token_Type = token.TokenType;
            }
        }

        /// <summary>
        /// Shows an alert with no buttons and does not restart the sign-in UI.
        /// </summary>
        public void OnAuthenticationFailed(string message, Exception exception)
        {
            Task.Run(() => RunOnUiThread(() =>
            {
                new AlertDialog.Builder(this).SetTitle("Authentication canceled").SetMessage("You didn't completed the authentication process").Show();
            }));
        }

        /// <summary>
        /// Cancelling the sign-in leaves two choices in the dialog.
        /// </summary>
        public void OnAuthenticationCanceled()
        {
            Task.Run(() => RunOnUiThread(() =>
            {
                AlertDialog dialog = new AlertDialog.Builder(this).SetTitle("Authentication canceled").SetMessage("You didn't completed the authentication process").Create();

                dialog.SetButton((int)DialogButtonType.Negative, "Close", (c, ev) =>
                {
                    // Close ends the whole process rather than just this activity.
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                });

                dialog.SetButton((int)DialogButtonType.Positive, "Log in", (c, ev) =>
                {
                    // Log in rebuilds the authenticator from the same ServiceSettings values and
                    // opens the sign-in UI again.
                    Task.Run(() =>
                    {
                        string ClientId = ServiceSettings.ClientId;
                        string ClientSecret = ServiceSettings.ClientSecret;
                        string Scope = ServiceSettings.Scope;

                        string RedirectUrl = ServiceSettings.ApplicationURL;
                        string AuthorizeUrl = ServiceSettings.AuthenticationURL;
                        string AccessTokenUrl = ServiceSettings.AccessTokenURL;
                        
                        Auth = new D3Authenticator(ClientId, ClientSecret, Scope, AuthorizeUrl, RedirectUrl, AccessTokenUrl, this);
                        
                        var authenticator = Auth.GetAuthenticator();
                        authenticator.ClearCookiesBeforeLogin = true;

                        if (authenticator != null)
                        {
                            var intent = authenticator.GetUI(this);
                            StartActivity(intent);
                        }
                    });

                });

                dialog.Show();
            }));
        }
    }
}
