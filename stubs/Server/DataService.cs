// Stands in for the back office's SOAP data service (ws.asmx): the web methods of set-up, log-in, site choice, log-out and the log uploads.
using System;
using System.Data;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.Mws;

namespace BackOffice
{
    /// <summary>
    /// One instance serves one SOAP call. Each public method is a web method: its name and its
    /// parameter names are those of the app's proxy (ZALROBEX.Core.Mws.WS), so a new web method is
    /// one more public method here (or in another part of this partial class).
    /// </summary>
    public partial class DataService
    {
        /// <summary>
        /// The version this server reports: it is past every version gate the app knows, so the
        /// app sends its credentials in the AuthHeader.
        /// </summary>
        public const string Version = "12.7.246.0";

        /// <summary>
        /// The tables of the initial info that come from the store as they are, limited to the
        /// site where the table has a Group_ID column.
        /// </summary>
        private static readonly string[] InitialInfoTables = {
            "ActivityType", "ActivityStatus", "DispatchType", "DispatchStatus", "IRType",
            "L_Section", "L_Element", "L_Option", "L_Option_Element", "Shift", "UserGroup", "TimeZoneInformation",
            "CL_Section", "CL_Element", "CL_Option", "CL_Option_Element",
            "CP_SkippingReason", "CP_Type", "CP_CheckPoint", "CP_LocationOption", "CP_LocationText",
            "CountryList", "CountryNameList", "StateProvinceNameList" };

        private readonly Store store;
        private readonly AuthHeader header;

        public DataService(Store store, AuthHeader header)
        {
            this.store = store;
            this.header = header;
        }

        /// <summary>
        /// The active user whose name and password these are, or null. A password argument is in
        /// the TripleDES form (CUtils) that the app sends to servers older than the SOAP header;
        /// an empty one means the AuthHeader carries the password, in the AesCrypto form.
        /// RosterService sends the password argument as the app keeps it, which for servers that
        /// take the header is the AesCrypto form too.
        /// </summary>
        private DataRow FindUser(string userName, string password)
        {
            string plain = null;
            string stored = null;
            try
            {
                if (!string.IsNullOrEmpty(password))
                    stored = AesCrypto.Decrypt(password);
            }
            catch (Exception)
            {
            }
            try
            {
                if (!string.IsNullOrEmpty(password))
                    plain = CUtils.DecryptTripleDES(password);
                else if (header != null && string.Equals(header.UserName, userName, StringComparison.OrdinalIgnoreCase))
                    plain = AesCrypto.Decrypt(header.Password);
            }
            catch (Exception)
            {
                // A password that does not decode matches no one.
            }
            if (string.IsNullOrEmpty(userName) || (plain == null && stored == null))
                return null;
            // After a sign-in at the identity provider the app sends the SSO company's app key as the password.
            DataTable users = store.Select("User", "SELECT * FROM Users WHERE UserName = ? COLLATE NOCASE AND Active = 1 AND (Password IN (?, ?) " +
                "OR EXISTS (SELECT 1 FROM Company WHERE SSOEnabled = 1 AND AppUserKeyCode IN (?, ?)))", userName, plain, stored, plain, stored);
            return users.Rows.Count == 0 ? null : users.Rows[0];
        }

        /// <summary>
        /// As FindUser, but a wrong account fails the call.
        /// </summary>
        private DataRow User(string userName, string password)
        {
            DataRow user = FindUser(userName, password);
            if (user == null)
                throw new UnauthorizedAccessException("Invalid user name or password.");
            return user;
        }

        /// <summary>
        /// Fails the call when the user may not use the site.
        /// </summary>
        private void CheckSite(DataRow user, long siteId)
        {
            if (store.Scalar("SELECT Group_ID FROM UserSite WHERE User_ID = ? AND Group_ID = ?", user["User_ID"], siteId) == null)
                throw new UnauthorizedAccessException("The user has no access to this site.");
        }

        public int GetWS()
        {
            return 42241;
        }

        /// <summary>
        /// The version is asked before the user is checked (IsUserValid tells a wrong account), so
        /// it is given to any caller.
        /// </summary>
        public string GetAssemblyVersion(string userName, string password)
        {
            return Version;
        }

        /// <summary>
        /// Returns the user's id, or -1 for a wrong account. A valid log-in opens a login record
        /// for the device, which the initial info and the log-out use.
        /// </summary>
        public int IsUserValid(string siteId, string userName, string password, string deviceModel, string deviceId, bool fromSSOLogin)
        {
            DataRow user = FindUser(userName, password);
            if (user == null)
                return -1;
            store.Execute("INSERT INTO Login (User_ID, DeviceID, DeviceModel, LoginTime) VALUES (?, ?, ?, ?)", user["User_ID"], deviceId, deviceModel, DateTime.Now);
            return Convert.ToInt32(user["User_ID"]);
        }

        /// <summary>
        /// The settings and lookup tables of a site the user may choose, with the user's own row
        /// and the login (Version table) that this site choice belongs to.
        /// </summary>
        public DataSet GetInitialInfo(int siteId, string userName, string password)
        {
            DataRow user = User(userName, password);
            CheckSite(user, siteId);

            object loginId = store.Scalar("SELECT MAX(LoginID) FROM Login WHERE User_ID = ? AND LogoutTime IS NULL", user["User_ID"]);
            if (loginId == null)
            {
                store.Execute("INSERT INTO Login (User_ID, LoginTime) VALUES (?, ?)", user["User_ID"], DateTime.Now);
                loginId = store.Scalar("SELECT last_insert_rowid()");
            }
            store.Execute("UPDATE Login SET Group_ID = ? WHERE LoginID = ?", siteId, loginId);

            DataSet ds = new DataSet("InitialInfo");
            // The data service keeps the first company's sites and users.
            ds.Tables.Add(store.Select("Version", "SELECT LoginID, Function FROM Login, Company WHERE LoginID = ? AND Company_ID = (SELECT MIN(Company_ID) FROM Company)", loginId));
            // A site's own value of a key replaces the company-wide one.
            ds.Tables.Add(store.Select("Settings", "SELECT keyName, keyValue FROM Settings WHERE Group_ID = ? " +
                "UNION ALL SELECT keyName, keyValue FROM Settings WHERE Group_ID IS NULL AND keyName NOT IN (SELECT keyName FROM Settings WHERE Group_ID = ?)", siteId, siteId));
            ds.Tables.Add(store.Select("User", "SELECT User_ID, UserName, First_Name, Last_Name, Empl_ID, RoleToken FROM Users WHERE User_ID = ?", user["User_ID"]));
            foreach (string table in InitialInfoTables)
            {
                if (!store.HasTable(table))
                    continue;
                if (store.HasColumn(table, "Group_ID"))
                    ds.Tables.Add(store.Select(table, "SELECT * FROM " + table + " WHERE Group_ID = ? OR Group_ID IS NULL", siteId));
                else
                    ds.Tables.Add(store.Select(table, "SELECT * FROM " + table));
            }
            return ds;
        }

        /// <summary>
        /// The licence server is not rebuilt: every licence is refused.
        /// </summary>
        public bool CheckLicense(int userId, int siteId, string deviceId, string userName, string password)
        {
            return false;
        }

        public DataSet GetShiftTemplates(int userId, int siteId, string userName, string password)
        {
            User(userName, password);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("ShiftTemplate", "SELECT ShiftTemplateID, ShiftTemplateName FROM ShiftTemplate WHERE Group_ID = ? ORDER BY ShiftTemplateName", siteId));
            return ds;
        }

        /// <summary>
        /// The sites the user may choose.
        /// </summary>
        public DataSet GetSites(string userName, string password)
        {
            DataRow user = User(userName, password);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("Site", "SELECT s.Group_ID, s.Name, s.GroupTimeZoneID, s.GroupTimeZoneName FROM Site s JOIN UserSite u ON u.Group_ID = s.Group_ID WHERE u.User_ID = ? ORDER BY s.Name", user["User_ID"]));
            return ds;
        }

        /// <summary>
        /// Closes the user's open logins on this device.
        /// </summary>
        public void UpdateLogoutInfo(string userName, string password, string deviceId)
        {
            DataRow user = User(userName, password);
            store.Execute("UPDATE Login SET LogoutTime = ? WHERE User_ID = ? AND DeviceID = ? AND LogoutTime IS NULL", DateTime.Now, user["User_ID"], deviceId);
        }

        public void UploadLog(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("DeviceLog", data, userName);
        }

        public bool ErrorLogUpdate(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("ErrorLog", data, userName);
            return true;
        }

        public bool UploadHelpLog(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("HelpLog", data, userName);
            return true;
        }
    }
}
