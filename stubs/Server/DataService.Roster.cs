// Stands in for the back office's services: the web methods of roster on and off.
using System;
using System.Data;
using System.Linq;

namespace BackOffice
{
    /// <summary>
    /// Rosters as RosterService and FRoster_OnOrOff read them. An officer is on roster while a
    /// Roster row of theirs has no CheckoutTime. Shifts are those of the initial info.
    /// </summary>
    public partial class DataService
    {
        /// <summary>
        /// True while the officer may roster on, that is has no open roster: FRoster_OnOrOff then
        /// shows the roster-on form, and after a roster off expects true.
        /// </summary>
        public bool IsRosterOn(int userId, string userName, string password)
        {
            return OpenRoster(User(userName, password)).Rows.Count == 0;
        }

        /// <summary>
        /// "Successful", or why not: the officer is on roster already from this device ("Already
        /// Roster") or another ("Repeated Roster"), or the call sign is not the site's or is
        /// taken by another officer ("Unavailable Callsign").
        /// </summary>
        public string RosterOn(int userId, int siteId, int districtId, string districtName, int callsignId, string callsignName, int shiftId, string deviceId, string ipAddress, string userName, string password)
        {
            DataRow user = User(userName, password);
            DataTable open = OpenRoster(user);
            if (open.Rows.Count > 0)
                return open.Rows[0]["DeviceID"].ToString() == (deviceId ?? "") ? "Already Roster" : "Repeated Roster";
            if (store.Scalar("SELECT CallSignID FROM CallSign WHERE CallSignID = ? AND Group_ID = ?", callsignId, siteId) == null
                || store.Scalar("SELECT RosterID FROM Roster WHERE CallSignID = ? AND CheckoutTime IS NULL", callsignId) != null)
                return "Unavailable Callsign";
            store.Execute("INSERT INTO Roster (User_ID, Group_ID, DistrictID, DistrictName, CallSignID, CallSignName, ShiftID, DeviceID, IPAddress, CheckinTime) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", user["User_ID"], siteId, districtId, districtName, callsignId, callsignName, shiftId, deviceId ?? "", ipAddress, DateTime.Now);
            return "Successful";
        }

        /// <summary>
        /// Ends the officer's roster, or while cases are open on its call sign refuses with them
        /// (OfficerID, Callsign, DISPLAY_ID).
        /// </summary>
        public DataSet RosterOff(int userId, int siteId, string userName, string password)
        {
            DataRow user = User(userName, password);
            DataTable open = OpenRoster(user);
            if (open.Rows.Count == 0)
                return null;
            DataTable cases = store.Select("Cases", "SELECT ? AS OfficerID, ? AS Callsign, DISPLAY_ID FROM CallSignCase WHERE CallSignID = ? AND NOT Closed",
                user["Empl_ID"], open.Rows[0]["CallSignName"], open.Rows[0]["CallSignID"]);
            if (cases.Rows.Count > 0)
                return DataSetOf(cases);
            store.Execute("UPDATE Roster SET CheckoutTime = ? WHERE RosterID = ?", DateTime.Now, open.Rows[0]["RosterID"]);
            return null;
        }

        public DataSet ShiftDropDown(int userId, int siteId, string userName, string password)
        {
            User(userName, password);
            return DataSetOf(store.Select("Shift", "SELECT Shift_ID AS ShiftID, Shift_Name AS ShiftName FROM Shift WHERE Group_ID = ? OR Group_ID IS NULL ORDER BY Shift_From", siteId));
        }

        public DataSet DistrictDropDown(int siteId, string userName, string password)
        {
            User(userName, password);
            return DataSetOf(store.Select("District", "SELECT DistrictID, DistrictName FROM District WHERE Group_ID = ? ORDER BY DistrictName", siteId));
        }

        /// <summary>
        /// The site's call signs in the district and for the shift chosen (any when not chosen).
        /// </summary>
        public DataSet CallSignDropDown(int userId, int siteId, int districtId, int shiftId, string userName, string password)
        {
            User(userName, password);
            return DataSetOf(store.Select("CallSign", "SELECT CallSignID AS CallSignId, CallSignName FROM CallSign WHERE Group_ID = ? AND (? <= 0 OR DistrictID = ?) " +
                "AND (? <= 0 OR ShiftID IS NULL OR ShiftID = ?) ORDER BY CallSignName", siteId, districtId, districtId, shiftId, shiftId));
        }

        /// <summary>
        /// The officer's open roster, for the roster-off form.
        /// </summary>
        public DataSet GetRosterInfo(int userId, int siteId, string userName, string password)
        {
            DataTable info = OpenRoster(User(userName, password));
            return DataSetOf(info.Rows.Count == 0 ? info : store.Select("RosterInfo",
                "SELECT s.Name AS SiteName, strftime('%Y-%m-%d %H:%M', r.CheckinTime) AS CheckinTime, r.DistrictName, r.CallSignName AS CallsignName, " +
                "h.Shift_Name AS ShiftName, IFNULL(r.ShiftID, 0) > 0 AS hasShift FROM Roster r LEFT JOIN Site s ON s.Group_ID = r.Group_ID " +
                "LEFT JOIN Shift h ON h.Shift_ID = r.ShiftID WHERE r.RosterID = ?", info.Rows[0]["RosterID"]));
        }

        /// <summary>
        /// The officer's scheduled shift at the site nearest to now (Shift_ID, District, Callsign).
        /// </summary>
        public DataSet GetScheduledShift(int userId, int siteId, string userName, string password)
        {
            DataRow user = User(userName, password);
            return DataSetOf(Nearest(store.Select("Schedule", "SELECT r.Shift_ID, r.DistrictID AS District, r.CallSignID AS Callsign, h.Shift_From, h.Shift_To " +
                "FROM RosterSchedule r JOIN Shift h ON h.Shift_ID = r.Shift_ID WHERE r.User_ID = ? AND r.Group_ID = ?", user["User_ID"], siteId)));
        }

        /// <summary>
        /// The officer's usual call sign at the site, the one in the district and shift asked
        /// for first.
        /// </summary>
        public DataSet OfficerDefaultCallSign(int userId, int siteId, int districtId, int shiftId, string userName, string password)
        {
            DataRow user = User(userName, password);
            return DataSetOf(store.Select("CallSign", "SELECT CallSignID AS CallSignId, DistrictID AS DistrictId, ShiftID AS ShiftId FROM CallSign " +
                "WHERE DefaultUser_ID = ? AND Group_ID = ? ORDER BY DistrictID = ? DESC, ShiftID = ? DESC LIMIT 1", user["User_ID"], siteId, districtId, shiftId));
        }

        /// <summary>
        /// The site's shift going on now, or else the next to begin.
        /// </summary>
        public DataSet GetClosestShift(int userId, int siteId, string userName, string password)
        {
            User(userName, password);
            return DataSetOf(Nearest(store.Select("Shift", "SELECT Shift_ID AS SHIFT_ID, Shift_Name, Shift_From, Shift_To FROM Shift WHERE Group_ID = ? OR Group_ID IS NULL", siteId)));
        }

        public DataSet CallSignDefaultShiftAndDistrict(int callSignId, string userName, string password)
        {
            User(userName, password);
            return DataSetOf(store.Select("CallSign", "SELECT ShiftID AS ShiftId, DistrictID AS DistrictId FROM CallSign WHERE CallSignID = ?", callSignId));
        }

        private DataTable OpenRoster(DataRow user)
        {
            return store.Select("Roster", "SELECT * FROM Roster WHERE User_ID = ? AND CheckoutTime IS NULL", user["User_ID"]);
        }

        /// <summary>
        /// Keeps the row whose shift (Shift_From to Shift_To, perhaps past midnight) is going on
        /// now, or else the one that begins soonest.
        /// </summary>
        private static DataTable Nearest(DataTable shifts)
        {
            TimeSpan now = DateTime.Now.TimeOfDay;
            TimeSpan day = TimeSpan.FromDays(1);
            DataRow nearest = shifts.Rows.Cast<DataRow>().OrderBy(r =>
            {
                TimeSpan from = TimeSpan.Parse(r["Shift_From"].ToString());
                TimeSpan length = TimeSpan.Parse(r["Shift_To"].ToString()) - from;
                TimeSpan since = now - from;
                if (length <= TimeSpan.Zero)
                    length += day;
                if (since < TimeSpan.Zero)
                    since += day;
                return since < length ? TimeSpan.Zero : day - since;
            }).FirstOrDefault();
            foreach (DataRow row in shifts.Rows.Cast<DataRow>().Where(r => r != nearest).ToList())
                shifts.Rows.Remove(row);
            return shifts;
        }

        private static DataSet DataSetOf(DataTable table)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            return ds;
        }
    }
}
