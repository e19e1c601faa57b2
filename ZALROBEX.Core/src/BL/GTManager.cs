/*
 * Static business logic over shared in-memory data: Global.g_Activity holds the activity and
 * route-checkpoint tables, Global.g_InitialInfo holds the shift, checkpoint, checklist and user
 * lookup tables, and Global.g_ActivityList is a row view that mixes route header rows and
 * checkpoint rows in display order. Readers such as GetActivityData and GetCheckPointData turn
 * rows into ActivityData objects, and writers such as UpdateActivity and UpdateNotes edit rows in
 * place. UpdateSkipReason, CompleteCheckPoint and EndRoute also save and then clear
 * g_ActivityList. A barcode runs through ProcessBarcodeScan into GetActiveRouteInfo, which finds
 * the matching checkpoint, and is then either completed directly or handed to the activity context
 * for editing. No member locks, so every caller, including the background task started by
 * EndRoute, works on the same global state.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace ZALROBEX.Core.BL
{
    /// <summary>
    /// Every member is static, so all callers share the same Global data sets. Most methods assume
    /// Global.g_Activity and Global.g_InitialInfo are already loaded: only SyncActivity creates
    /// g_Activity when it is null, and GetSkipReasonForCheckPoint is the only method that checks
    /// it.
    /// </summary>
    public class GTManager
    {
        /// <summary>
        /// Process-wide flag. Within this class only ProcessBarcodeScan writes it, setting it to
        /// true when it opens the editor for a scanned checkpoint, and nothing here clears it.
        /// </summary>
        private static bool _isActivityEditting = false;
        public static bool IsActivityEditting
        {
            get
            {
                return _isActivityEditting;
            }
            set
            {
                _isActivityEditting = value;
            }
        }

        /// <summary>
        /// The GTService call is wrapped in a ServiceProvider that is disposed as soon as the call
        /// returns. The boolean result is passed through unchanged.
        /// </summary>
        public static bool UpdateScheduleByShiftTemplate(IContext context, int shiftTemplateId)
        {
            using (ServiceProvider sp = new ServiceProvider())
            {
                GTService service = new GTService(sp);
                return service.UpdateScheduleByShiftTemplate(context, shiftTemplateId);
            }
        }

        /// <summary>
        /// Alerts are deleted locally before anything else. A fresh ServiceProvider then drives the
        /// overload below with upload always on, download only when bDownload is true, and Action
        /// 0.
        /// </summary>
        public static bool SyncActivity(IContext context, bool bDownload)
        {
            DAL.AlertData.DeleteAlerts(context);
            using (ServiceProvider sp = new ServiceProvider())
            {
                return SyncActivity(context, sp, true, bDownload, 0);
            }
        }
        /// <summary>
        /// Creates Global.g_Activity on first use and runs the upload and download through it. Save
        /// is called whether or not Update reports success, so the data set is written even when
        /// false is returned.
        /// </summary>
        public static bool SyncActivity(IContext context, ServiceProvider sp, bool bUpload, bool bDownload, int Action)
        {
            context.LogDebug("Sync Activity");
            if (Global.g_Activity == null)
            {
                Global.g_Activity = new ActivityDataSet(context);
            }
            GTService service = new GTService(sp);
            bool bSuccess = Global.g_Activity.Update(context, service, bUpload, bDownload, Action);
            Global.g_Activity.Save();
            return bSuccess;
        }

        /// <summary>
        /// Builds a two-column lookup table, StatusName text and StatusID Int32, with one row per
        /// status in the fixed order Scheduled, Completed, Skipped, InProgress, Missed. Names come
        /// from the enum's ToString, so renaming an enum member changes the text shown.
        /// </summary>
        public static DataTable GetCheckPointStatusData()
        {
            DataTable checkPointStatusTable = new DataTable();
            checkPointStatusTable.Columns.Add("StatusName");
            checkPointStatusTable.Columns.Add("StatusID", Type.GetType("System.Int32"));

            DataRow r = checkPointStatusTable.NewRow();
            r["StatusName"] = enumCheckPointStatus.Scheduled.ToString();
            r["StatusID"] = (int)enumCheckPointStatus.Scheduled;
            checkPointStatusTable.Rows.Add(r);
            r = checkPointStatusTable.NewRow();
            r["StatusName"] = enumCheckPointStatus.Completed.ToString();
            r["StatusID"] = (int)enumCheckPointStatus.Completed;
            checkPointStatusTable.Rows.Add(r);

            r = checkPointStatusTable.NewRow();
            r["StatusName"] = enumCheckPointStatus.Skipped.ToString();
            r["StatusID"] = (int)enumCheckPointStatus.Skipped;
            checkPointStatusTable.Rows.Add(r);

            r = checkPointStatusTable.NewRow();
            r["StatusName"] = enumCheckPointStatus.InProgress.ToString();
            r["StatusID"] = (int)enumCheckPointStatus.InProgress;
            checkPointStatusTable.Rows.Add(r);

            r = checkPointStatusTable.NewRow();
            r["StatusName"] = enumCheckPointStatus.Missed.ToString();
            r["StatusID"] = (int)enumCheckPointStatus.Missed;
            checkPointStatusTable.Rows.Add(r);

            return checkPointStatusTable;
        }

        /// <summary>
        /// True only when the activity exists and its first matching row has Post_CAT equal to "1".
        /// Elsewhere in this class, Post_CAT "0", empty or null marks a non-route activity.
        /// </summary>
        public static bool IsRoute(int activityID)
        {
            DataRow[] rows = Global.g_Activity.TActivity.Select("Activity_ID=" + activityID.ToString());
            return rows.Length > 0 && rows[0]["Post_CAT"].ToString() == "1";
        }
        /// <summary>
        /// Returns null when either the activity or the route checkpoint row is missing. The start
        /// is the current time when hasActualTime is true or no CPActualStartTime is stored;
        /// otherwise the stored value is used. Either way it is converted to client time with the
        /// site offset.
        /// </summary>
        public static ActivityData GetCheckPointData(int activityID, long routeCheckPointID, bool hasActualTime)
        {
            if (Global.g_Activity.TActivity.Select("Activity_ID=" + activityID.ToString()).Length == 0)
            {
                return null;
            }

            DataRow[] checkPointRows = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + routeCheckPointID.ToString());
            if (checkPointRows.Length == 0)
            {
                return null;
            }

            DataRow r = checkPointRows[0];
            ActivityData data = new ActivityData();
            data.Type = r["CheckPointTypeName"].ToString();
            DateTime startTime;
            if (hasActualTime || r["CPActualStartTime"] == DBNull.Value)
            {
                startTime = DateTime.Now;
            }
            else
            {
                startTime = Convert.ToDateTime(r["CPActualStartTime"]);
            }
            data.StartDate = TimeZoneHelper.GetClientTimeFromServerTime(startTime, Global.AppState.SiteTimeZoneOffset);
            // The end is not read directly. The time-of-day gap between CheckPointActualEndTime
            // and CheckPointActualStartTime is added to the chosen start, wrapping by 24 hours
            // when negative. Example: stored 23:30 to 00:15 gives -23.25 hours, wrapped to 0.75,
            // so a start of 10:00 yields 10:45.
            if (r["CheckPointActualEndTime"] != DBNull.Value && Convert.ToDateTime(r["CheckPointActualEndTime"]) != DateTime.MinValue)
            {
                TimeSpan timeSpan = Convert.ToDateTime(r["CheckPointActualEndTime"]).TimeOfDay - Convert.ToDateTime(r["CheckPointActualStartTime"]).TimeOfDay;
                if (timeSpan.TotalHours < 0)
                {
                    timeSpan += new TimeSpan(24, 0, 0);
                }
                DateTime endTime = startTime.AddHours(timeSpan.TotalHours);
                data.EndDate = TimeZoneHelper.GetClientTimeFromServerTime(endTime, Global.AppState.SiteTimeZoneOffset);
            }
            // A missing status, a "0" status and the Scheduled status are all reported as
            // InProgress. Any other stored code passes through unchanged.
            if (r["CheckPointStatus"] == DBNull.Value || r["CheckPointStatus"].ToString().Trim() == "0")
                data.Status = (int)enumCheckPointStatus.InProgress;
            else
            {
                if (Convert.ToInt32(r["CheckPointStatus"]) == (int)enumCheckPointStatus.Scheduled)
                {
                    data.Status = (int)enumCheckPointStatus.InProgress;
                }
                else
                { 
                    data.Status = Convert.ToInt32(r["CheckPointStatus"]); 
                }
            }

            return data;
        }
        /// <summary>
        /// Returns data for the first row of the activity whose POST_CAT is "0", so a route
        /// activity gives null. Post_Actual_Start_Time must hold a value, because it is converted
        /// without a DBNull check. When Post_Date is null, the start time's own date serves as the
        /// post date.
        /// </summary>
        public static ActivityData GetActivityData(int activityID)
        {
            DataRow[] activityRows = Global.g_Activity.TActivity.Select("Activity_ID=" + activityID.ToString());
            foreach (DataRow r in activityRows)
            {
                if (r["POST_CAT"].ToString() == "0")
                {
                    ActivityData data = new ActivityData();

                    data.Type = Global.g_InitialInfo.GetAssignmentName(Convert.ToInt32(r["Assignment_ID"]));
                    data.Status = Convert.ToInt32(r["Post_Status"]);

                    DateTime date;
                    DateTime time = Convert.ToDateTime(r["Post_Actual_Start_Time"]);
                    if (r["Post_Date"] != DBNull.Value)
                    {
                        date = Convert.ToDateTime(r["Post_Date"]);
                    }
                    else
                    {
                        date = time.Date;
                    }

                    // Looks for the shift that contains the start time on the post date;
                    // TimeBetween returns 0 for a match. If no shift matches, shiftStart and
                    // shiftEnd keep the last shift row's values, or the bare post date when there
                    // are no shift rows.
                    DateTime dtNow = date + time.TimeOfDay;
                    DateTime shiftStart = date;
                    DateTime shiftEnd = date;

                    foreach (DataRow shiftRow in Global.g_InitialInfo.TShift.Rows)
                    {
                        shiftStart = date + Convert.ToDateTime(shiftRow["Shift_From"]).TimeOfDay;
                        shiftEnd = date + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay;
                        if (TimeBetween(dtNow, shiftStart, shiftEnd) == 0)
                            break;
                    }

                    DateTime shiftDate;
                    // A start earlier than the matched shift's start belongs to the next calendar
                    // day. Example: night shift 19:00-07:00, post date D, start 02:00. TimeBetween
                    // matches, 02:00 is before D 19:00, so the start date becomes D+1.
                    if (dtNow >= shiftStart)
                    {
                        shiftDate = date;
                    }
                    else
                    {
                        shiftDate = date.AddDays(1);
                    }

                    // The date comes from the shift logic and only the time of day comes from the
                    // client-converted start. Any date change caused by the offset conversion is
                    // therefore discarded.
                    DateTime startDateTime = Helper.TimeZoneHelper.GetClientTimeFromServerTime(time, Core.Global.AppState.SiteTimeZoneOffset);
                    data.StartDate = CombineDateTime(shiftDate, startDateTime);

                    if (r["Post_Actual_End_Time"] != DBNull.Value)
                    {
                        DateTime endTime = Convert.ToDateTime(r["Post_Actual_End_Time"]);
                        // The end is placed with the same rule as the start: its time of day on
                        // the post date is compared with the matched shift's start.
                        if (date + endTime.TimeOfDay >= shiftStart)
                        {
                            shiftDate = date;
                        }
                        else
                        {
                            shiftDate = date.AddDays(1);
                        }

                        DateTime endDateTime = Helper.TimeZoneHelper.GetClientTimeFromServerTime(endTime, Core.Global.AppState.SiteTimeZoneOffset);
                        data.EndDate = CombineDateTime(shiftDate, endDateTime);
                    }

                    // The second pass uses a fixed day one day after DateTime.MinValue, so
                    // TimeBetween can move Start back a day without going below MinValue. It finds
                    // the shift that contains the current clock time. ShiftTime then records where
                    // the activity's start falls against that shift: 0 inside, -1 before, 1 after.
                    DateTime dt = System.DateTime.MinValue.AddDays(1);
                    dtNow = dt + DateTime.Now.TimeOfDay;
                    shiftStart = dt + DateTime.Now.TimeOfDay;
                    shiftEnd = dt + DateTime.Now.TimeOfDay;

                    foreach (DataRow shiftRow in Global.g_InitialInfo.TShift.Rows)
                    {
                        shiftStart = dt + Convert.ToDateTime(shiftRow["Shift_From"]).TimeOfDay;
                        shiftEnd = dt + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay;
                        if (TimeBetween(dtNow, shiftStart, shiftEnd) == 0)
                            break;
                    }
                    dtNow = dt + Convert.ToDateTime(r["Post_Actual_Start_Time"]).TimeOfDay;
                    data.ShiftTime = TimeBetween(dtNow, shiftStart, shiftEnd);

                    return data;
                }
            }

            return null;
        }
        /// <summary>
        /// A nonzero routeCheckPointID selects the route checkpoint row; zero selects the activity
        /// row. The result joins Note and AddNote through TextHelper.ConcatNotes, or is empty when
        /// no row is found.
        /// </summary>
        public static string GetNotes(int activityID, long routeCheckPointID)
        {
            DataRow r;
            if (routeCheckPointID != 0)
            {
                r = Global.g_Activity.GetRouteCheckPointRow(routeCheckPointID);
            }
            else
            {
                r = Global.g_Activity.GetActivityRow(activityID);
            }

            string notes = "";

            if (r != null)
            {
                notes = Helper.TextHelper.ConcatNotes(r["Note"].ToString(), r["AddNote"].ToString());
            }

            return notes;
        }
        /// <summary>
        /// Picks the row the same way as GetNotes. New text goes into AddNote only, never into
        /// Note, and the stored value gains a leading newline on every call. A missing row is
        /// ignored.
        /// </summary>
        public static void UpdateNotes(int activityID, long routeCheckPointID, string notes)
        {
            DataRow r;
            if (routeCheckPointID != 0)
            {
                r = Global.g_Activity.GetRouteCheckPointRow(routeCheckPointID);
            }
            else
            {
                r = Global.g_Activity.GetActivityRow(activityID);
            }
            if (r != null)
            {
                r["AddNote"] = "\n" + Helper.TextHelper.ConcatNotes(r["AddNote"].ToString(), notes);
            }
        }

        /// <summary>
        /// Writes the location text and section on the activity row only. An unknown activity is
        /// ignored without error.
        /// </summary>
        public static void UpdateLocationInfo(int activityID, int locationSectionID, string locationStr)
        {
            DataRow r = Global.g_Activity.GetActivityRow(activityID);
            if (r != null)
            {
                r["LocationStr"] = locationStr;
                r["LocationSectionID"] = locationSectionID;
            }
        }

        /// <summary>
        /// A null location clears LayerId, Lat and Lng together. Otherwise each column is set from
        /// its nullable value, or cleared to DBNull when that value is empty. GetCheckpointInfo
        /// reads these columns and may fall back to the master checkpoint when both coordinates end
        /// up 0.
        /// </summary>
        public static void UpdateMapLocation(long routeCheckPointID, MapLocation location)
        {
            DataRow r = Global.g_Activity.GetRouteCheckPointRow(routeCheckPointID);
            if (r == null)
                return;

            if (location != null)
            {
                if (location.LayerId.HasValue)
                {
                    r["LayerId"] = location.LayerId;
                }
                else
                {
                    r["LayerId"] = DBNull.Value;
                }
                if (location.Lat.HasValue)
                {
                    r["Lat"] = location.Lat;
                }
                else
                {
                    r["Lat"] = DBNull.Value;
                }
                if (location.Lng.HasValue)
                {
                    r["Lng"] = location.Lng;
                }
                else
                {
                    r["Lng"] = DBNull.Value;
                }
            }
            else
            {
                r["LayerId"] = DBNull.Value;
                r["Lat"] = DBNull.Value;
                r["Lng"] = DBNull.Value;
            }
        }

        /// <summary>
        /// sectionId both selects what to check and reports what failed. 0 checks everything, -1
        /// only the activity fields, -3 only the location form and -2 only the checklist; any other
        /// value skips every check and returns true. On a form failure it is set to -3 or -2.
        /// status starts as Scheduled and takes Post_Status only when the activity fields are
        /// checked.
        /// </summary>
        public static bool ValidateActivity(IContext context, int activityID, long routeCheckPointID, ref int sectionId, out int status)
        {
            status = (int)enumCheckPointStatus.Scheduled;

            if ((sectionId == 0 || sectionId == -1))
            {
                // RowFilter is set on the table's shared DefaultView and left in place. Any other
                // reader of TActivity.DefaultView sees only this activity afterwards.
                DataView dataView = Global.g_Activity.TActivity.DefaultView;
                dataView.RowFilter = "Activity_ID = " + activityID.ToString();
                if (dataView.Count == 0)
                {
                    context.ShowError(string.Format("Invalid activity - {0}", activityID));
                    return false;
                }

                DataRowView rowView = dataView[0];

                string POST_CAT = rowView["Post_CAT"].ToString();
                // A non-route activity needs a post date. When both actual times are set, its
                // start must not be later than its end, and it needs an Assignment_ID other than
                // -1.
                if (POST_CAT == "" || POST_CAT == "0")
                {
                    if (rowView["Post_Date"] == DBNull.Value ||
                        (rowView["Post_Actual_Start_Time"] != DBNull.Value && rowView["Post_Actual_End_Time"] != DBNull.Value &&
                            Convert.ToDateTime(rowView["Post_Actual_Start_Time"]) > Convert.ToDateTime(rowView["Post_Actual_End_Time"])))
                    {
                        context.ShowWarning(CoreRes.String.NoAvailShift);
                        return false;
                    }

                    if (rowView["Assignment_ID"].ToString() == "-1")
                    {
                        context.ShowWarning(CoreRes.String.NoAssignType);
                        return false;
                    }
                }
                if (rowView["Post_Status"] != DBNull.Value)
                    status = Convert.ToInt32(rowView["Post_Status"]);
            }

            // The location form is validated for a self-initiated activity opened without a
            // checkpoint, or for any checkpoint whose owner type is nonzero. The owner-type branch
            // builds the form from the route checkpoint. The other branch builds it from the
            // activity with checkpointId, which is 0 when no route checkpoint was given.
            bool bIsSelfInitiated = Global.g_Activity.IsSelfInitiatedActivity(activityID);
            int ownerType = 0;
            long checkpointId = 0;
            if (routeCheckPointID != 0)
            {
                checkpointId = GetCheckPointID(routeCheckPointID);
                ownerType = InspectionManager.GetCheckpointOwnerType(checkpointId);
            }
            if ((sectionId == 0 || sectionId == -3) && (bIsSelfInitiated && routeCheckPointID == 0 || ownerType != 0))
            {
                DFDataSet dcDFL;
                if (ownerType != 0)
                {
                    dcDFL = DFDataSet.FromLocationDataSet(context, activityID, routeCheckPointID, true);
                }
                else
                {
                    dcDFL = DFDataSet.FromLocationDataSet(context, activityID, checkpointId, false);
                }
                if (!dcDFL.ValidateRequiredFields(context, "Location"))
                {
                    sectionId = -3;
                    return false;
                }
            }

            // The checklist form is validated only for route checkpoints, with "Checklist" passed
            // as the section name to the required-field check.
            if (routeCheckPointID != 0)
            {
                if (sectionId == 0 || sectionId == -2)
                {
                    DFDataSet dcDFC = DFDataSet.FromChecklistDataSet(context, activityID, routeCheckPointID);

                    if (!dcDFC.ValidateRequiredFields(context, "Checklist"))
                    {
                        sectionId = -2;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Finds the post date, meaning the day the covering shift started, for a time range.
        /// Shifts are tried in TShift row order and the first fit is returned. The result is null
        /// when none fits, or when startDate is after an endDate that is set. An endDate of
        /// DateTime.MinValue means open-ended, and only the time of day of Shift_From and Shift_To
        /// is used.
        /// </summary>
        public static DateTime? GetPostDate(DateTime startDate, DateTime endDate)
        {
            DateTime shiftStart = startDate;
            DateTime shiftStartDay = startDate.Date;

            if (startDate <= endDate || endDate == DateTime.MinValue)
            {
                foreach (DataRow shiftRow in Global.g_InitialInfo.TShift.Rows)
                {
                    shiftStart = Convert.ToDateTime(shiftRow["Shift_From"]);
                    if (shiftStart.TimeOfDay <= Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay) //For day shift, e.g, 07:00 - 19:00
                    {
                        // Day shift with an end: both times must lie inside the shift on the
                        // start's date. Example: for 07:00-19:00, a range of 08:00 to 12:00 on D
                        // returns D, while 08:00 to 20:00 does not fit this shift.
                        if (endDate != DateTime.MinValue)
                        {
                            if (startDate.Date + shiftStart.TimeOfDay <= startDate &&
                                startDate.Date + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay >= endDate)
                            {
                                return startDate.Date;
                            }
                        }
                        else if (startDate.Date + shiftStart.TimeOfDay <= startDate && startDate.Date + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay >= startDate)
                        {
                            return startDate.Date;
                        }
                    }
                    else //For night shift, e.g, 19:00 - 07:00
                    {
                        // Night shift with an end. A start at or after the shift start on D needs
                        // an end by Shift_To on D+1 and returns D; for 19:00-07:00, 22:00 D to
                        // 05:00 D+1 gives D. A start before the shift start needs an end by
                        // Shift_To on D and returns the previous day; 01:00 to 06:00 on D gives
                        // D-1.
                        if (endDate != DateTime.MinValue)
                        {
                            if (shiftStartDay + shiftStart.TimeOfDay <= startDate)
                            {
                                if (shiftStartDay.AddDays(1) + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay >= endDate)
                                {
                                    return startDate.Date;
                                }
                            }
                            else if (shiftStartDay + shiftStart.TimeOfDay > startDate && shiftStartDay + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay >= endDate)
                            {
                                return startDate.Date.AddDays(-1);
                            }
                        }
                        else
                        {
                            // Open-ended night shift. A start after the shift start on D and no
                            // later than Shift_To on D+1 returns D. A start before both the shift
                            // start and Shift_To on D returns the previous day. Example: for
                            // 19:00-07:00, a start of 02:00 on D gives D-1.
                            if (shiftStartDay + shiftStart.TimeOfDay <= startDate && shiftStartDay.AddDays(1) + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay >= startDate)
                            {
                                if (startDate.Date + shiftStart.TimeOfDay >= startDate)
                                {
                                    return startDate.Date.AddDays(-1);
                                }
                                else
                                {
                                    return startDate.Date;
                                }
                            }
                            else if (shiftStartDay + shiftStart.TimeOfDay > startDate && shiftStartDay + Convert.ToDateTime(shiftRow["Shift_To"]).TimeOfDay > startDate)
                            {
                                if (startDate.Date + shiftStart.TimeOfDay >= startDate)
                                {
                                    return startDate.Date.AddDays(-1);
                                }
                                else
                                {
                                    return startDate.Date;
                                }

                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Writes edited times and status into the data set but does not save it. Returns false
        /// when the activity is unknown or when any step throws, in which case the exception is
        /// logged. data.StartDate must have a value, and an EndDate of DateTime.MinValue means no
        /// end was given.
        /// </summary>
        public static bool UpdateActivity(IContext context, int activityID, long routeCheckPointID, bool isNew, ActivityData data)
        {
            try
            {
                DataRow activityRow = Global.g_Activity.GetActivityRow(activityID);
                if (activityRow == null)
                {
                    return false;
                }

                activityRow["PostTimeChanged"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                activityRow["Updated"] = 0;

                // Non-route activity: Post_Date comes from GetPostDate. When no shift covers the
                // range, the stored date is left as it was; a new activity is then forced to
                // Scheduled, while an existing one keeps the edited status.
                if (activityRow["Post_CAT"] == DBNull.Value || activityRow["Post_CAT"].ToString() == "0")
                {
                    activityRow["Post_CAT"] = 0;
                    DateTime? postDate = GetPostDate(data.StartDate.Value, data.EndDate.Value);

                    if (postDate != null)
                    {
                        activityRow["Post_Date"] = postDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        activityRow["Post_Status"] = data.Status;
                    }
                    else
                    {
                        if (isNew)
                        {
                            activityRow["Post_Status"] = (int)enumCheckPointStatus.Scheduled;
                        }
                        else
                        {
                            activityRow["Post_Status"] = data.Status;
                        }
                    }

                    activityRow["Post_Actual_Start_Time"] = data.StartDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    if (data.EndDate.Value != DateTime.MinValue)
                        activityRow["Post_Actual_End_Time"] = data.EndDate.Value.ToString("yyyy-MM-dd HH:mm:ss");

                    // The first edit copies the actual start into the scheduled start and into
                    // Route_Start_Time. A missing scheduled end defaults to 30 minutes after the
                    // scheduled start, so 08:10:00 gives 08:40:00. NSchedule is set to 0 unless it
                    // already reads "1".
                    if (activityRow["Post_Start_Time"] == DBNull.Value)
                    {
                        activityRow["Post_Start_Time"] = activityRow["Post_Actual_Start_Time"];
                        activityRow["Route_Start_Time"] = activityRow["Post_Start_Time"];
                        activityRow["ScheduleTimeChanged"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    if (activityRow["Post_End_Time"] == DBNull.Value)
                        activityRow["Post_End_Time"] = Convert.ToDateTime(activityRow["Post_Start_Time"]).AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss");

                    if (activityRow["NSchedule"].ToString() != "1")
                    {
                        activityRow["NSchedule"] = 0;
                    }
                }
                else if (activityRow["Post_CAT"].ToString() == "1")
                {
                    // Route activity: the activity is marked as not self-initiated, and only the
                    // matching route checkpoint row is edited. CPActualStartTime keeps the raw
                    // edited start, while CheckPointActualStartTime goes through
                    // TimeZoneHelper.GetTimeOffset with Post_Date and Post_Start_Time, so both of
                    // those must be set.
                    activityRow["IsSelf_Initiated"] = false;
                    DataRow[] checkpointRows = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + routeCheckPointID.ToString());
                    if (checkpointRows.Length > 0)
                    {
                        checkpointRows[0]["Updated"] = 0;
                        checkpointRows[0]["CPActualStartTime"] = data.StartDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        checkpointRows[0]["CheckPointActualStartTime"] = TimeZoneHelper.GetTimeOffset(
                            Convert.ToDateTime(activityRow["Post_Date"]),
                            Convert.ToDateTime(activityRow["Post_Start_Time"]),
                            data.StartDate.Value).ToString("yyyy-MM-dd HH:mm:ss");

                        // A row with CheckPointCAT 1 is closed outright: the end defaults to now,
                        // the scheduled end is copied from the actual end, and the status becomes
                        // Completed. Other rows take the edited status, and store
                        // DateTime.MinValue when no end was given.
                        if (checkpointRows[0]["CheckPointCAT"] != DBNull.Value && Convert.ToInt32(checkpointRows[0]["CheckPointCAT"]) == 1) 
                        {
                            if (data.EndDate.Value != DateTime.MinValue)
                                checkpointRows[0]["CheckPointActualEndTime"] = TimeZoneHelper.GetTimeOffset(
                                Convert.ToDateTime(activityRow["Post_Date"]),
                                Convert.ToDateTime(activityRow["Post_Start_Time"]),
                                data.EndDate.Value).ToString("yyyy-MM-dd HH:mm:ss");
                            else
                                checkpointRows[0]["CheckPointActualEndTime"] = TimeZoneHelper.GetTimeOffset(
                                Convert.ToDateTime(activityRow["Post_Date"]),
                                Convert.ToDateTime(activityRow["Post_Start_Time"]),
                                DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                            checkpointRows[0]["CheckPointScheduledEndTime"] = checkpointRows[0]["CheckPointActualEndTime"];
                            checkpointRows[0]["CheckPointStatus"] = enumCheckPointStatus.Completed;
                        }
                        else
                        {
                            if (data.EndDate.Value != DateTime.MinValue)
                                checkpointRows[0]["CheckPointActualEndTime"] = TimeZoneHelper.GetTimeOffset(
                                Convert.ToDateTime(activityRow["Post_Date"]),
                                Convert.ToDateTime(activityRow["Post_Start_Time"]),
                                data.EndDate.Value).ToString("yyyy-MM-dd HH:mm:ss");
                            else
                                checkpointRows[0]["CheckPointActualEndTime"] = DateTime.MinValue;
                            checkpointRows[0]["CheckPointStatus"] = data.Status;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                context.LogException(ex, "GTManager.UpdateActivity");
                return false;
            }
        }

        /// <summary>
        /// Builds map data for one route from Global.g_ActivityList. Route rows of RowType 2, 3 or
        /// 31 supply the name, and the last non-empty one for this route wins. RowType 1 rows for
        /// the route become checkpoints in list order.
        /// </summary>
        public static CPsForOneRoute GetRouteCPsForMap(int routeId, int routeType, long routeCheckPointId)
        {
            CP defaultCP = null;
            List<CP> checkpoints = new List<CP>();

            string routeName = string.Empty;

            foreach (DataRowView rv in Global.g_ActivityList)
            {
                if (int.Parse(rv["RowType"].ToString()) == 2 || int.Parse(rv["RowType"].ToString()) == 3 || int.Parse(rv["RowType"].ToString()) == 31) //Route
                {
                    if (int.Parse(rv["RouteID"].ToString()) == routeId && rv["RouteName"] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(rv["RouteName"])))
                    {
                        routeName = rv["RouteName"].ToString();
                    }
                }

                if (int.Parse(rv["RowType"].ToString()) == 1)
                {
                    if (int.Parse(rv["RouteID"].ToString()) == routeId)
                    {
                        // For a checkpoint past Scheduled, the time shown is its actual start as
                        // HH:mm, taken from the route checkpoint table. Otherwise, or when that
                        // time is missing, the list row's scheduled start text is used as it is.
                        string actualStartTime = string.Empty;
                        if (DataHelper.GetCheckPointStatus(rv["CheckPointStatus"]) != enumCheckPointStatus.Scheduled)
                        {
                            DataRow[] checkpoints_Inner = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + rv["RouteCheckPointID"].ToString());
                            if (checkpoints_Inner.Length > 0)
                            {
                                if (checkpoints_Inner[0]["CPActualStartTime"] != DBNull.Value)
                                {
                                    actualStartTime = Convert.ToDateTime(checkpoints_Inner[0]["CPActualStartTime"]).ToString("HH:mm");
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(actualStartTime))
                        {
                            actualStartTime = rv["CheckPointScheduledStartTime"].ToString();
                        }

                        // Insert at Count appends to the list, and missing coordinates become 0.
                        // The entry whose RouteCheckPointID equals routeCheckPointId becomes
                        // DefaultCP, which stays null when none matches.
                        checkpoints.Insert(checkpoints.Count, new CP()
                        {
                            CPName = rv["CheckPointName"].ToString(),
                            CPScheduledDT = actualStartTime,
                            CPLocation = rv["LocationStr"].ToString(),
                            CPLat = Convert.ToDouble(rv["CheckPointLat"] == DBNull.Value ? 0 : rv["CheckPointLat"]),
                            CPLng = Convert.ToDouble(rv["CheckPointLng"] == DBNull.Value ? 0 : rv["CheckPointLng"]),
                            CPStatus = DataHelper.GetCheckPointStatus(rv["CheckPointStatus"]),
                            RouteCheckPointID = Convert.ToInt64(rv["RouteCheckPointID"])
                        });

                        if (routeCheckPointId == Convert.ToInt64(rv["RouteCheckPointID"]))
                        {
                            defaultCP = checkpoints[checkpoints.Count - 1];
                        }
                    }
                }
            }

            return new CPsForOneRoute()
            {
                RouteName = routeName,
                RouteType = (enumRouteType)routeType,
                DefaultCP = defaultCP,
                CPList = checkpoints
            };
        }

        /// <summary>
        /// Returns null only when Global.g_Activity is not loaded. SkipReasonID stays -1 when the
        /// route checkpoint has no stored reason, and only the first matching row is read. The
        /// checkpoint name is filled only when the master checkpoint row is found.
        /// </summary>
        public static SkipReason GetSkipReasonForCheckPoint(int activityID, long routeCheckPointID)
        {
            if (Global.g_Activity != null)
            {
                SkipReason s = new SkipReason();
                s.SkipReasonID = -1;

                DataRow[] activityRows = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + routeCheckPointID.ToString());
                foreach (DataRow r in activityRows)
                {
                    if (r["CheckPointSkipReasonID"] != DBNull.Value)
                        s.SkipReasonID = Convert.ToInt64(r["CheckPointSkipReasonID"]);

                    s.CheckPointID = Convert.ToInt32(r["CheckPointID"]);
                    break;
                }

                DataRow r1 = Global.g_InitialInfo.GetCheckPointRow(s.CheckPointID);
                if (r1 != null)
                    s.CheckPointName = r1["CheckPointName"].ToString();

                return s;
            }
            return null;
        }

        /// <summary>
        /// Returns the description of a skipping reason ID from the first matching row, or an empty
        /// string for an unknown ID.
        /// </summary>
        public static string GetSkipReasonDesciption(long SkipReasonID)
        {
            DataRow[] Rows = Global.g_InitialInfo.TCPSkippingReason.Select("CheckPointSkippingReasonID=" + SkipReasonID.ToString());
            if (Rows.Length > 0)
            {
                return Rows[0]["CheckPointSkippingReasonDescription"].ToString();
            }
            return "";
        }

        /// <summary>
        /// Rejects a reason ID of 0. Also rejects a reason whose text is "other", in any letter
        /// case, when no description is given; SkipReasonText must not be null once that check is
        /// reached. On success the activity rows get Updated 0, and the route checkpoint rows get
        /// the reason, status Skipped and Updated 0.
        /// </summary>
        public static bool UpdateSkipReason(IContext context, SkipReason sr)
        {
            if (sr.SkipReasonID == 0)
            {
                context.ShowWarning(CoreRes.String.NoReason);
                return false;
            }
            else if (sr.SkipReasonText.ToLower() == "other" && string.IsNullOrEmpty(sr.Description))
            {
                context.ShowWarning(CoreRes.String.InvalidReason);
                return false;
            }

            DataRow[] activities = Global.g_Activity.TActivity.Select("Activity_ID=" + sr.Activity_ID.ToString());
            foreach (DataRow dr in activities)
            {
                dr["Updated"] = 0;
            }
            DataRow[] checkpoints = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + sr.RouteCheckPointID.ToString());
            foreach (DataRow dr in checkpoints)
            {
                dr["CheckPointSkipReasonID"] = sr.SkipReasonID;
                dr["CheckPointStatus"] = (int)enumCheckPointStatus.Skipped;
                dr["Updated"] = 0;
            }

            // A description is stored as an added note on the checkpoint in the form 'Skip:
            // (reason) description'. It is signed with the first and last name from the first row
            // of TUser's DefaultView, so TUser must have at least one visible row.
            if (!string.IsNullOrEmpty(sr.Description))
            {
                foreach (DataRow dr in Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + sr.RouteCheckPointID.ToString()))
                {
                    DataView dataView = Global.g_InitialInfo.TUser.DefaultView;
                    string userID = dataView[0]["UserName"].ToString();
                    string notes = TextHelper.GetFormatedNote(dataView[0]["First_Name"].ToString() + " " + dataView[0]["Last_Name"].ToString(),
                        string.Format("Skip: ({0}) {1}", sr.SkipReasonText, sr.Description));
                    dr["AddNote"] = "\n" + TextHelper.ConcatNotes(dr["AddNote"].ToString(), notes);
                }

            }

            // Saves at once, then clears Global.g_ActivityList. The list-walking methods in this
            // class must not run again until the list is assigned anew.
            Global.g_Activity.Save();
            Global.g_ActivityList = null;
            return true;
        }

        /// <summary>
        /// Joins, with commas and in TShift row order, every shift whose range contains the current
        /// time of day; the result is empty when none does. Times are compared in milliseconds
        /// since midnight, and a shift whose end hour is before its start hour gets 24 hours added
        /// to its end.
        /// </summary>
        public static string GetShiftName()
        {
            string ShiftName = "";

            DataRow[] ShiftRows = Global.g_InitialInfo.TShift.Select();
            for (int i = 0; i < ShiftRows.Length; i++)
            {
                DateTime fromTime = Convert.ToDateTime(ShiftRows[i]["Shift_From"].ToString());
                int from = ((fromTime.Hour * 3600 + fromTime.Minute * 60 + fromTime.Second) * 1000 + fromTime.Millisecond);
                DateTime toTime = Convert.ToDateTime(ShiftRows[i]["Shift_To"].ToString());
                int to = ((toTime.Hour * 3600 + toTime.Minute * 60 + toTime.Second) * 1000 + toTime.Millisecond);
                if (toTime.Hour < fromTime.Hour)
                    to += 24*3600*1000;
                DateTime CurrentDateTime = DateTime.Now;
                int Now = ((CurrentDateTime.Hour * 3600 + CurrentDateTime.Minute * 60 + CurrentDateTime.Second) * 1000 + CurrentDateTime.Millisecond);
                // The second test moves the current time forward one day, so an early-morning time
                // can match a shift that crosses midnight; both ends are inclusive. Example:
                // 22:00-06:00 spans 79,200,000 to 108,000,000. At 02:00, 7,200,000 fails the first
                // test, but 7,200,000 plus 86,400,000 = 93,600,000 falls inside.
                if ((from <= Now && Now <= to) || (from <= Now + 24 * 3600 * 1000 && Now + 24 * 3600 * 1000 <= to))
                {
                    if (ShiftName != "")
                        ShiftName += ", ";
                    ShiftName += ShiftRows[i]["Shift_Name"].ToString();
                }
            }
            return ShiftName;
        }

        /// <summary>
        /// Uses the same containment test as GetShiftName. Returns the Shift_ID of the first
        /// matching shift, or -1 when no shift contains the current time.
        /// </summary>
        public static long GetShiftID()
        {
            long ShiftID = -1;

            DataRow[] ShiftRows = Global.g_InitialInfo.TShift.Select();
            for (int i = 0; i < ShiftRows.Length; i++)
            {
                DateTime fromTime = Convert.ToDateTime(ShiftRows[i]["Shift_From"].ToString());
                int from = ((fromTime.Hour * 3600 + fromTime.Minute * 60 + fromTime.Second) * 1000 + fromTime.Millisecond);
                DateTime toTime = Convert.ToDateTime(ShiftRows[i]["Shift_To"].ToString());
                int to = ((toTime.Hour * 3600 + toTime.Minute * 60 + toTime.Second) * 1000 + toTime.Millisecond);
                if (toTime.Hour < fromTime.Hour)
                    to += 24 * 3600 * 1000;
                DateTime CurrentDateTime = DateTime.Now;
                int Now = ((CurrentDateTime.Hour * 3600 + CurrentDateTime.Minute * 60 + CurrentDateTime.Second) * 1000 + CurrentDateTime.Millisecond);
                if ((from <= Now && Now <= to) || (from <= Now + 24 * 3600 * 1000 && Now + 24 * 3600 * 1000 <= to))
                {
                    ShiftID = Convert.ToInt64(ShiftRows[i]["Shift_ID"]);
                    break;
                }
            }
            return ShiftID;
        }

        /// <summary>
        /// Adds a route checkpoint for a scanned barcode to an existing route activity and returns
        /// its new negative ID. Returns 0 when no master checkpoint has that barcode. The activity
        /// row must exist, because it is indexed without a check, and its Post_Date and
        /// Post_Start_Time must be set.
        /// </summary>
        public static long NewRouteCheckPoint(int activityID, long routeID, string barCode)
        {
                DataRow r = Global.g_InitialInfo.GetCheckPointRowByBarCode(barCode);
            if (r != null)
            {
                long newRouteCheckpointID = GetNewRouteCheckpointID();

                //Update Activity...
                Global.g_Activity.TActivity.Select("Activity_ID = " + activityID.ToString())[0]["Updated"] = 0;

                DateTime postDate = Convert.ToDateTime(Global.g_Activity.TActivity.Select("Activity_ID = " + activityID.ToString())[0]["Post_Date"]);
                DateTime postStartTime = Convert.ToDateTime(Global.g_Activity.TActivity.Select("Activity_ID = " + activityID.ToString())[0]["Post_Start_Time"]);

                DataRow newRow = Global.g_Activity.TGTRoute_CheckPoint.NewRow();
                newRow["RouteCheckPointID"] = newRouteCheckpointID;
                newRow["RouteID"] = routeID;
                newRow["CheckPointID"] = Convert.ToInt64(r["CheckPointID"]);
                // The scheduled start is now and the scheduled end five minutes later, both passed
                // through GetTimeOffset against the post date and start. The actual start equals
                // the scheduled start, while CPActualStartTime keeps the raw clock time. TCPType
                // must contain a row for the checkpoint's CheckPointDFID, since its first row is
                // indexed directly.
                DateTime dt = DateTime.Now;
                newRow["CheckPointScheduledStartTime"] = TimeZoneHelper.GetTimeOffset(postDate, postStartTime, dt).ToString("yyyy-MM-dd HH:mm:ss");
                newRow["CheckPointScheduledEndTime"] = TimeZoneHelper.GetTimeOffset(postDate, postStartTime, dt.AddMinutes(5)).ToString("yyyy-MM-dd HH:mm:ss");
                newRow["CheckPointActualStartTime"] = newRow["CheckPointScheduledStartTime"];
                newRow["CPActualStartTime"] = dt.ToString("yyyy-MM-dd HH:mm:ss");
                newRow["CheckPointStatus"] = 0;
                newRow["IsRequired"] = 0;
                newRow["Updated"] = 1;
                newRow["Note"] = "";
                newRow["AddNote"] = "";
                newRow["CheckPointDFID"] = Convert.ToInt64(r["CheckPointDFID"]);
                newRow["LocationSectionID"] = Convert.ToInt64(r["LocationSectionID"]);
                newRow["CheckPointTypeName"] = Global.g_InitialInfo.TCPType.Select("IR_Typ_ID = " + Convert.ToInt64(r["CheckPointDFID"]).ToString())[0]["Name"].ToString();
                newRow["CheckPointCAT"] = 1;

                Global.g_Activity.TGTRoute_CheckPoint.Rows.Add(newRow);

                return newRouteCheckpointID;
            }
            return 0;
        }

        /// <summary>
        /// Can only switch the option on: with alwaysLogVisit false nothing is written, and an
        /// existing 1 stays. ProcessBarcodeScan reads this column to log an unknown barcode without
        /// asking for confirmation.
        /// </summary>
        public static void SetLogExtraOptions(long routeId, bool alwaysLogVisit)
        {
            if (alwaysLogVisit)
            {
                DataRow[] rows = Global.g_Activity.TGTRoute.Select("RouteID=" + routeId.ToString());
                foreach (DataRow r in rows)
                {
                    r["LogVisitExtraCheckPoint"] = 1;
                }
            }
        }

        public static DataView GetCheckpoints(string cpName)
        {
            return GetCheckpoints(cpName, false);
        }

        /// <summary>
        /// Returns master checkpoints sorted by name. A non-empty cpName becomes a LIKE '%name%'
        /// filter, escaped first for LIKE wildcards and then for single quotes. excludeScanRequired
        /// adds ScanOnly = 0, but only when that column exists.
        /// </summary>
        public static DataView GetCheckpoints(string cpName, bool excludeScanRequired)
        {
            DataTable table = Global.g_InitialInfo.TCPCheckPoint;
            string expression = "";

            if (!string.IsNullOrEmpty(cpName))
            {
                expression = string.Format("CheckPointName like '%{0}%'", TextHelper.EscapeLikeValue(cpName).Replace("'", "''"));
            }
            if (excludeScanRequired)
            {
                if (table.Columns.Contains("ScanOnly"))
                {
                    if (!string.IsNullOrEmpty(expression))
                    {
                        expression += " and ";
                    }
                    expression += "ScanOnly = 0";
                }
            }

            if (table == null)
                return null;

            // The row-state filter includes Added rows, so checkpoints created locally and not yet
            // accepted still appear.
            return new DataView(table, expression, "CheckPointName", DataViewRowState.Added | DataViewRowState.CurrentRows | DataViewRowState.Unchanged);
        }

        /// <summary>
        /// Handles a checkpoint barcode on the active route and returns true only when the
        /// checkpoint was completed directly. Every other outcome returns false, including opening
        /// the editor and asking to log an extra checkpoint. context must implement
        /// IActivityContext: the cast runs before the try, so any other context throws to the
        /// caller. Exceptions inside the try are logged and give false.
        /// </summary>
        public static bool ProcessBarcodeScan(IContext context, string BarCode, bool byScan, long ActiveRouteID, enumRouteType ActiveRouteType)
        {
            if (BarCode.Length <= 1)
            {
                return false;
            }

            IActivityContext actContext = (IActivityContext)context;

            try
            {
                int RouteStartIndex = -1; //Index of Start Row of the Route
                int RouteEndIndex = -1; //Index of End Row of the Route
                long RouteCheckPointID = 0;
                long Activity_ID = -1;

                bool SelfInitiatedRevisit = false;

                string checkpointStatus = "";

                int Found = 0;
                if (BarCode == "0")
                {
                    context.ShowError("Invalid Barcode!");
                    return false;
                }

                // Found reaches 2 only when both the route's first row and the row that ends the
                // route were seen in Global.g_ActivityList. RouteCheckPointID stays 0 when the
                // barcode matched no eligible checkpoint that is still Scheduled.
                GetActiveRouteInfo(ActiveRouteID, ActiveRouteType,
                    ref RouteStartIndex, ref RouteEndIndex, ref RouteCheckPointID,  ref Activity_ID, ref Found,
                    BarCode, ref SelfInitiatedRevisit, out checkpointStatus);

                if (Found != 2) //Ignore the other barcodes (ex: Route barcode)
                {
                    return false;
                }

                if (!byScan)    //This call is made from Manual Menu
                {
                    // For manual entry, the raw status text returned by GetActiveRouteInfo is
                    // compared with the Scheduled code, and a match is rejected with
                    // CheckpointNoScanned.
                    if (checkpointStatus == ((int)enumCheckPointStatus.Scheduled).ToString())
                    {
                        context.ShowWarning(CoreRes.String.CheckpointNoScanned);
                        return false;
                    }
                }

                // No eligible checkpoint matched. An unknown barcode is rejected. On a started
                // scheduled route that still has Scheduled checkpoints, a known barcode is
                // rejected with InvalidCheckpoint. Otherwise, when self-initiated scans are
                // allowed, the barcode is offered as an extra checkpoint: it is logged directly if
                // the route's LogVisitExtraCheckPoint is 1 or the entry was manual, and after
                // confirmation otherwise.
                if (RouteCheckPointID == 0)
                {
                    if (!Global.g_InitialInfo.ContainsBarCode(BarCode))
                    {
                        context.ShowWarning(CoreRes.String.InvalidBarcode); //There is no check point associated with this barcode. 
                        return false;
                    }

                    if (ActiveRouteType == enumRouteType.Scheduled && Convert.ToInt32(Global.g_ActivityList[RouteStartIndex]["RouteStatus"]) != (int)enumRouteStatus.Scheduled
                        && !IsAllCheckpointsBeScanned(ActiveRouteID))
                    {
                        context.ShowWarning(CoreRes.String.InvalidCheckpoint); 
                        return false;
                    }
                    else if (ServerSettings.AllowSelfInitiatedScans)
                    {
                        DataRow[] rows1 = Global.g_Activity.TGTRoute.Select("RouteID=" + ActiveRouteID.ToString());
                        if (rows1.Length > 0 && (rows1[0]["LogVisitExtraCheckPoint"].ToString() == "1" || !byScan))
                            actContext.LogExtraCheckPoint((int)Activity_ID, ActiveRouteID, BarCode);
                        else
                            actContext.ConfirmLogExtra((int)Activity_ID, ActiveRouteID, BarCode);
                        return false;
                    }
                    else if (ActiveRouteType == enumRouteType.Scheduled)
                    {
                        context.ShowWarning(CoreRes.String.InvalidCheckpoint);
                    }
                    else
                    {
                        context.ShowWarning(CoreRes.String.InvalidCheckpoint2);
                    }

                    return false;
                }
                else
                {
                    // A scanned match on a CheckPointCAT 1 row asks for confirmation through
                    // ConfirmLogExtra2, unless the route's LogReVisitExtraCheckPoint holds a value
                    // other than null or "0".
                    if (ServerSettings.AllowSelfInitiatedScans && SelfInitiatedRevisit && byScan)
                    {
                        DataRow[] rows1 = Global.g_Activity.TGTRoute.Select("RouteID=" + ActiveRouteID.ToString());
                        if (rows1.Length > 0)
                        {
                            if (rows1[0]["LogReVisitExtraCheckPoint"] == DBNull.Value || rows1[0]["LogReVisitExtraCheckPoint"].ToString() == "0")
                            {
                                actContext.ConfirmLogExtra2((int)Activity_ID, ActiveRouteID, BarCode);
                                return false;
                            }
                        }
                    }

                    // A real scan also stores data through XpsManager.SaveXpsByCheckpoint. A
                    // returned ID other than -1 is attached to the route checkpoint through
                    // AddWifiInfo.
                    if (byScan)
                    {
                        int pointPhotoId = XpsManager.SaveXpsByCheckpoint(context, BarCode);
                        if (pointPhotoId != -1)
                        {
                            actContext.AddWifiInfo(pointPhotoId, RouteCheckPointID);
                        }
                    }

                    // A checkpoint whose checklist has no initial-load elements is completed at
                    // once. Otherwise the editor is opened and IsActivityEditting is set, and
                    // false is returned because nothing has been completed yet.
                    if (IsCheckPointEmpty(RouteCheckPointID))
                    {
                        CompleteCheckPoint(Activity_ID, RouteCheckPointID);
                        return true;
                    }
                    else
                    {
                        actContext.EditActivity((int)Activity_ID, RouteCheckPointID, true, false);
                        IsActivityEditting = true;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                context.LogException(ex, "GTManager.ProcessBarcodeScan");
                return false;
            }
        }

        /// <summary>
        /// Reads the AllowSelfInitiatedScans app setting, passing the context as IAssetFile when it
        /// implements that interface and null otherwise. Only the text "true", in any letter case,
        /// gives true.
        /// </summary>
        private static bool AllowSelfInitiatedScans(IContext context)
        {
            IAssetFile fileContext = null;
            if (context is IAssetFile)
            {
                fileContext = context as IAssetFile;
            }

            string value = XFile.ReadAppSetting(fileContext, "AllowSelfInitiatedScans");
            return value.ToLower() == "true";
        }

        /// <summary>
        /// Walks Global.g_ActivityList once in display order and resets every ref argument except
        /// SelfInitiatedRevisit, which it only ever sets to true, so callers must pass false.
        /// RouteStartIndex is the first row of ActiveRouteID, and RouteEndIndex is the next later
        /// row of that route that is not a checkpoint row. Found is incremented for each of the
        /// two. Activity_ID comes from the start row unless a checkpoint match overwrites it.
        /// </summary>
        public static void GetActiveRouteInfo(long ActiveRouteID, enumRouteType ActiveRouteType, 
            ref int RouteStartIndex, ref int RouteEndIndex, ref long RouteCheckPointID, ref long Activity_ID, ref int Found, 
            string BarCode, ref bool SelfInitiatedRevisit, out string checkpointStatus)
        {
            RouteStartIndex = -1;
            RouteEndIndex = -1;
            RouteCheckPointID = 0;
            Activity_ID = -1;
            Found = 0;

            int idx = 0;

            // Becomes true, once the route has started, at the first still-Scheduled row that is
            // required or, on a scheduled route, is a checkpoint row. From then on a scheduled
            // route considers only rows whose CheckPointCAT is "1". So on a scheduled route the
            // barcode can match only the first pending checkpoint, or a CAT 1 row.
            bool RequiredEncountered = false;

            checkpointStatus = "";

            foreach (DataRowView row in Global.g_ActivityList)
            {
                if (RouteStartIndex == -1 && row["RouteID"] != DBNull.Value && Convert.ToInt64(row["RouteID"]) == ActiveRouteID) //Find Active Route
                {
                    RouteStartIndex = idx; //record row index of route
                    Activity_ID = Convert.ToInt64(row["Activity_ID"] == DBNull.Value ? -1 : row["Activity_ID"]);
                    Found++;
                }

                //Logics are different by the route type. For scheduled route, there is a pointer until scheduled and required point is not
                //included in the route. Else, all checkpoints are included in the route until scheduled or all checkpoints are finished.
                if ((ActiveRouteType == enumRouteType.Scheduled && (!RequiredEncountered || (row["CheckPointCAT"] != null && row["CheckPointCAT"].ToString() == "1"))) ||
                    ActiveRouteType == enumRouteType.Roam)
                {
                    ///Here for scheduled route, there is a process pointer. So we need to ignore the checkpoints after the pointer until scheduled or all checkpoints are finished.
                    ///Why RouteEndIndex should be -1? to scan checkpoints until there is scheduled checkpoint if it is a scheduled route
                    ///Why RouteCheckPointID should be 0? to not check completed checkpoints if it is a self-initiated route
                    if (RouteStartIndex != -1 && RouteEndIndex == -1 && RouteCheckPointID == 0 && DataHelper.GetCheckPointStatus(row["CheckPointStatus"]) == enumCheckPointStatus.Scheduled)
                    {
                        // Barcodes are compared ignoring case. Only the first match is kept,
                        // because RouteCheckPointID then becomes nonzero and closes the enclosing
                        // condition. An empty status is reported as the Scheduled code.
                        int RowType = int.Parse((row["RowType"] == DBNull.Value ? -1 : row["RowType"]).ToString());
                        int ROW_CHECKPOINT = (int)Misc.enumRowType.ROW_CHECKPOINT;
                        if (RowType == ROW_CHECKPOINT && BarCode != null && BarCode.ToUpper() == row["CheckPointBarCode"].ToString().ToUpper())
                        {
                            RouteCheckPointID = Convert.ToInt64(row["RouteCheckPointID"] == DBNull.Value ? 0 : row["RouteCheckPointID"]); //record activity id of checkpoint
                            Activity_ID = Convert.ToInt64(row["Activity_ID"] == DBNull.Value ? -1 : row["Activity_ID"]);

                            if (row["CheckPointCAT"] != null && Convert.ToInt32(row["CheckPointCAT"]) == 1)
                            {
                                SelfInitiatedRevisit = true;
                            }
                            checkpointStatus = row["CheckPointStatus"].ToString();
                            if (checkpointStatus == "")
                                checkpointStatus = ((int)enumCheckPointStatus.Scheduled).ToString();
                        }

                        if ((row["IsRequired"] != DBNull.Value && Convert.ToInt32(row["IsRequired"]) == 1) || 
                                (ActiveRouteType == enumRouteType.Scheduled && RowType == ROW_CHECKPOINT))
                        {
                            RequiredEncountered = true;
                        }
                    }
                }

                ///RouteEndIndex should be -1 for the reason above. Find end of route here
                if (RouteEndIndex == -1 && (RouteStartIndex != idx) && row["RouteID"] != DBNull.Value && Convert.ToInt64(row["RouteID"]) == ActiveRouteID && row["RowType"] != DBNull.Value)
                {
                    // The end row is the first row after the start with the same RouteID and a
                    // RowType other than the checkpoint type. Rows with a null RowType are passed
                    // over.
                    int ROW_CHECKPOINT = (int)Misc.enumRowType.ROW_CHECKPOINT;
                    if (row["RowType"].ToString() != ROW_CHECKPOINT.ToString())
                    {
                        RouteEndIndex = idx;
                        Found++;
                    }
                }
                idx++;
            }
        }

        /// <summary>
        /// Only shows a warning when CanRouteBeEnded reports an outstanding required checkpoint.
        /// Otherwise onBeforeEnd runs on the calling thread, and the rest runs in a Task.Run task
        /// that is neither awaited nor returned. onAfterEnd therefore runs on a thread-pool thread,
        /// and exceptions inside the task do not reach the caller.
        /// </summary>
        public static void EndRoute(IContext context, long ActiveRouteID, int selectedIndex, Action onBeforeEnd, Action onAfterEnd)
        {
            if (CanRouteBeEnded(ActiveRouteID))
            {
                if (onBeforeEnd != null)
                    onBeforeEnd();

                Task.Run(() => {
                    // selectedIndex is read from Global.g_ActivityList inside the task, so the
                    // list must still hold the same rows when the task starts. The task itself
                    // sets the list to null after saving.
                    long ActivityID = Convert.ToInt64(Global.g_ActivityList[selectedIndex]["Activity_ID"]);
                    Global.g_Activity.SetRouteStatus(context, ActiveRouteID, enumRouteStatus.Ended, ActivityID);
                    SetCheckPointStatus(context, Convert.ToInt64(Global.g_ActivityList[selectedIndex]["RouteID"]), ActivityID);

                    // Only the first matching activity row receives the end time.
                    DataRow[] activityRows = Global.g_Activity.TActivity.Select("Activity_ID = " + ActivityID.ToString());
                    foreach (DataRow r in activityRows)
                    {
                        r["Post_Actual_End_Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    }

                    Global.g_Activity.Save();
                    Global.g_ActivityList = null;
                    LogManager.AddDeviceLog(context, string.Format("End Route {0}", ActiveRouteID));

                    if (onAfterEnd != null)
                        onAfterEnd();
                });
            }
            else
            {
                context.ShowWarning(context.GetResourceString(CoreRes.String.FailEndRoute));
            }
        }

        /// <summary>
        /// For each checkpoint row of the route in Global.g_ActivityList, Scheduled becomes Missed
        /// and InProgress becomes Completed. The change is written both to g_Activity and to the
        /// list row, including its display text; other statuses are left alone. Always returns
        /// true.
        /// </summary>
        public static bool SetCheckPointStatus(IContext context, long RouteID, long activityId)
        {
            bool bUpdated = true;

            foreach (DataRowView row in Global.g_ActivityList)
            {
                if (row["RouteID"] != DBNull.Value && Convert.ToInt64(row["RouteID"]) == RouteID &&
                    int.Parse(row["RowType"].ToString()) == (int)Misc.enumRowType.ROW_CHECKPOINT)
                {
                    enumCheckPointStatus checkPointStatus = DataHelper.GetCheckPointStatus(row["CheckPointStatus"]);
                    if (checkPointStatus == enumCheckPointStatus.Scheduled)
                    {
                        Global.g_Activity.SetCheckPointStatus(Convert.ToInt64(row["RouteCheckPointID"]), enumCheckPointStatus.Missed, activityId);

                        //Missed
                        row["CheckPointStatus"] = 2;
                        row["CheckPointStatusForDisplay"] = CoreRes.GetCPStatus(context, enumCheckPointStatus.Missed);
                    }
                    else if (checkPointStatus == enumCheckPointStatus.InProgress)
                    {
                        Global.g_Activity.SetCheckPointStatus(Convert.ToInt64(row["RouteCheckPointID"]), enumCheckPointStatus.Completed, activityId);

                        //Finished
                        row["CheckPointStatus"] = 8;
                        row["CheckPointStatusForDisplay"] = CoreRes.GetCPStatus(context, enumCheckPointStatus.Completed);
                    }
                }
            }

            return bUpdated;
        }

        /// <summary>
        /// Runs only when checkpoint management is enabled and CPData reports modified checkpoints.
        /// A non-null reply from the service replaces TCPCheckPoint with the reply's first table.
        /// </summary>
        public static void UpdateCheckpoints(IContext context, ServiceProvider sp)
        {
            if (ServerSettings.EnableCheckpointManagement == false)
                return;

            DataSet dataset = CPData.GetModifiedCheckpoints();

            if (dataset == null)
                return;

            GTService service = new GTService(sp);
            DataSet updates = service.UpdateCheckpoints(context, dataset);

            if (updates != null)
            {
                Global.g_InitialInfo.TCPCheckPoint = updates.Tables[0];
            }
        }

        /// <summary>
        /// Completes a checkpoint without the editor by replacing its activity row. The listed
        /// columns are copied into a new row, the old row is deleted, and the new row is added
        /// after the checkpoint is updated; unlisted columns take the table defaults. If several
        /// rows match, the last one's values remain. If none matches, Activity_ID stays null and
        /// nothing changes.
        /// </summary>
        private static void CompleteCheckPoint(long  ActivityID, long RouteCheckPointID)
        {
            DataRow newRow = Global.g_Activity.TActivity.NewRow();
            foreach (DataRow row in Global.g_Activity.TActivity.Select("Activity_ID=" + ActivityID.ToString()))
            {
                newRow["Schedule_ID"] = row["Schedule_ID"];
                newRow["Post_GuID"] = row["Post_GuID"];
                newRow["Note"] = row["Note"];
                newRow["AddNote"] = row["AddNote"];
                newRow["Post_Start_Time"] = row["Post_Start_Time"];
                newRow["Post_End_Time"] = row["Post_End_Time"];
                newRow["Officer_ID"] = row["Officer_ID"];
                newRow["ScheduleTimeChanged"] = row["ScheduleTimeChanged"];
                newRow["Post_CAT"] = row["Post_CAT"];
                newRow["Post_Actual_Start_Time"] = row["Post_Actual_Start_Time"];
                newRow["Post_Actual_End_Time"] = row["Post_Actual_End_Time"];
                newRow["Post_Date"] = row["Post_Date"];
                newRow["Post_Status"] = row["Post_Status"];
                newRow["LocationSectionID"] = row["LocationSectionID"];
                newRow["Route_Start_Time"] = row["Route_Start_Time"];
                newRow["Assignment_ID"] = row["Assignment_ID"];
                newRow["PostTimeChanged"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                newRow["Activity_ID"] = ActivityID;
                newRow["Updated"] = 0;
                newRow["IsSelf_Initiated"] = false;

                row.Delete();
            }
            if (newRow.IsNull("Activity_ID"))
                return;

            DataRow[] routeRows = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + RouteCheckPointID.ToString());
            if (routeRows.Length > 0)
            {
                // The completion time is truncated to the minute, so 14:37:52.480 becomes
                // 14:37:00, and is used as both the actual start and the actual end. A
                // CheckPointCAT 1 row also gets it as its scheduled end. The offset uses the
                // copied Post_Date and Post_Start_Time, which must be set.
                DateTime dt = DateTime.Now;
                dt = dt.AddSeconds(-dt.Second).AddMilliseconds(-dt.Millisecond);
                routeRows[0]["CheckPointStatus"] = enumCheckPointStatus.Completed;
                routeRows[0]["CPActualStartTime"] = dt.ToString("yyyy-MM-dd HH:mm:ss");
                routeRows[0]["CheckPointActualStartTime"] = TimeZoneHelper.GetTimeOffset(
                    Convert.ToDateTime(newRow["Post_Date"]),
                    Convert.ToDateTime(newRow["Post_Start_Time"]),
                    dt).ToString("yyyy-MM-dd HH:mm:ss");
                routeRows[0]["CheckPointActualEndTime"] = routeRows[0]["CheckPointActualStartTime"];
                if (routeRows[0]["CheckPointCAT"] != DBNull.Value && Convert.ToInt32(routeRows[0]["CheckPointCAT"]) == 1)
                {
                    routeRows[0]["CheckPointScheduledEndTime"] = routeRows[0]["CheckPointActualEndTime"];
                }
                routeRows[0]["Updated"] = 0;
            }

            // The replacement row is added only after the checkpoint update. Everything is then
            // saved and Global.g_ActivityList is cleared, as UpdateSkipReason and EndRoute also
            // do.
            Global.g_Activity.TActivity.Rows.Add(newRow);

            Global.g_Activity.Save();
            Global.g_ActivityList = null;
        }

        /// <summary>
        /// Returns false as soon as any required checkpoint row of the route in
        /// Global.g_ActivityList is still Scheduled. A route with no such rows, or with no rows at
        /// all, can be ended.
        /// </summary>
        public static bool CanRouteBeEnded(long RouteID)
        {
            bool bCan = true;
            foreach (DataRowView row in Global.g_ActivityList)
            {
                if (row["RouteID"] != DBNull.Value && Convert.ToInt64(row["RouteID"].ToString()) == RouteID) //Check all CPs in the route
                {
                    if ((((row["IsRequired"] == DBNull.Value ? 0 : int.Parse(row["IsRequired"].ToString())) == 1 //Is Required
                        && Convert.ToInt32(row["RowType"]) == (int)Misc.enumRowType.ROW_CHECKPOINT
                        && DataHelper.GetCheckPointStatus(row["CheckPointStatus"]) == enumCheckPointStatus.Scheduled)))
                    {
                        bCan = false;
                        break;
                    }
                }
            }
            return bCan;
        }

        /// <summary>
        /// Reads the RowType of the list row at index: 2 or 4 counts as scheduled here, and 3 or 5
        /// as started in IsRouteStarted. The index must lie within the list.
        /// </summary>
        public static bool IsRouteScheduled(int index)
        {
            return int.Parse(Global.g_ActivityList[index]["RowType"].ToString()) == 2 || int.Parse(Global.g_ActivityList[index]["RowType"].ToString()) == 4;
        }
        public static bool IsRouteStarted(int index)
        {
            return int.Parse(Global.g_ActivityList[index]["RowType"].ToString()) == 3 || int.Parse(Global.g_ActivityList[index]["RowType"].ToString()) == 5;
        }

        /// <summary>
        /// Returns the barcode of the first master checkpoint with this ID, or an empty string when
        /// there is none.
        /// </summary>
        public static string GetBarCodeByCheckPointID(int checkPointID)
        {
            DataRow[] rows = Global.g_InitialInfo.TCPCheckPoint.Select("CheckPointID=" + checkPointID.ToString());
            foreach (DataRow r in rows)
            {
                return r["CheckPointBarCode"].ToString();
            }
            return "";
        }

        /// <summary>
        /// Same lookup, by NFC tag code. A null tag becomes an empty string, and single quotes are
        /// doubled so the value stays a literal inside the filter expression.
        /// </summary>
        public static string GetBarCodeByNfcTag(string nfcTagCode)
        {
            DataRow[] rows = Global.g_InitialInfo.TCPCheckPoint.Select("NfcTagCode = '" + (nfcTagCode ?? "").Replace("'", "''") + "'");
            foreach (DataRow r in rows)
            {
                return r["CheckPointBarCode"].ToString();
            }
            return "";
        }

        /// <summary>
        /// Returns one below the lowest negative CheckPointID, or -1 when none is negative.
        /// Example: with existing -1 and -4 the result is -5, in either row order.
        /// </summary>
        public static long GetNewCheckPointID()
        {
            long result = -1;
            DataRow[] rows = Global.g_InitialInfo.TCPCheckPoint.Select("CheckPointID < 0");

            foreach (DataRow r in rows)
            {
                long iID = Convert.ToInt64(r["CheckPointID"]);
                if (iID <= result)
                    result = iID - 1;
            }

            return result;
        }

        /// <summary>
        /// Maps a route checkpoint to its master CheckPointID, returning 0 when it is not found.
        /// ValidateActivity and ContainRequiredFieldByRouteCheckPoint pass that 0 on as it is.
        /// </summary>
        public static long GetCheckPointID(long routeCheckPointID)
        {
            DataRow[] rows = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID = " + routeCheckPointID.ToString());
            foreach (DataRow r in rows)
            {
                return Convert.ToInt64(r["CheckPointID"]);
            }
            return 0;
        }

        /// <summary>
        /// True when any element row has both Initial_Load and Attribute equal to 1.
        /// </summary>
        public static bool ContainRequiredField(DataTable elementTable)
        {
            return elementTable.Select("Initial_Load = 1 and Attribute = 1").Length > 0 ? true : false;
        }

        /// <summary>
        /// Chains route checkpoint, checkpoint ID, checklist type and first section, then looks for
        /// required initial-load elements. A missing link carries 0 or -1 into the filter.
        /// </summary>
        public static bool ContainRequiredFieldByRouteCheckPoint(long routeCheckPointID)
        {
            int checklistType = GetChecklistType(GetCheckPointID(routeCheckPointID));
            int checklistSectionID = GetChecklistSectionID(checklistType);

            return Global.g_InitialInfo.TCLElement.Select(
                string.Format("IR_Typ_ID = {0} and Sctn_ID = {1} and Initial_Load = 1 and Attribute = 1",
                checklistType, checklistSectionID)).Length > 0 ? true : false;
        }

        /// <summary>
        /// Reads the CheckPointDFID of the first matching master checkpoint as the checklist type,
        /// or returns -1 for an unknown ID.
        /// </summary>
        public static int GetChecklistType(long checkpointID)
        {
            DataRow[] checkpointRows = Global.g_InitialInfo.TCPCheckPoint.Select("CheckPointID=" + checkpointID.ToString());

            foreach (DataRow r in checkpointRows)
            {
                return Convert.ToInt32(r["CheckPointDFID"]);
            }
            return -1;
        }

        /// <summary>
        /// Only the first section of a checklist type is used, here and in IsCheckPointEmpty.
        /// Returns -1 when the type has no section.
        /// </summary>
        public static int GetChecklistSectionID(int checklistType)
        {
            DataRow[] checklistSectionRows = Global.g_InitialInfo.TCLSection.Select("IR_Typ_ID=" + checklistType.ToString());
            foreach (DataRow r in checklistSectionRows)
            {
                return Convert.ToInt32(r["Sctn_ID"]);
            }
            return -1;
        }

        /// <summary>
        /// Starts from defaults: no checkpoint, layer -1, coordinates 0. The loop runs once and its
        /// breaks act as early exits, so only the first route checkpoint row is read. A
        /// CheckpointId of 0 stops the method right after the stored map values are read.
        /// </summary>
        public static CheckpointInfo GetCheckpointInfo(IContext context, long routeCheckPointID)
        {
            CheckpointInfo info = new CheckpointInfo()
            {
                CheckpointId = 0,
                OwnerType = 0,
                EntityType = "",
                IsSigned = false,
                LayerId = -1,
                Lat = 0,
                Lng = 0
            };

            DataRow[] rows = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID = " + routeCheckPointID.ToString());
            foreach (DataRow r in rows)
            {
                info.CheckpointId = Convert.ToInt64(r["CheckPointID"]);
                if (r["LayerId"] != DBNull.Value)
                {
                    info.LayerId = Convert.ToInt32(r["LayerId"]);
                }
                if (r["Lat"] != DBNull.Value)
                {
                    info.Lat = Convert.ToDouble(r["Lat"]);
                }
                if (r["Lng"] != DBNull.Value)
                {
                    info.Lng = Convert.ToDouble(r["lng"]);
                }
                if (r["IsSigned"] != DBNull.Value)
                {
                    info.IsSigned = Convert.ToBoolean(r["IsSigned"]);
                }

                if (info.CheckpointId == 0)
                    break;

                int checkpointStatus = 0;

                if (r["CheckPointStatus"] != DBNull.Value)
                {
                    checkpointStatus = Convert.ToInt32(r["CheckPointStatus"]);
                }

                DataRow cpRow = null;
                // Stored coordinates take priority. Only when both are 0 and the status is 0 are
                // the layer and coordinates taken from the master checkpoint, where a stored 1000
                // is reset to 0.
                if (info.Lat == 0 && info.Lng == 0 && checkpointStatus == 0)
                {
                    cpRow = Global.g_InitialInfo.GetCheckPointRow(info.CheckpointId);
                    if (cpRow == null)
                        break;

                    if (Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("LayerId") && cpRow["LayerId"] != DBNull.Value)
                    {
                        info.LayerId = Convert.ToInt32(cpRow["LayerId"]);
                    }
                    if (cpRow["Latitude"] != DBNull.Value)
                    {
                        info.Lat = Convert.ToDouble(cpRow["Latitude"]);
                    }
                    if (cpRow["Longitude"] != DBNull.Value)
                    {
                        info.Lng = Convert.ToDouble(cpRow["Longitude"]);
                    }
                    if (info.Lat == 1000)
                    {
                        info.Lat = 0;
                    }
                    if (info.Lng == 1000)
                    {
                        info.Lng = 0;
                    }
                }

                // When TCPCheckPoint has an OwnerType column, the owner and entity type come from
                // it and the method stops. Without that column, an EntityTypeId value sets the
                // Entity owner type, and a non-null ForInventory then overrides it with Inventory.
                if (Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("OwnerType"))
                {
                    if (cpRow == null)
                    {
                        cpRow = Global.g_InitialInfo.GetCheckPointRow(info.CheckpointId);
                        if (cpRow == null) //for checkpoints created on site by users, they show in the Standard Checkpoint list but not in  the CheckPoint table in the db
                            break;
                    }

                    if (cpRow["OwnerType"] != DBNull.Value)
                    {
                        info.OwnerType = Convert.ToInt32(cpRow["OwnerType"]);
                    }

                    if (cpRow["EntityTypeId"] != DBNull.Value)
                    {
                        info.EntityType = EntityData.GetEntityType(context, Convert.ToInt32(cpRow["EntityTypeId"]));
                    }
                    break;
                }

                if (Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("EntityTypeId"))
                {
                    if (cpRow == null)
                    {
                        cpRow = Global.g_InitialInfo.GetCheckPointRow(info.CheckpointId);
                        if (cpRow == null)
                            break;
                    }

                    if (cpRow["EntityTypeId"] != DBNull.Value)
                    {
                        info.EntityType = EntityData.GetEntityType(context, Convert.ToInt32(cpRow["EntityTypeId"]));
                        info.OwnerType = (int)Misc.enumOwnerType.Entity;
                    }

                    if (Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("ForInventory") && cpRow["ForInventory"] != DBNull.Value)
                    {
                        info.OwnerType = (int)Misc.enumOwnerType.Inventory;
                    }
                    break;
                }

                break;
            }

            return info;
        }

        /// <summary>
        /// Copies the master checkpoint's location options and texts onto the route checkpoint,
        /// re-keyed by Owner_ID. Nothing is copied if the route checkpoint already has a row in
        /// either table, so repeated calls add no duplicates.
        /// </summary>
        public static void ImportLocationData(long routeCheckPointID, long checkpointId)
        {
            if (Global.g_Activity.TGTRouteCheckPoint_LocOption.Select("Owner_ID = " + routeCheckPointID.ToString()).Length > 0 ||
                Global.g_Activity.TGTRouteCheckPoint_LocText.Select("Owner_ID = " + routeCheckPointID.ToString()).Length > 0)
            {
                return;
            }

            DataTable table = Global.g_Activity.TGTRouteCheckPoint_LocOption;
            DataRow[] rows = Global.g_InitialInfo.TCPLocationOption.Select("Owner_ID = " + checkpointId.ToString());
            foreach (DataRow r in rows)
            {
                // ImportRow appends, so the last row is the copy whose Owner_ID is rewritten.
                table.ImportRow(r);
                table.Rows[table.Rows.Count - 1]["Owner_ID"] = routeCheckPointID;
            }

            table = Global.g_Activity.TGTRouteCheckPoint_LocText;
            rows = Global.g_InitialInfo.TCPLocationText.Select("Owner_ID = " + checkpointId.ToString());
            foreach (DataRow r in rows)
            {
                table.ImportRow(r);
                table.Rows[table.Rows.Count - 1]["Owner_ID"] = routeCheckPointID;
            }
        }

        /// <summary>
        /// True when no checkpoint row of the route in Global.g_ActivityList is still Scheduled.
        /// Unlike CanRouteBeEnded, it ignores IsRequired.
        /// </summary>
        private static bool IsAllCheckpointsBeScanned(long RouteID)
        {
            bool bCan = true;

            foreach (DataRowView row in Global.g_ActivityList)
            {
                if (row["RouteID"] != DBNull.Value && Convert.ToInt64(row["RouteID"].ToString()) == RouteID)//Check all CPs in the route
                {
                    if (Convert.ToInt32(row["RowType"]) == (int)Misc.enumRowType.ROW_CHECKPOINT &&
                        DataHelper.GetCheckPointStatus(row["CheckPointStatus"]) == enumCheckPointStatus.Scheduled)
                    {
                        bCan = false;
                        break;
                    }

                }
            }
            return bCan;

        }


        /// <summary>
        /// True when the checkpoint's checklist type has no section, or its first section has no
        /// element with Initial_Load = 1. The route checkpoint and its master row must both exist,
        /// because both are indexed without checks.
        /// </summary>
        private static bool IsCheckPointEmpty(long RouteCheckPointID)
        {
            DataRow r_CheckPoint = Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID=" + RouteCheckPointID.ToString())[0];
            string IR_Typ = Global.g_InitialInfo.GetCheckPointRow(r_CheckPoint["CheckPointID"])["CheckPointDFID"].ToString();
            DataRow[] SectionRows = Global.g_InitialInfo.TCLSection.Select("IR_Typ_ID=" + IR_Typ);
            return (SectionRows.Length == 0
                || Global.g_InitialInfo.TCLElement.Select("IR_Typ_ID=" + IR_Typ + " And Sctn_ID=" + SectionRows[0]["Sctn_ID"].ToString() + " And Initial_Load = 1").Length == 0);
        }
        
        /// <summary>
        /// Returns -(n+1), where n is the number of rows with a negative RouteCheckPointID; with
        /// two such rows it gives -3.
        /// </summary>
        private static long GetNewRouteCheckpointID() // for new route and new checkpoint (allow self-initiated route)
        {
            return -(Global.g_Activity.TGTRoute_CheckPoint.Select("RouteCheckPointID < 0").Length + 1);
        }

        /// <summary>
        /// Check if Current Time is between Start and End. (If Current is less than Start then becomes to the negative, increases by end time)
        /// </summary>
        /// <param name="Current"></param>
        /// <param name="Start"></param>
        /// <param name="End"></param>
        /// <returns>
        /// 0: Current >= Start && Current <= End , Then it is in Shift
        /// -1(Negative): Current < Start, Then it is before shift
        /// 1(Positive): Current > End, Then it is after shift
        /// </returns>
        private static int TimeBetween(DateTime Current, DateTime Start, DateTime End)
        {
            // For a range that crosses midnight (End before Start), End moves to the next day when
            // Current is at or after Start, and Start moves to the previous day when Current is
            // before End. Example for 19:00-07:00: 20:00 and 02:00 both give 0, while 12:00 gives
            // -1. Start must not fall on DateTime.MinValue's date, because AddDays(-1) would throw
            // there.
            if (Current >= Start && End < Start)
                End = End.AddDays(1);

            if (Current < End && End < Start)
                Start = Start.AddDays(-1);

            if (Current >= Start && Current <= End)
                return 0;
            else if (Current < Start)
                return -1;
            else
                return 1;
        }

        /// <summary>
        /// Keeps the calendar date of date and the time of day of time, and discards the rest of
        /// each.
        /// </summary>
        private static DateTime CombineDateTime(DateTime date, DateTime time)
        {
            return date.Date.Add(time.TimeOfDay);
        }
    }
}
