/*
 * Runs the username and password sign-in: it restores remembered credentials, authenticates
 * through RunTask and routes the user to site setup, the shift template screen or FHome. A
 * performingLogin flag keeps a second tap from starting another attempt while one is running. A
 * shift template returned by authentication is kept in a field so that PutData can attach it,
 * serialized, to the next activity's intent.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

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
using Android.Views.InputMethods;
using Xamarin.Essentials;

namespace ZALROBEX.Screens.LogIn
{
    /// <summary>
    /// NoHistory drops this screen from the back stack once another activity opens, so Back from
    /// the next screen does not return here.
    /// </summary>
    [Activity(Theme = "@style/Splash", ScreenOrientation = ScreenOrientation.Portrait, NoHistory =true)]
    public class FLogin : BaseActivity
    {
        ScrollView rootView;
        EditText userText;
        EditText passwordText;
        Button okButton;
        Button prevButton;

        TextView setupView;
        ProgressDialog progressDialog;
        DataSet shiftTemplateData;
        bool performingLogin;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Web request settings are only filled in when no app user name is set yet.
            if (String.IsNullOrEmpty(ServiceSettings.AppUserName))
            {
                ServiceSettings.SetWebRequestSettings();
            }

            SetContentView(Resource.Layout.Login);

            rootView = FindViewById<ScrollView>(Resource.Id.rootView);
            userText = FindViewById<EditText>(Resource.Id.userText);
            passwordText = FindViewById<EditText>(Resource.Id.passwordText);
            okButton = FindViewById<Button>(Resource.Id.okButton);
            setupView = FindViewById<TextView>(Resource.Id.siteTextView);
            prevButton = FindViewById<Button>(Resource.Id.prevButton);

            // The saved password is encrypted; it is only decrypted when the stored value is
            // non-empty.
            string pwd = SecureStorage.GetAsync("UserPassword").Result;

            if (pwd != "")
            {
                // The cipher follows the server version: servers below ZALROBEXUseSOAPHeaderVersion
                // use TripleDES, newer ones use AES.
                if (!ZALROBEX.Core.Helper.Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
                {
                    pwd = CUtils.DecryptTripleDES(pwd);
                }
                else
                {
                    pwd = ZALROBEX.Core.Helper.AesCrypto.Decrypt(pwd);
                }
            }
            
            // Both fields are filled only when the remember-user preference is on; otherwise they
            // start blank even though the password was read.
            if (AppSettings.GetBool(this, "pref_logout_remember_user", false))
            {
                userText.Text = AppSettings.GetString(this, "UserName", "");
                passwordText.Text = pwd;
            }

            // Without a site name the link shows the select-site prompt.
            TextViewHelper.SetLinkStyle(setupView, Global.AppState.SiteName ?? Resources.GetString(Resource.String.Setup_SelectSite) ?? "");

            ServerSettings.SiteChooseAtNextLogon = AppSettings.GetBool(this, "SiteSetupAtNextLogon", false);

            prevButton.Click += (sender, e) =>
            {
                StartActivity(typeof(Screens.Setup.FSetup_Step3));
            };

            // CopyPasteDisabler refuses to create the selection action mode, so no copy or paste
            // menu appears in the password field.
            passwordText.CustomSelectionActionModeCallback = new CopyPasteDisabler();
            passwordText.EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                    this.Login();
            };
            
            okButton.Click += (sender, e) =>
            {
                this.Login();
            };


        }


        public override View LayoutView { get { return rootView; } }
        public override void OnGlobalLayout()
        {
            base.OnGlobalLayout();
            // Scrolls so the OK button's bottom edge plus 5 pixels sits at the bottom of the
            // visible area: Top 900, Height 100 and a 600-high view give ScrollTo(0, 405).
            rootView.ScrollTo(0, okButton.Top + okButton.Height + 5 - rootView.Height);
        }

        protected override void PutData(Intent intent)
        {
            base.PutData(intent);
            if (shiftTemplateData != null)
            {
                intent.PutExtra("ShiftTemplate", DataHelper.SerializeDataSet(shiftTemplateData));
            }
        }

        /// <summary>
        /// Back is swallowed; the user leaves only by signing in or with the previous button.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        void Login()
        {
            var userName = userText.Text.Trim();
            var password = passwordText.Text;

            if (!AuthManager.ValidateUser(this, userName, password, false))
                return;

            // Checked after validation, so a second tap while authentication runs is ignored
            // without opening another dialog.
            if (performingLogin) return;

            performingLogin = true;

            // These flags are reset on every attempt, including one that then fails.
            AppManager.NeedCheckDbVersion = true;
            InspectionManager.IsInspectionDataUpdated = false;
            CPManager.ScopeLocationUpdated = false;
            EntityManager.EntityDataUpdated = false;

            var success = false;

            // Cleared so a failed attempt cannot forward the template of an earlier one.
            shiftTemplateData = null;

            progressDialog = ProgressDialog.Show(this, "", this.Resources.GetString(Resource.String.LoginMessage));
            // The first delegate authenticates; the second closes the dialog, clears the guard and
            // routes once the first has finished.
            RunTask(
                () => success = AuthManager.AuthenticateUser(this, userName, password, out shiftTemplateData),
                () =>
                {
                    progressDialog.Dismiss();
                    performingLogin = false;

                    if (success)
                    {
                        // A negative SiteId means no site is chosen yet, which sends the user to
                        // site setup just as the choose-at-next-logon flag does.
                        if (Global.AppState.SiteId < 0 || ServerSettings.SiteChooseAtNextLogon)
                        {
                            // Saved so that a restart before the site is chosen goes on with the site step (FSplash).
                            AppStateManager.SaveAppState(this);
                            StartActivity(typeof(Screens.Setup.FSetup_Site));
                        }
                        else
                        {

                            App.Load(this);

                            if (ServerSettings.EnableRosterOnOff)
                            {
                                StartActivity(typeof(FHome));
                            }
                            else
                            {
                                // FShiftTemplate opens only when template mode is non-zero and the
                                // first table has at least one row; an empty or missing data set
                                // goes straight to FHome.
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
                }
            );
        }
    }

    /// <summary>
    /// Returning false from OnCreateActionMode stops the text selection menu from appearing; the
    /// other members are required by the interface.
    /// </summary>
    public class CopyPasteDisabler : Java.Lang.Object, ActionMode.ICallback
    {
        public bool OnActionItemClicked(ActionMode mode, IMenuItem item) { return false; }
        public bool OnCreateActionMode(ActionMode mode, IMenu menu) { return false; }
        public void OnDestroyActionMode(ActionMode mode) { }
        public bool OnPrepareActionMode(ActionMode mode, IMenu menu) { return false; }
    }
}
