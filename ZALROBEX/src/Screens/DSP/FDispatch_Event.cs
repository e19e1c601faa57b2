/*
 * Shows the header of a dispatch event: call time, location, an optional description, detail info
 * and attachments. OnCreateView builds the DetailView items, and the app version and the
 * DSPDescIncluded flag decide whether the description is shown. LoadEventData then fills the items
 * from the matching TDispatch and TRequest rows through the write-only properties. Each property
 * stores the value in a field and shows it. Each Changed handler writes the stored field back into
 * its box, so anything the user types is replaced with the loaded value.
 */
using System;
using System.Data;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using Resco.Controls.AdvancedComboBox;
using Resco.Controls.SmartGrid;
using Resco.Controls.OutlookControls;
using ZALROBEX.Core.Delegate;
using ZALROBEX.Core.Helper;
using Resco.Controls.DetailView;

namespace ZALROBEX.Screens.DSP
{
	public class FDispatch_Event : BaseFragment 
	{
		private Resco.Controls.DetailView.DetailView detailView;
		private DetailItemLabel label_CallTime;
		private DetailItemDateTime dt_CallTime;
		private DetailItemLabel label_Location;
		private DetailItemTextBox item_Location;
		private DetailItemLabel label_Description;
		private DetailItemTextBox item_Description;
		private DetailItemLabel label_DetailInfo;
		private DetailItemTextBox item_DetailInfo;
		private DetailItemLabel label_Attachment;
		private DetailItemTextBox item_Attachment;
		private string location;
		private string description;
		private string events;
		private string detailInfo;
		private string attachments;
		private int m_ActivityID;
		private string m_DispatchGuID;
		string strOldEventDescription;
		string strOldEventLocation;
		/// <summary>
		/// Fields start empty, so a Changed handler that fires before data loads restores "" rather
		/// than null.
		/// </summary>
		public FDispatch_Event()
		{
			location = "";
			description = "";
			events="";
			detailInfo="";
			attachments="";
		}

		/// <summary>
		/// Keeps the ids both in fields and in Arguments; OnCreate reads them again from the bundle
		/// after the fragment is recreated.
		/// </summary>
		public FDispatch_Event(int activityid, string dispatchGuid) : this()
		{
			m_ActivityID = activityid;
			m_DispatchGuID = dispatchGuid;
			location = "";
			description = "";
			events="";
			detailInfo="";
			attachments="";
			Bundle args = new Bundle();
			args.PutInt("ActivityID", activityid);
			args.PutString("DispatchGuID", dispatchGuid);
			base.Arguments = args;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (base.Arguments != null)
			{
				m_ActivityID = base.Arguments.GetInt("ActivityID");
				m_DispatchGuID = base.Arguments.GetString("DispatchGuID");
			}
		} // function : OnCreate()

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			this.detailView = RescoHelper.CreateDetailView(base.Activity);
			label_CallTime = RescoHelper.AddLabel(base.Activity, detailView, "Call Time");
			dt_CallTime = RescoHelper.AddDateTime(base.Activity, detailView, "dCallTime", "");
			// The call time is display-only, and the label's click handler does nothing.
			dt_CallTime.IsEnabled = false;
			label_CallTime.Clicked += delegate (object sender, EventArgs e) {};
			label_Location = RescoHelper.AddLabel(base.Activity, detailView, "Location");
			item_Location = RescoHelper.AddTextArea(base.Activity, detailView, "tLocation", "", true);
			switch(Global.AppState.ZALROBEXCurrentUseVersion)
            {
				case "6.0.50.0":
					label_Description = new DetailItemLabel(this.Activity);
					item_Description = new DetailItemTextBox("");
					break;
				default:
					if (Global.DSPDescIncluded)
					{
						label_Description = RescoHelper.AddLabel(base.Activity, detailView, "Description");
						item_Description = RescoHelper.AddTextArea(base.Activity, detailView, "tDescription", "", true);
						item_Description.Changed += item_Description_Changed;
					}
					else
					{
						label_Description = new DetailItemLabel(this.Activity);
						item_Description = new DetailItemTextBox("");
					}
					break;
            }
			label_DetailInfo = RescoHelper.AddLabel(base.Activity, detailView, "Detail Info");
			item_DetailInfo = RescoHelper.AddTextArea(base.Activity, detailView, "tDetailInfo", "", true);
			label_Attachment = RescoHelper.AddLabel(base.Activity, detailView, "Attachment");
			item_Attachment = RescoHelper.AddTextArea(base.Activity, detailView, "tAttachments", "", true);

            // Each group holds a label and its field, hence the 2s: five groups when the
            // description is shown, otherwise four.
            switch (Global.AppState.ZALROBEXCurrentUseVersion)
            {
                case "6.0.50.0":
					detailView.SetupGroups(new int[] {2,2,2,2});
					break;
                default:
					if (Global.DSPDescIncluded)
					{
						detailView.SetupGroups(new int[] { 2, 2, 2, 2, 2 });
					}
					else
					{
						detailView.SetupGroups(new int[] { 2, 2, 2, 2}); 
					}
					break;
            }
			// These handlers reset the text to the stored field on every change, so typed edits to
			// location, detail info and attachments do not stay.
			item_Location.Changed += item_Location_Changed;
			item_DetailInfo.Changed +=item_DetailInfo_Changed;
			item_Attachment.Changed +=item_Attachment_Changed;    
			LinearLayout root = new LinearLayout(this.Activity);
			root.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);
            int margin = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            root.SetPadding(margin, margin, margin, margin);
            root.AddView(detailView);
            // Must run after all items exist, because the property setters write directly into
            // them.
            LoadEventData();
            return root;
		} // function OnCreateView()
		private void item_Attachment_Changed(object sender, EventArgs e)
		{
			item_Attachment.Text = this.attachments;
		}
		private void item_Description_Changed(object sender, EventArgs e)
		{
			item_Description.Text = this.description;
		}
		private void item_DetailInfo_Changed(object sender, EventArgs e)
		{
			item_DetailInfo.Text = this.detailInfo;
		}

		private void item_Location_Changed(object sender, EventArgs e)
		{
			item_Location.Text = this.location;
		}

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
		} // function: IsChanged
		
		/// <summary>
		/// Write-only: the stored value is what the Changed handler restores, and it is also shown
		/// at once.
		/// </summary>
		public string Location
		{
		    set
		    {
		        this.location = value;
		        item_Location.Text = value;
		    }
		} //property: Location

		public string EventDescription
		{
		    set
		    {
		        this.description = value;
		        item_Description.Text = value;
		    }
		} //property: Event Description

		public string DetailInfo
		{
			set
			{
				this.detailInfo = value;
				item_DetailInfo.Text = value;
			}
		}


		public string Attachments
		{
			set
			{
				this.attachments = value;
				item_Attachment.Text = value;
			}
		}

		/// <summary>
		/// Exposes the controls themselves for code outside the fragment.
		/// </summary>
		public DetailItemDateTime dCallTime
		{
			get {return dt_CallTime;}
		}
		
		public DetailItemTextBox tLocation
		{
		    get {return item_Location;} //property: tLocation
		}

		public DetailItemTextBox tDescription
		{
		    get {return item_Description;} //property: tDescription
		}

		public DetailItemTextBox tDetailInfo
		{
			get { return this.item_DetailInfo; }
		}

		public DetailItemTextBox tAttachments
		{
			get { return this.item_Attachment; }
		}

		/// <summary>
		/// Runs only for an activity id above 0. A row matches when its Activity_GuID is non-empty
		/// and equals the dispatch GUID, or when its GUID is empty and its Activity_ID matches; for
		/// example, activity 42 with no GUID matches on "42". Every matching row is processed, so a
		/// later row overwrites values from an earlier one.
		/// </summary>
		public void LoadEventData()
		{
			if (m_ActivityID > 0)
			{
				DataRow[] lines=Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'' and Activity_GuID='"
					+ m_DispatchGuID +"' or isnull(Activity_GUID,'')='' and Activity_ID='" + m_ActivityID.ToString() + "'");
				foreach (DataRow dispactchEventRow in lines)
				{
					switch(Global.AppState.ZALROBEXCurrentUseVersion)
					{
						case "6.0.50.0":                            
							break;
						default:
							// Any exception while reading the description is ignored, and the
							// previous description stays.
							try
							{
								if (Global.g_Dispatch.TDispatch.Columns.Contains("Request_Description") && dispactchEventRow["Request_Description"] != DBNull.Value)
								{
									strOldEventDescription = Util.GetHTMLPlainText(dispactchEventRow["Request_Description"].ToString());
									// Turns literal backslash sequences into real control
									// characters; for example, the text a\nb written with a
									// backslash becomes two lines.
									EventDescription = strOldEventDescription.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
								}
							}
							catch(Exception)
							{
							}
							
							break;
					}
					// Reads the request rows that share the event's Request_ID; each non-null
					// column overwrites the shown value.
					foreach(DataRow dispactchRow in Global.g_Dispatch.TRequest.Select("Request_ID='" + dispactchEventRow["Request_ID"].ToString() + "'"))
					{
						if (dispactchRow["Location"] != DBNull.Value)
						{
							strOldEventLocation = Util.GetHTMLPlainText(dispactchRow["Location"].ToString()).Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
							Location = strOldEventLocation;
						}
						if (dispactchRow["REQUEST_DetailInfo"] != DBNull.Value)
						{
							DetailInfo = dispactchRow["REQUEST_DetailInfo"].ToString().Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
						}
						if (dispactchRow["REQUEST_Attachments"] != DBNull.Value)
						{
							Attachments = dispactchRow["REQUEST_Attachments"].ToString().Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
						}
						DateTime scheduled_date_time;
						// A request time is used only when it is later than the fixed cutoff in
						// the code; otherwise DateTime.MinValue is passed on.
						if(dispactchRow["Request_Date_Time"] != DBNull.Value && Convert.ToDateTime(dispactchRow["Request_Date_Time"]) > new DateTime(2006,1,1))
							scheduled_date_time = Convert.ToDateTime(dispactchRow["Request_Date_Time"]);
						else	
							scheduled_date_time = DateTime.MinValue;
						// Converts the server time to client time using the user's time zone
						// offset before showing it.
						dCallTime.Value = Global.GetClientTimeFromServerTime(scheduled_date_time, Global.AppState.UserTimeZoneOffset);
						dCallTime.Value = Global.GetClientTimeFromServerTime(scheduled_date_time, Global.AppState.UserTimeZoneOffset);
					}
				}
			}
		}
	} //class: FDispatch_Event
}
