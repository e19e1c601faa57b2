// Stands in for the back office's services: the incident report (IR) web methods.
using System;
using System.Data;
using System.IO;

namespace BackOffice
{
    public partial class DataService
    {
        /// <summary>
        /// With the SOP and the new dispatch features, the app puts the user name and "_" in front
        /// of the password argument (in front of nothing when the AuthHeader carries the password).
        /// </summary>
        private DataRow PrefixedUser(string userName, string password)
        {
            string prefix = userName + "_";
            if (password != null && password.StartsWith(prefix, StringComparison.Ordinal))
                password = password.Substring(prefix.Length);
            return User(userName, password);
        }

        /// <summary>
        /// The IR preferences of the site; a site's own row of a key comes before the company's.
        /// </summary>
        public DataSet GetDefaulPreferenceSetting(int siteId, string userName, string password)
        {
            CheckSite(User(userName, password), siteId);
            DataSet ds = new DataSet();
            ds.Tables.Add(store.Select("IRPreference", "SELECT KeyName, ValueName FROM IRPreference WHERE Group_ID = ? OR Group_ID IS NULL ORDER BY Group_ID IS NULL", siteId));
            return ds;
        }

        /// <summary>
        /// The device's system database (IR and dispatch forms): the store's IRDB schema, written
        /// to a file as it stands now.
        /// </summary>
        public byte[] GetIRDBFile(long siteId, string userName, string password)
        {
            CheckSite(User(userName, password), siteId);
            string file = Path.GetTempFileName();
            try
            {
                store.Execute("VACUUM IRDB INTO ?", file);
                return File.ReadAllBytes(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Keeps the reports a device made (Dt_IR with its Dt_Text, Dt_Option and Dt_Entity rows)
        /// under new server ids. The reply has one IR_ID row per report: its device and server
        /// ids, its status and whether it was taken; a report of a type the server does not know
        /// is refused.
        /// </summary>
        public DataSet UploadDIR(DataSet data, string userName, string password)
        {
            DataRow user = PrefixedUser(userName, password);
            DataTable ids = new DataTable("IR_ID");
            ids.Columns.Add("OIR_ID", typeof(long));
            ids.Columns.Add("NIR_ID", typeof(long));
            ids.Columns.Add("Status", typeof(int));
            ids.Columns.Add("Success", typeof(bool));

            object last = store.Scalar("SELECT MAX(IR_ID) FROM IR_Dt_IR");
            long next = last == null ? 1 : Convert.ToInt64(last) + 1;
            foreach (DataRow report in data.Tables["Dt_IR"].Select())
            {
                long oldId = Convert.ToInt64(report["IR_ID"]);
                bool known = store.Scalar("SELECT Type_ID FROM IRDB.Dy_Type WHERE Type_ID = ?", report["For_Type"]) != null;
                long newId = known ? next++ : oldId;
                ids.Rows.Add(oldId, newId, report["Status"] == DBNull.Value ? 1 : Convert.ToInt32(report["Status"]), known);
                foreach (DataTable table in data.Tables)
                {
                    string key = table.Columns.Contains("For_IR") ? "For_IR" : "IR_ID";
                    foreach (DataRow row in table.Select(key + " = " + oldId))
                    {
                        if (known)
                            row[key] = newId;
                        else
                            row.Delete();
                    }
                }
            }
            store.Append("IR", data, user["UserName"].ToString());

            DataSet reply = new DataSet();
            reply.Tables.Add(ids);
            return reply;
        }

        public void UploadImg(string fileName, string description, byte[] img, long irId, string userName, string password)
        {
            string uploader = UploadedIR(userName, password, irId);
            store.Execute("INSERT INTO IRImage VALUES (?, ?, ?, ?, ?, ?)", irId, fileName, description, img, uploader, DateTime.Now);
        }

        public void UploadSound(byte[] sound, long irId, string userName, string password)
        {
            string uploader = UploadedIR(userName, password, irId);
            store.Execute("INSERT INTO IRSound VALUES (?, ?, ?, ?)", irId, sound, uploader, DateTime.Now);
        }

        /// <summary>
        /// The user's name, when the report is one this user uploaded.
        /// </summary>
        private string UploadedIR(string userName, string password, long irId)
        {
            string uploader = User(userName, password)["UserName"].ToString();
            if (store.Scalar("SELECT IR_ID FROM IR_Dt_IR WHERE IR_ID = ? AND Upload_User = ?", irId, uploader) == null)
                throw new InvalidOperationException("No such incident report: " + irId);
            return uploader;
        }
    }
}
