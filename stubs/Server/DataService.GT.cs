// Stands in for the back office's SOAP data service (ws.asmx): the guard tour web methods (activities, routes, checkpoints, shift templates).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace BackOffice
{
    /// <summary>
    /// An officer's posts (table Post) become one activity a day (table Activity, its Schedule_ID
    /// the server's id of it) on the first download of that day, with the route and its checkpoints
    /// (ActivityRoute, ActivityCheckPoint) and the post's equipment. Uploads write back what the
    /// device changed; downloads hand out the day's activities in the app's own table layout.
    /// </summary>
    public partial class DataService
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        // The app copies downloaded rows by position, so these lists keep its column order (ActivityDataSet).
        private const string ActivityColumns = "Activity_ID, Schedule_ID, Post_GuID, Post_ID, Post_Date, Post_Actual_Start_Time, " +
            "Post_Actual_End_Time, Post_Start_Time, Route_Start_Time, Post_End_Time, ScheduleTimeChanged, PostTimeChanged, Officer_ID, " +
            "Post_Status, Note, AddNote, Assignment_ID, IsSelf_Initiated, LocationSectionID, LocationStr, NSchedule, Updated, Post_CAT";
        private const string RouteColumns = "RouteID, RouteName, RouteType, Post_ID, Schedule_ID, RouteInterval, RouteTemplateID, IsActive, " +
            "Duration, RouteStatus, LogVisitExtraCheckPoint, LogReVisitExtraCheckPoint";
        private const string CheckPointColumns = "RouteCheckPointID, RouteID, CheckPointID, CheckPointScheduledStartTime, " +
            "CheckPointScheduledEndTime, CheckPointActualStartTime, CheckPointActualEndTime, CPActualStartTime, CheckPointStatus, " +
            "CheckPointSkipReasonID, IsRequired, Updated, Note, AddNote, CheckPointSkippingReasonName, CheckPointSkippingReasonDescription, " +
            "CheckPointTypeName, CheckPointDFID, CheckPointCAT, LocationSectionID, IsSigned, LocationStr, LayerId, Lat, Lng";
        private const string OptionColumns = "ID, Option_ID, Element_ID, Page_ID, Owner_ID, Item_ID";
        private const string TextColumns = "ID, Text, Element_ID, Page_ID, Owner_ID, Item_ID";
        private const string InventoryColumns = "RouteCheckPointID, InvStatusId, IssuedBy, PossessionBy, Note, DispositionID, StoredLocation, " +
            "LastInventoryDate, ExpectedReturnDate";

        // The answers kept per route checkpoint, by the column that names it.
        private static readonly string[][] CheckPointAnswers = {
            new[] { "GT_CheckListOption", "Owner_ID" }, new[] { "GT_CheckListText", "Owner_ID" },
            new[] { "GT_RouteCheckPoint_LocOption", "Owner_ID" }, new[] { "GT_RouteCheckPoint_LocText", "Owner_ID" },
            new[] { "GT_RouteCheckPoint_Inv", "RouteCheckPointID" } };

        /// <summary>
        /// As User, but the user must also have the site.
        /// </summary>
        private DataRow UserAtSite(string userName, string password, long siteId)
        {
            DataRow user = User(userName, password);
            CheckSite(user, siteId);
            return user;
        }

        private static DateTime ClientTime(string clientTime)
        {
            DateTime time;
            return DateTime.TryParseExact(clientTime, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time) ? time : DateTime.Now;
        }

        private static string Marks(int count)
        {
            return "(" + string.Join(", ", Enumerable.Repeat("?", count)) + ")";
        }

        /// <summary>
        /// The columns of the row that the store table also has, less those kept, with their values.
        /// </summary>
        private List<KeyValuePair<string, object>> SentValues(string table, DataRow row, string[] keep)
        {
            return row.Table.Columns.Cast<DataColumn>()
                .Where(c => !keep.Contains(c.ColumnName, StringComparer.OrdinalIgnoreCase) && store.HasColumn(table, c.ColumnName))
                .Select(c => new KeyValuePair<string, object>(c.ColumnName, row[c])).ToList();
        }

        /// <summary>
        /// Adds a row the app sent to a store table; set gives names and values that replace the row's own.
        /// Returns the new row's id.
        /// </summary>
        private long KeepRow(string table, DataRow row, params object[] set)
        {
            string[] names = set.Where((v, i) => i % 2 == 0).Cast<string>().ToArray();
            List<KeyValuePair<string, object>> values = SentValues(table, row, names);
            for (int i = 0; i < set.Length; i += 2)
                values.Add(new KeyValuePair<string, object>((string)set[i], set[i + 1]));
            store.Execute("INSERT INTO " + table + " (\"" + string.Join("\", \"", values.Select(v => v.Key)) + "\") VALUES " + Marks(values.Count),
                values.Select(v => v.Value).ToArray());
            return Convert.ToInt64(store.Scalar("SELECT last_insert_rowid()"));
        }

        /// <summary>
        /// Writes the values of a row the app sent over the store rows matching where, all but the kept columns.
        /// </summary>
        private void KeepChanges(string table, DataRow row, string[] keep, string where, params object[] whereValues)
        {
            List<KeyValuePair<string, object>> values = SentValues(table, row, keep);
            if (values.Count > 0)
                store.Execute("UPDATE " + table + " SET " + string.Join(", ", values.Select(v => "\"" + v.Key + "\" = ?")) + " WHERE " + where,
                    values.Select(v => v.Value).Concat(whereValues).ToArray());
        }

        private static IEnumerable<DataRow> SentRows(DataSet data, string table, string column, object value)
        {
            if (data == null || !data.Tables.Contains(table))
                return new DataRow[0];
            return data.Tables[table].Rows.Cast<DataRow>().Where(r => r[column] != DBNull.Value && Convert.ToInt64(r[column]) == Convert.ToInt64(value));
        }

        /// <summary>
        /// The day a post worked at this time belongs to: a post over midnight still running belongs to yesterday.
        /// </summary>
        private static DateTime PostDay(DataRow post, DateTime time)
        {
            TimeSpan start = TimeSpan.Parse(post["Start_Time"].ToString()), end = TimeSpan.Parse(post["End_Time"].ToString());
            return end <= start && time.TimeOfDay < end ? time.Date.AddDays(-1) : time.Date;
        }

        /// <summary>
        /// Makes the post's activity of the day, once: with the route, its checkpoints at their times
        /// of that day, the post's equipment and what the inventory checkpoints hold now.
        /// </summary>
        private void MakeActivity(DataRow post, DateTime day)
        {
            string postDate = day.ToString(TimeFormat);
            if (store.Scalar("SELECT Schedule_ID FROM Activity WHERE Post_ID = ? AND Post_Date = ?", post["Schedule_ID"], postDate) != null)
                return;
            DateTime start = day + TimeSpan.Parse(post["Start_Time"].ToString()), end = day + TimeSpan.Parse(post["End_Time"].ToString());
            if (end <= start)
                end = end.AddDays(1);
            bool isRoute = store.Scalar("SELECT RouteID FROM GT_Route WHERE RouteID = ?", post["Assignment_ID"]) != null;
            string guid = Guid.NewGuid().ToString();
            // A post's own activity needs its actual start for the edit screen; a route's is its start button's.
            store.Execute("INSERT INTO Activity (Post_GuID, Post_ID, Post_Date, Post_Actual_Start_Time, Post_Start_Time, Route_Start_Time, Post_End_Time, " +
                "Officer_ID, Post_Status, Note, AddNote, Assignment_ID, IsSelf_Initiated, NSchedule, Updated, Post_CAT, Group_ID) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, 0, '', '', ?, 0, 0, 1, ?, ?)",
                guid, post["Schedule_ID"], postDate, isRoute ? null : start.ToString(TimeFormat), start.ToString(TimeFormat), start.ToString(TimeFormat),
                end.ToString(TimeFormat), post["User_ID"], post["Assignment_ID"], isRoute ? 1 : 0, post["Group_ID"]);
            object scheduleId = store.Scalar("SELECT last_insert_rowid()");
            store.Execute("INSERT INTO Equipment (Post_GuID, Equipment_ID, Equipment_Name) SELECT ?, Equipment_ID, Equipment_Name FROM PostEquipment WHERE Post_ID = ?",
                guid, post["Schedule_ID"]);
            if (!isRoute)
                return;
            store.Execute("INSERT INTO ActivityRoute (RouteID, RouteName, RouteType, Post_ID, Schedule_ID, IsActive, RouteStatus, LogVisitExtraCheckPoint, " +
                "LogReVisitExtraCheckPoint) SELECT RouteID, RouteName, RouteType, ?, ?, 1, 0, 0, 0 FROM GT_Route WHERE RouteID = ?",
                post["Schedule_ID"], scheduleId, post["Assignment_ID"]);
            // Checkpoint times are the offsets from the post's start laid on the post's day, as the app keeps them.
            store.Execute("INSERT INTO ActivityCheckPoint (RouteID, CheckPointID, CheckPointScheduledStartTime, CheckPointScheduledEndTime, CheckPointStatus, " +
                "IsRequired, Updated, Note, AddNote, CheckPointTypeName, CheckPointDFID, CheckPointCAT, LocationSectionID, IsSigned, Schedule_ID, Sort_Order) " +
                "SELECT r.RouteID, r.CheckPointID, ? || r.CheckPointScheduledStartTime, ? || r.CheckPointScheduledEndTime, 0, r.IsRequired, 1, '', '', " +
                "(SELECT Name FROM CP_Type WHERE IR_Typ_ID = c.CheckPointDFID), c.CheckPointDFID, 0, c.LocationSectionID, 0, ?, r.Sort_Order " +
                "FROM GT_Route_CheckPoint r JOIN CP_CheckPoint c ON c.CheckPointID = r.CheckPointID WHERE r.RouteID = ? ORDER BY r.Sort_Order",
                day.ToString("yyyy-MM-dd "), day.ToString("yyyy-MM-dd "), scheduleId, post["Assignment_ID"]);
            store.Execute("INSERT INTO GT_RouteCheckPoint_Inv (" + InventoryColumns + ") SELECT a.RouteCheckPointID, s.InvStatusId, s.IssuedBy, " +
                "s.PossessionBy, s.Note, s.DispositionID, s.StoredLocation, s.LastInventoryDate, s.ExpectedReturnDate " +
                "FROM ActivityCheckPoint a JOIN InventoryState s ON s.CheckPointID = a.CheckPointID WHERE a.Schedule_ID = ?", scheduleId);
        }

        /// <summary>
        /// The officer's activities at the site for the day of clientTime (and of a night post still running),
        /// with their routes, checkpoints, answers, equipment and inventory.
        /// </summary>
        public DataSet GetDA2(int userId, int siteId, string clientTime, DataSet data, int shiftTemplateMode, string userName, string password)
        {
            DataRow user = UserAtSite(userName, password, siteId);
            DateTime time = ClientTime(clientTime);
            List<object> days = new List<object> { time.ToString("yyyy-MM-dd") };
            foreach (DataRow post in store.Select("Post", "SELECT * FROM Post WHERE User_ID = ? AND Group_ID = ?", user["User_ID"], siteId).Rows)
            {
                DateTime day = PostDay(post, time);
                MakeActivity(post, day);
                days.Add(day.ToString("yyyy-MM-dd"));
            }

            DataSet ds = new DataSet();
            DataTable activities = store.Select("Activity", "SELECT " + ActivityColumns + " FROM Activity WHERE Officer_ID = ? AND Group_ID = ? AND " +
                "substr(Post_Date, 1, 10) IN " + Marks(days.Count) + " ORDER BY Route_Start_Time", new object[] { user["User_ID"], siteId }.Concat(days).ToArray());
            object[] schedules = activities.Rows.Cast<DataRow>().Select(r => r["Schedule_ID"]).ToArray();
            object[] guids = activities.Rows.Cast<DataRow>().Select(r => r["Post_GuID"]).ToArray();
            ds.Tables.Add(activities);
            ds.Tables.Add(store.Select("LocationOption", "SELECT " + OptionColumns + " FROM LocationOption WHERE Owner_ID IN " + Marks(schedules.Length), schedules));
            ds.Tables.Add(store.Select("LocationText", "SELECT " + TextColumns + " FROM LocationText WHERE Owner_ID IN " + Marks(schedules.Length), schedules));
            ds.Tables.Add(store.Select("Equipment", "SELECT Post_GuID, ID, Equipment_ID, Equipment_Name FROM Equipment WHERE Post_GuID IN " + Marks(guids.Length), guids));
            ds.Tables.Add(store.Select("GT_Route", "SELECT " + RouteColumns + " FROM ActivityRoute WHERE Schedule_ID IN " + Marks(schedules.Length), schedules));
            DataTable checkPoints = store.Select("GT_Route_CheckPoint", "SELECT " + CheckPointColumns + " FROM ActivityCheckPoint WHERE Schedule_ID IN " +
                Marks(schedules.Length) + " ORDER BY Schedule_ID, Sort_Order, RouteCheckPointID", schedules);
            object[] ids = checkPoints.Rows.Cast<DataRow>().Select(r => r["RouteCheckPointID"]).ToArray();
            ds.Tables.Add(checkPoints);
            foreach (string[] answers in CheckPointAnswers)
            {
                string columns = answers[0] == "GT_RouteCheckPoint_Inv" ? InventoryColumns : answers[0].EndsWith("Option") ? OptionColumns : TextColumns;
                ds.Tables.Add(store.Select(answers[0], "SELECT " + columns + " FROM " + answers[0] + " WHERE " + answers[1] + " IN " + Marks(ids.Length), ids));
            }
            return ds;
        }

        /// <summary>
        /// Keeps the activities the device changed, with their routes, checkpoint visits, answers, picture
        /// notes and signatures. Returns the server's Schedule_ID of each activity (Activity_GUID) and an
        /// alert for each one the server no longer holds (Activity_Alert).
        /// </summary>
        public DataSet UpdateDA(DataSet data, int userId, int siteId, long locationPageId, string userName, string password)
        {
            DataRow user = UserAtSite(userName, password, siteId);
            DataTable guids = new DataTable("Activity_GUID");
            guids.Columns.Add("Activity_ID", typeof(int));
            guids.Columns.Add("Post_GuID", typeof(string));
            guids.Columns.Add("Schedule_ID", typeof(long));
            DataTable alerts = new DataTable("Activity_Alert");
            alerts.Columns.Add("Alert_Type", typeof(string));
            alerts.Columns.Add("Post_Cat", typeof(int));
            alerts.Columns.Add("Assignment_Names", typeof(string));
            alerts.Columns.Add("bServerChanged", typeof(int));
            Dictionary<int, List<string>> removed = new Dictionary<int, List<string>>();
            // Route checkpoints the device made (negative ids) get the server's own.
            Dictionary<long, long> checkPointIds = new Dictionary<long, long>();

            foreach (DataRow activity in data.Tables["Activity"].Rows)
            {
                int cat = activity["Post_CAT"] == DBNull.Value ? 0 : Convert.ToInt32(activity["Post_CAT"]);
                object scheduleId = store.Scalar("SELECT Schedule_ID FROM Activity WHERE Post_GuID = ? AND Officer_ID = ?", activity["Post_GuID"], user["User_ID"]);
                if (scheduleId == null && activity["Schedule_ID"] != DBNull.Value)
                {
                    // The server took this activity away (a new shift template): the device drops it at the download.
                    object name = store.Scalar(cat == 1 ? "SELECT RouteName FROM GT_Route WHERE RouteID = ?" : "SELECT Assignment_Name FROM ActivityType WHERE Assignment_ID = ?",
                        activity["Assignment_ID"]);
                    if (!removed.ContainsKey(cat))
                        removed[cat] = new List<string>();
                    removed[cat].Add(Convert.ToString(name));
                    guids.Rows.Add(activity["Activity_ID"], activity["Post_GuID"], activity["Schedule_ID"]);
                    continue;
                }
                if (scheduleId == null)
                {
                    // An activity the officer began: it belongs to the day it started.
                    object start = activity["Post_Date"] != DBNull.Value ? activity["Post_Date"] : activity["Post_Start_Time"] != DBNull.Value ? activity["Post_Start_Time"] : DateTime.Now.ToString(TimeFormat);
                    scheduleId = KeepRow("Activity", activity, "Activity_ID", null, "Schedule_ID", null, "Officer_ID", user["User_ID"], "Group_ID", siteId, "Updated", 1,
                        "Post_Date", Convert.ToDateTime(start).Date.ToString(TimeFormat));
                }
                else
                {
                    // An activity keeps its day when the device has none for it.
                    KeepChanges("Activity", activity, new[] { "Activity_ID", "Schedule_ID", "Post_GuID", "Post_ID", "Officer_ID", "Updated",
                        activity["Post_Date"] == DBNull.Value ? "Post_Date" : "" }, "Schedule_ID = ?", scheduleId);
                }
                guids.Rows.Add(activity["Activity_ID"], activity["Post_GuID"], scheduleId);

                // The location answers of the activity are those of its device id.
                foreach (string table in new[] { "LocationOption", "LocationText" })
                {
                    store.Execute("DELETE FROM " + table + " WHERE Owner_ID = ?", scheduleId);
                    foreach (DataRow answer in SentRows(data, table, "ID", activity["Activity_ID"]))
                        KeepRow(table, answer, "ID", null, "Owner_ID", scheduleId);
                }
                if (cat != 1)
                    continue;

                foreach (DataRow route in SentRows(data, "GT_Route", "RouteID", activity["Assignment_ID"]))
                {
                    if (store.Scalar("SELECT RouteID FROM ActivityRoute WHERE Schedule_ID = ? AND RouteID = ?", scheduleId, route["RouteID"]) == null)
                        KeepRow("ActivityRoute", route, "Schedule_ID", scheduleId);
                    else
                        KeepChanges("ActivityRoute", route, new[] { "RouteID", "Schedule_ID", "Post_ID" }, "Schedule_ID = ? AND RouteID = ?", scheduleId, route["RouteID"]);
                }
                foreach (DataRow visit in SentRows(data, "GT_Route_CheckPoint", "RouteID", activity["Assignment_ID"]))
                {
                    long sent = Convert.ToInt64(visit["RouteCheckPointID"]);
                    long id = sent;
                    if (store.Scalar("SELECT RouteCheckPointID FROM ActivityCheckPoint WHERE RouteCheckPointID = ? AND Schedule_ID = ?", sent, scheduleId) == null)
                        id = KeepRow("ActivityCheckPoint", visit, "RouteCheckPointID", null, "Updated", 1, "Schedule_ID", scheduleId, "Sort_Order", 1000);
                    else
                        KeepChanges("ActivityCheckPoint", visit, new[] { "RouteCheckPointID", "RouteID", "CheckPointID", "Updated" }, "RouteCheckPointID = ?", id);
                    checkPointIds[sent] = id;

                    foreach (string[] answers in CheckPointAnswers)
                    {
                        store.Execute("DELETE FROM " + answers[0] + " WHERE " + answers[1] + " = ?", id);
                        foreach (DataRow answer in SentRows(data, answers[0], answers[1], sent))
                            KeepRow(answers[0], answer, answers[1], id);
                    }
                    // What an inventory visit found is what the checkpoint holds from now on.
                    foreach (DataRow inventory in SentRows(data, "GT_RouteCheckPoint_Inv", "RouteCheckPointID", sent))
                    {
                        store.Execute("DELETE FROM InventoryState WHERE CheckPointID = ?", visit["CheckPointID"]);
                        KeepRow("InventoryState", inventory, "CheckPointID", visit["CheckPointID"]);
                    }
                }
            }

            // Picture notes and signatures are kept as sent, under the server's ids.
            if (data.Tables.Contains("ActivityNote"))
            {
                DataTable notes = data.Tables["ActivityNote"];
                notes.Columns.Add("Schedule_ID", typeof(long));
                foreach (DataRow note in notes.Rows)
                    note["Schedule_ID"] = guids.Rows.Cast<DataRow>().Where(g => Equals(g["Activity_ID"], note["Activity_ID"])).Select(g => g["Schedule_ID"]).FirstOrDefault() ?? DBNull.Value;
            }
            DataSet kept = new DataSet();
            foreach (string table in new[] { "ActivityNote", "GT_Route_CheckPoint_Note", "GT_Route_CheckPoint_Sign" })
            {
                if (!data.Tables.Contains(table))
                    continue;
                foreach (DataRow row in data.Tables[table].Rows)
                {
                    long id;
                    if (row.Table.Columns.Contains("RouteCheckPointID") && checkPointIds.TryGetValue(Convert.ToInt64(row["RouteCheckPointID"]), out id))
                        row["RouteCheckPointID"] = id;
                    if (table == "GT_Route_CheckPoint_Sign")
                        store.Execute("UPDATE ActivityCheckPoint SET IsSigned = 1 WHERE RouteCheckPointID = ? AND Schedule_ID IN (SELECT Schedule_ID FROM Activity WHERE Officer_ID = ?)",
                            row["RouteCheckPointID"], user["User_ID"]);
                }
                kept.Tables.Add(data.Tables[table].Copy());
            }
            store.Append("DA", kept, userName);

            foreach (KeyValuePair<int, List<string>> names in removed)
                alerts.Rows.Add("Deleted", names.Key, string.Join(",", names.Value), 1);
            DataSet result = new DataSet();
            result.Tables.Add(guids);
            result.Tables.Add(alerts);
            return result;
        }

        /// <summary>
        /// Keeps the checkpoints checkpoint management added (EditState 1, a new id here) or changed
        /// (EditState 2), and returns the site's checkpoints.
        /// </summary>
        public DataSet UpdateCheckPoints(DataSet data, int siteId, string userName, string password)
        {
            UserAtSite(userName, password, siteId);
            foreach (DataRow checkPoint in data.Tables[0].Rows)
            {
                if (Convert.ToInt32(checkPoint["EditState"]) == 1)
                {
                    long id = Convert.ToInt64(store.Scalar("SELECT MAX(CheckPointID) FROM CP_CheckPoint")) + 1;
                    KeepRow("CP_CheckPoint", checkPoint, "CheckPointID", id, "Group_ID", siteId, "EditState", 0);
                }
                else
                {
                    KeepChanges("CP_CheckPoint", checkPoint, new[] { "CheckPointID", "Group_ID", "EditState" }, "CheckPointID = ? AND Group_ID = ?", checkPoint["CheckPointID"], siteId);
                }
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("CP_CheckPoint", "SELECT * FROM CP_CheckPoint WHERE Group_ID = ? OR Group_ID IS NULL", siteId));
            return ds;
        }

        /// <summary>
        /// The officer's posts at the site become those of the shift template; the day's activities of
        /// the old posts that have not begun go.
        /// </summary>
        public void UpdateScheduleByShiftTemplate(int userId, int siteId, int shiftTemplateId, string clientTime, string userName, string password)
        {
            DataRow user = UserAtSite(userName, password, siteId);
            if (store.Scalar("SELECT ShiftTemplateID FROM ShiftTemplate WHERE ShiftTemplateID = ? AND Group_ID = ?", shiftTemplateId, siteId) == null)
                throw new ArgumentException("No such shift template at this site.");

            DateTime time = ClientTime(clientTime);
            foreach (DataRow post in store.Select("Post", "SELECT * FROM Post WHERE User_ID = ? AND Group_ID = ?", user["User_ID"], siteId).Rows)
            {
                object scheduleId = store.Scalar("SELECT Schedule_ID FROM Activity WHERE Post_ID = ? AND Post_Date = ? AND Post_Status = 0",
                    post["Schedule_ID"], PostDay(post, time).ToString(TimeFormat));
                if (scheduleId != null)
                {
                    store.Execute("DELETE FROM Equipment WHERE Post_GuID = (SELECT Post_GuID FROM Activity WHERE Schedule_ID = ?)", scheduleId);
                    store.Execute("DELETE FROM ActivityCheckPoint WHERE Schedule_ID = ?", scheduleId);
                    store.Execute("DELETE FROM ActivityRoute WHERE Schedule_ID = ?", scheduleId);
                    store.Execute("DELETE FROM Activity WHERE Schedule_ID = ?", scheduleId);
                }
            }
            store.Execute("DELETE FROM Post WHERE User_ID = ? AND Group_ID = ?", user["User_ID"], siteId);
            foreach (DataRow post in store.Select("Post", "SELECT * FROM ShiftTemplatePost WHERE ShiftTemplateID = ?", shiftTemplateId).Rows)
            {
                store.Execute("INSERT INTO Post (Schedule_ID, Group_ID, User_ID, Assignment_ID, Start_Time, End_Time) " +
                    "VALUES ((SELECT COALESCE(MAX(Schedule_ID), 500) + 1 FROM Post), ?, ?, ?, ?, ?)", siteId, user["User_ID"], post["Assignment_ID"], post["Start_Time"], post["End_Time"]);
            }
        }
    }
}
