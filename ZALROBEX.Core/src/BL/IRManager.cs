/*
 * Moves inspection-round (IR) data between the device and the server. SyncInfo downloads IR
 * preferences and the IR database file, which replaces Global.SystemDatabaseFile. UpdataIR uploads
 * locally recorded IR rows, then uploads their voice and image memos under the ids the server
 * returns. It then rewrites each local row to the returned id through DBData.UpdateIR_ID.
 * SyncManager calls UpdataIR with its shared ServiceProvider only when Global.AppState.NeedInitIR
 * is false.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.Mws;
using ZALROBEX.Core.SAL;
using System;
using System.Data;
using System.IO;

namespace ZALROBEX.Core.BL
{
    public class IRManager
    {
        /// <summary>
        /// Returns false if preferences fail to load, or if the database file cannot be fetched or
        /// written.
        /// </summary>
        public static bool SyncInfo(IContext context)
        {
            using (ServiceProvider sp = new ServiceProvider())
            {
                IRService service = new IRService(sp);

                //update mobile preferences
                if (!service.GetIRPreference(context))
                    return false;

                //update IR database
                byte[] content = null;
                // times-- > 0 is true for 3, 2 and 1, so there are at most three download
                // attempts, and the loop stops at the first non-null result.
                int times = 3;
                while (content == null && times-- > 0)
                {
                    content = service.GetIRDBFile(context);
                }

                if (content == null)
                {
                    context.ShowWarning(CoreRes.String.FailUpdateIRDB);
                    return false;
                }

                // The old file is removed before writing, so a failed write leaves no database
                // file at that path.
                if (File.Exists(Global.SystemDatabaseFile))
                {
                    File.Delete(Global.SystemDatabaseFile);
                }

                context.LogDebug("Update IR DB");

                if (!XFile.WriteFile(content, Global.SystemDatabaseFile))
                {
                    context.LogDebug("Fail to update {0}", Global.SystemDatabaseFile);
                    context.ShowWarning(CoreRes.String.FailUpdateIRDB);
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Returns true when there is nothing to upload, or when every sent IR row comes back in
        /// IR_ID. On any exception it shows the no-network warning and returns false.
        /// </summary>
        public static bool UpdataIR(IContext context, ServiceProvider sp)
        {
            context.LogDebug("Sync IR");
            try
            {
                //get new IR data
                DataSet ds = DBData.GetDynamicIRData(context);
                if (ds == null)
                {
                    return false;
                }

                // Only an empty first table counts as nothing to send; a data set with no tables
                // goes on to the upload.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count == 0)
                    return true;

                IRService service = new IRService(sp);

                //upload new IR data
                DataSet ds1 = service.UploadIR(context, ds);

                if (ds1 == null)
                {
                    return false;
                }

                //update IR_ID
                foreach (DataRow dr in ds1.Tables["IR_ID"].Rows)
                {
                    // OIR_ID is the id that was sent and is used for the local lookups; NIR_ID is
                    // the id the server returned and is used for the memo uploads and the final
                    // UpdateIR_ID.
                    long oir_id = Convert.ToInt64(dr["OIR_ID"]);
                    long nir_id = Convert.ToInt64(dr["NIR_ID"]);
                    int status = Convert.ToInt32(dr["Status"]);

                    // The first unsuccessful row stops the loop. Rows before it are already
                    // re-identified and rows after it are left untouched.
                    if (!Convert.ToBoolean(dr["Success"]))
                    {
                        string error = DBData.GetEIR(context, oir_id);
                        context.ShowWarning(CoreRes.String.InvalidConfiguration, error);
                        return false;
                    }

                    DataTable dtVM = DBData.GetIRVoiceMemo(context, oir_id);
                    foreach (DataRow dr1 in dtVM.Rows)
                    {
                        // Voice memos are uploaded only when DeleteFile is 0.
                        if (Convert.ToInt32(dr1["DeleteFile"]) == 0)
                        {
                            service.UploadSound(context, XFile.ReadFile(dr1["Filename"].ToString()), nir_id);
                        }
                    }

                    DataTable dt = DBData.GetIRImgMemo(context, oir_id);
                    int imageCount = 1;
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        string filename = dr1["FileName"].ToString();
                        byte[] wsImgData;
                        // Bytes come from ImageData when it is present and non-empty, otherwise
                        // from the file. A missing file is skipped before imageCount advances, so
                        // numbering stays continuous.
                        if (dr1["ImageData"] == DBNull.Value || ((byte[])(dr1["ImageData"])).Length == 0)
                        {
                            if (!File.Exists(filename))
                            {
                                continue;
                            }
                            else
                            {
                                wsImgData = File.ReadAllBytes(filename);
                            }
                        }
                        else
                        {
                            wsImgData = (byte[])dr1["ImageData"];
                        }

                        int deleteFlag = Convert.ToInt32(dr1["DeleteFile"]);
                        string description = dr1["Description"].ToString();
                        DateTime now = DateTime.Now;
                        // The parts are joined without padding: 9:05:07.003 gives "9573". With
                        // nir_id -42 this yields "9573---PPCIR_42_1.jpg" for the first image.
                        var time = now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
                        string wsImageName = "";
                        // The extension follows the local file name, compared in lower case: .mov
                        // and .mp4 are kept, and anything else is named .jpg.
                        if (filename.ToLower().EndsWith(".mov"))
                        {
                            wsImageName = string.Format("PPCIR_{0}_{1}.mov", Math.Abs(nir_id), imageCount++);
                        }
                        else if (filename.ToLower().EndsWith(".mp4"))
                        {
                            wsImageName = string.Format("PPCIR_{0}_{1}.mp4", Math.Abs(nir_id), imageCount++);
                        }
                        else
                        {
                            wsImageName = string.Format("PPCIR_{0}_{1}.jpg", Math.Abs(nir_id), imageCount++);
                        }

                        wsImageName = time + "---" + wsImageName;
                        if (deleteFlag == 0)
                        {
                            service.UploadImg(context, wsImageName, description, wsImgData, nir_id);
                        }

                        // The local file is removed whether or not it was uploaded.
                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }
                    }

                    DBData.UpdateIR_ID(context, oir_id, nir_id, status);
                }

                // Compares the count of returned IR_ID rows with the Dt_IR table by name, while
                // the empty check above used the first table.
                return ds1.Tables["IR_ID"].Rows.Count == ds.Tables["Dt_IR"].Rows.Count;
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "IRManager.UpdateIR");
                context.ShowWarning(CoreRes.String.NoNetwork);
                return false;
            }
        }
    }
}
