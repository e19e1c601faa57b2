/*
 * Builds a menu list from the entry names in App.MoreActivities, pairing each with an icon and a
 * localized title, and handles taps on it. Only a Logout tap acts: it opens FHome with the Logout
 * navigation id in the NavItem extra, and FHome selects the matching drop-down entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ZALROBEX.Adapters;
using ZALROBEX.AL;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Logout;
using ZALROBEX.Screens.PO;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens
{
    [Activity]
	public class FMore : BaseActivity
    {
        ListView contentView;
        MenuListAdapter adapter;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			if(Core.ServerSettings.DisableScreenShot)
			{
				Window.SetFlags (WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}

			SetContentView (Resource.Layout.More);

            contentView = FindViewById<ListView>(Resource.Id.contentView);

            // The handler reads the adapter field at tap time, so assigning it at the end of
            // OnCreate is early enough.
            contentView.ItemClick += (sender, e) =>
            {
                // GetValue gives the raw entry name, not the localized text, so the cases match
                // the App.MoreActivities strings.
                switch (adapter.GetValue(e.Position))
                {
                    case "Logout":
                        // FLogout is a fragment of home: home opens on its entry.
                        var intent = new Intent(this, typeof(Home.FHome));
                        intent.PutExtra("NavItem", (int)Home.MainMenuItem.Logout);
                        StartActivity(intent);
                        break;
                    // About and Help taps take no action.
                    case "About":
                        break;
                    case "Help":

                        break;
                }
            };

            var items = new List<MenuListItem>();

			foreach (var item in App.MoreActivities)
			{
                var value = new MenuListItem();
                value.Value = item;

				switch (item)
				{
					case "Logout":
						value.ImageResourceId = Resource.Drawable.mv_logout_icon;
                        value.Text = Resources.GetString(Resource.String.navLogout);
						break;
					case "About":
						value.ImageResourceId = Resource.Drawable.mv_about_icon;
                        value.Text = Resources.GetString(Resource.String.navAboutTitle);
						break;
					case "Help":
					// Any unknown name gets the Help icon and title but keeps its own Value, so a
					// tap on it matches no case in the click handler.
					default:
						value.ImageResourceId = Resource.Drawable.mv_help_icon;
                        value.Text = Resources.GetString(Resource.String.navHelpTitle);
						break;
				}

                items.Add(value);
			}
            
            adapter = new MenuListAdapter(this, items);
            contentView.Adapter = adapter;
		}
	}
}
