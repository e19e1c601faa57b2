/*
 * A logout screen that hosts a preference sub-screen and a menu action. The logout action logs the
 * event, starts a sync in logout mode and sets a flag. The base sync callbacks bracket that sync;
 * this class uses them to disable the logout item while the sync runs. When a sync ends with the
 * flag set, the user's remember-user and site-setup choices are stored and local data and shared
 * global state are cleared. The screen then either closes the whole task, when single sign-on is
 * on, or opens the login screen.
 */
using Android.OS;
using Android.Views;
using Android.Content;
using Android.App;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.BL;
using ZALROBEX.AL;
using ZALROBEX.AL.Services;
using ZALROBEX.Screens.Home;
using ZALROBEX.Screens.LogIn;
using Android.Preferences;
using Xamarin.Essentials;
using static ZALROBEX.Core.Global;

namespace ZALROBEX.Screens.Logout
{
    public class FLogout : SyncFragment
    {
        IMenuItem itemLogout;
        bool isLoggingOut;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_logout, null);
            // Looks for an existing child first, so a recreated view reuses the preference
            // fragment already attached rather than adding a second one into the same frame.
            LogoutPrefFragment fragment = this.ChildFragmentManager.FindFragmentById<LogoutPrefFragment>(Resource.Id.LogoutPrefFrame);
            if (fragment == null)
            {
                fragment = new LogoutPrefFragment();
                FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();
                transaction.Add(Resource.Id.LogoutPrefFrame, fragment);
                transaction.Commit();
            }
            // Without this, OnCreateOptionsMenu is never called, itemLogout stays null and the
            // logout action does not appear.
            SetHasOptionsMenu(true);
            // Cleared on every view creation so that ordinary syncs finishing later do not run the
            // logout teardown in SyncDidEnd.
            this.isLoggingOut = false;
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.logouts, menu);
            itemLogout = menu.FindItem(Resource.Id.action_logout);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_logout:
                    // Raised before the sync starts so that the SyncDidEnd following this sync
                    // sees it and performs the teardown.
                    this.isLoggingOut = true;
                    LogManager.AddDeviceLog(this, "Logout");
                    StartSyncService(ServiceMode.SyncLogoutInfo);

                    //Reset the logged in device token state.
                    AppState.DeviceToken = "";
                    // The token is blanked and marked unregistered on the client right after the
                    // logout sync is requested.
                    AppState.DeviceTokenRegistered = false;
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void SyncWillStart()
        {
            base.SyncWillStart();
            // The menu may not have been created yet when a sync begins, so the item reference can
            // still be null.
            if (itemLogout != null)
            {
                itemLogout.SetEnabled(false);
            }
        }

        public override void SyncWillEnd(bool alert)
        {
            base.SyncWillEnd(alert);
            if (itemLogout != null)
            {
                itemLogout.SetEnabled(true);
            }
        }

        public override void SyncDidEnd()
        {
            base.SyncDidEnd();
            // Only a sync started by the logout action continues past here; every other sync end
            // is ignored.
            if (!this.isLoggingOut)
            {
                return;
            }
            string userName = "";
            bool siteSetupAtNextLogon = false;
            // Value of the checkbox from the logoutpref preference screen, defaulting to false
            // when never set.
            var remember = AL.AppSettings.GetBool(Activity, "pref_logout_remember_user", false);
            if (remember == true)
            {
                userName = AppState.UserName;
                var password = ServerSettings.UserPassword;
            }
            else
            {
                //clear stored token.  
                AL.AppSettings.PutString(Activity, "AccessToken", "");
                // When the user is not remembered, the stored token type is also overwritten and
                // the secure-storage credentials are removed.
                AL.AppSettings.PutString(Activity, "TokenType", "");
                SecureStorage.Remove("UserName");
                SecureStorage.Remove("UserPassword");
            }
            // Written on both paths: the current user name when remembered, otherwise the blank
            // initial value.
            AL.AppSettings.PutString(Activity, "UserName", userName);
            if (AL.AppSettings.GetBool(Activity, "pref_logout_site_at_next_logon", false))
            {
                siteSetupAtNextLogon = true;
            }
            AL.AppSettings.PutBool(Activity, "SiteSetupAtNextLogon", siteSetupAtNextLogon);
            AL.AppSettings.PutBool(Activity, "RememberUser", remember);
            // Local data and the global dispatch, activity and list references are cleared before
            // the activity is finished, so nothing from the old session remains for the next
            // login.
            DBData.ClearData(this);
            Core.Global.g_Dispatch = null;
            Core.Global.g_Activity = null;
            Core.Global.g_ActivityList = null;
            Core.Global.AppState.PocketGuidSuffix = 0;
            // A running location service is stopped and its singleton reference dropped, so the
            // next session starts a fresh one.
            if (LocationServiceManager.Current != null)
            {
                LocationServiceManager.Current.StopService();
                LocationServiceManager.Current = null;
            }
            Activity.Finish();
            // With single sign-on the whole task is closed; otherwise a new login screen is opened
            // from the activity that was just finished.
            if (ServiceSettings.SSOEnabled.Value)
            {
                Activity.FinishAffinity();
                return;
            }
            var intent = new Intent(Activity, typeof(FLogin));
            StartActivity(intent);
        }
    }

    public class LogoutPrefFragment : PreferenceFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.AddPreferencesFromResource(Resource.Xml.logoutpref);
        }
    }
}
