/*
 * Base activity for edit screens that replaces the action bar with a custom view holding a title
 * button, an optional help button and an optional save button. Save calls OnSave and finishes only
 * when it returns true; the title button, the home item and the back key all go through OnCancel,
 * which asks for confirmation when IsChanged is set. Every path that closes the screen calls
 * Cleanup(true) before Finish. Subclasses customise it by overriding the virtual properties
 * together with OnSave, OnCancel and Cleanup.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using ZALROBEX;
using ZALROBEX.Core.BL;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.Shared
{
    public class BaseEditActivity : BaseActivity
    {
        private Button titleButton;
        private Button saveButton;
        private View splitterView;
        private ImageButton helpButton;

        public BaseEditActivity()
        {
            IsChanged = false;
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The theme and action-bar flags are set before base.OnCreate runs BaseActivity's
            // setup.
            this.SetTheme(Resource.Style.BaseEditStyle);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetDisplayShowCustomEnabled(true);
            base.OnCreate(bundle);
            View actionBarLayout = LayoutInflater.From(this).Inflate(Resource.Layout.CustomActionBarView, null);
            saveButton = actionBarLayout.FindViewById<Button>(Resource.Id.saveButton);
            helpButton = actionBarLayout.FindViewById<ImageButton>(Resource.Id.helpButton);
            titleButton = actionBarLayout.FindViewById<Button>(Resource.Id.titleButton);
            splitterView = actionBarLayout.FindViewById(Resource.Id.splitter);
            ActionBar.CustomView = actionBarLayout;
            // These properties are read once here; changing them later does not update the
            // buttons.
            if (!ShowHelpButton)
                helpButton.Visibility = ViewStates.Gone;
            if (!ShowSaveButton)
            {
                saveButton.Visibility = ViewStates.Gone;
                splitterView.Visibility = ViewStates.Gone;
            }
            if (SaveButtonTitle != null)
            {
                saveButton.Text = SaveButtonTitle.ToUpper();
            }
            else
            {
                saveButton.Text = Resources.GetString(Resource.String.Save).ToUpper();
            }

            saveButton.Click += delegate (object sender, EventArgs args)
            {
                // Disabling the button while OnSave runs blocks repeated taps; it is re-enabled
                // only when saving fails, since on success the screen finishes.
                saveButton.Enabled = false;
                LogDebug("*** BaseEditActivity.Save ***");
                if (OnSave())
                {
                    Cleanup(true);
                    Finish();
                }
                else
                {
                    saveButton.Enabled = true;
                }
            };
            titleButton.Click += delegate (object sender, EventArgs args)
            {
                if (OnCancel())
                {
                    Cleanup(true);
                    Finish();
                }
            };
            helpButton.Click += delegate (object sender, EventArgs args)
            {
                // HelpPage and RootView default to null, so the help button does nothing unless a
                // subclass overrides both.
                if (!String.IsNullOrEmpty(HelpPage) && RootView != null)
                {
                    ZALROBEX.AL.App.ShowHelp(this, RootView, HelpPage, Bookmark);
                }
            };
        }

        public virtual String HelpPage
        {
            get { return null; }
        }

        public virtual String Bookmark
        {
            get { return ""; }
        }

        public virtual View RootView
        {
            get { return null; }
        }

        public override void SetTitle(int titleId)
        {
            base.SetTitle(titleId);
            // The title is also shown on the custom title button, which only exists after
            // OnCreate.
            titleButton.Text = Resources.GetString(titleId);
        }

        public void SetTitle(String title)
        {
            titleButton.Text = title;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                if (OnCancel())
                {
                    Cleanup(true);
                    Finish();
                }
            }
            // The item is always passed on to base, even after Home was handled.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            if (OnCancel())
            {
                Cleanup(true);
                Finish();
            }
        }

        public virtual bool SplitActionBar
        {
            get { return true; }
        }

        public virtual String SaveButtonTitle
        {
            get { return null; }
        }

        public virtual String CancelButtonTitle
        {
            get { return null; }
        }

        public virtual bool ShowHelpButton
        {
            get { return true; }
        }

        public virtual bool ShowSaveButton
        {
            get { return true; }
        }

        public virtual bool IsChanged
        {
            get;
            set;
        }

        public virtual bool OnSave()
        {
            return true;
        }

        public virtual bool OnCancel()
        {
            if (IsChanged)
            {
                // With unsaved changes it returns false so the caller does not finish, and the
                // confirmation callback itself runs Cleanup(true) and Finish when the user
                // confirms.
                MessageBox.Confirm(this,
                    Resources.GetString(Resource.String.Warning),
                    Resources.GetString(Resource.String.ConfirmUndo), delegate (DialogResult result)
                    {
                        if (result == DialogResult.OK)
                        {
                            Cleanup(true);
                            Finish();
                        }
                    });
                return false;
            }
            else
            {
                return true;
            }
        }

        public virtual bool OnDelete()
        {
            return true;
        }

        public virtual void Cleanup(bool removeCache)
        {

        }

        public void EnableSaveButton(bool enabled)
        {
            saveButton.Enabled = enabled;
        }
    }
}
