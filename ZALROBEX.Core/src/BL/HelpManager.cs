/*
 * Keeps the local help folder in step with the server and sends user feedback. UpdateHelp sends
 * the contents of version.txt and, if the server returns a zip, replaces Global.HelpPath with its
 * contents. SendFeedback uploads a one-row table of user and device details. When the server
 * accepts it and EnableFeedbackDiagnostic is on, SendFeedback also uploads a zip of the user and
 * cache data built by GetFeedbackFileContent. Help and diagnostic failures are logged and not
 * rethrown.
 */
using ICSharpCode.SharpZipLib.Zip;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using System;
using System.Data;
using System.IO;

namespace ZALROBEX.Core.BL
{
    public class HelpManager
    {
        public static void UpdateHelp(IContext context, ServiceProvider sp)
        {
            try
            {
                context.LogDebug("Update help");

                string versionFile = Path.Combine(Global.HelpPath, "version.txt");
                // Stays null when no version.txt exists and is passed to the service that way.
                string oldVersion = null;
                if (File.Exists(versionFile))
                {
                    using (StreamReader sr = new StreamReader(versionFile))
                    {
                        oldVersion = sr.ReadToEnd();
                    }
                }

                HelpService service = new HelpService(sp);
                byte[] content = service.GetHelpContent(context, oldVersion);
                // A null reply leaves the current help files in place.
                if (content == null)
                    return;

                // The folder is emptied before extraction, so files missing from the new zip do
                // not remain.
                XFile.DeleteDFileR(Global.HelpPath);

                context.LogDebug("Unzip help files");
                using (MemoryStream ms = new MemoryStream(content))
                {
                    FastZip fastZip = new FastZip();
                    // Extracts the in-memory zip into the help folder and overwrites any existing
                    // file of the same name.
                    fastZip.ExtractZip(ms, Global.HelpPath, FastZip.Overwrite.Always, null, null, null, true, false);
                }
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "HelpManager.UpdateHelp");
            }
        }

        /// <summary>
        /// Returns the id from UploadFeedback; -1 means no diagnostic files are sent.
        /// </summary>
        public static long SendFeedback(IContext context, string phone, string email, string description)
        {
            context.LogDebug("begin send feedback");

            DataTable dt = new DataTable();
            dt.Columns.Add("LogDate");
            dt.Columns.Add("UserId");
            dt.Columns.Add("SiteId");
            dt.Columns.Add("Email");
            dt.Columns.Add("Phone");
            dt.Columns.Add("FactoryDeviceId");
            dt.Columns.Add("MacAddress");
            dt.Columns.Add("IPAddress");
            dt.Columns.Add("ConnectionState");
            dt.Columns.Add("OemInfo");
            dt.Columns.Add("OS");
            dt.Columns.Add("NetFramework");
            dt.Columns.Add("Description");

            DataRow dr = dt.NewRow();
            // Device local time in "yyyy-MM-dd HH:mm:ss", with no time zone attached.
            dr["LogDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dr["UserId"] = Global.AppState.UserId;
            dr["SiteId"] = Global.AppState.SiteId;
            dr["Phone"] = phone;
            dr["Email"] = email;
            dr["FactoryDeviceId"] = DeviceInfo.DeviceID;
            dr["MacAddress"] = DeviceInfo.MacAddress;
            dr["IPAddress"] = DeviceInfo.IPAddress;
            dr["ConnectionState"] = DeviceInfo.ConnectionState;
            dr["OemInfo"] = DeviceInfo.DeviceModel;
            dr["OS"] = DeviceInfo.OS;
            dr["NetFramework"] = DeviceInfo.NetFramework;
            dr["Description"] = description;

            dt.Rows.Add(dr);

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);


            using (ServiceProvider sp = new ServiceProvider())
            {
                HelpService service = new HelpService(sp);
                long helpid = service.UploadFeedback(context, ds);

                if(helpid != -1 && ServerSettings.EnableFeedbackDiagnostic)
                {
                    context.LogDebug("send files");
                    byte[] fileContent = GetFeedbackFileContent(context);
                    if (context != null)
                    {
                        service.UploadFeedbackFile(context,helpid, fileContent);
                    }
                }

                context.LogDebug("end send feedback");
                return helpid;
            }
        }


        /// <summary>
        /// Copies the user data and cache folders into DiagPath, zips that folder recursively into
        /// a temp file and returns its bytes. Returns null when an exception occurs or the temp
        /// file does not exist.
        /// </summary>
        private static byte[] GetFeedbackFileContent(IContext context)
        {
            try
            {
                XFile.CopyFiles(Global.UserDataPath, Global.DiagPath, true);
                XFile.CopyFiles(Global.CacheDataPath, Global.DiagPath, true);

                string temp = Path.GetTempFileName();

                FastZip fastZip = new FastZip();
                // Recursive zip of DiagPath with no file filter.
                fastZip.CreateZip(temp, Global.DiagPath, true, null);


                if (File.Exists(temp))
                {
                    using (FileStream filestream = new FileStream(temp, FileMode.Open, FileAccess.Read))
                    {
                        byte[] data = new byte[filestream.Length];
                        filestream.Read(data, 0, (int)filestream.Length);
                        return data;
                    }
                }
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "HelpManager.GetFeedbackFileContent");
            }
            finally
            {
                // Runs on success and on failure, so the copied diagnostic data never stays in
                // DiagPath.
                XFile.DeleteDFile(Global.DiagPath);
            }

            return null;
        }
    }
}
