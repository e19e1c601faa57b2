/*
 * Lets the user pick a shift template from a list that arrives as a serialized DataSet in the
 * "ShiftTemplate" extra. Typing in the search box refilters the first table by name and swaps in a
 * new adapter. Tapping a row records its position and opens the confirmation screen; PutData
 * passes that row's ID and name along. The Skip button goes straight home. Cancel and the back key
 * do not leave the screen.
 */
using System;
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Adapters;

namespace ZALROBEX.Screens.Home
{
    [Activity()]
    public class FShiftTemplate : ZALROBEX.Screens.Shared.BaseEditActivity
    {
        private ListView templateList;
        private EditText searchText;
        private DataSet shiftTemplateData;
        private DataViewAdapter dataViewAdapter;
        /// <summary>
        /// This is an index into the adapter that was current when the row was tapped. The click
        /// handler sets it just before starting the confirmation screen, and PutData reads it.
        /// </summary>
        private int selectedPosition;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			// No Up arrow is shown, in keeping with the blocked back key and cancel.
			ActionBar.SetDisplayHomeAsUpEnabled(false);
               
            SetTitle(Resource.String.CommonShiftTemplateTitle);

			if (ServerSettings.DisableScreenShot)
			{
				Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}

			SetContentView(Resource.Layout.Screen_Home_FShiftTemplate);
            templateList = FindViewById<ListView>(Resource.Id.templateList);
            searchText = FindViewById<EditText>(Resource.Id.searchText);

			shiftTemplateData = ZALROBEX.Core.Helper.DataHelper.DeserializeDataSet(Intent.GetStringExtra("ShiftTemplate"));

            BindData("");

            templateList.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => 
            {
                selectedPosition = e.Position;

                this.StartActivityWithData(typeof(FShiftTemplate_Confirm));
            };

            searchText.TextChanged += (object sender, Android.Text.TextChangedEventArgs args) =>
            {
                // Each text change rebuilds the view and the adapter from the trimmed search text.
                BindData(searchText.Text.Trim());
			};
        }

	/// <summary>
	/// Back presses are ignored; the screen is left by choosing a template or by Skip.
	/// </summary>
	public override void OnBackPressed()
	{
	}


        protected override void PutData(Intent intent)
        {
            base.PutData(intent);

            var templ = dataViewAdapter.GetValue(selectedPosition);
            var templName = dataViewAdapter.GetText(selectedPosition);
            intent.PutExtra("ShiftTemplateId", templ);
            intent.PutExtra("ShiftTemplateName", templName);
        }

        public override bool OnSave()
        {
            this.StartActivity(typeof(FHome));
            return true;
        }

        public override bool OnCancel()
        {
            // Cancel is refused by returning false.
            return false;
        }

        public override string SaveButtonTitle
        {
            get
            {
                return Resources.GetString(Resource.String.CommonSkip);
            }
        }

        public override bool ShowHelpButton => false;

        public void BindData(string text)
        {
			string filter = "";

			if (!string.IsNullOrEmpty(text))
			{
				// Quotes are doubled after LIKE escaping, so the text a'b gives the filter
				// ShiftTemplateName like '%a''b%'.
				filter = string.Format("ShiftTemplateName like '%{0}%'", ZALROBEX.Core.Helper.TextHelper.EscapeLikeValue(text).Replace("'", "''"));
			}

			// An empty filter shows every current row.
			DataView data = new DataView(shiftTemplateData.Tables[0], filter, "", DataViewRowState.CurrentRows);

			dataViewAdapter = new DataViewAdapter(this, data, "ShiftTemplateName", "ShiftTemplateID");
			
            templateList.Adapter = dataViewAdapter;
        }
    }
}
