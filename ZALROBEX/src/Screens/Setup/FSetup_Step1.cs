/*
 * Second setup screen: it loads the Setup_Step1 layout, sends Previous back to FSetup and Next on
 * to FSetup_Step2 through StartActivityWithData, and ignores the hardware Back key so the buttons
 * are the only way to move. Admin credentials typed on Step2 come back here as intent extras and
 * are passed on again by PutData.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Setup
{

	[Activity (Label = "@string/ApplicationName", Theme = "@style/Splash", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class FSetup_Step1 : BaseActivity
	{
		private Button prevButton;
		private Button nextButton;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Set our view from the "Setup_Step1" layout resource
			SetContentView (Resource.Layout.Setup_Step1);
	
			// Get our UI controls from the loaded layout
			this.prevButton = FindViewById<Button> (Resource.Id.prevButton);
			this.nextButton = FindViewById<Button>(Resource.Id.nextButton);
			
			D3Log.Debug ("Personal: {0}", System.Environment.SpecialFolder.Personal);
			D3Log.Debug ("Current: {0}", System.Environment.CurrentDirectory);
			D3Log.Debug ("{0}", this.GetDir ("temp", Android.Content.FileCreationMode.Private));
			
			this.prevButton.Click += 
				delegate(object sender, EventArgs e) {
					this.StartActivity(typeof(FSetup));
				};
			this.nextButton.Click += 
				delegate(object sender, EventArgs e) {
					this.StartActivityWithData(typeof(FSetup_Step2));
				};
		}

		public override void OnBackPressed ()
		{
		}

		/// <summary>
		/// Copies AdminUser and Password from the intent that opened this screen onto the outgoing
		/// intent, using an empty string when an extra is absent, so Step2 can refill its fields.
		/// </summary>
		protected override void PutData (Android.Content.Intent intent)
		{
			base.PutData (intent);
			
			intent.PutExtra ("AdminUser", this.Intent.GetStringExtra ("AdminUser") ?? "");
			intent.PutExtra ("Password", this.Intent.GetStringExtra ("Password") ?? "");
		}
	}
}
