// Stands in for the back office's SOAP data service (ws.asmx): the help pages and the feedback sent from the help screen.
using System;
using System.Data;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace BackOffice
{
    /// <summary>
    /// The help pages are the folder "help" of the data folder; its version.txt names their version.
    /// </summary>
    public partial class DataService
    {
        /// <summary>
        /// The help pages as a zip (with version.txt, which the app sends back next time), or nothing
        /// when the app already has this version.
        /// </summary>
        public byte[] GetAndroidHelp(string version, string userName, string password)
        {
            User(userName, password);
            string folder = Path.Combine(store.DataDir, "help");
            string versionFile = Path.Combine(folder, "version.txt");
            if (!File.Exists(versionFile) || File.ReadAllText(versionFile).Trim() == (version ?? "").Trim())
                return null;
            MemoryStream zip = new MemoryStream();
            new FastZip().CreateZip(zip, folder, true, null, null);
            return zip.ToArray();
        }

        /// <summary>
        /// Keeps the feedback row and returns its id, which the diagnostic files are sent under.
        /// </summary>
        public long UploadFeedback(DataSet data, string userName, string password)
        {
            User(userName, password);
            long id = -1;
            foreach (DataRow row in data.Tables[0].Rows)
                id = KeepRow("Feedback", row, "FeedbackID", null, "Upload_User", userName, "Upload_Time", DateTime.Now);
            return id;
        }

        /// <summary>
        /// Keeps the diagnostic zip of one of the user's own feedbacks.
        /// </summary>
        public bool UploadFeedbackFile(long feedbackId, byte[] content, string userName, string password)
        {
            User(userName, password);
            if (content == null || store.Scalar("SELECT FeedbackID FROM Feedback WHERE FeedbackID = ? AND Upload_User = ? COLLATE NOCASE", feedbackId, userName) == null)
                return false;
            store.Execute("INSERT INTO FeedbackFile (FeedbackID, Content, Upload_Time) VALUES (?, ?, ?)", feedbackId, content, DateTime.Now);
            return true;
        }
    }
}
