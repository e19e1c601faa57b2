/*
 * Lists all incident reports in an AdvancedList that has a fixed header and two row templates, one
 * for normal rows and one for the selected row; SelectTemplate chooses between them. BindData
 * reloads every report through DBData.GetAllIR unless Global.AppState.NeedInitIR is set. Tapping a
 * row, or choosing New from the menu, goes through EditIR, which opens the FIR activity with IR_ID
 * and IsNew. The sync callbacks turn the menu items off while a sync runs. When it ends they turn
 * them back on, or, if incident reports still need setting up, leave only Refresh on and can show
 * a toast.
 */
using System;
using System.Data;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Resco.Controls.DetailView;
using Resco.Controls.AdvancedList;
using Color = Android.Graphics.Color;
using Java.Util;
using ZALROBEX.Adapters;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using Resco.Controls;
using ZALROBEX.Screens.Home;

namespace ZALROBEX.Screens.IR
{
	public class FList_IR: SyncFragment, IDataTemplateSelector
	{
		LinearLayout contentLayout;

		AdvancedList advancedList;

		int rowTemplateIndex;
		int rowTemplateSelectedIndex;

		DataTable irTable;

        IMenuItem newMenuItem;
        IMenuItem refreshMenuItem;
        IMenuItem helpMenuItem;

		/// <summary>
		/// Data rows get the normal or the selected template. Any other item gets index 0, which is
		/// the first template InitTemplates adds, the header.
		/// </summary>
		public RowTemplate SelectTemplate(TemplateSet templates, object item, bool forSelectedState)
		{
			int index = 0;
			if (item is DataRowView)
			{
				if (forSelectedState)
				{
					index = rowTemplateSelectedIndex;
				}
				else
				{
					index = rowTemplateIndex;
				}
			}
			return templates[index];
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            View v = inflater.Inflate (Resource.Layout.D3ARList, null);
			
			contentLayout = v.FindViewById<LinearLayout>(Resource.Id.ArCloudListContentLayout);
			
			// Setting ItemTemplateSelector to this makes the list call SelectTemplate for each
			// item.
			advancedList = new AdvancedList(Activity) { ItemTemplateSelector=this, ScrollIndicatorWidth = ScaleUIValue(3) };
			advancedList.SetSeparatorColors(Color.DarkGray, Color.DarkGray);
			
			InitTemplates();
			
			contentLayout.AddView(advancedList, ViewGroup.LayoutParams.MatchParent , ViewGroup.LayoutParams.MatchParent);
			RegisterForContextMenu(advancedList);
			
			SetHasOptionsMenu(true);
			
			advancedList.RowClick += (sender, args) => {
				EditIRByIndex(args.RowIndex);
			};

			return v;
		}
		
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate(Resource.Menu.listmenu, menu);

            newMenuItem = menu.FindItem(Resource.Id.listNewMenuItem);
            refreshMenuItem = menu.FindItem(Resource.Id.listRefreshMenuItem);
            helpMenuItem = menu.FindItem(Resource.Id.listHelpMenuItem);
		}
		
		/// <summary>
		/// Every menu item, handled or not, is also passed to the base class.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.listNewMenuItem:
					EditIR(0);
					break;
				
				case Resource.Id.listRefreshMenuItem:
					Refresh();
					break;

				case Resource.Id.listHelpMenuItem:
					App.ShowHelp(Activity, View, "FList_IR", "");
					break;
				}					
			
			return base.OnOptionsItemSelected(item);
		}
		
		public override void BindData()
		{
			base.BindData();
			
			// The previous table is disposed before reloading. While NeedInitIR is set, irTable
			// stays null, so row taps are ignored.
			if (irTable != null)
			{
				irTable.Dispose();
				irTable = null;
			}
			
			if (!Global.AppState.NeedInitIR)
			{
				irTable = DBData.GetAllIR(this);
				
				if (irTable != null)
				{
					advancedList.DataSource = irTable.DefaultView;
				}
			}
		}

		public override void SyncWillStart()
		{
			base.SyncWillStart ();
			EnableButtons(false, false);
		}
		
		/// <summary>
		/// NeedInitIR leaves New and Help off and Refresh on, so the user can retry; the toast
		/// shows only when alert is true. Otherwise all three items are turned on.
		/// </summary>
		public override void SyncWillEnd(bool alert)
		{
			base.SyncWillEnd(alert);
			
			if (Global.AppState.NeedInitIR)
			{
				EnableButtons(false, true);
				
				if (alert)
				{
					Toast.MakeText(Activity, Resources.GetString(Resource.String.irUnConfigured), ToastLength.Long).Show();
				}
			}
			else
			{
				EnableButtons(true, false);
			}
		}

		/// <summary>
		/// Each position array reads as left, top, width and height. For example, the type header
		/// starts at scaled 76 and spans the rest of the screen width.
		/// </summary>
		private void InitTemplates()
		{
			int[] timePos = new int[] { 0, 0, 
			                 ScaleUIValue(76), 
			                 ScaleUIValue(24) };
			
			int[] typePos = new int[] { ScaleUIValue(76), 0, 
			                 Resources.DisplayMetrics.WidthPixels - ScaleUIValue(76) , 
			                 ScaleUIValue(24) };
						
			int[] timeValuePos = new int[] { ScaleUIValue(4), ScaleUIValue(12), 
			                 ScaleUIValue(66+4), 
			                 ScaleUIValue(20) };
			
			int[] typeValuePos = new int[] { ScaleUIValue(16+1+60), ScaleUIValue(12), 
			                 Resources.DisplayMetrics.WidthPixels - ScaleUIValue(100), 
			                 ScaleUIValue(20) };
			
			
			int[] maskExpandedPos = new int[] { Resources.DisplayMetrics.WidthPixels - ScaleUIValue(20), 0,
						 ScaleUIValue(20), ScaleUIValue(44) };	
			
			
			ListCellStyle labelRowHighLightListCellStyle = new ListCellStyle();
			labelRowHighLightListCellStyle.ForeColor = Color.Black;
			labelRowHighLightListCellStyle.BackColor = Color.Argb(255, 191, 239, 255);
			labelRowHighLightListCellStyle.FontSize = ScaleFontSize(12);
			labelRowHighLightListCellStyle.Border = ListCellBorder.All;
			labelRowHighLightListCellStyle.BorderColor = Color.Argb(255, 191, 239, 255);
			labelRowHighLightListCellStyle.VerticalAlignment = Resco.Controls.ContentAlignment.Middle;
			
			ListCellStyle valueStyle = new ListCellStyle();
			valueStyle.ForeColor = Color.Black;
			valueStyle.FontSize = ScaleFontSize(12);
			ListCellStyle separatorStyle = new ListCellStyle();
			separatorStyle.ForeColor = Color.Transparent;
			
			
			// The header template is added first and pinned as the static header, so it stays
			// visible while rows scroll.
			int headerTemplateIndex = advancedList.AddTemplate("HeaderTemplate", -1, ScaleUIValue(24)  , 0);
			
			advancedList.AddCell(headerTemplateIndex, 0, "Time", true,
				Resources.GetString(Resource.String.timebeginLabel), timePos, ListCellAnchor.Left, labelRowHighLightListCellStyle);
			advancedList.AddCell(headerTemplateIndex, 0, "Report Type", true, 
				Resources.GetString(Resource.String.irType), typePos, ListCellAnchor.Left, labelRowHighLightListCellStyle);

			advancedList.RowTemplates[headerTemplateIndex].BackColor = Color.Rgb(191, 239, 255);
			
			advancedList.StaticHeaderTemplateIndex = headerTemplateIndex;
			
			
			rowTemplateIndex = advancedList.AddTemplate("RowTemplate", -1, ScaleUIValue(44),  0);
			
			advancedList.AddCell(rowTemplateIndex, 0, "Time", false, "Start_Time", timeValuePos, ListCellAnchor.Left, valueStyle);
			advancedList.AddCell(rowTemplateIndex, 0, "Report Type", false, "Name", typeValuePos, ListCellAnchor.Left, valueStyle);

			// Same cells and columns as the normal row template. Only the background colour
			// differs.
			rowTemplateSelectedIndex = advancedList.AddTemplate("RowSelectedTemplate", -1, ScaleUIValue(44), 0);
			
			advancedList.AddCell(rowTemplateSelectedIndex, 0, "Time", false, "Start_Time", timeValuePos, ListCellAnchor.Left, valueStyle);
			advancedList.AddCell(rowTemplateSelectedIndex, 0, "Report Type", false, "Name", typeValuePos, ListCellAnchor.Left, valueStyle);
			advancedList.RowTemplates[rowTemplateSelectedIndex].BackColor = Color.Rgb(208, 235, 254);
		}	
		
		private void EditIRByIndex(int rowIndex)
		{
			// Guards against a row index beyond the current table, including the case where no
			// table is loaded.
			if (irTable != null && rowIndex < irTable.Rows.Count)
			{
				long irId = Convert.ToInt64(irTable.Rows[rowIndex]["IR_ID"]);
				EditIR(irId);
			}
		}

		/// <summary>
		/// An id of 0 means a new report. That needs at least one report type and, unless
		/// MaxIRNumber is -1, a next id whose absolute value is within the limit; for example, a
		/// next id of -6 against a limit of 5 shows the warning. An existing report is cached
		/// first, and a new one uses the id from GetNewIRID with IsNew set to true.
		/// </summary>
		private void EditIR(long id)
		{
			if (id == 0 && !DBData.ExistsIRType(this))
			{
				ShowWarning(Resources.GetString(Resource.String.noIRType));
				return;	
			}

			long newIRId = IRData.GetNewIRID(this);
			int maxIRNumber = ServerSettings.MaxIRNumber;
			if (id == 0 && maxIRNumber != -1 && Math.Abs(newIRId) > maxIRNumber)
			{
				ShowWarning(Resources.GetString(Resource.String.maxIRNumberError));
				return;
			}

			bool isNew = false;		
			if (id != 0)
			{
				IRData.CacheIR(this, id);
			}
			else
			{
				isNew = true;
				id = newIRId;	
			}

			var intent = new Intent(Activity, typeof(FIR));
			intent.PutExtra("IR_ID", id);
			intent.PutExtra("IsNew", isNew);
			StartActivity(intent);
		}
		
		/// <summary>
		/// Help follows the same enabled state as New. Refresh can be forced on independently.
		/// </summary>
		private void EnableButtons(bool enabled, bool alwaysEnableRefreshButton)
		{
            ControlHelper.EnableMenuItem(newMenuItem, enabled);

            if (alwaysEnableRefreshButton)
			{
                ControlHelper.EnableMenuItem(refreshMenuItem, true);
			}
			else
			{
                ControlHelper.EnableMenuItem(refreshMenuItem, enabled);
			}

            ControlHelper.EnableMenuItem(helpMenuItem, enabled);
		}		
	}
}
