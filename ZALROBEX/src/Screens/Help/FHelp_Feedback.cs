/*
 * Collects a phone number, an email address and a message, and sends them as feedback.
 * HelpManager.SendFeedback runs through RunTask while a loading panel is shown. The activity
 * closes on success and shows a warning on failure.
 */
using System;
using System.Data;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Runtime;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Screens.Help
{
    [Android.App.Activity(UiOptions = UiOptions.SplitActionBarWhenNarrow)]
    public class FHelp_Feedback : ZALROBEX.Screens.Shared.BaseEditActivity
    {
        private RelativeLayout loadingPanel;

        private EditText phoneText;
        private EditText emailText;
        private EditText detailText;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			SetTitle(Resource.String.FeedbackTitle);

			if (ServerSettings.DisableScreenShot)
			{
				Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}
            
            SetContentView(Resource.Layout.Screen_Help_FHelp_Feedback);

            loadingPanel = FindViewById<RelativeLayout>(Resource.Id.loadingPanel);
			phoneText = FindViewById<EditText>(Resource.Id.detail_004_editText);
			emailText = FindViewById<EditText>(Resource.Id.detail_005_editText);
            detailText = FindViewById<EditText>(Resource.Id.detail_024_editText);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
			MenuInflater.Inflate(Resource.Menu.FHelp_Feedback, menu);
			return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
			if (item.ItemId == Resource.Id.menu_002)
			{
				// -1 is the failure value. The first RunTask delegate overwrites this captured
				// local, and the second one reads it.
				long feedBackId = -1;
				loadingPanel.Visibility = ViewStates.Visible;

				RunTask(() =>
				{
					feedBackId = HelpManager.SendFeedback(this, phoneText.Text, emailText.Text, detailText.Text);
				},

				() =>
				 {
					 // On failure the panel is hidden and the entered text is kept, so the user
					 // can try again. Any other id counts as sent.
					 if (feedBackId == -1)
					 {
						 loadingPanel.Visibility = ViewStates.Invisible;
						 ShowWarning(Resources.GetString(Resource.String.FeedbackSendFail));
					 }
					 else
					 {
						 Finish();
					 }
				 });
            }

            return base.OnOptionsItemSelected(item);
        }

		public override bool ShowSaveButton => false;

		public override bool ShowHelpButton => false;

		public override bool AllowEventManager => true;
	}
}
