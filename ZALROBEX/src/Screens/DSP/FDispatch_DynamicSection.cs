/*
 * Shows one dynamic dispatch section as an editable form built from the section, element and
 * option tables loaded for one section and event. The constructors pack the ids into the Arguments
 * bundle, and OnCreate copies them into fields. OnCreateView loads the tables into a DynamicForm.
 * For location sections it also makes sure an on/off-site option row exists, decides whether the
 * creator may always edit, builds the form and binds it to a DetailView. OnPause triggers the base
 * UpdateData, OnUpdateData saves the form and writes the dispatch tables, and OnDestroyView
 * disposes the form.
 */
using System;
using System.Collections;
using System.Data;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.Delegate;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using Resco.Controls.AdvancedComboBox;
using Resco.Controls.DetailView;
using Resco.Controls.CommonControls;
using Resco.Controls.SmartGrid;
using Resco.Controls.OutlookControls;

namespace ZALROBEX.Screens.DSP
{
	public class FDispatch_DynamicSection : BaseFragment
	{
		private Resco.Controls.DetailView.DetailView detailView;
		private DynamicForm df;
		private bool sectionReadonly;
		/// <summary>
		/// Raised by OnOffSiteChanged with null event args whenever the on/off-site combo reports a
		/// change.
		/// </summary>
		public event EventHandler OnSiteChanged;
		/// <summary>
		/// Returns the combo's selected Value as an int when an entry is selected (SelectedIndex
		/// not -1), otherwise 0; the setter resets the selection to index 0.
		/// </summary>
		public int OnOffSiteId
		{
			get
			{
				if (item_OnOffSite.SelectedIndex != -1)
				{
					return Convert.ToInt32(item_OnOffSite.Value);
				}
				return 0;
			}
			set
			{
				item_OnOffSite.SelectedIndex = 0;
			}
		}
		private DetailItemComboBox item_OnOffSite;
		ArrayList _onOffSiteView;
		/// <summary>
		/// Built lazily on first read and reused afterwards: two entries, On Site with ID 0 and Off
		/// Site with ID 1.
		/// </summary>
		public ArrayList OnOffSiteView
		{
			get
			{
				if (_onOffSiteView == null)
				{
					_onOffSiteView = new ArrayList();
					_onOffSiteView.Add(new OnOffSite
					{
						Name = "On Site",
						ID = 0
					});
					_onOffSiteView.Add(new OnOffSite
					{
						Name = "Off Site",
						ID = 1
					});
				}
				return _onOffSiteView;
			}
		}
		private int activityId;
		private long eventId;
		private string DispatchGuid;
		private string pp_Guid;
		private int typeId;
		private int sectionId;
		private int addNum;
		private bool needUpdate;
		private bool isLocation;
		public FDispatch_DynamicSection()
		{
		}
		/// <summary>
		/// Constructors only fill the Arguments bundle, because Android recreates fragments through
		/// the parameterless constructor and restores the bundle; this overload always stores
		/// sectionReadonly as false.
		/// </summary>
		public FDispatch_DynamicSection(long eventid, int activityid, int typeId, int sectionId, int addNum, bool isLocation)
		: this()
		{
			Bundle args = new Bundle();
			args.PutLong("Event_ID", eventid);
			args.PutInt("Activity_ID", activityid);
			args.PutInt("Type_ID", typeId);
			args.PutInt("Section_ID", sectionId);
			args.PutInt("Add_Num", addNum);
			args.PutBoolean("IsLocation", isLocation);
			args.PutBoolean("sectionReadonly", false);
			base.Arguments = args;
		}
		public FDispatch_DynamicSection(long eventid, int activityid, int typeId, int sectionId, int addNum, bool isLocation, bool sctnReadOnly)
		: this()
		{
			Bundle args = new Bundle();
			args.PutLong("Event_ID", eventid);
			args.PutInt("Activity_ID", activityid);
			args.PutInt("Type_ID", typeId);
			args.PutInt("Section_ID", sectionId);
			args.PutInt("Add_Num", addNum);
			args.PutBoolean("IsLocation", isLocation);
			args.PutBoolean("sectionReadonly", sctnReadOnly);
			base.Arguments = args;
		}
		/// <summary>
		/// Copies the bundle back into fields; the key strings must match the ones the constructors
		/// write, or the fields stay at their defaults.
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (base.Arguments != null)
			{
				this.activityId = base.Arguments.GetInt("Activity_ID");
				this.eventId = base.Arguments.GetLong("Event_ID");
				this.typeId = base.Arguments.GetInt("Type_ID");
				this.sectionId = base.Arguments.GetInt("Section_ID");
				this.addNum = base.Arguments.GetInt("Add_Num");
				this.isLocation = base.Arguments.GetBoolean("IsLocation");
				this.sectionReadonly = base.Arguments.GetBoolean("sectionReadonly");
			}
		} // function : OnCreate()

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.detailView = RescoHelper.CreateDetailView(base.Activity);
			this.df = new DynamicForm(this, this.detailView);
			// The first StopWatch.Stop logs how long the table loads took; the second, after
			// binding, logs the total time for the whole view.
			StopWatch.Start();
			// The page name is "p" followed by the section id; for example, section 12 gives
			// "p12".
			this.df.PageName = "p" + this.sectionId.ToString();
			this.df.SSection = DSPData.GetSctn(this, this.typeId, this.sectionId);
			this.df.SElement = DSPData.GetElementBySctn(this, this.sectionId);
			this.df.SOption = DSPData.GetOptionBySctn(this, this.sectionId);
			this.df.SOptionElement = DSPData.GetSelected_ElementBySctn(this, this.sectionId);
			this.df.DOption = DSPData.GetDSPDetailOptionBySctn(this, this.eventId, this.sectionId);
			this.df.DText = DSPData.GetDSPDetailTextBySctn(this, this.eventId, this.sectionId);
			StopWatch.Stop(this, "Load IR Dynamic section data in {0} ms");
			this.df.Owner_ID = this.eventId;
			// An on/off-site marker is an option row with Element_ID -1 and Option_ID -2 or -3. If
			// none exists, a default row with Option_ID -3 and Add_Num 1 is added. If one exists,
			// every option row with a negative Add_Num, not only the marker, is set to 1.
			if (this.isLocation && Global.NewDispatchFeatureInZALROBEX)
			{
				this.df.OnOffSite = true;
				if (this.df.DOption.Select("Element_ID=-1 and (Option_ID = -2 or Option_ID=-3)").Length == 0)
				{
					DataRow onOffSiteRow = this.df.DOption.NewRow();
					onOffSiteRow["Option_ID"] = "-3";
					onOffSiteRow["Element_ID"] = "-1";
					onOffSiteRow["Owner_ID"] = this.eventId;
					onOffSiteRow["Page_ID"] = this.sectionId;
					onOffSiteRow["Item_ID"] = "-1";
					onOffSiteRow["Add_Num"] = "1";
					this.df.DOption.Rows.Add(onOffSiteRow);
				}
				else
				{
					foreach (DataRow onOffSiteRow in this.df.DOption.Select("Add_Num < 0"))
					{
						onOffSiteRow["Add_Num"] = "1";
					}
				}
			}
			else
			{
				this.df.OnOffSite = false;
			}
			this.df.Cat = Constants.Cat_DSP;
			// When the feature is on, a new activity (id 0 or less) takes the server setting. An
			// existing activity takes it only when the CreatedBy column exists, a matching row is
			// found and CreatedBy equals the current user id; every other case gives false. When
			// the feature is off the flag is not set here.
			if (Global.NewDispatchFeatureInZALROBEX)
			{
				if (this.activityId <= 0)
				{
					this.df.IsDSPSelfCreated = ServerSettings.EnableCreatorAlwaysEditable;
				}
				else
				{
					if (Global.g_Dispatch.TDispatch.Columns.Contains("CreatedBy") && Global.g_Dispatch.TDispatch.Select("Activity_ID='" + this.activityId.ToString() + "'").Length > 0)
					{
						DataRow currentActivityData = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + this.activityId.ToString() + "'")[0];
						if (currentActivityData["CreatedBy"] != DBNull.Value && Global.AppState.UserId == Convert.ToInt32(currentActivityData["CreatedBy"].ToString()))
						{
							this.df.IsDSPSelfCreated = ServerSettings.EnableCreatorAlwaysEditable;
						}
						else
						{
							this.df.IsDSPSelfCreated = false;
						}
					}
					else
					{
						this.df.IsDSPSelfCreated = false;
					}
				}
			}
			// Layout 1 is the normal layout; 2 is used when the section was opened read-only.
			int extraOptLayout = 1; //2 means layout is view only
			if (this.sectionReadonly)
			{
				extraOptLayout = 2;
			}
			// Location sections are built with type id -999 instead of the section's own type id.
			if (this.isLocation)
			{
				this.df.BuildForm(-999, this.addNum, ServerSettings.AllowEmptyForDropdownControl, extraOptLayout, 2);//fake type_id for location
			}
			else
			{
				this.df.BuildForm(this.typeId, this.addNum, ServerSettings.AllowEmptyForDropdownControl, extraOptLayout, 2);
			}
			// The delegate is assigned before LoadData, and groups are set up before the form
			// becomes the DataSource; IsChanged is then cleared so the initial load does not count
			// as an edit.
			this.df.InstDelegate = new DSPFormInstDelegate();
			this.df.LoadData();
			this.df.SetupGroups();
			this.detailView.DataSource = this.df;
			StopWatch.Stop(this, "Load IR Dynamic section all in {0} ms");
			this.IsChanged = false;
			if (!Global.NewDispatchFeatureInZALROBEX)
			{
				this.df.Editable = false;
			}
			LinearLayout root = new LinearLayout(this.Activity);
			root.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);
			// 10 dp of padding converted to pixels; for example, a density of 2.0 gives 20 px on
			// each side.
			int margin = (int)(10 * Activity.Resources.DisplayMetrics.Density);
			root.SetPadding(margin, margin, margin, margin);

			root.AddView(this.detailView);
			return root;
		} //function: OnCreateView()

		/// <summary>
		/// Releases the form and clears its delegate; after this df is null, so OnUpdateData saves
		/// nothing.
		/// </summary>
		public override void OnDestroyView()
		{
			base.OnDestroyView();
			if (this.df != null)
			{
				this.df.InstDelegate = null;
				this.df.Dispose();
				this.df = null;
			}
		}

		/// <summary>
		/// Marks the section as needing an update each time it gains focus; Refresh clears the
		/// flag.
		/// </summary>
		public override void OnFocus()
		{
			base.OnFocus();
			this.needUpdate = true;
		}

		/// <summary>
		/// Leaving the fragment runs the base UpdateData, so pending edits are saved on pause.
		/// </summary>
		public override void OnPause()
		{
			base.OnPause();
			this.UpdateData();
		}

		private void item_OnOffSite_Changed(object sender, EventArgs e)
		{
			this.OnOffSiteChanged();
		}

		private void OnOffSiteChanged()
		{
			if (this.OnSiteChanged != null)
			{
				this.OnSiteChanged(this, null);
			}
		}

		/// <summary>
		/// Commits any value still being edited in the DetailView so that the save sees it.
		/// </summary>
		public override void BeforeUpdateData()
		{
			if (this.detailView != null)
			{
				this.detailView.FinishEditing();
			}
		}

		/// <summary>
		/// The dispatch tables are written only when the new-dispatch feature is on and SaveData
		/// succeeds, but g_Dispatch.Save always runs; it always returns true.
		/// </summary>
		public override bool OnUpdateData()
		{
			if (this.df != null)
			{
				bool saveResult = this.df.SaveData();
				if (Global.NewDispatchFeatureInZALROBEX && saveResult)		
				{
					// Writes the form's option and text tables under its own SectionId; location
					// sections then also update the location id, with the event id cast to int.
					DSPData.UpdateDispatchDynamic(this.eventId, this.df.SectionId, this.df.DOption, this.df.DText);
					if (this.isLocation)
					{
						DSPData.UpdateDSPLocationID(this, (int)this.eventId, sectionId);
					}
				}
				Global.g_Dispatch.Save();
			}
			return true;
		}

		public override int SectionId
		{
			get { return this.sectionId; }
		} //property : SectionId

		/// <summary>
		/// While the view exists, the dirty state comes from the DetailView; the setter updates
		/// both the view and the base flag so they stay in step.
		/// </summary>
		public override bool IsChanged
		{
			get
			{
				if (this.detailView != null)
				{
					return this.detailView.IsDirty;
				}
				return base.IsChanged;
			}
			set
			{
				if (this.detailView != null)
				{
					this.detailView.IsDirty = value;
				}
				base.IsChanged = value;
			}
		} //function: IsChanged

		/// <summary>
		/// Clears the dirty flags, writes the current tables and asks the host to redisplay at the
		/// form's AddNum; the host activity must be a ScrollSectionActivity, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public override void Refresh()
		{
			this.IsChanged = false;
			needUpdate = false;
			DSPData.UpdateDispatchDynamic(this.eventId, this.df.SectionId, this.df.DOption, this.df.DText);			
			((ScrollSectionActivity)this.Activity).RefreshCurrentSection(this.df.AddNum);
		}
	}
	/// <summary>
	/// Name/ID pair used as the entries of OnOffSiteView.
	/// </summary>
	public class OnOffSite
	{
		string _name;
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		int _id;
		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}
	}
}
