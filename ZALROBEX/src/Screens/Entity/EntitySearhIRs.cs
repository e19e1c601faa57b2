/*
 * Lists the IRs linked to one entity chosen on the search screen. OnCreate sets up the layout and
 * calls BindData, which reads the entity type and id from the intent, fetches the IRs through
 * EntityManager on a background task and binds them on the UI thread. An empty result hides the
 * list and shows NoData, or badFormData when the adapter reports it is not valid.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using System;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Adapters;
using ZALROBEX.Core.BL;
using ZALROBEX.Core;
using System.Threading.Tasks;

namespace ZALROBEX.Screens.Entity
{
    [Activity]
    public class EntitySearhIRs : BaseEditActivity
    {
        private EntitySearchIRsAdapter irAdapter;
        private ListView listView;
        private TextView emptyView;
        private RelativeLayout loadingPanel;
        private RelativeLayout emptyPanel;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetTitle(Resources.GetString(Resource.String.myIRs));

            // The secure window flag blocks screenshots and screen capture here, as on the search
            // screen.
            if (ServerSettings.DisableScreenShot)
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);

            SetContentView(Resource.Layout.searchirs);
            listView = FindViewById<ListView>(Resource.Id.irlistview);
            loadingPanel = FindViewById<RelativeLayout>(Resource.Id.loadingPanel);
            emptyPanel = FindViewById<RelativeLayout>(Resource.Id.emptyPanel);
            emptyView = FindViewById<TextView>(Resource.Id.empty_view);
            BindData();
        }

        private void BindData()
        {
            loadingPanel.Visibility = ViewStates.Visible;

            // Missing extras fall back to type 0 and entity -1; EntitySearchHome's item click
            // supplies both.
            int entityTypeId = Intent.GetIntExtra("EntityTypeId", 0);
            int entityId = Intent.GetIntExtra("EntityId", -1);
            Task.Run(() =>
            {
                var data = EntityManager.GetSearchIRs(this, entityTypeId, entityId);

                RunOnUiThread(() =>
                {
                    loadingPanel.Visibility = ViewStates.Gone;
                    irAdapter = new EntitySearchIRsAdapter(this, data);
                    listView.Adapter = irAdapter;

                    // The loading panel is hidden in every case; only an empty result swaps the
                    // list for the empty panel.
                    if (irAdapter.Count == 0)
                    {
                        listView.Visibility = ViewStates.Gone;
                        emptyPanel.Visibility = ViewStates.Visible;
                        if (irAdapter.IsValid)
                            emptyView.Text = Resources.GetString(Resource.String.NoData);
                        else
                            emptyView.Text = Resources.GetString(Resource.String.badFormData);
                    }
                });
            });
        }

        /// <summary>
        /// Nothing on this screen is saved, so the save button is hidden.
        /// </summary>
        public override bool ShowSaveButton
        {
            get
            {
                return false;
            }
        }
    }
}
