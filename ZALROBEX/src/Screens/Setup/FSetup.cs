using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Setup
{
	/// <summary>
	/// Every setup screen locks portrait orientation and uses the splash theme.
	/// </summary>
	[Activity (Label = "@string/ApplicationName", Theme = "@style/Splash", ScreenOrientation=ScreenOrientation.Portrait)]			
	public class FSetup : BaseActivity
	{
		private Button nextButton;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Set our view from the "Setup" layout resource
			SetContentView (Resource.Layout.Setup);
	
			// Get our UI controls from the loaded layout
			this.nextButton = FindViewById<Button>(Resource.Id.nextButton);
			
			this.nextButton.Click += 
				delegate(object sender, EventArgs e) {
					this.StartActivity(typeof(FSetup_Step1));
			};
		}
		
		/// <summary>
		/// Left empty so the back key does nothing and the wizard can only be left through its own
		/// buttons.
		/// </summary>
		public override void OnBackPressed ()
		{
		}
	}
}
