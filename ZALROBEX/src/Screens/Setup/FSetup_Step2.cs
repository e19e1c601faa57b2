/*
 * Asks for an admin user and password, checks them, then fetches the data service address before
 * moving to Step3. Next encrypts the password with CUtils.EncryptTripleDES, validates the pair
 * with AdminManager, shows a progress dialog and hands GetWebServiceUrl to RunTask as the first
 * action. The second action closes the dialog and navigates, and the local success flag carries
 * the result between the two actions. Field text goes to Step1 as extras through PutData and is
 * kept across recreation in the saved instance bundle.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.Setup
{
	[Activity (Label = "@string/ApplicationName", Theme = "@style/Splash", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class FSetup_Step2 : BaseActivity
	{
		private ProgressDialog progressDialog;
		private ScrollView rootView;
		private TextView labelView;
		private EditText userText;
		private EditText passwordText;
		private Button prevButton;
		private Button nextButton;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Set our view from the "Setup_Step2" layout resource
			SetContentView (Resource.Layout.Setup_Step2);
	
			// Get our UI controls from the loaded layout
			this.rootView = FindViewById<ScrollView>(Resource.Id.rootView);
			this.labelView = FindViewById<TextView>(Resource.Id.labelView);
			this.userText = FindViewById<EditText>(Resource.Id.userText);
			this.passwordText = FindViewById<EditText>(Resource.Id.passwordText);
			this.prevButton = FindViewById<Button> (Resource.Id.prevButton);
			this.nextButton = FindViewById<Button>(Resource.Id.nextButton);
			
			// Missing extras become empty text, so a first visit starts with blank fields.
			this.userText.Text = this.Intent.GetStringExtra("AdminUser") ?? "";
			this.passwordText.Text = this.Intent.GetStringExtra ("Password") ?? "";
			this.userText.RequestFocus();
			
			this.prevButton.Click += 
				delegate(object sender, EventArgs e) {
					this.StartActivityWithData(typeof(FSetup_Step1));
				};
			this.nextButton.Click += 
				delegate(object sender, EventArgs e) {
					var userName = this.userText.Text;
					var password = this.passwordText.Text;
					// The encrypted form is used both for validation and for the web service call;
					// the plain text stays only in the field.
					password = CUtils.EncryptTripleDES(password);
					
					if (!AdminManager.ValidAdminUser(userName, password))
					{
						MessageBox.Show (this, this.Resources.GetString(Resource.String.InvalidAdminUserMsg));
						return;
					}
					
					var adminServiceUrl = XFile.ReadAppSetting (this, "D3WebServiceUrl");
					
					// Both buttons stay disabled until the second action runs, so a repeated tap
					// cannot start a second request.
					this.prevButton.Enabled = false;
					this.nextButton.Enabled = false;
					this.progressDialog = ProgressDialog.Show(this, "", this.Resources.GetString(Resource.String.ConnectingMsg));
					
					bool success = false;
					this.RunTask(new System.Action(() =>
     {
						success = AdminManager.GetWebServiceUrl(this, adminServiceUrl, userName, password);
					}),
					             new System.Action(() =>
     {
						this.progressDialog.Dismiss();
						this.prevButton.Enabled = true;
						this.nextButton.Enabled = true;
						
						if (success)
						{
							// Both branches go on to Step3. A non-empty DataServiceUrl is first
							// stored as WebServiceUrl, which Step3 reads to prefill its address
							// box. When success is false, the screen stays where it is with its
							// buttons enabled again.
							if (string.IsNullOrEmpty(Core.SAL.ServiceSettings.DataServiceUrl))
							{
								this.StartActivity(typeof(FSetup_Step3));
							}
							else
							{
								AppSettings.PutString(this, "WebServiceUrl", Core.SAL.ServiceSettings.DataServiceUrl);
								this.StartActivity(typeof(FSetup_Step3));
							}
						}
					}));
			};
		}
	
		public override View LayoutView {
			get {
				return this.rootView;
			}
		}

		public override void OnUserInteraction ()
		{
			base.OnUserInteraction ();
		}
		
		protected override void OnSaveInstanceState (Bundle outState)
		{
			outState.PutString ("AdminUser", this.userText.Text);
			outState.PutString ("Password", this.passwordText.Text);
			
			base.OnSaveInstanceState (outState);
		}

		protected override void OnRestoreInstanceState (Bundle savedInstanceState)
		{
			base.OnRestoreInstanceState (savedInstanceState);
			
			this.userText.Text = savedInstanceState.GetString ("AdminUser") ?? "";
			this.passwordText.Text = savedInstanceState.GetString ("Password") ?? "";
		}
	
		public override void OnGlobalLayout ()
		{
			base.OnGlobalLayout ();
			
			if (IsKeyboardVisible)
				this.labelView.Visibility = Android.Views.ViewStates.Invisible;
			else
				this.labelView.Visibility = Android.Views.ViewStates.Visible;
			
			// Scrolls so that the Next button's bottom edge plus 5 pixels lines up with the bottom
			// of the scroll view. For example, Top 600, Height 48 and a view height of 400 give
			// ScrollTo(0, 253).
			this.rootView.ScrollTo(0, this.nextButton.Top + this.nextButton.Height + 5 - this.rootView.Height);
		}

		public override void OnBackPressed ()
		{
		}

		/// <summary>
		/// Writes the current field text rather than the incoming extras, so what was typed reaches
		/// Step1 and comes back when Step1 forwards it.
		/// </summary>
		protected override void PutData (Android.Content.Intent intent)
		{
			base.PutData (intent);
			
			intent.PutExtra ("AdminUser", this.userText.Text);
			intent.PutExtra ("Password", this.passwordText.Text);
		}
	}
}
