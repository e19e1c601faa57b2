/*
 * Keeps an officer's activities, GT routes, checkpoints and their checklist, location, equipment
 * and inventory rows in one in-memory DataSet that is saved to Activity.xml, and keeps picture
 * notes and signatures in SQLite tables. The constructors build the twelve-table schema and load
 * the XML. Load and Update both rebuild Global.g_ActivityList through GetDataGridTableView, which
 * flattens the activities into the display rows the list binds to. Update is the sync step: it
 * uploads rows marked Updated = 0 with all committed notes and signatures, applies the keys the
 * service returns, then replaces every table with the downloaded data and saves. SetRouteStatus
 * and SetCheckPointStatus reset Updated to 0 so the next Update sends those rows. Notes and
 * signatures are edited in BF_ buffer tables: CreateActivityCache fills them, the edit methods
 * work on them, and SaveActivityCache or DeleteActivityCache ends the session.
 */
using System;
using System.Data;
using Android;
using Mono.Data.Sqlite;
using ZALROBEX.Core.DL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.DAL
{

	/// <summary>
	/// Wraps one DataSet, m_Activity, and the names of its tables. Most members read or change that
	/// DataSet. Reload, Clear and SetRouteStatus instead reach through Global.g_Activity and
	/// Global.g_ActivityList, so they act on this instance only when it is the one held there.
	/// </summary>
	public class ActivityDataSet
	{

		#region Data
		/// <summary>
		/// Holds every table this class serves. The two schema-building constructors fill it
		/// through BuildActivityDataSet before loading. The DataSet constructor adopts the caller's
		/// instance as is, so that instance must carry the table names below, or the table
		/// properties return null.
		/// </summary>
		private DataSet m_Activity;
		/// <summary>
		/// These names key the tables inside m_Activity. They are also the table names in the
		/// DataSets exchanged with the service, because Update clones m_Activity's schema for those
		/// sets and reads the response tables by the same names.
		/// </summary>
		private const string DA_TActivity = "Activity";
		private const string DA_TLocationOption = "LocationOption";
		private const string DA_TLocationText = "LocationText";
		private const string DA_TEquipment = "Equipment";
		private const string DA_TGT_Route = "GT_Route";
		private const string DA_TGT_Route_CheckPoint = "GT_Route_CheckPoint";
		private const string DA_TGT_CheckListOption = "GT_CheckListOption";
		private const string DA_TGT_CheckListOption_Bak = "GT_CheckListOption_Bak";			
		private const string DA_TGT_CheckListText = "GT_CheckListText";
		private const string DA_TGT_RouteCheckPoint_LocOption = "GT_RouteCheckPoint_LocOption";
		private const string DA_TGT_RouteCheckPoint_LocText = "GT_RouteCheckPoint_LocText";
		private const string DA_TGT_RouteCheckPoint_Inv = "GT_RouteCheckPoint_Inv";
		/// <summary>
		/// Marks where the location text starts in a checkpoint master row's LocationStr.
		/// GetDataGridTableView keeps only what follows the first occurrence.
		/// </summary>
		private const string CheckPointLocationStrDelimiter = "|";
		#endregion

		#region Construction Functions
		/// <summary>
		/// Builds the empty schema, then fills it from Activity.xml. Load passes a null context, so
		/// when it rebuilds the list view every caption falls back to its English default.
		/// </summary>
		public ActivityDataSet ()
		{
			BuildActivityDataSet ();
			Load ();
		}			
				/// <summary>
				/// Same as the default constructor, but the context is passed on so the list view
				/// built during Load gets localized captions.
				/// </summary>
				public ActivityDataSet(IContext context)
		{
			BuildActivityDataSet ();
			Load (context);
		}

		/// <summary>
		/// Adopts the given DataSet without building tables or reading the file. Later calls assume
		/// it already has the table and column names that BuildActivityDataSet creates.
		/// </summary>
		public ActivityDataSet (DataSet Activity)
		{
			m_Activity = Activity;												
		}	
		#endregion

		#region Private Functions
		/// <summary>
		/// Looks up a localized text through the context. A null context, or a null or empty lookup
		/// result, yields defaultValue; this is how the context-less overloads end up with the
		/// fixed English captions.
		/// </summary>
		private string GetResourceString(IContext context, int coreResId, string defaultValue)
		{
			if (context != null) {
				string result = context.GetResourceString (coreResId);
				if (!string.IsNullOrEmpty (result)) {
					return result;
				}
			}
			return defaultValue;
		}
		#endregion

		#region Public Functions		
		/// <summary>
		/// Passes a null context, so every caption in the returned view is the default text.
		/// </summary>
		public DataView GetDataGridTableView()
		{
			return GetDataGridTableView(null);
		}

		public DataView GetDataGridTableView(IContext context)
		{
			// Each call builds a fresh, standalone table, so edits to the returned rows never
			// reach m_Activity; SetRouteStatus patches these rows separately. Only RowType is
			// typed (int). Every other column is an untyped string column, so times, IDs and
			// coordinates are stored as text.
			DataTable _TActivity = new DataTable (DA_TActivity);


			_TActivity.Columns.Add ("Activity_Status");
			_TActivity.Columns.Add ("Start_Date");
			_TActivity.Columns.Add ("End_Date");
			_TActivity.Columns.Add ("Activity_Type");			
			_TActivity.Columns.Add ("Activity_ID");

			_TActivity.Columns.Add ("RouteCheckPointID");
			_TActivity.Columns.Add ("IsRequired");
			_TActivity.Columns.Add ("CheckPointStatus");
            _TActivity.Columns.Add ("CheckPointStatusForDisplay");
            _TActivity.Columns.Add("CheckPointScheduledStartTime");
			_TActivity.Columns.Add("CheckPointScheduledEndTime");
			_TActivity.Columns.Add("CheckPointSkippingReasonID");
			_TActivity.Columns.Add("CheckPointName");

			_TActivity.Columns.Add("RouteName");
			_TActivity.Columns.Add("RouteID");
			_TActivity.Columns.Add ("RouteStartTime");
			_TActivity.Columns.Add("RouteEndTime");
			_TActivity.Columns.Add ("RouteType");

			_TActivity.Columns.Add ("LocationStr");
			_TActivity.Columns.Add ("CheckPointBarCode");

			_TActivity.Columns.Add ("RowType", typeof(int));
			_TActivity.Columns.Add("RouteStatus");
			_TActivity.Columns.Add("CheckPointCAT");
			_TActivity.Columns.Add("ButtonTitle");
			_TActivity.Columns.Add("CheckPointLat");
			_TActivity.Columns.Add("CheckPointLng");

			// Only the logged-in officer's activities appear, ordered by Route_Start_Time. That
			// column is a string, so the order is textual, and it matches time order only while
			// every value has the same fixed-width format.
			DataView dvActivity = new DataView (m_Activity.Tables [DA_TActivity]);

			dvActivity.RowFilter = "Officer_ID=" + Global.AppState.UserId.ToString ();
			dvActivity.Sort = "Route_Start_Time";

			DataView dvRouteCheckPoints = m_Activity.Tables [DA_TGT_Route_CheckPoint].DefaultView;
			dvRouteCheckPoints.Sort = "RouteID, CheckPointStatus, CheckPointActualStartTime";

			// Each activity yields either a block of route rows or a single Activity row. Post_CAT
			// 1 gives one header, one row per known checkpoint and one footer. A null Post_CAT
			// counts as 0 and takes the single-row path.
			foreach (DataRowView drvActivity in dvActivity) {
				if (Convert.ToInt32 (drvActivity ["Post_CAT"] == DBNull.Value ? 0 : drvActivity ["Post_CAT"]) == 1) {
					// A null Schedule_ID becomes -1, which the Select below matches only if some
					// route carries Schedule_ID -1. With no match the activity adds no rows at
					// all.
					long l_Schedule_ID = Convert.ToInt64 (drvActivity ["Schedule_ID"] == DBNull.Value ? -1 : drvActivity ["Schedule_ID"]);
					DataRow[] scheduleRow = m_Activity.Tables [DA_TGT_Route].Select ("Schedule_ID = " + l_Schedule_ID.ToString ());
					if (scheduleRow.Length != 0) {
						// The checkpoints are chosen by the route matched on Schedule_ID, while
						// the header and footer rows use the route matched by Assignment_ID =
						// RouteID (routeRow, below). Both lookups are assumed to name the same route.
						long RouteId =  Convert.ToInt64(scheduleRow [0] ["RouteID"].ToString ());
						// Post_Start_Time and Post_End_Time must hold parsable dates here. A null
						// or unparsable value makes Convert.ToDateTime throw, and that ends the
						// whole view build.
						DateTime routeStartTime = Convert.ToDateTime (drvActivity ["Post_Start_Time"]);

						DateTime routeEndTime = Convert.ToDateTime (drvActivity ["Post_End_Time"]);
						DataRow[] routeRow = m_Activity.Tables [DA_TGT_Route].Select (drvActivity ["Assignment_ID"].ToString () + " = RouteID");

						// Header row for the route. RouteStatus is copied as 0 when it is null.
						// The start time is the server time shifted by the site offset, shown in
						// 24-hour HH:mm form.
						DataRow row = _TActivity.NewRow ();
						row ["Activity_ID"] = drvActivity ["Activity_ID"];
						row ["RouteName"] = routeRow [0] ["RouteName"];
						row ["RouteID"] = routeRow [0] ["RouteID"];
						row ["RouteType"] = routeRow [0] ["RouteType"];
						row ["RouteStatus"] = routeRow [0] ["RouteStatus"] == DBNull.Value ? 0 : (int)routeRow [0] ["RouteStatus"];
						row ["RouteStartTime"] = TimeZoneHelper.GetClientTimeFromServerTime (routeStartTime, Global.AppState.SiteTimeZoneOffset).ToString ("HH:mm");

                        // The header's RowType and caption follow RouteStatus. Null, empty or
                        // Unstarted give RouteStart with the start caption; Started gives
                        // RouteStartEnd with the end caption; Ended gives RouteStarted with the
                        // ended caption. Any other value leaves both cells unset, so RowType stays
                        // DBNull.
                        if (routeRow [0] ["RouteStatus"] == DBNull.Value || routeRow [0] ["RouteStatus"].ToString () == "") {
							row ["RowType"] = enumRowType.RouteStart;
							row ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
							
						} else if (Convert.ToInt32 (routeRow [0] ["RouteStatus"]) == (int)enumRouteStatus.Unstarted) {
							row ["RowType"] = enumRowType.RouteStart;							
							row ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
							
						} else if (Convert.ToInt32 (routeRow [0] ["RouteStatus"]) == (int)enumRouteStatus.Started) {
							row ["RowType"] = enumRowType.RouteStartEnd;
							row ["ButtonTitle"] = GetResourceString (context, 100002, "End Route");
							
						} else if (Convert.ToInt32 (routeRow [0] ["RouteStatus"]) == (int)enumRouteStatus.Ended) {
							row ["RowType"] = enumRowType.RouteStarted;
							row ["ButtonTitle"] = GetResourceString (context, 100003, "Ended Route");
						}

                        _TActivity.Rows.Add(row);

						DateTime myRouteEndTime = DateTime.MinValue;
						// Checkpoints are the rows whose RouteID matches the route found by
						// Schedule_ID. A checkpoint whose CheckPointID is not found by
						// Global.g_InitialInfo.GetCheckPointRow is left out of the view.
						foreach (DataRow rowCheckPoint in dvRouteCheckPoints.Table.Select("RouteID = " + RouteId.ToString ())) {
							DataRow checkPointRow = Global.g_InitialInfo.GetCheckPointRow (rowCheckPoint ["CheckPointID"]);
							if (checkPointRow != null) {
								row = _TActivity.NewRow ();
								// The stored scheduled time is parsed, and the time of day of the
								// route start is added to it. For example, a value that parses to
								// 00:15 on a route starting at 08:30:00 gives 08:45. The date part
								// of the route start is not used.
								DateTime scheduledStartTime = Convert.ToDateTime (rowCheckPoint ["CheckPointScheduledStartTime"]).Add (new TimeSpan (routeStartTime.Hour, routeStartTime.Minute, routeStartTime.Second));
								DateTime scheduledEndTime = Convert.ToDateTime (rowCheckPoint ["CheckPointScheduledEndTime"]).Add (new TimeSpan (routeStartTime.Hour, routeStartTime.Minute, routeStartTime.Second));
								// Static routes show both converted times. Every other route type
								// shows the Roam caption in the start column and leaves the end
								// column empty.
								if (Convert.ToInt32 (routeRow [0] ["RouteType"]) == (int)enumRouteType.Static) {
									row ["CheckPointScheduledStartTime"] = TimeZoneHelper.GetClientTimeFromServerTime (scheduledStartTime, Global.AppState.SiteTimeZoneOffset).ToString ("HH:mm");
									row ["CheckPointScheduledEndTime"] = TimeZoneHelper.GetClientTimeFromServerTime (scheduledEndTime, Global.AppState.SiteTimeZoneOffset).ToString ("HH:mm");
								} else {
									row ["CheckPointScheduledStartTime"] = GetResourceString (context, 100008, "Roam");
									row ["CheckPointScheduledEndTime"] = "";
								}
								if (myRouteEndTime == DateTime.MinValue || scheduledEndTime.CompareTo (myRouteEndTime) > 0) {
									myRouteEndTime = scheduledEndTime;
								}
										
								row ["RouteType"] = routeRow [0] ["RouteType"];
								row ["CheckPointName"] = checkPointRow ["CheckPointName"];
                                row ["CheckPointBarCode"] = checkPointRow["CheckPointBarCode"];

                                // CheckPointStatus is converted to int, with Unstarted as the
                                // fallback value passed in. The display text is looked up by
                                // status and falls back to the enum member's name, so an integer
                                // with no enum member shows as the number itself.
                                int iStatus = DataHelper.ConvertValue<int>(rowCheckPoint["CheckPointStatus"], (int)enumCheckPointStatus.Unstarted);
                                row["CheckPointStatus"] = iStatus;
                                row["CheckPointStatusForDisplay"] = GetResourceString(context, CoreRes.GetCPStatusResId(iStatus), ((enumCheckPointStatus)iStatus).ToString());
								// A null coordinate is shown as 0. The decimal ends up stored as
								// text because the column is untyped.
								row ["CheckPointLat"] = checkPointRow["Latitude"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal (checkPointRow ["Latitude"]);
								row ["CheckPointLng"] = checkPointRow["Longitude"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal (checkPointRow ["Longitude"]);
								row ["Activity_ID"] = drvActivity ["Activity_ID"];
								row ["RouteCheckPointID"] = rowCheckPoint ["RouteCheckPointID"];
								row ["CheckPointSkippingReasonID"] = rowCheckPoint ["CheckPointSkipReasonID"];
								row ["IsRequired"] = rowCheckPoint ["IsRequired"];

								string strLocationStr;
								// The checkpoint row's own LocationStr wins when present and is
								// used unchanged. Otherwise the master row's value is cut after
								// the first delimiter and then reduced by GetLocationOptionStr; a
								// master value with no delimiter is passed in whole.
								if (rowCheckPoint ["LocationStr"] != DBNull.Value) {
									strLocationStr = rowCheckPoint ["LocationStr"].ToString ();
                                } else {
									strLocationStr = checkPointRow ["LocationStr"].ToString ();
									if (strLocationStr.IndexOf (CheckPointLocationStrDelimiter) >= 0) {
										strLocationStr = strLocationStr.Substring (strLocationStr.IndexOf (CheckPointLocationStrDelimiter) + CheckPointLocationStrDelimiter.Length);
									}
									strLocationStr = GetLocationOptionStr (strLocationStr);
								}
								row ["LocationStr"] = strLocationStr;
																		
								row ["RowType"] = enumRowType.RouteCheckPoint;					
								row ["RouteID"] = routeRow [0] ["RouteID"];
								row ["RouteStatus"] = routeRow [0] ["RouteStatus"] == DBNull.Value ? 0 : (int)routeRow [0] ["RouteStatus"];
								row ["CheckPointCAT"] = rowCheckPoint ["CheckPointCAT"] == DBNull.Value ? 0 : rowCheckPoint ["CheckPointCAT"];

                                _TActivity.Rows.Add(row);
							}
						}

						// Footer row for the same route, carrying the activity's Post_End_Time in
						// RouteEndTime. It uses the same status cases as the header: null, empty
						// or Unstarted give RouteEnd, Started gives RouteEnded and Ended gives
						// RouteEndEnded, and other values leave both cells unset. SetRouteStatus
						// relies on header type names containing RouteStart and footer type names
						// containing RouteEnd.
						row = _TActivity.NewRow ();
						row ["Activity_ID"] = drvActivity ["Activity_ID"];
						row ["RouteName"] = routeRow [0] ["RouteName"];
						row ["RouteID"] = routeRow [0] ["RouteID"];
						row ["RouteType"] = routeRow [0] ["RouteType"];
						row ["RouteStatus"] = routeRow [0] ["RouteStatus"] == DBNull.Value ? 0 : (int)routeRow [0] ["RouteStatus"];
						row["RouteEndTime"] = TimeZoneHelper.GetClientTimeFromServerTime (Convert.ToDateTime (routeEndTime), Global.AppState.SiteTimeZoneOffset).ToString ("HH:mm");

						if (routeRow [0] ["RouteStatus"] == DBNull.Value || routeRow [0] ["RouteStatus"].ToString () == "") {
							row ["RowType"] = enumRowType.RouteEnd;
							row ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
						} else if (Convert.ToInt32 (routeRow [0] ["RouteStatus"]) == (int)enumRouteStatus.Unstarted) {
							row ["RowType"] = enumRowType.RouteEnd;							
							row ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
						} else if (Convert.ToInt32 (routeRow [0] ["RouteStatus"]) == (int)enumRouteStatus.Started) {
							row ["RowType"] = enumRowType.RouteEnded;
							row ["ButtonTitle"] = GetResourceString (context, 100002, "End Route");
						} else if (Convert.ToInt32 (routeRow [0] ["RouteStatus"]) == (int)enumRouteStatus.Ended) {
							row ["RowType"] = enumRowType.RouteEndEnded;
							row ["ButtonTitle"] = GetResourceString (context, 100003, "Ended Route");
						}

						_TActivity.Rows.Add (row);
					}					
				} else {
					// A non-route activity appears only when Global.g_InitialInfo.TActivityType
					// has a row for its Assignment_ID. The Activity_Type cell takes that row's
					// Assignment_name.
					DataRow[] assignRow = Global.g_InitialInfo.TActivityType.Select ("Assignment_ID=" + drvActivity ["Assignment_ID"].ToString ());									
					if (assignRow.Length != 0) {
						DataRow row = _TActivity.NewRow ();
						row ["Start_Date"] = TimeZoneHelper.GetClientTimeFromServerTime (Convert.ToDateTime (drvActivity ["Post_Start_Time"]), Global.AppState.SiteTimeZoneOffset).ToString ("HH:mm");

						// End_Date is optional. A null Post_End_Time writes DBNull.Value's string
						// form instead of being converted; the start time, by contrast, must be
						// present.
						if (drvActivity ["Post_End_Time"] != DBNull.Value) {
							row ["End_Date"] = TimeZoneHelper.GetClientTimeFromServerTime (Convert.ToDateTime (drvActivity ["Post_End_Time"]), Global.AppState.SiteTimeZoneOffset).ToString ("HH:mm");
						} else {
							row ["End_Date"] = DBNull.Value.ToString ();
						}
						
						row ["Activity_Type"] = assignRow [0] ["Assignment_name"];
						// Post_Status must be non-null here. Its text comes from a resource chosen
						// by status, with Global.g_InitialInfo's status name as the fallback.
						int iStatus = Convert.ToInt32(drvActivity["Post_Status"]);
						string strStatus = Global.g_InitialInfo.GetActivityStatusName(iStatus);
						row["Activity_Status"] = GetResourceString(context, CoreRes.GetActivityStatusResId(iStatus), strStatus);
						row ["Activity_ID"] = drvActivity ["Activity_ID"];
						row ["RowType"] = enumRowType.Activity;
						_TActivity.Rows.Add (row);
					}			
				}					
			}

			// Returns the new table's DefaultView. Load and Update store it in
			// Global.g_ActivityList after their changes, and SetRouteStatus edits it in place.
			return _TActivity.DefaultView;
		}

		/// <summary>
		/// The next ID is the highest Activity_ID plus one, or 1 when there is none.
		/// </summary>
		public int NewActivityID()
		{
			// Compute returns DBNull on an empty table, and either DBNull or null yields 1. With
			// Activity_ID values 3 and 7 present the result is 8, so gaps below the maximum are
			// never reused.
			object maxID = m_Activity.Tables[DA_TActivity].Compute ("Max(Activity_ID)", "");
			return (maxID == null || maxID == DBNull.Value ? 0 : Convert.ToInt32 (maxID)) + 1;
		}			

		/// <summary>
		/// The table accessors return the live tables of m_Activity, so rows added or cleared
		/// through them change the data that Save writes.
		/// </summary>
		public DataTable TActivity
		{
			get
			{
				return m_Activity.Tables [DA_TActivity];
			}
		}

		public DataTable TLocationOption
		{
			get
			{
				return m_Activity.Tables [DA_TLocationOption];
			}
		}

		public DataTable TLocationText
		{
			get
			{
				return m_Activity.Tables [DA_TLocationText];
			}
		}

		public DataTable TEquipment
		{
			get
			{
				return m_Activity.Tables [DA_TEquipment];
			}
		}

		public DataTable TGTRoute
		{
			get
			{
				return m_Activity.Tables [DA_TGT_Route];
			}
		}

		public DataTable TGTRoute_CheckPoint
		{
			get
			{
				return m_Activity.Tables [DA_TGT_Route_CheckPoint];
			}
		}

		public DataTable TGTCheckListOption
		{
			get
			{
				return m_Activity.Tables [DA_TGT_CheckListOption];
			}
		}

		public DataTable TGTCheckListOption_Bak
		{
			get
			{
				return m_Activity.Tables [DA_TGT_CheckListOption_Bak];
			}
		}

		public DataTable TGTCheckListText
		{
			get
			{
				return m_Activity.Tables [DA_TGT_CheckListText];
			}
		}

		public DataTable TGTRouteCheckPoint_LocOption
		{
			get
			{
				return m_Activity.Tables [DA_TGT_RouteCheckPoint_LocOption];
			}
		}

		public DataTable TGTRouteCheckPoint_LocText
		{
			get
			{
				return m_Activity.Tables [DA_TGT_RouteCheckPoint_LocText];
			}
		}

		public DataTable TGTRouteCheckPoint_Inv
		{
			get
			{
				return m_Activity.Tables [DA_TGT_RouteCheckPoint_Inv];
			}
		}

		/// <summary>
		/// Writes all twelve tables to Activity.xml through XFile. Changes to the tables stay in
		/// memory only until this runs.
		/// </summary>
		public void Save()
		{
			XFile.SaveXML (m_Activity, "Activity.xml");
		}

		/// <summary>
		/// Loads with a null context, so a rebuilt list view uses the default captions.
		/// </summary>
		public void Load()
		{
			Load (null);
		}

		/// <summary>
		/// Reads Activity.xml into m_Activity, which is passed by ref so XFile can fill or replace
		/// it. It then rebuilds the cached list view from Global.g_Activity, which need not be this
		/// instance.
		/// </summary>
		public void Load(IContext context)
		{
			XFile.OpenXML ("Activity.xml", ref m_Activity);

			if (Global.g_Activity != null) {
				Global.g_ActivityList = Global.g_Activity.GetDataGridTableView(context);
			}
		}

		public void Reload()
		{
			Reload (null);
		}

		/// <summary>
		/// Empties the twelve tables of Global.g_Activity and then loads Activity.xml into this
		/// instance. Unsaved in-memory changes are discarded in favour of the file.
		/// </summary>
		public void Reload(IContext context)
		{
			Global.g_Activity.TActivity.Clear ();
			Global.g_Activity.TLocationOption.Clear ();
			Global.g_Activity.TLocationText.Clear ();
			Global.g_Activity.TEquipment.Clear ();
			Global.g_Activity.TGTRoute.Clear ();
			Global.g_Activity.TGTRoute_CheckPoint.Clear ();
			Global.g_Activity.TGTCheckListOption.Clear ();
			Global.g_Activity.TGTCheckListOption_Bak.Clear ();
			Global.g_Activity.TGTCheckListText.Clear ();
			Global.g_Activity.TGTRouteCheckPoint_LocOption.Clear();
			Global.g_Activity.TGTRouteCheckPoint_LocText.Clear();
			Global.g_Activity.TGTRouteCheckPoint_Inv.Clear();

			Load(context);	
		}

		/// <summary>
		/// Empties the same twelve tables of Global.g_Activity without saving or reloading.
		/// Activity.xml keeps its contents until the next Save.
		/// </summary>
		public void Clear()
		{
			Global.g_Activity.TActivity.Clear ();
			Global.g_Activity.TLocationOption.Clear ();
			Global.g_Activity.TLocationText.Clear ();
			Global.g_Activity.TEquipment.Clear ();
			Global.g_Activity.TGTRoute.Clear ();
			Global.g_Activity.TGTRoute_CheckPoint.Clear ();
			Global.g_Activity.TGTCheckListOption.Clear ();
			Global.g_Activity.TGTCheckListOption_Bak.Clear ();
			Global.g_Activity.TGTCheckListText.Clear ();
			Global.g_Activity.TGTRouteCheckPoint_LocOption.Clear();
			Global.g_Activity.TGTRouteCheckPoint_LocText.Clear();
			Global.g_Activity.TGTRouteCheckPoint_Inv.Clear();
		}

		/// <summary>
		/// Syncs with the service in up to two phases. With bUpload, every activity marked Updated
		/// 0 is sent with its children. With bDownload, the current data is fetched and replaces
		/// all twelve tables. Returns true on success, or when only the upload ran; otherwise it
		/// returns ShowWarning's result for Action. The context is used without a null check in the
		/// logging and warning paths.
		/// </summary>
		public bool Update(IContext context, GTService service, bool bUpload, bool bDownload, int Action)
		{
			// Set when the service accepted the upload but returned a row without Post_GuID or
			// Schedule_ID. It changes which warning the later paths show.
			bool bUpdateHasError = false;

			try {
				//Upload
				DataSet dsUpload = new DataSet ();
				// When bUpload is false, dsDownload stays an empty DataSet, so GetDA is then
				// called with no tables describing local activities.
				DataSet dsDownload = new DataSet ();

				if (bUpload) {
					// Both sets get the full schema of m_Activity but no rows. Rows are copied in
					// through ItemArray, so the copies do not follow later changes to the
					// originals.
					dsUpload = m_Activity.Clone ();
					dsDownload = m_Activity.Clone ();

					// Only activities with Updated 0 are collected. Each one also goes into
					// dsDownload with its LocationOption, LocationText and Equipment rows, matched
					// by the ID column that holds the local Activity_ID.
					foreach (DataRow adr in m_Activity.Tables[DA_TActivity].Select ("Updated='0'")) {
						dsUpload.Tables [DA_TActivity].Rows.Add (adr.ItemArray);
						dsDownload.Tables [DA_TActivity].Rows.Add (adr.ItemArray);

						int Activity_ID = Convert.ToInt32 (adr ["Activity_ID"]);

						//LocationOption
						foreach (DataRow dr in m_Activity.Tables[DA_TLocationOption].Select ("ID=" + Activity_ID.ToString ())) {
							dsUpload.Tables [DA_TLocationOption].Rows.Add (dr.ItemArray);
							dsDownload.Tables [DA_TLocationOption].Rows.Add (dr.ItemArray);
						}
						
						//LocationText
						foreach (DataRow dr in m_Activity.Tables[DA_TLocationText].Select ("ID=" + Activity_ID.ToString ())) {
							dsUpload.Tables [DA_TLocationText].Rows.Add (dr.ItemArray);
							dsDownload.Tables [DA_TLocationText].Rows.Add (dr.ItemArray);
						}
						
						//Equipment
						foreach (DataRow dr in m_Activity.Tables[DA_TEquipment].Select ("ID=" + Activity_ID.ToString ())) {
							dsUpload.Tables [DA_TEquipment].Rows.Add (dr.ItemArray);
							dsDownload.Tables [DA_TEquipment].Rows.Add (dr.ItemArray);
						}

						//GT Data when CAT=1
						if (adr ["Post_Cat"].ToString () == "1") {
							//GT_Route
							foreach (DataRow dr in m_Activity.Tables[DA_TGT_Route].Select ("RouteID=" + adr ["Assignment_ID"].ToString ())) {
								dsUpload.Tables [DA_TGT_Route].Rows.Add (dr.ItemArray);
								dsDownload.Tables [DA_TGT_Route].Rows.Add (dr.ItemArray);
							}
							
							//GT_Route_CheckPoint
							foreach (DataRow dr in m_Activity.Tables[DA_TGT_Route_CheckPoint].Select ("Updated=0 And RouteID=" + adr ["Assignment_ID"].ToString ())) {

								// The site can send a Checked checkpoint with a null end time.
								if (Convert.ToInt32 (dr ["CheckPointStatus"]) == (int)enumCheckPointStatus.Checked
									&& dr ["CheckPointActualEndTime"].ToString () == DateTime.MinValue.ToString ()) {

									// The filled time is written into the local row itself before
									// ItemArray is copied, so it is kept in m_Activity as well as
									// sent.
									dr ["CheckPointActualEndTime"] = TimeZoneHelper.GetTimeOffset (
										Convert.ToDateTime (adr ["Post_Date"]),
										Convert.ToDateTime (adr ["Post_Start_Time"]),
										Convert.ToDateTime (adr ["Post_End_Time"])).ToString ("yyyy-MM-dd HH:mm:ss");
								}

								dsUpload.Tables [DA_TGT_Route_CheckPoint].Rows.Add (dr.ItemArray);

								//CheckListText
							foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_CheckListText].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsUpload.Tables [DA_TGT_CheckListText].Rows.Add (dr1.ItemArray);
								}
								
								//CheckListOption
								foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_CheckListOption].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsUpload.Tables [DA_TGT_CheckListOption].Rows.Add (dr1.ItemArray);

									// The upload's _Bak table receives only those options that
									// have no exact twin in the local _Bak table on Owner_ID,
									// Item_ID, Option_ID and ID.
									if (m_Activity.Tables [DA_TGT_CheckListOption_Bak].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]) + " and Item_ID = " + Convert.ToString (dr1 ["Item_ID"]) + " and Option_ID = " + Convert.ToString (dr1 ["Option_ID"]) + " and ID = " + Convert.ToString (dr1 ["ID"])).Length == 0) {
										dsUpload.Tables [DA_TGT_CheckListOption_Bak].Rows.Add (dr1.ItemArray);
									}
								}

								//RouteCheckPoint_LocOption
								foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_RouteCheckPoint_LocOption].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsUpload.Tables [DA_TGT_RouteCheckPoint_LocOption].Rows.Add (dr1.ItemArray);
								}
								
								//RouteCheckPoint_LocText
								foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_RouteCheckPoint_LocText].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsUpload.Tables [DA_TGT_RouteCheckPoint_LocText].Rows.Add (dr1.ItemArray);
								}

								//RouteCheckPoint_StorageInventory
								foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_RouteCheckPoint_Inv].Select ("RouteCheckPointID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsUpload.Tables [DA_TGT_RouteCheckPoint_Inv].Rows.Add (dr1.ItemArray);
								}
								
							}

							//Download
							//GT_Route_CheckPoint
							foreach (DataRow dr in m_Activity.Tables[DA_TGT_Route_CheckPoint].Select ("RouteID=" + adr ["Assignment_ID"].ToString ())) {								
								dsDownload.Tables [DA_TGT_Route_CheckPoint].Rows.Add (dr.ItemArray);
								
								//CheckListText
							foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_CheckListText].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsDownload.Tables [DA_TGT_CheckListText].Rows.Add (dr1.ItemArray);
								}
								
								//CheckListOption
								foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_CheckListOption].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]))) {
									dsDownload.Tables [DA_TGT_CheckListOption].Rows.Add (dr1.ItemArray);
									
									if (m_Activity.Tables [DA_TGT_CheckListOption_Bak].Select ("Owner_ID=" + Convert.ToString (dr ["RouteCheckPointID"]) + " and Item_ID = " + Convert.ToString (dr1 ["Item_ID"]) + " and Option_ID = " + Convert.ToString (dr1 ["Option_ID"]) + " and ID = " + Convert.ToString (dr1 ["ID"])).Length == 0) {
										dsDownload.Tables [DA_TGT_CheckListOption_Bak].Rows.Add (dr1.ItemArray);
									}
								}
							}
						}						
						// NSchedule is cleared on the local row of each collected activity, before
						// the service has answered.
						adr ["NSchedule"] = 0;
					}

                    // The service is called only when at least one activity was collected.
                    // Otherwise the upload phase ends without a call, and the download still runs
                    // if it was requested.
                    bool hasActivities = dsUpload.Tables[DA_TActivity].Rows.Count > 0;

					if (hasActivities) {
                        //Add Activity Note table

                        long userSiteId = Global.g_InitialInfo.TUser.Rows.Count > 0 ? Convert.ToInt64 (Global.g_InitialInfo.TLSection.Rows [0] ["Sctn_ID"]) : 0;
                        // DataSet.Tables.Add throws on a duplicate name. Any table with these
                        // names that came in through the cloned schema is therefore dropped before
                        // the freshly read notes and signatures are added.
                        if (dsUpload.Tables.Contains("ActivityNote")) {
                            dsUpload.Tables.Remove("ActivityNote");
                        }

						if (dsUpload.Tables.Contains("GT_Route_CheckPoint_Note")) {
							dsUpload.Tables.Remove("GT_Route_CheckPoint_Note");
						}

						if (dsUpload.Tables.Contains("GT_Route_CheckPoint_Sign")) {
							dsUpload.Tables.Remove("GT_Route_CheckPoint_Sign");
						}

						// The note and signature tables carry every committed row in SQLite, not
						// only the rows of the uploaded activities.
						dsUpload.Tables.Add(GetActivityNotes(context));
                        dsUpload.Tables.Add(GetCheckpointNotes(context));
						dsUpload.Tables.Add(GetCheckpointSigns(context));

                        // The service's answer replaces dsUpload. Null means the upload failed,
                        // and the method returns at once with nothing marked as uploaded.
                        dsUpload = service.UpdateDA (context, dsUpload, userSiteId);
						if (dsUpload == null) {
							return ShowWarning (context, Action, true);
						}

						//Copy Activity_GUID table to dsDownload
						if (dsUpload.Tables ["Activity_GUID"].Rows.Count > 0) {
							// A copy is needed because a DataTable can belong to only one DataSet
							// at a time.
							dsDownload.Tables.Add (dsUpload.Tables ["Activity_GUID"].Copy());
						}

                        // Create the new alerts that are returned from upload.
                        AlertData.UpdateAlerts(context, dsUpload.Tables["Activity_Alert"]);

						// Each returned row names a local Activity_ID. When both Post_GuID and
						// Schedule_ID are present, the activity takes them and is marked Updated
						// 1. For route activities, the route's pending checkpoints are marked
						// Updated 1 as well.
						foreach (DataRow adr in dsUpload.Tables["Activity_GuID"].Rows) {
							int iActivity_ID = Convert.ToInt32 (adr ["Activity_ID"]);
							foreach (DataRow dr in m_Activity.Tables[DA_TActivity].Select ("Activity_ID=" + iActivity_ID.ToString ())) {

								if (adr ["Post_GuID"] != DBNull.Value && adr ["Schedule_ID"] != DBNull.Value 
									&& adr ["Post_GuID"] != null && adr ["Schedule_ID"] != null) {
									dr ["Post_GuID"] = adr ["Post_GuID"];
									dr ["Schedule_ID"] = adr ["Schedule_ID"];
									dr ["Updated"] = 1;

									if (dr ["Post_Cat"].ToString () == "1") {
										foreach (DataRow dr1 in m_Activity.Tables[DA_TGT_Route_CheckPoint].Select ("Updated=0 And RouteID=" + dr ["Assignment_ID"].ToString ())) {
											dr1 ["Updated"] = 1;
										}
									}
								}
								else {
	                                // These rows stay Updated = 0 and are retried. The error is
	                                // reported only after a successful download (bUpdateHasError, below).
	                                bUpdateHasError = true;
	                                if (adr ["Post_GuID"] == DBNull.Value) {
										context.LogDebug ("ERROR > Post_GuID is null");
	                                }
	                                if (adr ["Schedule_ID"] == DBNull.Value) {
										context.LogDebug ("ERROR > Schedule_ID is null");
	                                }
								}
							}

							// For every returned row, the activity's LocationOption and
							// LocationText rows take the returned Schedule_ID as their Owner_ID.
							foreach (DataRow dr in m_Activity.Tables[DA_TLocationOption].Select ("ID=" + iActivity_ID.ToString ())) {
								dr ["Owner_ID"] = adr ["Schedule_ID"];
							}
							
							foreach (DataRow dr in m_Activity.Tables[DA_TLocationText].Select ("ID=" + iActivity_ID.ToString ())) {
								dr ["Owner_ID"] = adr ["Schedule_ID"];
							}
						}
					}
				}

				// An upload-only call ends here with true and without saving. The keys and flags
				// set above stay in memory until the next Save.
				if (!bDownload) {
					return true;
				}

                // GetDA returns the server's current data. A response with fewer than four tables
                // is treated the same as no answer.
                dsDownload = service.GetDA (context, dsDownload);
			
				//Download
				if (dsDownload == null || dsDownload.Tables.Count < 4) {
					return ShowWarning (context, Action, false);
				} else {
					//Process
					TActivity.Rows.Clear ();
					TEquipment.Rows.Clear ();
					TLocationText.Rows.Clear ();
					TLocationOption.Rows.Clear ();
					TGTCheckListOption.Rows.Clear ();
					TGTCheckListOption_Bak.Rows.Clear ();
					TGTCheckListText.Rows.Clear ();
					TGTRoute.Rows.Clear ();
					TGTRoute_CheckPoint.Rows.Clear ();
					TGTRouteCheckPoint_LocOption.Rows.Clear ();
					TGTRouteCheckPoint_LocText.Rows.Clear ();
					TGTRouteCheckPoint_Inv.Rows.Clear ();

					// This must stay after the UpdateDA call above. The committed notes and
					// signatures are read for upload by GetActivityNotes above, from the same
					// SQLite tables this deletes. The BF_ edit buffers are not touched.
					DeleteActivityNotes(context);
					// Activities are rebuilt in response order. A Post_GuID already added earlier
					// in this loop is skipped together with its children.
					foreach (DataRow dr in dsDownload.Tables[DA_TActivity].Rows) {
						// After the Rows.Clear above, NewActivityID restarts at 1. It only
						// advances when a row is actually added below, so accepted activities get
						// IDs 1, 2, 3… in response order.
						int iActivity_ID = NewActivityID ();

						if (TActivity.Select ("Post_GuID='" + dr ["Post_GuID"].ToString () + "'").Length == 0) {							
							// The new local ID is written into the response row first, so the
							// ItemArray copy at the end carries it.
							dr ["Activity_ID"] = iActivity_ID;
							
							// Only Post_CAT 0 activities take LocationOption and LocationText
							// rows, matched by Owner_ID = Schedule_ID and renumbered to the local
							// ID. Equipment is matched by Post_GuID for every activity.
							if (dr ["Post_CAT"].ToString () == "0") {
								//LocationOption
								foreach (DataRow dr1 in dsDownload.Tables[DA_TLocationOption].Select ("Owner_ID='" + dr ["Schedule_ID"].ToString () + "'")) {
									dr1 ["ID"] = iActivity_ID;
									TLocationOption.Rows.Add (dr1.ItemArray);
								}
								
								//LocationText
								foreach (DataRow dr1 in dsDownload.Tables[DA_TLocationText].Select ("Owner_ID='" + dr ["Schedule_ID"].ToString () + "'")) {
									dr1 ["ID"] = iActivity_ID;
									TLocationText.Rows.Add (dr1.ItemArray);
								}
							}
							
							//Equipment
							foreach (DataRow dr1 in dsDownload.Tables[DA_TEquipment].Select ("Post_GuID='" + dr ["Post_GuID"].ToString () + "'")) {
								dr1 ["ID"] = iActivity_ID;
								TEquipment.Rows.Add (dr1.ItemArray);
							}

							if (Convert.ToInt32 (dr ["Post_Cat"]) == 1) {
								bool bLocOption = false;
								bool bLocText = false;
								bool bRouteCheckPointInv = false;

                                // The three checkpoint detail tables are optional in the response.
                                // When one is absent, that local table stays empty after the clear
                                // above.
                                if (dsDownload.Tables.Contains(DA_TGT_RouteCheckPoint_LocOption))
                                {
									bLocOption = true;
								}
                                if (dsDownload.Tables.Contains(DA_TGT_RouteCheckPoint_LocText))
                                {
                                    bLocText = true;
								}

								if (dsDownload.Tables.Contains(DA_TGT_RouteCheckPoint_Inv)) {
									bRouteCheckPointInv = true;
								}
							
								//GT_Route
								foreach (DataRow dr1 in dsDownload.Tables[DA_TGT_Route].Select ("Schedule_ID=" + dr ["Schedule_ID"].ToString ())) {								
									TGTRoute.Rows.Add (dr1.ItemArray);

									//GT_Route_CheckPoint
									foreach (DataRow dr2 in dsDownload.Tables[DA_TGT_Route_CheckPoint].Select ("RouteID=" + dr1 ["RouteID"].ToString ())) {										
										TGTRoute_CheckPoint.Rows.Add (dr2.ItemArray);
										
										//CheckListOption
										foreach (DataRow dr3 in dsDownload.Tables[DA_TGT_CheckListOption].Select ("Owner_ID='" + dr2 ["RouteCheckPointID"].ToString () + "'")) {
											// Each downloaded checklist option goes into both the
											// working table and the _Bak snapshot, so _Bak keeps
											// exactly what the server sent. The upload's _Bak check
											// relies on this: an option with no _Bak twin was
											// added on the device. ID is rewritten to the new
											// local Activity_ID.
											dr3 ["ID"] = iActivity_ID;
											TGTCheckListOption.Rows.Add (dr3.ItemArray);
											TGTCheckListOption_Bak.Rows.Add (dr3.ItemArray);
										}
										
										//CheckListText
										foreach (DataRow dr3 in dsDownload.Tables[DA_TGT_CheckListText].Select ("Owner_ID='" + dr2 ["RouteCheckPointID"].ToString () + "'")) {
											dr3 ["ID"] = iActivity_ID;
											TGTCheckListText.Rows.Add (dr3.ItemArray);
										}

										//RouteCheckPoint_LocOption
										if (bLocOption) {
											foreach (DataRow dr3 in dsDownload.Tables[DA_TGT_RouteCheckPoint_LocOption].Select ("Owner_ID='" + dr2 ["RouteCheckPointID"].ToString () + "'")) {
												dr3 ["ID"] = iActivity_ID;
												TGTRouteCheckPoint_LocOption.Rows.Add (dr3.ItemArray);
											}
										}
										
										//RouteCheckPoint_LocText
										if (bLocText) {
											foreach (DataRow dr3 in dsDownload.Tables[DA_TGT_RouteCheckPoint_LocText].Select ("Owner_ID='" + dr2 ["RouteCheckPointID"].ToString () + "'")) {
												dr3 ["ID"] = iActivity_ID;
												TGTRouteCheckPoint_LocText.Rows.Add (dr3.ItemArray);
											}
										}

										//RouteCheckPoint_StorageInventory
										if (bRouteCheckPointInv) {
											// Inventory rows are copied unchanged. They carry
											// RouteCheckPointID and have no ID column to renumber.
											foreach (DataRow dr3 in dsDownload.Tables[DA_TGT_RouteCheckPoint_Inv].Select ("RouteCheckPointID='" + dr2 ["RouteCheckPointID"].ToString () + "'")) {
												TGTRouteCheckPoint_Inv.Rows.Add (dr3.ItemArray);
											}
										}
									}							
								}								
							}
							
							// Adding the activity row here is what makes NewActivityID return a
							// higher value on the next pass.
							TActivity.Rows.Add (dr.ItemArray);
						}
					}

					//Delete Self_Initiated
					foreach (DataRow dr in m_Activity.Tables[DA_TActivity].Select ("Post_Status=2")) {
						int Activity_ID = Convert.ToInt32 (dr ["Activity_ID"]);
						dr.Delete ();

						//Delete LocationOption
						foreach (DataRow dr1 in m_Activity.Tables[DA_TLocationOption].Select ("ID=" + Activity_ID.ToString ())) {
							dr1.Delete ();
						}

						//Delete LocationText
						foreach (DataRow dr1 in m_Activity.Tables[DA_TLocationText].Select ("ID=" + Activity_ID.ToString ())) {
							dr1.Delete ();
						}
					}

					// The rebuilt data is saved and the list view rebuilt before a pending upload
					// error is reported. A partial upload therefore still ends with fresh local
					// data on disk.
					Save ();					

					if (Global.g_Activity != null) {
						Global.g_ActivityList = Global.g_Activity.GetDataGridTableView(context);
					}

					if (bUpdateHasError) {
						return ShowWarning (context, Action, true);
					}

					return true;
				}
			} catch (Exception e) {
				// Any exception is logged and ends in ShowWarning with the current
				// bUpdateHasError. The warning code therefore depends on whether an upload row
				// with a missing key had already been seen.
				context.LogDebug (e.ToString ());
				context.LogException (e, "ActivityDataSet.Update");
				return ShowWarning (context, Action, bUpdateHasError);
			}
		}

		/// <summary>
		/// Maps the outcome to a warning code and a return value. With updateError true, a Sign
		/// action shows 2006 and returns false, and any other action shows 2005 and returns true.
		/// With updateError false it shows 4003 and returns false.
		/// </summary>
		private bool ShowWarning(IContext context, int action, bool updateError) {
			if (updateError) {
				if (action == (int)enumMessageBox.Sign) {
					context.ShowWarning (2006);
					return false;
				} else {
					context.ShowWarning (2005);
					return true;
				}
			}
				
			context.ShowWarning (4003);
			return false;
		}
		#endregion

		#region Activity Picture Note

		/// <summary>
		/// Creates the twelve empty tables and their typed columns. Times and dates are held as
		/// strings and parsed where used. In the child tables, ID holds the local Activity_ID and
		/// Owner_ID holds a server key: Schedule_ID for the location tables, RouteCheckPointID for
		/// the checkpoint tables.
		/// </summary>
		private void BuildActivityDataSet() {
			m_Activity = new DataSet();
			m_Activity.Tables.Add(DA_TActivity);
			m_Activity.Tables.Add(DA_TLocationOption);
			m_Activity.Tables.Add(DA_TLocationText);
			m_Activity.Tables.Add(DA_TEquipment);
			m_Activity.Tables.Add(DA_TGT_Route);
			m_Activity.Tables.Add(DA_TGT_Route_CheckPoint);
			m_Activity.Tables.Add(DA_TGT_CheckListOption);
			m_Activity.Tables.Add(DA_TGT_CheckListText);
			m_Activity.Tables.Add(DA_TGT_CheckListOption_Bak);
			m_Activity.Tables.Add(DA_TGT_RouteCheckPoint_LocOption);
			m_Activity.Tables.Add(DA_TGT_RouteCheckPoint_LocText);
			m_Activity.Tables.Add(DA_TGT_RouteCheckPoint_Inv);

			// Updated 0 marks a row waiting for upload, and 1 a row the service accepted.
			// CreateNewActivity sets NSchedule to 1, and Update sets it to 0 once the activity has
			// been collected for upload.
			DataTable table = m_Activity.Tables[DA_TActivity];
			table.Columns.Add ("Activity_ID", Type.GetType ("System.Int32"));
			table.Columns.Add ("Schedule_ID", Type.GetType ("System.Int64"));
			table.Columns.Add ("Post_GuID", Type.GetType ("System.String"));
			table.Columns.Add ("Post_ID", Type.GetType ("System.Int64"));
			table.Columns.Add ("Post_Date", Type.GetType ("System.String"));
			table.Columns.Add ("Post_Actual_Start_Time", Type.GetType ("System.String"));
			table.Columns.Add ("Post_Actual_End_Time", Type.GetType ("System.String"));
			table.Columns.Add ("Post_Start_Time", Type.GetType ("System.String"));
			table.Columns.Add ("Route_Start_Time", Type.GetType ("System.String"));
			table.Columns.Add ("Post_End_Time", Type.GetType ("System.String"));
			table.Columns.Add ("ScheduleTimeChanged", Type.GetType ("System.String"));
			table.Columns.Add ("PostTimeChanged", Type.GetType ("System.String"));
			table.Columns.Add ("Officer_ID", Type.GetType ("System.Int32"));
			table.Columns.Add ("Post_Status", Type.GetType ("System.Int32"));
			table.Columns.Add ("Note", Type.GetType ("System.String"));
			table.Columns.Add ("AddNote", Type.GetType ("System.String"));
			table.Columns.Add ("Assignment_ID", Type.GetType ("System.Int32"));
			table.Columns.Add ("IsSelf_Initiated", Type.GetType ("System.Boolean"));				
			table.Columns.Add ("LocationSectionID", Type.GetType ("System.Int64"));
			table.Columns.Add ("LocationStr", Type.GetType ("System.String"));
			table.Columns.Add ("NSchedule", Type.GetType ("System.Int32"));
			table.Columns.Add ("Updated", Type.GetType ("System.Int32"));						
			table.Columns.Add ("Post_CAT", Type.GetType ("System.Int32"));								
		
			// RouteStatus holds an enumRouteStatus value. GetDataGridTableView reads a null as not
			// started.
			DataTable table2 = m_Activity.Tables [DA_TGT_Route];
			table2.Columns.Add ("RouteID", Type.GetType ("System.Int64"));
			table2.Columns.Add ("RouteName", Type.GetType ("System.String"));
			table2.Columns.Add ("RouteType", Type.GetType ("System.Int32"));
			table2.Columns.Add ("Post_ID", Type.GetType ("System.Int64"));
			table2.Columns.Add ("Schedule_ID", Type.GetType ("System.Int64"));				
			table2.Columns.Add ("RouteInterval", Type.GetType ("System.Int32"));
			table2.Columns.Add ("RouteTemplateID", Type.GetType ("System.Int64"));
			table2.Columns.Add ("IsActive", Type.GetType ("System.Int32"));
			table2.Columns.Add ("Duration", Type.GetType ("System.String"));
			table2.Columns.Add ("RouteStatus", Type.GetType ("System.Int32"));
			table2.Columns.Add ("LogVisitExtraCheckPoint", Type.GetType ("System.Int32"));
			table2.Columns.Add ("LogReVisitExtraCheckPoint", Type.GetType ("System.Int32"));
									
			// CheckPointStatus holds an enumCheckPointStatus value, and Updated is the same upload
			// flag as on the activity table. A LocationStr here overrides the master checkpoint's
			// text in the list view.
			DataTable table3 = m_Activity.Tables [DA_TGT_Route_CheckPoint];
			table3.Columns.Add ("RouteCheckPointID", Type.GetType ("System.Int64"));
			table3.Columns.Add ("RouteID", Type.GetType ("System.Int64"));
			table3.Columns.Add ("CheckPointID", Type.GetType ("System.Int64"));
			table3.Columns.Add ("CheckPointScheduledStartTime", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointScheduledEndTime", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointActualStartTime", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointActualEndTime", Type.GetType ("System.String"));
			table3.Columns.Add ("CPActualStartTime", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointStatus", Type.GetType ("System.Int32"));
			table3.Columns.Add ("CheckPointSkipReasonID", Type.GetType ("System.Int64"));
			table3.Columns.Add ("IsRequired", Type.GetType ("System.Int32"));
			table3.Columns.Add ("Updated", Type.GetType ("System.Int32"));
			table3.Columns.Add ("Note", Type.GetType ("System.String"));
			table3.Columns.Add ("AddNote", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointSkippingReasonName", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointSkippingReasonDescription", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointTypeName", Type.GetType ("System.String"));
			table3.Columns.Add ("CheckPointDFID", Type.GetType ("System.Int64"));
			table3.Columns.Add ("CheckPointCAT", Type.GetType ("System.Int32"));
			table3.Columns.Add ("LocationSectionID", Type.GetType ("System.Int64"));
			table3.Columns.Add ("IsSigned", Type.GetType ("System.Boolean"));
			table3.Columns.Add ("LocationStr", Type.GetType ("System.String"));
			table3.Columns.Add ("LayerId", Type.GetType ("System.Int32"));
			table3.Columns.Add ("Lat", Type.GetType ("System.Double"));
			table3.Columns.Add ("Lng", Type.GetType ("System.Double"));
						
			DataTable table4 = m_Activity.Tables [DA_TLocationOption];
			table4.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table4.Columns.Add ("Option_ID", Type.GetType ("System.Int64"));
			table4.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table4.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table4.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table4.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));
		
			DataTable table5 = m_Activity.Tables [DA_TLocationText];
			table5.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table5.Columns.Add ("Text", Type.GetType ("System.String"));
			table5.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table5.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table5.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table5.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));
		
			DataTable table6 = m_Activity.Tables [DA_TEquipment];
			table6.Columns.Add ("Post_GuID", Type.GetType ("System.String"));				
			table6.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table6.Columns.Add ("Equipment_ID", Type.GetType ("System.Int32"));
			table6.Columns.Add ("Equipment_Name", Type.GetType ("System.String"));

			DataTable table7 = m_Activity.Tables [DA_TGT_CheckListOption];
			table7.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table7.Columns.Add ("Option_ID", Type.GetType ("System.Int64"));
			table7.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table7.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table7.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table7.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));

			DataTable table8 = m_Activity.Tables [DA_TGT_CheckListText];
			table8.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table8.Columns.Add ("Text", Type.GetType ("System.String"));
			table8.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table8.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table8.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table8.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));

			// Has the same columns, in the same order, as GT_CheckListOption, because rows are
			// copied between the two through ItemArray, which is positional.
			DataTable table9 = m_Activity.Tables [DA_TGT_CheckListOption_Bak];
			table9.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table9.Columns.Add ("Option_ID", Type.GetType ("System.Int64"));
			table9.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table9.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table9.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table9.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));

			DataTable table10 = m_Activity.Tables [DA_TGT_RouteCheckPoint_LocOption];
			table10.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table10.Columns.Add ("Option_ID", Type.GetType ("System.Int64"));
			table10.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table10.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table10.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table10.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));

			DataTable table11 = m_Activity.Tables [DA_TGT_RouteCheckPoint_LocText];
			table11.Columns.Add ("ID", Type.GetType ("System.Int32"));
			table11.Columns.Add ("Text", Type.GetType ("System.String"));
			table11.Columns.Add ("Element_ID", Type.GetType ("System.Int64"));
			table11.Columns.Add ("Page_ID", Type.GetType ("System.Int64"));
			table11.Columns.Add ("Owner_ID", Type.GetType ("System.Int64"));
			table11.Columns.Add ("Item_ID", Type.GetType ("System.Int64"));

			// Inventory rows hang directly off RouteCheckPointID and have no ID or Owner_ID
			// column.
			DataTable table12 = m_Activity.Tables [DA_TGT_RouteCheckPoint_Inv];
			table12.Columns.Add ("RouteCheckPointID", Type.GetType ("System.Int64"));
			table12.Columns.Add ("InvStatusId", Type.GetType ("System.Int32"));
			table12.Columns.Add ("IssuedBy", Type.GetType ("System.Int32"));
			table12.Columns.Add ("PossessionBy", Type.GetType ("System.Int32"));
			table12.Columns.Add ("Note", Type.GetType ("System.String"));
			table12.Columns.Add ("DispositionID", Type.GetType ("System.Int32"));
			table12.Columns.Add ("StoredLocation", Type.GetType ("System.String"));
			table12.Columns.Add ("LastInventoryDate", Type.GetType ("System.String"));
			table12.Columns.Add ("ExpectedReturnDate", Type.GetType ("System.String"));

		}

		/// <summary>
		/// Returns an empty string when there is no comma. Otherwise it drops the text up to the
		/// first comma plus the two characters after it, then splits the rest on commas. For each
		/// piece that has a colon, it keeps the trimmed part after the first colon; pieces without
		/// a colon are dropped. The kept parts are joined with ", ". For example, "A,  x:1, y:2"
		/// becomes "1, 2", and a piece "a:b:c" contributes "b".
		/// </summary>
		private string GetLocationOptionStr(string CheckPointLocationStr)
		{
			int i = CheckPointLocationStr.IndexOf(",");
			if (i == -1) return "";

			CheckPointLocationStr = CheckPointLocationStr.Substring(i+3);
			string[] arrTmp = CheckPointLocationStr.Split(',');
			string strTemp = "";
			foreach (string strTmp in arrTmp)
			{
				string[] arrTmp1 = strTmp.Split(':');
				if (arrTmp1.Length > 1)
				{
					if (strTemp!="")
					{
						strTemp += ", ";
					}
					strTemp += arrTmp1[1].Trim();
				}
			}
			return strTemp;
		}

		/// <summary>
		/// Adds a self-initiated activity for the current user with the next local ID and returns
		/// that ID. Post_GUID is the login ID joined to the local time, down to the second.
		/// Schedule_ID, the times and Post_Status stay null, and nothing is saved.
		/// </summary>
		public int CreateNewActivity()
		{
			int NewActivity_ID = NewActivityID();

			DataRow row = TActivity.NewRow ();			
			row ["Activity_ID"] = NewActivity_ID; 
            row["Post_GUID"] = Global.AppState.LoginId + "_" + DateTime.Now.ToString("yyMMdd-HHmmss");
            row ["IsSelf_Initiated"] = true;
			row ["Officer_ID"] = Global.AppState.UserId;
			row ["Assignment_ID"] = Global.g_InitialInfo.GetAssignmentID (null);
			row ["NSchedule"] = 1;
			TActivity.Rows.Add (row);		

			return NewActivity_ID;
		}

		/// <summary>
		/// Passes a null context, so the patched list rows get the default captions.
		/// </summary>
		public void SetRouteStatus(long RouteID, enumRouteStatus RouteStatus, long Activity_ID) 
		{
			SetRouteStatus(null, RouteID, RouteStatus, Activity_ID);
		}

		/// <summary>
		/// Writes the status to the route and to the activity's Post_Status, and marks the activity
		/// for upload. It then saves through Global.g_Activity and patches that activity's cached
		/// list rows, so the screen changes without a rebuild. The route and the activity must
		/// exist, or the [0] index throws.
		/// </summary>
		public void SetRouteStatus(IContext context, long RouteID, enumRouteStatus RouteStatus, long Activity_ID) 
		{
            TGTRoute.Select("RouteID = " + RouteID.ToString())[0]["RouteStatus"] = (int)RouteStatus;
			TActivity.Select("Activity_ID = " + Activity_ID.ToString())[0]["Post_Status"] = (int)RouteStatus;			
			TActivity.Select("Activity_ID=" + Activity_ID.ToString())[0]["Updated"] = 0;
            Global.g_Activity.Save();

			// Only the header and footer rows of the activity are touched. Activity,
			// RouteCheckPoint and Map rows keep their values.
			foreach (DataRowView drv in Global.g_ActivityList) {
				if (drv ["Activity_ID"] != DBNull.Value 
					&& Convert.ToString (drv ["Activity_ID"]) == Activity_ID.ToString() 
					&& Convert.ToInt32 (drv ["RowType"]) != (int)enumRowType.Activity
					&& Convert.ToInt32 (drv ["RowType"]) != (int)enumRowType.RouteCheckPoint
					&& Convert.ToInt32 (drv ["RowType"]) != (int)enumRowType.Map) {

					drv ["RouteStatus"] = (int)RouteStatus;

					// The row kind is read from the enum name. RouteStart, RouteStartEnd and
					// RouteStarted contain "routestart" and are headers; RouteEnd, RouteEnded and
					// RouteEndEnded contain "routeend" and are footers. A status outside the three
					// known ones resets the row to its not-started form.
					string sRowType = ((enumRowType)Convert.ToInt32 (drv ["RowType"])).ToString ().ToLower ();

					if (sRowType.IndexOf ("routestart") >= 0) {
						if (RouteStatus == enumRouteStatus.Unstarted) {
							drv ["RowType"] = enumRowType.RouteStart;	
							drv ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
						} 
						else if (RouteStatus == enumRouteStatus.Started) {
							drv ["RowType"] = enumRowType.RouteStartEnd;	
							drv ["ButtonTitle"] = GetResourceString (context, 100002, "End Route");
							
						} else if (RouteStatus == enumRouteStatus.Ended) {
							drv ["RowType"] = enumRowType.RouteStarted;	
							drv ["ButtonTitle"] = GetResourceString (context, 100003, "Ended Route");
						} else  {
							drv ["RowType"] = enumRowType.RouteStart;	
							drv ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
						}
					} else if (sRowType.IndexOf ("routeend") >= 0) {
						if (RouteStatus == enumRouteStatus.Unstarted) {
							drv ["RowType"] = enumRowType.RouteEnd;	
							drv ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
						} else if (RouteStatus == enumRouteStatus.Started) {
							drv ["RowType"] = enumRowType.RouteEnded;	
							drv ["ButtonTitle"] = GetResourceString (context, 100002, "End Route");
							
						} else if (RouteStatus == enumRouteStatus.Ended) {
							drv ["RowType"] = enumRowType.RouteEndEnded;	
							drv ["ButtonTitle"] = GetResourceString (context, 100003, "Ended Route");
						} else  {
							drv ["RowType"] = enumRowType.RouteEnd;	
							drv ["ButtonTitle"] = GetResourceString (context, 100001, "Start Route");
						}
					}
				}
			}			
		}

		/// <summary>
		/// Sets the checkpoint's status and marks both the checkpoint and its activity for upload.
		/// Unlike SetRouteStatus, it neither saves nor updates Global.g_ActivityList. The
		/// checkpoint and the activity must exist, or the [0] index throws.
		/// </summary>
		public void SetCheckPointStatus(long RouteCheckPointID, enumCheckPointStatus CheckPointStatus, long Activity_ID)
		{
            TGTRoute_CheckPoint.Select("RouteCheckPointID = " + RouteCheckPointID.ToString())[0]["CheckPointStatus"] = (int)CheckPointStatus;
            TGTRoute_CheckPoint.Select("RouteCheckPointID = " + RouteCheckPointID.ToString())[0]["Updated"] = 0;
            TActivity.Select("Activity_ID=" + Activity_ID.ToString())[0]["Updated"] = 0;
		}

        /// <summary>
        /// Lists the buffered picture notes of a checkpoint when routeCheckPointId is non-zero,
        /// otherwise those of the activity, from the BF_ tables that CreateActivityCache fills.
        /// Image bytes are loaded only for the zero-based row at position, or for every row when
        /// position is -1; for example, position 2 gives bytes to the third row only. Errors are
        /// logged, and the rows read so far are returned.
        /// </summary>
        public DataView GetPictureNoteView(IContext context, int activityId, long routeCheckPointId, int position) {
            DataTable table = new DataTable();
            table.Columns.Add("ID", Type.GetType("System.Int32"));
            table.Columns.Add("DateCreated", Type.GetType("System.String"));
            table.Columns.Add("DateModified", Type.GetType("System.String"));
            table.Columns.Add("Description", Type.GetType("System.String"));
            table.Columns.Add("ImageType", Type.GetType("System.Int32"));
            table.Columns.Add("ImageFileName", Type.GetType("System.String"));
            table.Columns.Add("ImageLen", Type.GetType("System.Int32"));
            table.Columns.Add("ImageData", typeof(byte[]));

            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    int index = 0;
                    string strSQL;
                    string strID;
                    if (routeCheckPointId != 0) {
                        strSQL = "select ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData from BF_GT_Route_CheckPoint_Note where RouteCheckPointID = @ID";
                        strID = routeCheckPointId.ToString();
                    } else {
                        strSQL = "select ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData from BF_Activity_Note where Activity_ID = @ID";
                        strID = activityId.ToString();
                    }
                    // The key is bound as a parameter and compared with RouteCheckPointID or
                    // Activity_ID, depending on which table was chosen above.
                    using (SqliteDataReader reader = conn.ExecuteReader(strSQL, new SqliteParameter("@ID", strID))) {
                        while (reader.Read()){
                            string dateCreated = reader["DateCreated"].ToString();
                            string dateModified = reader["DateModified"].ToString();

                            DataRow row = table.NewRow();
                            row["ID"] = Convert.ToInt32(reader["ID"]);
                            // An empty date is shown as the current local time; any other is
                            // re-formatted to yyyy-MM-dd HH:mm:ss. A date that DateTime.Parse
                            // rejects stops the listing through the catch below.
                            if (dateCreated != ""){
                                row["DateCreated"] =  DateTime.Parse(dateCreated).ToString("yyyy-MM-dd HH:mm:ss");
                            } else {
                                row["DateCreated"] =  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            if (dateModified != ""){
                                row["DateModified"] =  DateTime.Parse(dateModified).ToString("yyyy-MM-dd HH:mm:ss");
                            } else {
                                row["DateModified"] =  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            row["Description"] = reader["Description"].ToString();
                            row["ImageType"] = reader["ImageType"];
                            row["ImageFileName"] = reader["ImageFileName"].ToString();
                            row["ImageLen"] = reader["ImageLen"];
                            // index advances on every row, so position counts rows in reader
                            // order.
                            if ((index++ == position) || (position == -1)){
                                byte[] image = conn.GetBytes(reader, 7);
                                if (image != null){
                                    row["ImageData"] = image;
                                }
                            }
                            table.Rows.Add(row);
                        }
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.GetPictureNoteView");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return table.DefaultView;
        }

        /// <summary>
        /// Inserts a new buffered note when imgID is 0 and returns its row ID from
        /// last_insert_rowid. Otherwise it updates row imgID and returns imgID through the trailing
        /// select. A failure is logged and gives 0; a null bytes array also gives 0, because
        /// bytes.Length throws inside the try.
        /// </summary>
        public int UpdatePictureNote(IContext context, int imgID, int activityID, long routeCheckPointID, string description, string imageFileName, int imageType, byte[] bytes) {
            String strSQL;
            if (imgID == 0) {
                // A new note gets the current time as both DateCreated and DateModified. An update
                // leaves DateCreated and ImageFileName as they were.
                strSQL = "insert into {0} ({1}, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData) values ({2}, @DateModified, @DateModified, @Description, @ImageType, @ImageFileName, @ImageLen, @ImageData);select last_insert_rowid();";
            } else {
                strSQL = "update {0} set DateModified = @DateModified, Description = @Description, ImageType = @ImageType, ImageLen = @ImageLen, ImageData = @ImageData where ID = {3};select {3};";
            }

            // {0} becomes the buffer table, {1} its key column, {2} the checkpoint or activity ID
            // and {3} imgID. All are numbers or fixed names formatted into the SQL.
            if (routeCheckPointID != 0) {
                strSQL = string.Format(strSQL, "BF_GT_Route_CheckPoint_Note", "RouteCheckPointID", routeCheckPointID, imgID);
            } else {
                strSQL = string.Format(strSQL, "BF_Activity_Note", "Activity_ID", activityID, imgID);
            }

            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    object result = conn.ExecuteScalar(strSQL,
                                                      new SqliteParameter("@DateModified", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                                                      new SqliteParameter("@Description", description),
                                                      new SqliteParameter("@ImageFileName", imageFileName),
                                                      new SqliteParameter("@ImageType", imageType),
                                                      new SqliteParameter("@ImageLen", bytes.Length),
                                                      new SqliteParameter("ImageData", DbType.Binary, bytes.Length, ParameterDirection.Input, false, 0, 0, null, DataRowVersion.Current, bytes));
                    // A null or DBNull scalar falls through to 0, the same value a failure
                    // returns.
                    if ((result != null) && (result != DBNull.Value)){
                        return Convert.ToInt32(result);
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.UpdatePictureNote");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return 0;
        }

        /// <summary>
        /// Removes one buffered note by ID from the checkpoint or activity buffer, chosen by
        /// routeCheckPointId. activityId does not enter the query. The committed tables change only
        /// when SaveActivityCache runs.
        /// </summary>
        public void DeletePictureNote(IContext context, int activityId, long routeCheckPointId, int id) {
            String strSQL;
            if (routeCheckPointId != 0) {
                strSQL = "delete from BF_GT_Route_CheckPoint_Note where ID = @ID";
            } else {
                strSQL = "delete from BF_Activity_Note where ID = @ID";
            }
            SqliteParameter param = new SqliteParameter("@ID", id);
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    conn.ExecuteNonQuery(strSQL, param);
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.DeletePictureNote");
            } finally {
                conn.Close();
                conn.Dispose();
            }
        }

		/// <summary>
		/// Reads every committed activity note into a table named ActivityNote for the upload, with
		/// the image bytes taken from column 7 (ImageData). On failure the rows read so far are
		/// returned, and the upload goes on with them.
		/// </summary>
		private DataTable GetActivityNotes(IContext context) {
			string strSQL = @"select  Activity_ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                           from    Activity_Note";

			DataTable table = new DataTable();
			table.TableName = "ActivityNote";
			table.Columns.Add("Activity_ID", Type.GetType("System.Int32"));
			table.Columns.Add("DateCreated", Type.GetType("System.String"));
			table.Columns.Add("DateModified", Type.GetType("System.String"));
			table.Columns.Add("Description", Type.GetType("System.String"));
			table.Columns.Add("ImageType", Type.GetType("System.Int32"));
			table.Columns.Add("ImageFileName", Type.GetType("System.String"));
			table.Columns.Add("ImageLen", Type.GetType("System.Int32"));
			table.Columns.Add("ImageData", typeof(byte[]));

			DBConnect conn = new DBConnect(context);
			try {
				if (conn.Open()) {
					using (SqliteDataReader reader = conn.ExecuteReader(strSQL)) {
						while (reader.Read()){
							DataRow row = table.NewRow();
							row["Activity_ID"] = reader["Activity_ID"];
							row["DateCreated"] = reader["DateCreated"];
							row["DateModified"] = reader["DateModified"];
							row["Description"] = reader["Description"];
							row["ImageType"] = reader["ImageType"];
							row["ImageFileName"] = reader["ImageFileName"];
							row["ImageLen"] = reader["ImageLen"];
							byte[] image = conn.GetBytes(reader, 7);
							if (image != null){
								row["ImageData"] = image;
							}
							table.Rows.Add(row);
						}
					}
				}
			} catch (System.Exception ex) {
				conn.LogException(ex, "ActivityDataSet.GetActivityNotes");
			} finally {
				conn.Close();
				conn.Dispose();
			}
			return table;
		}

        /// <summary>
        /// Reads every committed checkpoint note into a table named GT_Route_CheckPoint_Note for
        /// the upload. It uses the same column layout as the activity notes, keyed by
        /// RouteCheckPointID, and returns partial results on failure.
        /// </summary>
        private DataTable GetCheckpointNotes(IContext context) {
            string strSQL = @"select  RouteCheckPointID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                           from    GT_Route_CheckPoint_Note";

            DataTable table = new DataTable();
            table.TableName = "GT_Route_CheckPoint_Note";
            table.Columns.Add("RouteCheckPointID", Type.GetType("System.Int64"));
            table.Columns.Add("DateCreated", Type.GetType("System.String"));
            table.Columns.Add("DateModified", Type.GetType("System.String"));
            table.Columns.Add("Description", Type.GetType("System.String"));
            table.Columns.Add("ImageType", Type.GetType("System.Int32"));
            table.Columns.Add("ImageFileName", Type.GetType("System.String"));
            table.Columns.Add("ImageLen", Type.GetType("System.Int32"));
            table.Columns.Add("ImageData", typeof(byte[]));

            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    using (SqliteDataReader reader = conn.ExecuteReader(strSQL)) {
                        while (reader.Read()){
                            DataRow row = table.NewRow();
                            row["RouteCheckPointID"] = reader["RouteCheckPointID"];
                            row["DateCreated"] = reader["DateCreated"];
                            row["DateModified"] = reader["DateModified"];
                            row["Description"] = reader["Description"];
                            row["ImageType"] = reader["ImageType"];
                            row["ImageFileName"] = reader["ImageFileName"];
                            row["ImageLen"] = reader["ImageLen"];
                            byte[] image = conn.GetBytes(reader, 7);
                            if (image != null){
                                row["ImageData"] = image;
                            }
                            table.Rows.Add(row);
                        }
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.GetCheckpointNotes");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return table;
        }

        /// <summary>
        /// Reads every committed signature for the upload. The table uses Content* column names,
        /// sets ContentType to image/png on every row and does not carry the Signature text.
        /// ImageData is column 2 of the select.
        /// </summary>
        private DataTable GetCheckpointSigns(IContext context) {
            string strSQL = @"select  RouteCheckPointID, ImageLen, ImageData
                           from    GT_Route_CheckPoint_Sign";

            DataTable table = new DataTable();
            table.TableName = "GT_Route_CheckPoint_Sign";
            table.Columns.Add("RouteCheckPointID", Type.GetType("System.Int64"));
            table.Columns.Add("ContentType", Type.GetType("System.String"));
            table.Columns.Add("ContentLen", Type.GetType("System.Int32"));
            table.Columns.Add("ContentData", typeof(byte[]));

            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    using (SqliteDataReader reader = conn.ExecuteReader(strSQL)) {
                        while (reader.Read()) {
                            DataRow row = table.NewRow();
                            row["RouteCheckPointID"] = reader["RouteCheckPointID"];
							row["ContentType"] = "image/png";

                            row["ContentLen"] = reader["ImageLen"];
                            byte[] image = conn.GetBytes(reader, 2);
                            if (image != null) {
                                row["ContentData"] = image;
                            }
                            table.Rows.Add(row);
                        }
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.GetCheckpointSigns");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return table;
        }

        /// <summary>
        /// Empties the three committed note and signature tables in one transaction. Errors are
        /// logged only when context is non-null and never reach the caller.
        /// </summary>
        public void DeleteActivityNotes(IContext context){
            string strSQL = @"
                begin transaction;
                delete  from Activity_Note;
                delete  from GT_Route_CheckPoint_Note;
				delete  from GT_Route_CheckPoint_Sign;
                commit;
            ";
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    conn.ExecuteNonQuery(strSQL);
                }
            } catch (System.Exception ex) {
                if (context != null) {
                    context.LogDebug("Error in ActivityDataSet.DeleteActivityNotes: " + ex.ToString());
                    conn.LogException(ex, "ActivityDataSet.DeleteActivityNotes");
                }
            } finally {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Starts an edit session. It empties the checkpoint buffers, or the activity note buffer,
        /// and copies in the committed rows of the one checkpoint or activity. Since the buffers
        /// are emptied wholesale, only one checkpoint and one activity can be buffered at a time.
        /// </summary>
        public void CreateActivityCache(IContext context, int activityID, long routeCheckPointID){
            string strSQL;
            if (routeCheckPointID != 0) {
                strSQL = string.Format(@"
                    begin transaction;

                    delete  from BF_GT_Route_CheckPoint_Note;
					delete  from BF_GT_Route_CheckPoint_Sign;

                    insert  into BF_GT_Route_CheckPoint_Note (RouteCheckPointID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  RouteCheckPointID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    GT_Route_CheckPoint_Note
                    where   RouteCheckPointID = {0};

                    insert  into BF_GT_Route_CheckPoint_Sign (RouteCheckPointID, Signature, ImageLen, ImageData)
                    select  RouteCheckPointID, Signature, ImageLen, ImageData
                    from    GT_Route_CheckPoint_Sign
                    where   RouteCheckPointID = {0};

                    commit;
                ", routeCheckPointID);
            } else {
                strSQL = string.Format(@"
                    begin transaction;

                    delete  from BF_Activity_Note;

                    insert  into BF_Activity_Note (Activity_ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  Activity_ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    Activity_Note
                    where   Activity_ID = {0};

                    commit;
                ", activityID);
            }
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    conn.ExecuteNonQuery(strSQL);
                }
            } catch (System.Exception ex) {
                if (context != null) {
                    context.LogDebug("Error in ActivityDataSet.CreateActivityCache: " + ex.ToString());
                    conn.LogException(ex, "ActivityDataSet.CreateActivityCache");
                }
            } finally {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Ends an edit session. In one transaction it replaces the committed rows of that
        /// checkpoint or activity with the buffered ones, then empties the buffers. Buffered rows
        /// for any other key are discarded, not saved.
        /// </summary>
        public void SaveActivityCache(IContext context, int activityID, long routeCheckPointID){
            string strSQL;
            if (routeCheckPointID != 0) {
                strSQL = string.Format(@"
                    begin transaction;

                    delete  from GT_Route_CheckPoint_Note where RouteCheckPointID = {0};
                    delete  from GT_Route_CheckPoint_Sign where RouteCheckPointID = {0};

                    insert  into GT_Route_CheckPoint_Note (RouteCheckPointID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  RouteCheckPointID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    BF_GT_Route_CheckPoint_Note
                    where   RouteCheckPointID = {0};

					insert  into GT_Route_CheckPoint_Sign (RouteCheckPointID, Signature, ImageLen, ImageData)
                    select  RouteCheckPointID, Signature, ImageLen, ImageData
                    from    BF_GT_Route_CheckPoint_Sign
                    where   RouteCheckPointID = {0};

                    delete  from BF_GT_Route_CheckPoint_Note;
					delete  from BF_GT_Route_CheckPoint_Sign;

                    commit;
                ", routeCheckPointID);
            } else {
                strSQL = string.Format(@"
                    begin transaction;

                    delete  from Activity_Note where Activity_ID = {0};

                    insert  into Activity_Note (Activity_ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData)
                    select  Activity_ID, DateCreated, DateModified, Description, ImageType, ImageFileName, ImageLen, ImageData
                    from    BF_Activity_Note
                    where   Activity_ID = {0};

                    delete  from BF_Activity_Note;

                    commit;
                ", activityID);
            }
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    conn.ExecuteNonQuery(strSQL);
                }
            } catch (System.Exception ex) {
                if (context != null) {
                    context.LogDebug("Error in ActivityDataSet.SaveActivityCache: " + ex.ToString());
                    conn.LogException(ex, "ActivityDataSet.SaveActivityCache");
                }
            } finally {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Cancels an edit session by emptying the buffer tables, leaving the committed rows as
        /// they were. The ID arguments have no placeholder in the SQL and do not affect it.
        /// </summary>
        public void DeleteActivityCache(IContext context, int activityID, long routeCheckPointID){
            string strSQL;
            if (routeCheckPointID != 0) {
				strSQL = string.Format(@"
                    begin transaction;

                    delete  from BF_GT_Route_CheckPoint_Note;
					delete  from BF_GT_Route_CheckPoint_Sign;

                    commit;
                ", routeCheckPointID);
            } else {
                strSQL = string.Format(@"
                    begin transaction;

                    delete  from BF_Activity_Note;

                    commit;
                ", activityID);
            }
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    conn.ExecuteNonQuery(strSQL);
                }
            } catch (System.Exception ex) {
                if (context != null) {
                    context.LogDebug("Error in ActivityDataSet.DeleteActivityCache: " + ex.ToString());
                    conn.LogException(ex, "ActivityDataSet.DeleteActivityCache");
                }
            } finally {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Returns the image bytes of one buffered note, chosen by routeCheckPointId as in
        /// DeletePictureNote, or null when the row is missing or the read fails.
        /// </summary>
        public byte[] GetImageData(IContext context, int activityId, long routeCheckPointId, int id) {
            String strSQL;
            if (routeCheckPointId != 0) {
                strSQL = "select ImageData from BF_GT_Route_CheckPoint_Note where ID = @ID";
            } else {
                strSQL = "select ImageData from BF_Activity_Note where ID = @ID";
            }
            SqliteParameter param = new SqliteParameter("@ID", id);
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    using (SqliteDataReader reader = conn.ExecuteReader(strSQL, param)){
                        if (reader.Read()) {
                            return conn.GetBytes(reader, 0);
                        }
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.GetImageData");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return null;
        }


        /// <summary>
        /// Returns the first activity with that ID, or null when there is none.
        /// </summary>
        public DataRow GetActivityRow(int activityID){
            DataRow[] rows = TActivity.Select("Activity_ID = " + activityID.ToString());
            if (rows.Length != 0){
                return rows[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the first checkpoint row with that RouteCheckPointID, or null when there is
        /// none.
        /// </summary>
        public DataRow GetRouteCheckPointRow(long routeCheckPointId){
            DataRow[] rows = TGTRoute_CheckPoint.Select("RouteCheckPointID = " + routeCheckPointId.ToString());
            if (rows.Length != 0){
                return rows[0];
            }
            return null;
        }

        /// <summary>
        /// True only for an existing activity whose Post_CAT is not 1 and whose assignment name,
        /// compared in lower case, is self_initiated.
        /// </summary>
        public bool IsSelfInitiatedActivity(int activityID){
            DataRow row = GetActivityRow(activityID);
            return ((row != null)
               && (row["Post_CAT"].ToString() != "1")
               && (Global.g_InitialInfo.GetAssignmentName(Convert.ToInt32(row["Assignment_ID"])).ToLower() == "self_initiated"));
        }

		/// <summary>
		/// Checks the committed signature table, not the buffer. A row whose Signature renders as
		/// non-empty counts as signed; a missing row, a null Signature or an error counts as not
		/// signed.
		/// </summary>
		public bool IsSigned(IContext context, long routeCheckPointId) {
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    string strSQL = "select Signature from GT_Route_CheckPoint_Sign where RouteCheckPointID = @RouteCheckPointID";
                    object result = conn.ExecuteScalar(strSQL, new SqliteParameter("@RouteCheckPointID", routeCheckPointId));
                    if ((result != null) && result.ToString() != ""){
                        return true;
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.IsSigned");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Reads the signature text from the buffer table, so it reflects the edit in progress.
        /// Returns null when there is no buffered row or the read fails.
        /// </summary>
        public string GetSignature(IContext context, long routeCheckPointId) {
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    string strSQL = "select Signature from BF_GT_Route_CheckPoint_Sign where RouteCheckPointID = @RouteCheckPointID";
                    object result = conn.ExecuteScalar(strSQL, new SqliteParameter("@RouteCheckPointID", routeCheckPointId));
                    if ((result != null)) {
                        return result.ToString();
                    }
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.UpdateSignature");
            } finally {
                conn.Close();
                conn.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Writes the signature into the buffer table with insert or replace, so a row that
        /// conflicts on the table's unique key is replaced. A null image stores ImageLen 0. The
        /// signature reaches the committed table only through SaveActivityCache.
        /// </summary>
        public void UpdateSignature(IContext context, long routeCheckPointId, string signature, byte[] image) {
            DBConnect conn = new DBConnect(context);
            try {
                if (conn.Open()) {
                    int imageLen = 0;
                    if (null != image) {
                        imageLen = image.Length;
                    }
                    string strSQL = "insert or replace into BF_GT_Route_CheckPoint_Sign (RouteCheckPointID, Signature, ImageLen, ImageData) values (@RouteCheckPointID, @Signature, @ImageLen, @ImageData)";
                    conn.ExecuteNonQuery(strSQL,
                                         new SqliteParameter("@RouteCheckPointID", routeCheckPointId),
                                         new SqliteParameter("@Signature", signature),
                                         new SqliteParameter("@ImageLen", imageLen),
                                         new SqliteParameter("@ImageData", image));
                }
            } catch (System.Exception ex) {
                conn.LogException(ex, "ActivityDataSet.UpdateSignature");
            } finally {
                conn.Close();
                conn.Dispose();
            }
        }
        #endregion
    }
}
