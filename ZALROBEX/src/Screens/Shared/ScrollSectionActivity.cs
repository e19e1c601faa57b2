/*
 * Base screen that pages through sections in a ViewPager, using a SectionFragmentAdapter supplied
 * by a subclass through OnCreateFragmentAdapter. Every way of leaving a section first asks the
 * adapter to validate the current page: the arrow buttons, the section context menu and swipes. A
 * swipe away from a page that fails validation is snapped back. `lastPosition` holds the page last
 * settled on; EnableButton updates it along with the arrow states, and PageSelected reads it.
 * Save, up and back are delegated to the adapter's OnSave, IsChanged and OnCancel, with a
 * confirmation dialog when there are unsaved changes.
 */
using System.Timers;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Widget;
using Android.Support.V4.View;

using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Adapters;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Screens.Shared
{
    public class ScrollSectionActivity : BaseActivity
    {
        private RelativeLayout rootLayout;
        private RelativeLayout toolbarPanel;
        private Button sectionButton;
        private Button leftButton;
        private Button rightButton;
        private TextView titleTextView;
        private LinearLayout sectionHolder;
        private ViewPager sectionPager;
        private SectionFragmentAdapter fragmentAdapter;
        /// <summary>
        /// The page most recently passed through EnableButton. PageSelected validates this page
        /// when it is left and returns to it when validation fails.
        /// </summary>
        private int lastPosition = 0;

        private IMenuItem saveMenuItem;

        protected override void OnCreate(Bundle bundle)
        {
            // The theme is applied before base.OnCreate and SetContentView, so the views inflate
            // with it.
            SetTheme(Resource.Style.ActivityTheme);

            base.OnCreate(bundle);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // The secure window flag prevents screenshots of this screen when the server setting
            // asks for it.
            if (ServerSettings.DisableScreenShot)
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);

            SetContentView(Resource.Layout.SM_ScrollSectionActivity);

            this.rootLayout = FindViewById<RelativeLayout>(Resource.Id.rootLayout);

            this.toolbarPanel = FindViewById<RelativeLayout>(Resource.Id.toolbarPanel);
            this.sectionHolder = FindViewById<LinearLayout>(Resource.Id.sectionHolder);
            this.sectionButton = FindViewById<Button>(Resource.Id.sectionButton);
            this.leftButton = FindViewById<Button>(Resource.Id.leftButton);
            this.rightButton = FindViewById<Button>(Resource.Id.rightButton);
            this.titleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            this.sectionPager = FindViewById<ViewPager>(Resource.Id.sectionPager);

            // Registration lets OpenContextMenu on this button build the section list in
            // OnCreateContextMenu.
            RegisterForContextMenu(sectionButton);

            // The base implementation returns null, so a subclass must override it; every later
            // member uses this adapter.
            this.fragmentAdapter = OnCreateFragmentAdapter(FragmentManager);
            this.sectionPager.Adapter = fragmentAdapter;

            this.sectionButton.Click += (sender, args) =>
            {
                int sectionIndex = this.sectionPager.CurrentItem;

                if (this.fragmentAdapter.Validate(this, sectionIndex))
                    this.OpenContextMenu(this.sectionButton);
            };

            this.leftButton.Click += (sender, args) =>
            {
                int sectionIndex = this.sectionPager.CurrentItem;

                if (this.fragmentAdapter.Validate(this, sectionIndex))
                {
                    // Moves back only above index 0, but the arrow states are refreshed either way
                    // once validation passes.
                    if (sectionIndex > 0)
                        this.ShowSection(--sectionIndex);

                    EnableButton();
                }
            };

            this.rightButton.Click += (sender, args) =>
            {
                int sectionIndex = this.sectionPager.CurrentItem;

                if (this.fragmentAdapter.Validate(this, sectionIndex))
                {
                    if (sectionIndex < this.fragmentAdapter.Count - 1)
                        this.ShowSection(++sectionIndex);

                    EnableButton();
                }
            };

            // When the pager is enabled and the page changed, the page being left is validated. On
            // success the new page is shown; otherwise the pager returns to it. For example,
            // swiping from page 2 to page 3 with page 2 invalid calls ShowSection(2). A disabled
            // pager reverts every swipe. FocusSection receives the swiped-to position in all
            // cases.
            this.sectionPager.PageSelected += (sender, args) =>
            {
                if (this.sectionPager.Enabled)
                {
                    if (args.Position != this.lastPosition)
                    {
                        if (this.fragmentAdapter.Validate(this, this.lastPosition))
                            this.ShowSection(args.Position);
                        else
                            this.ShowSection(this.lastPosition);
                    }
                }
                else
                    this.ShowSection(this.lastPosition);

                this.fragmentAdapter.FocusSection(args.Position);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Sets the button to the plain section name of the current page and refreshes the
            // arrows and `lastPosition`.
            this.sectionButton.Text = this.fragmentAdapter.GetSection(sectionPager.CurrentItem).Name;
            EnableButton();
        }

        public override void OnBackPressed()
        {
            // The activity closes only when OnCancel returns true. With unsaved changes it returns
            // false, and the confirm dialog finishes the activity itself.
            if (this.OnCancel())
                base.OnBackPressed();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            menu.SetHeaderTitle(Resource.String.SelectSection);

            // Items get orders 0, 1, 2… in GetSections order and use the section id as item id.
            // Required sections are prefixed with "* ".
            int order = 0;
            foreach (Section section in this.fragmentAdapter.GetSections())
            {
                string name;
                if (section.IsRequired)
                    name = "* " + section.Name;
                else
                    name = section.Name;

                menu.Add(0, section.Id, order++, name);
            }
        }
        
        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Uses the item's order as the pager index, which matches the page when GetSections
            // lists sections in page order.
            if (item.GroupId == 0)
                this.ShowSection(item.Order);

            return base.OnContextItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.FSM_ScrollSectionActivity, menu);

            this.saveMenuItem = menu.FindItem(Resource.Id.menu_save);

            // Subclasses that return false from AllowSave get a disabled save item.
            if (!AllowSave)
                this.saveMenuItem.SetEnabled(false);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_help:
                    {
                        // The help page name and the current section's bookmark are passed
                        // together to App.ShowHelp.
                        string section = fragmentAdapter.GetBookmark(sectionPager.CurrentItem);
                        App.ShowHelp(this, rootLayout, HelpPage, section);
                        break;
                    }
                // The up button follows the same cancel rules as the back key.
                case Android.Resource.Id.Home:
                    if (this.OnCancel())
                        Finish();
                    break;
                case Resource.Id.menu_save:
                    {
                        // The item is disabled during the save to block repeated taps. It is
                        // re-enabled only when the save fails, because a successful save finishes
                        // the activity.
                        item.SetEnabled(false);

                        LogDebug("*** ScrollSectionActivity.Save ***");

                        if (this.OnSave())
                        {
                            Finish();
                        }
                        else
                        {
                            item.SetEnabled(true);
                        }
                        break;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        public Fragment GetFragmentBySection(int sectionId)
        {
            return fragmentAdapter.GetFragmentBySection(sectionId);
        }

        /// <summary>
        /// Defaults to the type name after the last '.'; for example, a type "A.B.FFoo" gives
        /// "FFoo".
        /// </summary>
        public virtual string HelpPage
        {
            get
            {
                string name = this.GetType().ToString();
                int index = name.LastIndexOf('.');
                if (index != -1)
                    name = name.Substring(index + 1);

                return name;
            }
        }

        public override bool AllowEventManager
        {
            get
            {
                return true;
            }
        }

        protected virtual SectionFragmentAdapter OnCreateFragmentAdapter(FragmentManager fm)
        {
            return null;
        }

        public virtual bool AllowSave
        {
            get 
            {
                return true;
            }
        }

        public SectionFragmentAdapter Adapter
        {
            get 
            {
                return fragmentAdapter;
            }
        }

        /// <summary>
        /// Validates the current page first, then lets the adapter save. The adapter reports a
        /// failing section index through the out parameter, and that section is shown unless the
        /// index is -1.
        /// </summary>
        protected virtual bool OnSave()
        {
            int sectionIndex = sectionPager.CurrentItem;

            if (!this.fragmentAdapter.Validate(this, sectionIndex))
                return false;

            if (!this.fragmentAdapter.OnSave(this, out sectionIndex))
            {
                if (sectionIndex != -1)
                    this.ShowSection(sectionIndex);

                return false;
            }

            return true;
        }

        protected virtual bool OnCancel()
        {
            // With unsaved changes, this returns false at once. The confirm callback later cancels
            // through the adapter and finishes only on OK.
            if (fragmentAdapter.IsChanged(this))
            {
                ZALROBEX.AL.MessageBox.Confirm(this, Resources.GetString(Resource.String.ConfirmCancel), Resources.GetString(Resource.String.Confirm), (result) =>
                {
                    if (result == DialogResult.OK)
                    {
                        fragmentAdapter.OnCancel(this);
                        Finish();
                    }
                });
                return false;
            }

            return fragmentAdapter.OnCancel(this);
        }

        public void Refresh()
        {
            this.fragmentAdapter.Refresh(this);
        }

        public void RefreshCurrentSection(int addNum)
        {
            // Passes `addNum` through to the adapter for the page currently shown.
            this.fragmentAdapter.RefreshSection(this, sectionPager.CurrentItem, addNum);
        }

        public void ShowSection(int position)
        {
            // -1 keeps the current page and only refreshes the button title and arrows.
            if (position == -1)
                position = this.sectionPager.CurrentItem;
            else
                this.sectionPager.CurrentItem = position;

            Section section = this.fragmentAdapter.GetSection(position);
            SetButtonTitle(section);
            EnableButton();
        }

        public void ShowSection(int position, int delay)
        {
            // The System.Timers interval is in milliseconds and fires once because AutoReset is
            // false. Elapsed runs off the UI thread, so the page change is posted through
            // RunOnUiThread.
            Timer timer = new Timer(delay);
            timer.AutoReset = false;
            timer.Elapsed += (sender, e) => 
            {
                this.RunOnUiThread(() =>
                {
                    ShowSection(position);
                });
            }; 
            timer.Start();
        }

        public void ShowLastSection(int delay)
        {
            ShowSection(this.GetLastSection(), delay);
        }

        public int GetLastSection()
        {
            // With no sections this returns -1, which ShowSection treats as "stay on the current
            // page".
            return this.fragmentAdapter.Count - 1;
        }

        public void ShowToolbar(bool visible)
        {
            // Hiding the toolbar also disables the pager, which makes PageSelected revert any
            // swipe.
            if (visible)
            {
                this.toolbarPanel.Visibility = ViewStates.Visible;
                this.sectionPager.Enabled = true;
            }
            else
            {
                this.toolbarPanel.Visibility = ViewStates.Gone;
                this.sectionPager.Enabled = false;
            }
        }

        private void SetButtonTitle(Section section)
        {
            if (section.IsRequired)
                this.sectionButton.Text = "* " + section.Name;
            else
                this.sectionButton.Text = section.Name;
        }

        /// <summary>
        /// Sets the arrow states from the current page. For example, with 3 sections, page 0 dims
        /// the left arrow and page 2 dims the right one. It also records the page in
        /// `lastPosition`.
        /// </summary>
        private void EnableButton()
        {
            int position = sectionPager.CurrentItem;

            if (position != 0)
            {
                this.leftButton.Enabled = true;
                this.leftButton.SetBackgroundResource(Resource.Drawable.arrow_left);
            }
            else
            {
                this.leftButton.Enabled = false;
                this.leftButton.SetBackgroundResource(Resource.Drawable.arrow_dim_left);
            }

            if (position < this.fragmentAdapter.Count - 1)
            {
                this.rightButton.Enabled = true;
                this.rightButton.SetBackgroundResource(Resource.Drawable.arrow_right);
            }
            else
            {
                this.rightButton.Enabled = false;
                this.rightButton.SetBackgroundResource(Resource.Drawable.arrow_dim_right);
            }
            this.lastPosition = position;
        }
    }
}
