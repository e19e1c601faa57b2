/*
 * Lists the equipment rows that belong to one owner. The owner GUID comes in through the fragment
 * arguments. The layout is inflated once per view, while the filter and adapter are rebuilt on
 * every resume.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Data;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_Equip : Screens.Shared.BaseFragment
    {
        TextView titleTextView = null;
        ListView dataListView = null;

        DataViewAdapter adapter = null;

        string ownerGuid;

        public FActivity_Equip() { }

        public FActivity_Equip(string ownerGuid)
        {
            Bundle args = new Bundle();
            args.PutString("Owner_Guid", ownerGuid);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                this.ownerGuid = Arguments.GetString("Owner_Guid");
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            Android.Views.View fragView = inflater.Inflate(Resource.Layout.pt_equip_info_item, container, false);
            this.titleTextView = fragView.FindViewById<TextView>(Resource.Id.pt_title_textView);
            this.dataListView = fragView.FindViewById<ListView>(Resource.Id.pt_data_listView);

            return fragView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // DefaultView is the single view the table keeps, so setting RowFilter here changes
            // what every other user of TEquipment.DefaultView sees.
            DataView dv = Global.g_Activity.TEquipment.DefaultView;
            // Single quotes are doubled to keep the value inside the filter literal. For example,
            // ab'c becomes Post_GuID = 'ab''c'. A null GUID filters on an empty string.
            dv.RowFilter = "Post_GuID = '" + (this.ownerGuid ?? "").Replace("'", "''") + "'";
            this.adapter = new DataViewAdapter(Activity, dv, "Equipment_Name", "Equipment_ID");
            this.adapter.LayoutId = Resource.Layout.ac_list_item2;

            this.dataListView.Adapter = this.adapter;
        }
    }
}
