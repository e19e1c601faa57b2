using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.LogIn;

namespace ZALROBEX.Screens.Home
{
        /// <summary>
        /// Gets the browser redirect for the com.d3.android.zalrobex scheme and /oauth2redirect path
        /// and hands it to the sign-in flow.
        /// </summary>
        [Android.App.Activity (Label = "D3AuthInterceptor", Exported = false)]
        [IntentFilter (new [] { Android.Content.Intent.ActionView },
                       Categories = new [] {
                             Android.Content.Intent.CategoryDefault,
                             Android.Content.Intent.CategoryBrowsable
                       },
                       DataSchemes = new [] { "com.d3.android.zalrobex" },
                       DataPaths = new [] { "/oauth2redirect" }
        )]
        public class D3AuthInterceptor : Android.App.Activity
        {
		        // When no login is in progress, Auth is null and the redirect is dropped; the
		        // activity closes either way.
		        protected override void OnCreate(Bundle savedInstanceState)
		        {
			        base.OnCreate(savedInstanceState);

			        //Convert the Intent.Data into a C# Uri
			        var uri = new global::System.Uri(Intent.Data.ToString());
			        //Use a static property with an update method to easily pass the Uri around
			        FSSOLogin.Auth?.OnPageLoading(uri);

			        //Finish our activity
			        Finish();
		        }
        }


}
