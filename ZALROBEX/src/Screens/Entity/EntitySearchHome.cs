/*
 * Entity search screen. The user picks an entity type from a combo box, fills a dynamic form built
 * for that type, and runs a search on a background task; the results then replace the form with a
 * list. Tapping a result opens EntitySearhIRs for that entity unless rows are selected, in which
 * case the tap toggles the row. With rows selected, menu items open a context menu for creating a
 * new IR of a chosen type or adding to an existing IR. The chosen type id and the results flag are
 * kept in the fragment's Arguments, and OnResume reruns the search when results were showing.
 * Search and help are disabled while a sync runs.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Resco.Controls.DetailView;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.BL;
using System.Collections.Generic;
using System.Data;
using ZALROBEX.Screens.Shared;
using ZALROBEX.AL;
using Android.Content;
using System;
using System.Threading.Tasks;

namespace ZALROBEX.Screens.Entity
{
    public class EntitySearchHome : SyncFragment
    {
        private LinearLayout searchPanel;
        private LinearLayout resultPanel;
        private RelativeLayout loadingPanel;
        private RelativeLayout emptyPanel;
        private ListView resultList;
        private TextView emptyView;

        /// <summary>
        /// Menu items stay null until OnCreateOptionsMenu runs; UpdateOptionMenu returns early
        /// while itemSearch is null.
        /// </summary>
        private IMenuItem itemSearch = null;
        private IMenuItem itemBack = null;
        private IMenuItem itemNewIR = null;
        private IMenuItem itemAddToIR = null;
        IMenuItem helpMenuItem = null;

        DetailView detailView;
        /// <summary>
        /// Bound to entityTypes, showing each entry's Name and using its Value as the type id.
        /// </summary>
        DetailItemComboBox typeComboBox;
        DynamicForm df;
        List<NameValue> entityTypes;
        int currentEntityTypeId;
        EntitySearchAdapter listAdapter;
        /// <summary>
        /// Set by the menu handler just before the context menu opens and read by both context menu
        /// callbacks: 0 lists new-IR types, 1 lists existing IRs, and any other value adds nothing.
        /// </summary>
        int contextMenuGroup = -1;
        /// <summary>
        /// Mirrors the "ShowResult" argument so the results state is restored when the view is
        /// created again.
        /// </summary>
        bool showResult;

        public EntitySearchHome()
        {
            // Arguments is created here so UpdatePanel and the type-change handler can always
            // write into it.
            Arguments = new Bundle();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            showResult = false;
            if (Arguments != null)
            {
                showResult = Arguments.GetBoolean("ShowResult", false);
                currentEntityTypeId = Arguments.GetInt("CurrentEntityTypeId", 0);
            }

            View view = inflater.Inflate(Resource.Layout.searchform, null);
            searchPanel = view.FindViewById<LinearLayout>(Resource.Id.searchpanel);
            resultPanel = view.FindViewById<LinearLayout>(Resource.Id.resultpanel);
            loadingPanel = view.FindViewById<RelativeLayout>(Resource.Id.loadingPanel);
            emptyPanel = view.FindViewById<RelativeLayout>(Resource.Id.emptyPanel);
            emptyView = view.FindViewById<TextView>(Resource.Id.empty_view);
            resultList = view.FindViewById<ListView>(Resource.Id.resultlist);
            resultList.ChoiceMode = ChoiceMode.Single;

            //create detail view
            detailView = RescoHelper.CreateDetailView(Activity);

            //add item type combbox
            RescoHelper.AddLabel(Activity, detailView, Resources.GetString(Resource.String.itemType));
            typeComboBox = RescoHelper.AddComboBox(Activity, detailView, "", "", "Name", "Value");

            //init dynamic form
            df = new DynamicForm(this, detailView, 2);

            searchPanel.AddView(detailView);

            // LoadEntityTypes must run first because it decides currentEntityTypeId, which
            // LoadDynamicForm builds from.
            LoadEntityTypes();
            LoadDynamicForm();
            // UpdatePanel(false) clears showResult. Restoring the flag afterwards lets OnResume
            // rerun the search and bring the results back.
            bool restoreResult = showResult;
            UpdatePanel(false);
            showResult = restoreResult;

            SetHasOptionsMenu(true);
            // Registering the root view lets Activity.OpenContextMenu(View) in the menu handler
            // show the IR context menu.
            RegisterForContextMenu(view);

            InitEvents();

            // The secure window flag blocks screenshots and screen capture for this screen.
            if (ServerSettings.DisableScreenShot)
                Activity.Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reruns the stored search so the result list is rebuilt after a return to this
            // screen.
            if (showResult)
                Search();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.searchmenu, menu);
            itemSearch = menu.FindItem(Resource.Id.menu_advanceSearch);
            itemBack = menu.FindItem(Resource.Id.menu_Back);
            itemNewIR = menu.FindItem(Resource.Id.menu_NewIR);
            itemAddToIR = menu.FindItem(Resource.Id.menu_AddIR);
            helpMenuItem = menu.FindItem(Resource.Id.menu_HelpMenu);

            // The menu starts in its search-form state; Search switches it once results arrive.
            UpdateOptionMenu(false);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_advanceSearch:

                    // Order matters: the pending edit is committed, the form is saved into the
                    // stored settings, and Search then reads those stored settings.
                    detailView.FinishEditing();

                    UpdateSettings();

                    Search();

                    break;

                case Resource.Id.menu_Back:

                    UpdatePanel(false);
                    UpdateOptionMenu(false);

                    break;

                case Resource.Id.menu_NewIR:

                    // The group is set before the menu opens so OnCreateContextMenu builds the
                    // matching list.
                    contextMenuGroup = 0;
                    Activity.OpenContextMenu(View);

                    break;

                case Resource.Id.menu_AddIR:

                    contextMenuGroup = 1;
                    Activity.OpenContextMenu(View);

                    break;


                case Resource.Id.menu_refresh:

                    Refresh();

            break;

                case Resource.Id.menu_HelpMenu:
                    
                    App.ShowHelp(Activity, View, "EntitySearchHome", "");

            break;
          }

            // The base handler runs after every item, handled or not.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (contextMenuGroup == 0)
            {
                menu.SetHeaderTitle(Resource.String.newIRs);
                // Each type row becomes a menu item whose id is its Type_ID; a null table leaves
                // the menu with only its header.
                DataTable dt = DBData.GetType(this, 0);
                if (dt == null)
                    return;

                int orderId = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    menu.Add(contextMenuGroup, Convert.ToInt32(dr["Type_ID"]), orderId++, dr["Name"].ToString());
                }
            }
            else if (contextMenuGroup == 1)
            {
                menu.SetHeaderTitle(Resource.String.addIRs);

                int orderId = 0;
                var irs = IRData.GetIRs(this);
                // An empty IR list shows a warning, but the menu still opens with only its header.
                if (irs.Count == 0)
                    ShowWarning(Resources.GetString(Resource.String.emptyAddIRList));
                foreach (var ir in irs)
                {
                    // The item id keeps the IR id's sign while the label shows its absolute value,
                    // so IR -5 with name "A" appears as "5 - A".
                    menu.Add(contextMenuGroup, ir.Item1, orderId++, string.Format("{0} - {1}", Math.Abs(ir.Item1), ir.Item2));
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (contextMenuGroup == 0)
            {
                // A new IR passes 0 as the IR id and the chosen type id; adding passes the chosen
                // IR id and -1 as the type. Both pass the selected entity ids, the adapter's data
                // and the current entity type.
                IRHelper.EditIR(Activity, 0, item.ItemId, listAdapter.SelectedEntityIds, listAdapter.DataSource, currentEntityTypeId);
            }
            else if (contextMenuGroup == 1)
            {
                IRHelper.EditIR(Activity, item.ItemId, -1, listAdapter.SelectedEntityIds, listAdapter.DataSource, currentEntityTypeId);
            }

            return base.OnContextItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Back is handled here only while results are visible, returning to the form.
            if (resultPanel.Visibility == ViewStates.Visible)
            {
                UpdatePanel(false);
                UpdateOptionMenu(false);
            }
        }

        public override void SyncWillStart()
        {
            base.SyncWillStart();

            // Search and help are turned off for the length of the sync and back on in
            // SyncWillEnd.
            EnableButtons(false);
        }

        public override void SyncWillEnd(bool alert)
        {
            base.SyncWillEnd(alert);

            EnableButtons(true);
        }

        private void InitEvents()
        {
            // UpdateSettings runs before currentEntityTypeId changes, so the form values are saved
            // under the previous type. Saving them after the switch would store them under the new
            // type.
            typeComboBox.Changed += (sender, e) =>
            {
                UpdateSettings();
                currentEntityTypeId = int.Parse(entityTypes[typeComboBox.SelectedIndex].Value);
                Arguments.PutInt("CurrentEntityTypeId", currentEntityTypeId);
                LoadDynamicForm();
            };

            //If itemlist handle click event
            resultList.ItemClick += (sender, args) =>
            {
                if (args.View != null)
                {
                    // With nothing selected, a tap opens that entity's IR list; otherwise it
                    // toggles the row, and the checkbox shows the state SelectRow returns.
                    if (!listAdapter.IsSelected)
                    {
                        Intent intent = new Intent(Activity, typeof(EntitySearhIRs));
                        intent.PutExtra("EntityTypeId", currentEntityTypeId);
                        intent.PutExtra("EntityId", listAdapter.GetEntityId(args.Position));

                        StartActivity(intent);
                    }
                    else
                    {
                        args.View.FindViewById<CheckBox>(Resource.Id.cbEntity).Checked = listAdapter.SelectRow(args.Position);
                    }
                }

                // The menu is refreshed after every tap so the New IR and Add to IR items appear
                // as soon as a row is selected.
                UpdateOptionMenu(true);
            };
        }

        private void LoadEntityTypes()
        {
            entityTypes = EntityData.GetEntityTypes(this);
            typeComboBox.DataSource = entityTypes;

            // A stored id is matched against each entry's Value text, so id 7 selects the entry
            // whose Value is "7". No match, or id 0, falls back to the first entry. An empty list
            // sets the id to 0, which makes LoadDynamicForm and UpdateSettings do nothing.
            if (entityTypes.Count > 0)
            {
                if (currentEntityTypeId != 0)
                {
                    for (int i = 0; i < entityTypes.Count; i++)
                    {
                        if (currentEntityTypeId.ToString() == entityTypes[i].Value)
                        {
                            typeComboBox.SelectedIndex = i;
                            return;
                        }
                    }
                }
                typeComboBox.SelectedIndex = 0;
                currentEntityTypeId = int.Parse(entityTypes[0].Value);
            }
            else
                currentEntityTypeId = 0;
        }

        private void LoadDynamicForm()
        {
            if (currentEntityTypeId == 0)
                return;

            // The section, element, option and text sources are set before BuildForm, LoadData
            // fills the built form, and the detail view is bound last.
            df.ClearItems();
            df.PageName = "pEntitySearch";
            df.SSection = EntityData.GetSection(this, currentEntityTypeId);
            df.SElement = EntityData.GetElements(this, currentEntityTypeId);
            df.SOption = EntityData.GetOptions(this, currentEntityTypeId);
            df.SOptionElement = EntityData.GetOptionsToShow(this, currentEntityTypeId);
            df.DOption = EntityData.GetOptionData(this, currentEntityTypeId);
            df.DText = EntityData.GetTextData(this, currentEntityTypeId);
            df.Owner_ID = 0;
            df.BuildForm(1, true);
            df.LoadData();
            df.SetupGroups(false, 2);
            detailView.DataSource = df;
        }

        private void UpdateSettings()
        {
            if (currentEntityTypeId == 0)
                return;

            // SaveData moves the form's edits into DOption and DText before they are persisted for
            // this type.
            df.SaveData();

            EntityData.UpdateSettings(this, currentEntityTypeId, df.DOption, df.DText);
        }

        private void Search()
        {
            // Search reads the persisted settings, not the live form, so edits count only after
            // UpdateSettings has run. Null settings end the search before the loading panel
            // appears.
            DataSet settings = EntityData.GetSettings(this, currentEntityTypeId);
            if (settings == null)
                return;

            // The search item stays disabled until the result callback re-enables it on the UI
            // thread.
            if (itemSearch != null)
                itemSearch.SetEnabled(false);

            loadingPanel.Visibility = ViewStates.Visible;
            // The query runs on the thread pool, and every view change is posted back through
            // RunOnUiThread.
            Task.Run(() =>
            {
                var result = EntityManager.GetSearchResults(this, currentEntityTypeId, settings);

                Activity.RunOnUiThread(() =>
                {
                    if (itemSearch != null)
                        itemSearch.SetEnabled(true);

                    loadingPanel.Visibility = ViewStates.Gone;
                    // Each search builds a new adapter, so selection held by the previous adapter
                    // does not carry over.
                    listAdapter = new EntitySearchAdapter(Activity, result);
                    resultList.Adapter = listAdapter;

                    UpdatePanel(true);
                    UpdateOptionMenu(true);

                    int limit = ServerSettings.EntitySearchLimit;
                    // A row count equal to the limit is treated as truncated: with a limit of 200
                    // and exactly 200 rows the over-limit toast appears, while 199 rows show none.
                    if (result != null && result.Tables[0].Rows.Count == limit)
                        Toast.MakeText(Activity, string.Format(Resources.GetString(Resource.String.overLimitAlert), limit), ToastLength.Long).Show();
                });
            });
        }

        /// <summary>
        /// Exactly one of the search, result and empty panels is shown. The true case reads
        /// listAdapter, so it needs a completed Search first. An empty result shows NoData, or
        /// badFormData when the adapter reports it is not valid. The state is written to both the
        /// field and Arguments.
        /// </summary>
        private void UpdatePanel(bool showResult)
        {
            if (showResult)
            {
                if (listAdapter.Count > 0)
                {
                    searchPanel.Visibility = ViewStates.Gone;
                    resultPanel.Visibility = ViewStates.Visible;
                    emptyPanel.Visibility = ViewStates.Gone;
                }
                else
                {
                    searchPanel.Visibility = ViewStates.Gone;
                    resultPanel.Visibility = ViewStates.Gone;
                    emptyPanel.Visibility = ViewStates.Visible;
                    if (listAdapter.IsValid)
                        emptyView.Text = Resources.GetString(Resource.String.NoData);
                    else
                        emptyView.Text = Resources.GetString(Resource.String.badFormData);
                }
            }
            else
            {
                searchPanel.Visibility = ViewStates.Visible;
                resultPanel.Visibility = ViewStates.Gone;
                emptyPanel.Visibility = ViewStates.Gone;
            }

            this.showResult = showResult;
            Arguments.PutBoolean("ShowResult", showResult);
        }

        private void UpdateOptionMenu(bool showResult)
        {
            if (itemSearch == null)
                return;

            if (showResult)
            {
                itemSearch.SetVisible(false);
                helpMenuItem.SetVisible(false);
                // In results mode, search and help are hidden. A selection shows New IR and Add to
                // IR instead of Back.
                if (listAdapter.IsSelected)
                {
                    itemBack.SetVisible(false);
                    itemNewIR.SetVisible(true);
                    itemAddToIR.SetVisible(true);
                }
                else
                {
                    itemBack.SetVisible(true);
                    itemNewIR.SetVisible(false);
                    itemAddToIR.SetVisible(false);
                }
            }
            else
            {
                itemSearch.SetVisible(true);
                itemBack.SetVisible(false);
                itemNewIR.SetVisible(false);
                itemAddToIR.SetVisible(false);
                helpMenuItem.SetVisible(true);
            }
        }

        /// <summary>
        /// Only help and search are toggled; the result-mode items keep their state during a sync.
        /// </summary>
        private void EnableButtons(bool enabled)
        {
            ControlHelper.EnableMenuItem(helpMenuItem, enabled);
            ControlHelper.EnableMenuItem(itemSearch, enabled);
        }
    }
}
