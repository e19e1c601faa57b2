/*
 * Base screen for picking one row from a list supplied by a subclass, which overrides
 * GetDataSource, the text and value field names, OnSelect and the optional description, header and
 * search hooks. BindData loads the list on a background task and rebuilds the adapter on the UI
 * thread. It runs on every resume and on search input. Tapping a row records its position and
 * enables saving, and saving passes that row's text and value to OnSelect. Each reload resets the
 * position to -1 and disables saving, so a row must be picked after the latest load.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Adapters;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Screens.GT
{
    ///<summary>Represents the screen for choosing one option from N options</summary>
    public class SelectActivity : BaseEditActivity
	{
		private TextView descText;
		private ListView headerListView;
		private ListView listView;
		private EditText searchText;
		private RelativeLayout loadingPanel;
		private DataViewAdapter adapter;
		private int position;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (ServerSettings.DisableScreenShot)
			{
				this.Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
			}
			
			SetContentView(Resource.Layout.SelectActivity);
			descText = this.FindViewById<TextView>(Resource.Id.description);
			headerListView = this.FindViewById<ListView>(Resource.Id.headerList);
			this.listView = this.FindViewById<ListView>(Resource.Id.list);
			this.searchText = this.FindViewById<EditText>(Resource.Id.containsText);
			this.loadingPanel = this.FindViewById<RelativeLayout>(Resource.Id.loadingPanel);
			// The keyboard's search key raises EditorAction with ImeAction.Search, which reloads
			// the list below.
			searchText.ImeOptions = ImeAction.Search;
			descText.Text = Description;
			if (string.IsNullOrEmpty(Description))
			{
				descText.Visibility = ViewStates.Gone;
			}

			if (!ShowSearchSection)
			{
				searchText.Visibility = ViewStates.Gone;
			}

			// Subclasses return true from LoadHeader to show the header list; the default false
			// hides it.
			if (LoadHeader(headerListView))
			{
				headerListView.Visibility = ViewStates.Visible;
			}
			else
			{
				headerListView.Visibility = ViewStates.Gone;
			}
			
			this.listView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs args)
			{
				this.position = args.Position;
				EnableSaveButton(true);
			};
			this.searchText.TextChanged += delegate(object sender, TextChangedEventArgs args)
			{
				// By default every text change reloads the list; a subclass returning false
				// reloads only when the search key is pressed.
				if (EnableSearchOnChange())
				{
					BindData();
				}
			};
			this.searchText.EditorAction += delegate(object sender, TextView.EditorActionEventArgs args)
			{
				if (args.ActionId == ImeAction.Search)
				{
					BindData();
				}
			};
		}

		protected override void OnResume()
		{
			base.OnResume();
			BindHeader(headerListView);
			// The header and list are rebound on every resume, including the first one after
			// OnCreate.
			BindData();
		}

		public override bool OnSave()
		{
			// Relies on saving being enabled only after a row click, since every reload sets
			// position to -1.
			OnSelect(adapter.GetText(position), adapter.GetValue(position));
			return true;
		}

		public override string SaveButtonTitle
		{
			get
			{
				return Resources.GetString(Resource.String.CHOOSE);
			}
		}

		public override bool ShowHelpButton 
		{
			get
			{
				return false;
			}
		}

		public override bool AllowEventManager
		{
			get
			{
				return false;
			}
		}

		public virtual string DataTextField
		{
			get
			{
				return "FieldName";
			}
		}
		
		public virtual string DataValueField
		{
			get
			{
				return "FieldValue";
			}
		}

		public virtual bool ShowSearchSection
		{
			get
			{
				return true;
			}
		}

		public virtual bool EnableSearchOnChange()
		{
			return true;
		}

		public virtual DataView GetDataSource(String term)
		{
			// The default returns null. Subclasses return the rows that match term, which is the
			// trimmed search text.
			return null;
		}
		
		public virtual void OnSelect(string name, string value)
		{
		}
		
		public virtual string Description
		{
			get
			{
				return "";
			}
		}

		public virtual bool LoadHeader(ListView listView)
		{
			return false;
		}

		public virtual void BindHeader(ListView listView)
		{
		}

		public void BindData()
		{
			// Saving, the list and the loading panel are switched off or shown while the
			// background load runs, so no stale row can be picked.
			EnableSaveButton(false);
			listView.Enabled = false;
			loadingPanel.Visibility = ViewStates.Visible;
			Task.Run(() =>
			{
				// GetDataSource runs off the UI thread, so overrides must not touch views.
				DataView view = GetDataSource(searchText.Text.Trim());
				RunOnUiThread(() =>
				{
					// A new adapter replaces the old one on each load, and the old position is
					// cleared because it no longer refers to the new list.
					adapter = new DataViewAdapter(this, view, DataTextField, DataValueField);
					listView.Adapter = adapter;
					listView.Enabled = true;
					loadingPanel.Visibility = ViewStates.Gone;
					this.position = -1;
					EnableSaveButton(false);
				});
			});
		}
	}
}
