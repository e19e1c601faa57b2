/*
 * A fragment that shows device and session details as a name-value list and checks the network
 * connection on demand. OnCreateView builds the list once from GetSysInfo, so the values shown
 * stay the same until the view is created again. The refresh menu action does not reload the list.
 * It runs a connection check through RunTask and reports the result as a message, with the loading
 * panel shown and the menu item disabled while the check runs.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Collections.Generic;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX;
using ZALROBEX.Adapters;
using ZALROBEX.AL;
using Android.Locations;
using Xamarin.Essentials;


namespace ZALROBEX.Screens.About
{
	[Activity]
	public class FSysInfo : BaseFragment
    {
        ListView listView;
        RelativeLayout loadingPanel;
        NameValueListAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.S_About, null);

            this.listView = view.FindViewById<ListView>(Resource.Id.listView);
            loadingPanel = view.FindViewById<RelativeLayout>(Resource.Id.loadingPanel);

            SetHasOptionsMenu(true);

            // The list is filled from GetSysInfo only here, when the view is created.
            adapter = new NameValueListAdapter(Activity, GetSysInfo());
            listView.Adapter = adapter;
            
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_refresh, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_refresh)
            {
                // Showing the loading panel and disabling the item block repeated taps while the
                // check runs; the second callback undoes both.
                loadingPanel.Visibility = ViewStates.Visible;
                item.SetEnabled(false);

                // The first callback sets connected and the second reads it to pick the message,
                // so the result depends on RunTask running them in that order.
                bool connected = false;
                RunTask(() =>
                {
                    connected = ServiceProvider.IsConnected(this);


                }, () =>
                {
                    if (connected)
                        ShowMessage(Resources.GetString(Resource.String.wifi_connection_connected));
                    else
                        ShowMessage(Resources.GetString(Resource.String.wifi_connection_disconnected));

                    loadingPanel.Visibility = ViewStates.Invisible;
                    item.SetEnabled(true);
                });
            }
            // The base handler is still called for every item, including refresh.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Labels come from string resources and values from DeviceInfo, Global.AppState and
        /// GTManager, read once per call and listed in this fixed order.
        /// </summary>
        private List<NameValue> GetSysInfo()
        {
            var items = new List<NameValue>
            {
                new NameValue(Resources.GetString(Resource.String.deviceID), DeviceInfo.DeviceID),
                new NameValue(Resources.GetString(Resource.String.deviceModel), DeviceInfo.DeviceModel),
                new NameValue(Resources.GetString(Resource.String.macAddress), DeviceInfo.MacAddress),
                new NameValue(Resources.GetString(Resource.String.ipAddress), DeviceInfo.IPAddress),
                new NameValue(Resources.GetString(Resource.String.siteName), Global.AppState.SiteName),
                new NameValue(Resources.GetString(Resource.String.shift), GTManager.GetShiftName()),
                new NameValue(Resources.GetString(Resource.String.username), Global.AppState.UserName),
                new NameValue(Resources.GetString(Resource.String.version), Global.AppState.ZalroBexVersion)
            };

            return items;
        }
    }
}
