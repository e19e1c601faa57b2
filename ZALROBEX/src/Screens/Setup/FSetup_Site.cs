/*
 * Lets the user pick a site during setup, then downloads that site's initial data and moves on to
 * the home or shift-template screen. LoadSiteList fills the spinner and sets `done`. The next
 * button then either reloads the list or starts the login path. On the login path the chosen row
 * is stored through SiteManager.UpdateSite, several update flags are reset, and GetInitialData is
 * run as a task. GetInitialData leaves its shift templates in a field, which PutData serializes
 * into outgoing intents. The `performingLogin` flag blocks a second login while one is still
 * running.
 */
using System;
using System.Data;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.Helper;

using ZALROBEX.Screens.Home;

using ZALROBEX.Screens.Shared;
using ZALROBEX.Adapters;

namespace ZALROBEX.Screens.Setup
{
    [Activity(Label = "@string/ApplicationName", Theme = "@style/Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FSetup_Site : BaseActivity
    {
        /// <summary>
        /// Shared by LoadSiteList and the login path; each completion callback dismisses whichever
        /// dialog was assigned most recently.
        /// </summary>
        ProgressDialog progressDialog;

        TextView labelView;

        Spinner siteList;

        Button prevButton;
        Button nextButton;

        DataViewAdapter adapter;

        /// <summary>
        /// True only after LoadSiteList received a non-null site view; it decides whether the next
        /// button confirms the site or retries the load.
        /// </summary>
        bool done;
        /// <summary>
        /// Guards against starting GetInitialData again while a previous run has not reached its
        /// completion callback.
        /// </summary>
        bool performingLogin;
        /// <summary>
        /// Filled by GetInitialData and read by the PutData override, so the templates can travel
        /// with the intent that starts FShiftTemplate.
        /// </summary>
        private DataSet shiftTemplateData;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FSetup_Site);

            this.labelView = FindViewById<TextView>(Resource.Id.labelView);

            this.siteList = FindViewById<Spinner>(Resource.Id.siteList);

            this.prevButton = FindViewById<Button>(Resource.Id.prevButton);
            this.nextButton = FindViewById<Button>(Resource.Id.nextButton);

            this.labelView.Text = this.Resources.GetString(Resource.String.Loading);

            this.prevButton.Click += (sender, e) =>
            {
                Intent intent = new Intent(this, typeof(FSetup_Step3));
                this.StartActivity(intent);
            };

            this.nextButton.Click += (sender, e) =>
            {
                // Captured by both lambdas: the work lambda sets it and the completion lambda
                // reads it.
                bool success = false;

                if (done)
                {
                    // A position of -1 means the spinner has no selection, so nothing is saved.
                    if (siteList.SelectedItemPosition == -1)
                        return;

                    DataRowView row = adapter[siteList.SelectedItemPosition];
                    // The site is stored before the login guard is checked, so a repeated tap
                    // during a running login still updates the saved site.
                    SiteManager.UpdateSite(this, row);

                    if (performingLogin)
                        return;

                    performingLogin = true;

                    // Clears these flags so that data cached for a previously selected site is
                    // treated as stale.
                    AppManager.NeedCheckDbVersion = true;
                    InspectionManager.IsInspectionDataUpdated = false;
                    CPManager.ScopeLocationUpdated = false;
                    EntityManager.EntityDataUpdated = false;

                    //Dialog
                    this.progressDialog = ProgressDialog.Show(this, "", Resources.GetString(Resource.String.Loading));
                    // The completion callback always dismisses the dialog and clears the guard.
                    // When the task fails, the user stays on this screen and can tap again.
                    RunTask(() => { success = GetInitialData(out shiftTemplateData); }, () =>
                    {
                        this.progressDialog.Dismiss();
                        performingLogin = false;

                        if (success)
                        {
                            App.Load(this);

                            // Roster on/off takes precedence over templates. The template screen
                            // opens only if the mode is non-zero and the first table has rows; for
                            // example, a non-zero mode with zero rows goes to FHome.
                            if (ServerSettings.EnableRosterOnOff)
                                StartActivity(typeof(FHome));
                            else if (ServerSettings.ShiftTemplateMode != 0 && shiftTemplateData != null && shiftTemplateData.Tables.Count != 0 && shiftTemplateData.Tables[0].Rows.Count != 0) // If there is shift template in database.
                                StartActivityWithData(typeof(FShiftTemplate));
                            else
                                this.StartActivity(typeof(FHome));
                        }
                    });
                }
                else
                    LoadSiteList();
            };

            // The first load runs immediately. Later loads happen only through the next button
            // while `done` is false.
            this.LoadSiteList();
        }

        /// <summary>
        /// Runs the sequence: initial info, version check, optional license check, optional shift
        /// templates, save, LoginID. Any failing step returns false at once, and later steps are
        /// skipped.
        /// </summary>
        private bool GetInitialData(out DataSet shiftTemplateData)
        {
            using (ServiceProvider provider = new ServiceProvider())
            {
                LogDebug("UseCustomHttpClient={0}", ServiceSettings.UseCustomHttpClient.ToString());

                AuthService authService = new AuthService(provider);

                // The out parameter must be assigned before the first possible return, so failures
                // before the template request report no templates.
                shiftTemplateData = null;

                DataSet myDataSet = authService.GetInitialInfo(this, Global.AppState.SiteId, Global.AppState.UserName);
                if (myDataSet == null)
                    return false;

                Global.g_InitialInfo = new InitialInfoDataSet(this, myDataSet);
                // Copies the retry count and HTTP client choice from the server settings into the
                // service settings. The debug lines before and after show whether the client flag
                // changed.
                ServiceSettings.RetryTimes = ServerSettings.ServiceConnectionRetryTimes;
                ServiceSettings.UseCustomHttpClient = ServerSettings.UseCustomHttpClient;

                LogDebug("UseCustomHttpClient={0}", ServiceSettings.UseCustomHttpClient.ToString());

                // version check
                LogDebug("Verify version");

                if (!AuthManager.CheckVersion(this))
                    return false;

                if (AuthManager.LicenseCheckAvailable())
                {
                    LogDebug("Check license");

                    if (!authService.CheckLicense(this))
                        return false;
                }

                // Templates are requested under the same two settings that the navigation step
                // later checks.
                if (ServerSettings.EnableRosterOnOff || ServerSettings.ShiftTemplateMode != 0)
                {
                    LogDebug("Get shift template");

                    if (!authService.GetShiftTemplates(this, out shiftTemplateData))
                        return false;
                }

                // Reached only after the version, license and template checks have passed.
                Global.g_InitialInfo.Save();

                // Row 0 of TVersion supplies LoginID, so an empty table is treated as a failed
                // initial load.
                if (Global.g_InitialInfo.TVersion.Rows.Count == 0)
                {
                    Android.Util.Log.Error("FSetup_Site", "No version information returned!");
                    ShowWarning(Resources.GetString(Resource.String.E_GetInitialDataFailed));                    

                    return false;
                }

                Global.AppState.LoginId = Global.g_InitialInfo.TVersion.Rows[0]["LoginID"].ToString();

                // Entity data is cleared only on the successful path, after LoginID has been set.
                EntityData.ClearData(this);
            }

            return true;
        }

        /// <summary>
        /// The empty override swallows the back key, so this setup step cannot be left with the
        /// back button.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        /// <summary>
        /// Adds the serialized templates under the key "ShiftTemplate" only when GetInitialData
        /// produced a dataset.
        /// </summary>
        protected override void PutData(Intent intent)
        {
            base.PutData(intent);

            if (shiftTemplateData != null)
                intent.PutExtra("ShiftTemplate", DataHelper.SerializeDataSet(shiftTemplateData));
        }

        /// <summary>
        /// Disables both buttons and hides the spinner while the list loads, so the next button
        /// cannot act on a half-filled adapter.
        /// </summary>
        private void LoadSiteList()
        {
            done = false;

            DataView dv = null;

            this.prevButton.Enabled = false;
            this.nextButton.Enabled = false;
            this.siteList.Visibility = ViewStates.Invisible;

            this.progressDialog = ProgressDialog.Show(this, "", Resources.GetString(Resource.String.Loading));

            // Reads the local UseCustomHttpClient setting: "1" turns the custom client on, any
            // other non-empty value turns it off, and an empty or missing value leaves it
            // unchanged. Read errors are ignored.
            try
            {
                string ucHttpClient = XFile.ReadAppSetting(this, "UseCustomHttpClient");
                if (!string.IsNullOrEmpty(ucHttpClient))
                    ServiceSettings.UseCustomHttpClient = (ucHttpClient == "1");
            }
            catch
            {
            }

            // The completion callback re-enables both buttons even when the load fails, so the
            // next button can act as a retry.
            RunTask(() => { dv = SiteManager.GetSites(this); }, () => 
            {
                this.progressDialog.Dismiss();

                this.labelView.Text = this.Resources.GetString(Resource.String.S_ChooseSite);

                this.prevButton.Enabled = true;
                this.nextButton.Enabled = true;
                this.siteList.Visibility = ViewStates.Visible;

                if (dv != null)
                {
                    // The previously saved site id is looked up in the adapter's value column and
                    // preselected.
                    int oldid = Global.AppState.SiteId;

                    this.adapter = new DataViewAdapter(this, dv, "Name", "Group_ID");
                    this.siteList.Adapter = this.adapter;
                    this.siteList.Enabled = true;

                    // oldid's position in spinner
                    int oldpos = this.adapter.GetPositionByValue(oldid.ToString());
                    this.siteList.SetSelection(oldpos);

                    this.nextButton.Text = this.Resources.GetString(Resource.String.Confirm);

                    done = true;
                }
                else
                {
                    // On failure `done` stays false, so the next tap, now labeled Retry, calls
                    // LoadSiteList again.
                    this.nextButton.Text = this.Resources.GetString(Resource.String.Retry);

                    this.siteList.Enabled = false;
                }
            });
        }
    }
}
