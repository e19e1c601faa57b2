/*
 * Hosts the main screen: an action-bar drop-down built from the server feature flags, whose
 * selection swaps the fragment shown in the content area. OnCreate loads initial info, builds the
 * menu, registers for push and for the SyncCompleted broadcast, and may start the location
 * service. Syncs start through StartSyncService, which stops the event manager, shows the loading
 * panel and launches SyncService with a mode. OnSyncCompleted saves app state, hides the panel,
 * restarts the event manager and passes the event on to the current fragment, which also receives
 * Back presses and some NFC tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App.Job;
using Xamarin.Auth;
using System.Data;
using Android;
using Android.Locations;
using Android.Gms.Common;
using Firebase.Iid;

using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.LogIn;
using Android.Content.PM;
using ZALROBEX.AL;
using ZALROBEX.AL.Services;
using ZALROBEX.Core;
using Android.Support.V4.App;

namespace ZALROBEX.Screens.Home
{
	// Home
	[Activity(UiOptions = UiOptions.SplitActionBarWhenNarrow, Exported = false)]
	public class FHome : BaseActivity, ActionBar.IOnNavigationListener
	{
        /// <summary>
        /// Channel id registered in CreateNotificationChannel; from Android 8.0 a notification is
        /// only shown if it names an existing channel.
        /// </summary>
        internal static readonly String CHANNEL_ID = "D3_notification_channel";
        internal static readonly int NOTIFICATION_ID = 100;

        ArrayAdapter<NavItem> navAdapter;
		RelativeLayout loadingPanel;
        
        List<KeyValuePair<int, string>> beaconList = new List<KeyValuePair<int, string>>();
        /// <summary>
        /// Registered in OnCreate and unregistered in OnDestroy; the two calls must stay paired.
        /// </summary>
        SyncServiceReceiver syncServiceReceiver;
        const string TAG = "FHome";

        protected override void OnCreate(Bundle bundle)
		{
            // The theme is set before any layout is inflated so the views use it.
            SetTheme(Resource.Style.AppTheme);

            base.OnCreate(bundle);

            // App.EnsureInitialInfo runs before any view setup so the server settings read below, such as
            // DisableScreenShot and the Enable flags, are already loaded.
            ZALROBEX.AL.App.EnsureInitialInfo(this);  // I want to make sure everything goes through here

            if (ServerSettings.DisableScreenShot)
            {
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
            }

            SetContentView(Resource.Layout.Home);
		
			loadingPanel = FindViewById<RelativeLayout>(Resource.Id.loadingPanel);
			// List mode turns the action bar into a drop-down backed by navAdapter; each selection
			// calls OnNavigationItemSelected on this activity.
			ActionBar.NavigationMode = ActionBarNavigationMode.List;
			ActionBar.SetDisplayShowHomeEnabled(true);
			ActionBar.SetDisplayShowTitleEnabled(false);
			
			// The entries are read from the server flags once here, so a flag that changes later
			// alters the menu only when the activity is created again.
			navAdapter = new ArrayAdapter<NavItem>(this, 
                Resource.Layout.NavigationActionBarItem, 
                Resource.Id.navItemTitle, 
                GetListData());
			
			navAdapter.SetDropDownViewResource (Resource.Layout.NavigationActionBarDropDownItem);
			ActionBar.SetListNavigationCallbacks(navAdapter, this);
			// FMore opens home on one of its entries.
			for (int i = 0; i < navAdapter.Count; i++)
				if (navAdapter.GetItem(i).Id == Intent.GetIntExtra("NavItem", -1))
					ActionBar.SetSelectedNavigationItem(i);

            CreateNotificationChannel();
			// The result is discarded; the call matters for finishing the activity on a Play
			// Services error that is not user-resolvable.
			IsPlayServicesAvailable ();

			PushManager.RegisterClient(this);

			RegisterSyncServiceReceiver();

            // The token can still be empty before Firebase has issued one; only a non-empty token
            // overwrites the stored DeviceToken, so an earlier value survives.
            string token = FirebaseInstanceId.Instance.Token;
            if (!string.IsNullOrEmpty(token))
            {
                Global.AppState.DeviceToken = token;
            }

            // Checking Current first keeps one location service per process even when FHome is
            // created again.
            if (ServerSettings.XpsEnabled && LocationServiceManager.Current == null)
            {
                LocationServiceManager.Current = new LocationServiceManager();
                LocationServiceManager.Current.StartService();
            }

            // Request code 1 identifies this fine-location request in the permission result
            // callback.
            ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.AccessFineLocation }, 1);
        }

        protected override void OnStart()
		{
			base.OnStart();

            // While a sync is already running the panel stays up and nothing else starts;
            // OnSyncCompleted hides it.
            if (Global.g_onSync)
            {
                loadingPanel.Visibility = ViewStates.Visible;
                return;
            }

            // The first start after login begins the device log with the device-info row, logs a "Login" device entry and syncs with mode 5, which
            // has bit 2 clear, so StartSyncService also logs "Sync".
            if (Global.AppState.NeedInitIR)
            {
                ZALROBEX.Core.BL.LogManager.InitDeviceInfo(this);
                ZALROBEX.Core.BL.LogManager.AddDeviceLog(this, "Login");
                this.StartSyncService(5);
            }
            else
            {
                loadingPanel.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Order matters: state is saved and the panel hidden first, then the event manager stopped
        /// by StartSyncService is restarted, the content fragment refreshes, and only then can the
        /// alert screen open on top.
        /// </summary>
        public override void OnSyncCompleted()
		{
            this.LogDebug("FHome.OnSyncCompleted");
            base.OnSyncCompleted();
            
            ZALROBEX.Core.BL.AppStateManager.SaveAppState(this);

            loadingPanel.Visibility = ViewStates.Gone;

            if (EventManager != null)
			{
				EventManager.Reset();
				EventManager.Start();
			}
            
            BaseFragment currFrag = (BaseFragment)FragmentManager.FindFragmentById(Resource.Id.content);
            if (currFrag != null) currFrag.OnSyncCompleted();

			if (AlertData.ContainAlerts(this) == true)
			{
				var intent = new Intent(this, (typeof(Screens.Shared.FAlert)));
				StartActivity(intent);
			}

		}
		
		/// <summary>
		/// mode is a bit set passed to SyncService as the Mode extra. Bit value 2 suppresses the
		/// Sync device log: mode 3 gives 3 &amp; 2 = 2, so nothing is logged, while mode 1 gives 0
		/// and logs.
		/// </summary>
		public void StartSyncService(int mode)
		{
            if (EventManager != null) EventManager.Stop();
            if ((mode & 2) == 0) ZALROBEX.Core.BL.LogManager.AddDeviceLog(this, "Sync");
            
            loadingPanel.Visibility = ViewStates.Visible;
			Intent intent = new Intent(this, typeof(SyncService));
            intent.PutExtra("Mode", mode);
            this.StartService(intent);
		}

        protected override void OnResume()
		{
			base.OnResume();
			ZALROBEX.Core.BL.AuthManager.LicenseNotification(this);
		}

        /// <summary>
        /// Unregistering here balances the RegisterReceiver call in OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {

            UnRegisterSyncServiceReceiver();
            base.OnDestroy();
        }

        /// <summary>
        /// base is not called, so Back never closes home by itself; the current fragment decides
        /// what Back does, and with no fragment it does nothing.
        /// </summary>
        public override void OnBackPressed()
		{
			BaseFragment currFrag = (BaseFragment)FragmentManager.FindFragmentById(Resource.Id.content);
            if (currFrag != null) currFrag.OnBackPressed();
        }

		/// <summary>
		/// Blocks the event manager during the first sync after login or any running sync;
		/// OnSyncCompleted starts it directly once the sync finishes.
		/// </summary>
		public override void StartEventManager ()
		{
			
            if (!Global.AppState.NeedInitIR && !Global.g_onSync)
            {
                base.StartEventManager();
            }
        }
				
		/// <summary>
		/// Only FList_GT and FList_CP fragments receive the tag id; on any other screen the scan is
		/// ignored.
		/// </summary>
		public override void OnNfcDetect(string tagId)
		{
			BaseFragment currFrag = FragmentManager.FindFragmentById<BaseFragment>(Resource.Id.content);
			if (currFrag != null)
			{
				if (currFrag is Screens.GT.FList_GT || currFrag is Screens.CPM.FList_CP)
					currFrag.OnNfcDetect(tagId);
            }
		}
		
		public override bool AllowEventManager {  get { return true; } }

        public override bool AllowNfcManager { get { return true; } }

        private void RegisterSyncServiceReceiver()
        {
            syncServiceReceiver = new SyncServiceReceiver();
            IntentFilter filter = new IntentFilter("SyncCompleted");
            // High priority lets this receiver see the SyncCompleted broadcast ahead of
            // lower-priority receivers when it is sent as an ordered broadcast.
            filter.Priority = (int)IntentFilterPriority.HighPriority;
            RegisterReceiver(syncServiceReceiver, filter);
		}
		
		void UnRegisterSyncServiceReceiver()
		{
			UnregisterReceiver(syncServiceReceiver);			
		}
		
		/// <summary>
		/// List order is the drop-down order. Activities, IR, About and Logout are always present
		/// and the rest depend on server flags, so with every flag off the menu has those four
		/// entries, and with EnableRosterOnOff set Roster comes first.
		/// </summary>
		NavItem[] GetListData()
		{
            List<NavItem> list = new List<NavItem>();

            if (ServerSettings.EnableRosterOnOff)
            {
                list.Add(new NavItem((int)MainMenuItem.RosterOnOrOff, this.Resources.GetString(Resource.String.Roster)));
            }
            list.Add(new NavItem((int)MainMenuItem.Activities, this.Resources.GetString(Resource.String.navGT)));
			list.Add(new NavItem((int)MainMenuItem.IR, this.Resources.GetString(Resource.String.navIR)));
			
			if (ServerSettings.EnableDispatch)
				list.Add(new NavItem((int)MainMenuItem.Dispatches, this.Resources.GetString(Resource.String.navDSP)));

			if (ServerSettings.EnableAsset)
				list.Add(new NavItem((int)MainMenuItem.AssetManage, this.Resources.GetString(Resource.String.Asset)));

			if (ServerSettings.EnablePostOrder)
				list.Add(new NavItem((int)MainMenuItem.PostOrder, this.Resources.GetString(Resource.String.navPO)));
			if (ServerSettings.EnableEntitySearch)
				list.Add(new NavItem((int)MainMenuItem.EntitySearch, this.Resources.GetString(Resource.String.Entity)));
			if (ServerSettings.EnableCheckpointManagement)
				list.Add(new NavItem((int)MainMenuItem.CPManage, this.Resources.GetString(Resource.String.navCP)));
		

			list.Add(new NavItem((int)MainMenuItem.About, this.Resources.GetString(Resource.String.navAboutTitle)));

			if (ServerSettings.EnableHelp)
				list.Add(new NavItem((int)MainMenuItem.Help, this.Resources.GetString(Resource.String.navHelpTitle)));

			list.Add(new NavItem((int)MainMenuItem.Logout, this.Resources.GetString(Resource.String.navLogout)));

			return list.ToArray();
		}

		/// <summary>
		/// Items are matched by Id rather than position because positions shift with the server
		/// flags. The fragment already shown is kept when it is of the chosen type, otherwise a new
		/// one is created; either way it then replaces the content. An Id with no case and an empty
		/// content area leaves the screen unchanged.
		/// </summary>
		public bool OnNavigationItemSelected(int itemPosition, long itemId)
		{
			Android.App.Fragment viewFragment = FragmentManager.FindFragmentById(Resource.Id.content);
            switch (navAdapter.GetItem(itemPosition).Id)
			{
                case (int)MainMenuItem.RosterOnOrOff:
                    if (viewFragment == null || !(viewFragment is Screens.Roster.FRoster_OnOrOff))
                    {
                        viewFragment = new Screens.Roster.FRoster_OnOrOff();
                    }
                    break;
                case (int)MainMenuItem.Activities:
					if(viewFragment == null || !(viewFragment is Screens.GT.FList_GT))
					{
						viewFragment = new Screens.GT.FList_GT();
					}
					break;
				case (int)MainMenuItem.IR:
					if(viewFragment == null || !(viewFragment is Screens.IR.FList_IR))
					{
						viewFragment = new Screens.IR.FList_IR();
					}
					break;
				case (int)MainMenuItem.Dispatches:
					if(viewFragment == null || !(viewFragment is Screens.DSP.FList_DSP))
					{
						viewFragment = new Screens.DSP.FList_DSP();
					}
					break;
				case (int)MainMenuItem.AssetManage:
					if (viewFragment == null || !(viewFragment is Screens.Asset.FList_AM))
					{
						viewFragment = new Screens.Asset.FList_AM();
					}
					break;
				case (int)MainMenuItem.Logout:
					if(viewFragment == null || !(viewFragment is Screens.Logout.FLogout))
					{
						viewFragment = new Screens.Logout.FLogout();
					}
					break;
				case (int)MainMenuItem.PostOrder:
					if(viewFragment == null || !(viewFragment is Screens.PO.FList_PO))
					{
						viewFragment = new Screens.PO.FList_PO();
					}
					break;
				case (int)MainMenuItem.EntitySearch:
					if (viewFragment == null || !(viewFragment is Screens.Entity.EntitySearchHome))
					{
						viewFragment = new Screens.Entity.EntitySearchHome();
					}
					break;
				case (int)MainMenuItem.CPManage:
					if(viewFragment == null || !(viewFragment is Screens.CPM.FList_CP))
						viewFragment = new Screens.CPM.FList_CP();
					
				break;
				case (int)MainMenuItem.About:
					if(viewFragment == null || !(viewFragment is Screens.About.FSysInfo))
					{
						viewFragment = new Screens.About.FSysInfo();
					}
					break;
				case (int)MainMenuItem.Help:
					if(viewFragment == null || !(viewFragment is Screens.Help.FHelp))
					{
						viewFragment = new Screens.Help.FHelp();
					}
					break;
			}

			if (viewFragment != null)
			{
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				transaction.Replace(Resource.Id.content, viewFragment);
				transaction.Commit();
			}
			return true;
		}

		/// <summary>
		/// Returns true when Play Services are usable. A user-resolvable error is only logged and
		/// the screen stays; any other error also finishes this activity.
		/// </summary>
		public bool IsPlayServicesAvailable()
		{
			int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
			if (resultCode != ConnectionResult.Success)
			{
				if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
					this.LogDebug (GoogleApiAvailability.Instance.GetErrorString (resultCode));
				else
				{
					this.LogDebug ("This device is not supported");
					Finish ();
				}
				return false;
			}
			else
			{
				this.LogDebug ("Google Play Services is available.");
				return true;
			}
		}
        private void CreateNotificationChannel()
        {
            // Notification channels exist from API 26; earlier versions post notifications without
            // one.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {

                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "TORBEVIA ZALROBEX Notifications", NotificationImportance.Default)
                {
                    Description = "TORBEVIA ZALROBEX Messages appear in this channel"
                };

                NotificationManager notificationManager = (NotificationManager)this.GetSystemService(Context.NotificationService);
                // Creating a channel whose id already exists does not add a second one, so
                // repeating this on every OnCreate keeps a single channel.
                notificationManager.CreateNotificationChannel(channel);
            }
        }
    }
	
	
	
	
}
