// Stands in for the back office's services: the dispatch (DSP) web methods.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BackOffice
{
    public partial class DataService
    {
        /// <summary>
        /// The activities the officer holds at the site: open ones, and those completed since the
        /// start of the given day. Takes the user id, the site id and that day.
        /// </summary>
        private const string MyActivities = "SELECT a.Activity_ID FROM DSP_Activity a JOIN DSP_Request r ON r.Request_ID = a.Request_ID " +
            "WHERE a.User_ID = ? AND r.Group_ID = ? AND (a.Activity_Actual_Complete_Time IS NULL OR a.Activity_Actual_Complete_Time >= ?)";

        /// <summary>
        /// What a device may change of an activity and of its request; column names as the app's.
        /// </summary>
        private static readonly string[] DispatchActivityColumns = {
            "Activity_Actual_Starting_Time", "Activity_Actual_Complete_Time", "Time_Call_Received", "Activity_Status_ID",
            "Latitude", "Longitude", "AssociatedLayerID", "OnOffSite", "Request_Description" };
        private static readonly string[] RequestColumns = { "LocationSectionID", "DynamicForm_Type_ID", "REQUEST_DATE_TIME" };
        private static readonly string[] NarrativeColumns = {
            "Note", "AddNote", "ChangeTime", "Note_GUID", "Officer_ID", "First_Name", "Last_Name", "TimeZone", "DateTime" };
        private static readonly string[] AnswerColumns = { "Option_ID", "Text", "Element_ID", "Page_ID", "Item_ID", "Add_Num" };

        /// <summary>
        /// A call for a user id that is not this user's, or for a site the user may not use, fails.
        /// </summary>
        private void CheckOfficer(DataRow user, long userId, long siteId)
        {
            if (Convert.ToInt64(user["User_ID"]) != userId)
                throw new UnauthorizedAccessException("The user id is not this user's.");
            CheckSite(user, siteId);
        }

        /// <summary>
        /// The arguments of MyActivities; the client's time is sent as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        private static object[] Mine(int userId, int siteId, string clientTime)
        {
            return new object[] { userId, siteId, clientTime.Substring(0, 10) };
        }

        /// <summary>
        /// The server's activity the device means: its own id, or for a self-dispatch the device
        /// has not got back yet (a negative id) the one whose request has the device's PP_Guid.
        /// </summary>
        private object ServerActivity(object userId, object activityId, object ppGuid)
        {
            if (Convert.ToInt64(activityId) > 0)
                return store.Scalar("SELECT Activity_ID FROM DSP_Activity WHERE Activity_ID = ? AND User_ID = ?", Convert.ToInt64(activityId), userId);
            return store.Scalar("SELECT a.Activity_ID FROM DSP_Activity a JOIN DSP_Request r ON r.Request_ID = a.Request_ID WHERE r.PP_Guid = ? AND a.User_ID = ?", ppGuid, userId);
        }

        /// <summary>
        /// The officer's dispatches at the site with their requests, notes and form answers, in
        /// the app's tables and column order (rows are copied by position). The optional columns
        /// of the new dispatch feature are sent unless the site's SelfDispatch setting turns it off.
        /// </summary>
        public DataSet GetDP(int userId, int siteId, string clientTime, string userName, string password, string deviceModel, string deviceId)
        {
            CheckOfficer(PrefixedUser(userName, password), userId, siteId);
            object[] mine = Mine(userId, siteId, clientTime);
            string selfDispatch = Convert.ToString(store.Scalar("SELECT keyValue FROM Settings WHERE keyName = 'SelfDispatch' AND (Group_ID = ? OR Group_ID IS NULL) ORDER BY Group_ID IS NULL", siteId));
            bool newDispatch = selfDispatch != "0" && selfDispatch.ToLower() != "false";

            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("Dispatch", "SELECT Activity_ID, Activity_GuID, Activity_Actual_Starting_Time, Activity_Actual_Complete_Time, " +
                "Activity_Required_Starting_Time, Activity_Required_Complete_Time, Time_Call_Received, Request_ID, Activity_Status_ID, " +
                "CASE WHEN Downloaded THEN 0 ELSE 1 END AS New, 1 AS Updated, Change_ID, " +
                (newDispatch ? "Latitude, Longitude, AssociatedLayerID, OnOffSite, CreatedBy, " : "") +
                "Request_Description, Event_GUID FROM DSP_Activity WHERE Activity_ID IN (" + MyActivities + ")", mine));
            string myRequests = "SELECT Request_ID FROM DSP_Activity WHERE Activity_ID IN (" + MyActivities + ")";
            string addNum = newDispatch ? ", Add_Num" : "";
            ds.Tables.Add(store.Select("Request", "SELECT Request_ID, LocationSectionID, DynamicForm_Type_ID, Summary, LOCATION, REQUEST_NOTE, " +
                "REQUEST_DATE_TIME, REQUEST_Narrative, REQUEST_DetailInfo, REQUEST_Attachments, " + (newDispatch ? "PP_Guid, " : "") + "Dispatch_Cat " +
                "FROM DSP_Request WHERE Request_ID IN (" + myRequests + ")", mine));
            ds.Tables.Add(store.Select("Narrative", "SELECT Note, AddNote, Owner_ID, ChangeTime, Note_GUID, Officer_ID, First_Name, Last_Name, TimeZone, DateTime " +
                "FROM DSP_Narrative WHERE Owner_ID IN (" + MyActivities + ")", mine));
            ds.Tables.Add(store.Select("LocationOption", "SELECT DSP_Option_ID, Option_ID, Element_ID, Owner_ID, Page_ID, Item_ID" + addNum + " FROM DSP_LocationOption WHERE Owner_ID IN (" + myRequests + ")", mine));
            ds.Tables.Add(store.Select("LocationText", "SELECT DSP_Text_ID, Text, Element_ID, Owner_ID, Page_ID, Item_ID" + addNum + " FROM DSP_LocationText WHERE Owner_ID IN (" + myRequests + ")", mine));
            store.Execute("UPDATE DSP_Activity SET Downloaded = 1 WHERE Activity_ID IN (" + MyActivities + ")", mine);
            return ds;
        }

        /// <summary>
        /// Takes the dispatches the officer changed or made on the device (Dispatch rows with their
        /// Request, Narrative and form answer rows). A self-dispatch (negative ids) becomes a new
        /// request and activity of the officer at the site, found again by its PP_Guid.
        /// </summary>
        public bool UpdateDP(DataSet data, int userId, long siteId, string userName, string password)
        {
            CheckOfficer(PrefixedUser(userName, password), userId, siteId);
            foreach (DataRow row in data.Tables["Dispatch"].Rows)
            {
                string requestKey = row["Request_ID"].ToString();
                DataRow request = data.Tables["Request"].Select("Request_ID = '" + requestKey + "'").FirstOrDefault();
                object ppGuid = request != null && request.Table.Columns.Contains("PP_Guid") ? request["PP_Guid"] : null;
                object activityId = ServerActivity(userId, row["Activity_ID"], ppGuid);
                if (activityId == null)
                {
                    // Another officer's activity is not taken.
                    if (Convert.ToInt64(row["Activity_ID"]) > 0)
                        continue;
                    store.Execute("INSERT INTO DSP_Request (Group_ID, PP_Guid, Dispatch_Cat) VALUES (?, ?, '1')", siteId, ppGuid);
                    store.Execute("INSERT INTO DSP_Activity (Request_ID, User_ID, CreatedBy, Change_ID, Downloaded) VALUES (last_insert_rowid(), ?, ?, 0, 1)", userId, userId);
                    activityId = store.Scalar("SELECT last_insert_rowid()");
                }
                object requestId = store.Scalar("SELECT Request_ID FROM DSP_Activity WHERE Activity_ID = ?", activityId);

                // -999: the device holds no status change for it, so the status stays.
                Set("DSP_Activity", "Activity_ID", activityId, row, DispatchActivityColumns.Where(c => c != "Activity_Status_ID" || row[c].ToString() != "-999"));
                if (request != null)
                    Set("DSP_Request", "Request_ID", requestId, request, RequestColumns);

                // The officer's own notes (those with a Note_GUID) are added once.
                foreach (DataRow note in data.Tables["Narrative"].Select("Owner_ID = '" + row["Activity_ID"] + "'"))
                {
                    if (note["Note_GUID"].ToString() != "" && store.Scalar("SELECT 1 FROM DSP_Narrative WHERE Note_GUID = ?", note["Note_GUID"]) == null)
                        Insert("DSP_Narrative", note, NarrativeColumns, activityId);
                }
                // The form answers of the request are replaced by the device's.
                foreach (string answers in new[] { "LocationOption", "LocationText" })
                {
                    store.Execute("DELETE FROM DSP_" + answers + " WHERE Owner_ID = ?", requestId);
                    foreach (DataRow answer in data.Tables[answers].Select("Owner_ID = '" + requestKey + "'"))
                        Insert("DSP_" + answers, answer, AnswerColumns, requestId);
                }
            }
            return true;
        }

        private void Set(string table, string key, object id, DataRow row, IEnumerable<string> columns)
        {
            string[] names = columns.Where(row.Table.Columns.Contains).ToArray();
            store.Execute("UPDATE " + table + " SET " + string.Join(", ", names.Select(n => n + " = ?")) + " WHERE " + key + " = ?",
                names.Select(n => row[n]).Concat(new[] { id }).ToArray());
        }

        private void Insert(string table, DataRow row, string[] columns, object owner)
        {
            string[] names = columns.Where(row.Table.Columns.Contains).ToArray();
            store.Execute("INSERT INTO " + table + " (Owner_ID" + string.Concat(names.Select(n => ", " + n)) + ") VALUES (?" + string.Concat(names.Select(n => ", ?")) + ")",
                new[] { owner }.Concat(names.Select(n => row[n])).ToArray());
        }

        /// <summary>
        /// Applies the status changes the device holds (rows with Updated 0) and answers with the
        /// state of the officer's activities, in the device's own table: Changed 0 tells the
        /// device the dispatcher changed an activity since its last download. A change for a
        /// self-dispatch the server does not have yet comes back still pending.
        /// </summary>
        public DataSet UpdateASD(DataSet data, int userId, int siteId, string clientTime, string postOrderDate, bool fromSync, string userName, string password)
        {
            CheckOfficer(User(userName, password), userId, siteId);
            DataTable changes = data.Tables[0];
            List<DataRow> pending = new List<DataRow>();
            foreach (DataRow change in changes.Select("Updated = '0'"))
            {
                object activityId = ServerActivity(userId, change["ActivityID"], change["PP_GUID"]);
                if (activityId == null)
                {
                    if (Convert.ToInt64(change["ActivityID"]) < 0)
                        pending.Add(change);
                    continue;
                }
                // The device sends a change again until its reply shows it (for some seconds): it is kept once.
                if (store.Scalar("SELECT 1 FROM DSP_Status WHERE Activity_ID = ? AND Status_ID = ? AND ChangeTime = ?", activityId, change["StatusID"], change["ChangeTime"]) != null)
                    continue;
                // New (401) is the device's notice of a self-dispatch it made, sent at each save until the
                // sync: the status its dispatch row brought (UpdateDP) stays.
                store.Execute("UPDATE DSP_Activity SET Activity_Status_ID = ? WHERE Activity_ID = ? AND (? <> '401' OR Activity_Status_ID IS NULL)",
                    change["StatusID"], activityId, change["StatusID"].ToString());
                store.Execute("INSERT INTO DSP_Status VALUES (?, ?, ?, ?)", activityId, change["StatusID"], change["ChangeTime"], userId);
            }

            DataTable reply = changes.Clone();
            object[] mine = Mine(userId, siteId, clientTime);
            foreach (DataRow activity in store.Select("Activity", "SELECT Activity_ID, Downloaded, Activity_Status_ID, Change_ID FROM DSP_Activity WHERE Activity_ID IN (" + MyActivities + ")", mine).Rows)
            {
                DataRow row = reply.NewRow();
                row["ActivityID"] = activity["Activity_ID"];
                row["Changed"] = Convert.ToBoolean(activity["Downloaded"]) ? 1 : 0;
                row["StatusID"] = activity["Activity_Status_ID"];
                row["ChangeID"] = activity["Change_ID"];
                row["Updated"] = 1;
                row["IsReceived"] = 1;
                reply.Rows.Add(row);
            }
            foreach (DataRow change in pending)
                reply.ImportRow(change);
            DataSet ds = new DataSet();
            ds.Tables.Add(reply);
            return ds;
        }

        /// <summary>
        /// Keeps a photo of one of the officer's requests (for a self-dispatch not yet got back,
        /// the one with this PP_Guid) and returns its id.
        /// </summary>
        public long UploadDSPImg(string fileName, string description, byte[] img, long eventId, string ppGuid, string userName, string password)
        {
            DataRow user = User(userName, password);
            object requestId = eventId > 0
                ? store.Scalar("SELECT Request_ID FROM DSP_Activity WHERE Request_ID = ? AND User_ID = ?", eventId, user["User_ID"])
                : store.Scalar("SELECT r.Request_ID FROM DSP_Request r JOIN DSP_Activity a ON a.Request_ID = r.Request_ID WHERE r.PP_Guid = ? AND a.User_ID = ?", ppGuid, user["User_ID"]);
            if (requestId == null)
                throw new InvalidOperationException("No such dispatch: " + eventId);
            store.Execute("INSERT INTO DSP_Image (Request_ID, FileName, Description, Image, Upload_User, Upload_Time) VALUES (?, ?, ?, ?, ?, ?)",
                requestId, fileName, description, img, user["UserName"], DateTime.Now);
            return Convert.ToInt64(store.Scalar("SELECT last_insert_rowid()"));
        }
    }
}
