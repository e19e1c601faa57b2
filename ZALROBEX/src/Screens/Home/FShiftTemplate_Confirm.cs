/*
 * Confirms the chosen shift template and applies it to the schedule. When ConfirmShiftTemplate is
 * on, the user must retype the template name before saving. The schedule update runs through
 * RunTask behind a loading panel. The app returns to the home screen only when the update
 * succeeds.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Screens.Home
{	
    [Activity()]
    public class FShiftTemplate_Confirm : ZALROBEX.Screens.Shared.BaseEditActivity
    {
        private TextView shiftTemplateTextView;
        private EditText shiftTemplateEditText;
		private TextView enterShiftTemplateTextView;
		private RelativeLayout loadingPanel;

        private int shiftTemplateId;
		private string shiftTemplateName;


		protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			if (ServerSettings.DisableScreenShot)
			{
				Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}

			SetContentView(Resource.Layout.Screen_Home_FShiftTemplate_Confirm);
            shiftTemplateTextView = FindViewById<TextView>(Resource.Id.shiftTemplateTextView);
            enterShiftTemplateTextView = FindViewById<TextView>(Resource.Id.enterShiftTemplateTextView);
            shiftTemplateEditText = FindViewById<EditText>(Resource.Id.shiftTemplateEditText);
			loadingPanel = FindViewById<RelativeLayout>(Resource.Id.loadingPanel);
			loadingPanel.Visibility = ViewStates.Invisible;

			if (!ServerSettings.ConfirmShiftTemplate)
			{
				enterShiftTemplateTextView.Visibility = ViewStates.Gone;
				shiftTemplateEditText.Visibility = ViewStates.Gone;
			}

			shiftTemplateTextView.Text = shiftTemplateName = Intent.GetStringExtra("ShiftTemplateName");
            // The ID arrives as a string extra; Convert.ToInt32 turns a missing (null) value into
            // 0.
            shiftTemplateId = Convert.ToInt32(Intent.GetStringExtra("ShiftTemplateId"));

            SetTitle(Resource.String.CommonConfirmation);
		}

		public override bool OnSave()
		{
			if (ServerSettings.ConfirmShiftTemplate)
			{
				// The check trims the entry and ignores case on both sides, so " Night " matches a
				// template named "night".
				string enteredShiftTemplate = shiftTemplateEditText.Text.Trim().ToLower();

				if (string.IsNullOrEmpty(enteredShiftTemplate))
				{
					// An empty entry is rejected without a warning.
					return false;
				}

				if (enteredShiftTemplate != shiftTemplateName.ToLower())
				{
					ShowWarning(Resources.GetString(Resource.String.ConfirmShiftTemplateError));
					return false;
				}
			}

			loadingPanel.Visibility = ViewStates.Visible;
			bool success = false;

			RunTask(() =>
			{
				// The captured success flag carries the result from the background delegate to the
				// completion delegate.
				success = GTManager.UpdateScheduleByShiftTemplate(this, shiftTemplateId);
			}, () => 
			 {
				 loadingPanel.Visibility = ViewStates.Invisible;
				 if (success)
				 {
					 this.StartActivity(typeof(FHome));
				 }
			 }
			);

			// Returns false on every path. On this path the outcome is decided later in the
			// completion callback, which opens FHome only when the update succeeded.
			return false;
		}	


        public override string SaveButtonTitle => Resources.GetString(Resource.String.CommonOK);

        public override bool ShowHelpButton => false;
    }
}
