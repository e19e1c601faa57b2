/*
 * Keeps the local dispatch data as one in-memory DataSet of nine tables, stored in Dispatch.xml,
 * and syncs it with the dispatch service. Update first uploads, for each officer and site pair in
 * ActivityOfficer, the Dispatch rows whose Updated value is 0 along with their request, narrative,
 * location, to-do and section-instance rows, then sends pending photos and marks those rows as
 * uploaded. It then downloads the server set, adds or removes optional columns, rebuilds the local
 * tables and saves. DataGridTableView turns the Dispatch rows linked to the current user and site
 * into a sorted list of display rows. UpdateInstance and DeleteInstance edit SCTN_INST through a
 * keyed view and do nothing until a download has set SupportInstMerge; AcceptChanges and
 * RevertChanges commit or undo those edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Beyond the wrapped DataSet, its only state is the section-instance view and the
    /// SupportInstMerge flag. The parameterless constructor builds the schema and loads from disk;
    /// the other constructor wraps a caller's DataSet as it is.
    /// </summary>
    public class DispatchDataSet
    {
        /// <summary>
        /// Holds every table. All the table properties return live tables from it, so changes made
        /// through them are what Save writes and what Update uploads.
        /// </summary>
        private DataSet m_Dispatch;
        #region Table Name
        /// <summary>
        /// These names are used both for the in-memory schema and to look up tables in the server
        /// DataSet during Update, so they must match the server's table names.
        /// </summary>
        const string DP_TDispatch = "Dispatch";
        const string DP_TRequest = "Request";
        const string DP_TLocationOption = "LocationOption";
        const string DP_TLocationText = "LocationText";
        const string DP_TNarrative = "Narrative";
        const string DP_TDSP_PPToDo = "DSP_PPToDo";
        const string DP_TDSPList = "DispatchList";
        const string DP_TSctnInst = "SCTN_INST";
        const string DP_TActivityOfficer = "ActivityOfficer";
        #endregion
        /// <summary>
        /// Sorted on OwnerID, SCTN_ID, ADD_ITEM_NUM so that Find can locate a section instance by
        /// that three-part key. It is built in BuildDispatchDataSet, or on first use by the
        /// instance methods when the wrapping constructor was used.
        /// </summary>
        DataView sctnInstView;
        #region Constructors
        /// <summary>
        /// Order matters: BuildDispatchDataSet creates m_Dispatch and its tables before Load passes
        /// it by reference to the XFile helpers.
        /// </summary>
        public DispatchDataSet()
        {
            BuildDispatchDataSet();
            Load();
        }

        /// <summary>
        /// Skips both schema building and loading, so sctnInstView starts null and the given
        /// DataSet must already contain tables with the names above.
        /// </summary>
        public DispatchDataSet(DataSet Dispatch)
        {
            m_Dispatch = Dispatch;
        }

        /// <summary>
        /// False until Update downloads a server DataSet. It is then set to whether that set
        /// contains a SCTN_INST table, and it controls both the section-instance merge in Update
        /// and the instance edit methods.
        /// </summary>
        public bool SupportInstMerge { get; set; }
        #endregion

        /// <summary>
        /// Rebuilds DispatchList from scratch on every read. Each get therefore makes a full pass
        /// over Dispatch and discards any rows a caller placed in that table.
        /// </summary>
        public DataView DataGridTableView
        {
            get
            {
                try
                {
                    m_Dispatch.Tables[DP_TDSPList].Rows.Clear();
                    foreach (DataRow row in m_Dispatch.Tables[DP_TDispatch].Rows)
                    {
                        int nActivityID = Convert.ToInt32(row["Activity_ID"]);
                        // Only activities with an ActivityOfficer row for the current user and
                        // site are listed. IDs are compared as quoted text because every column in
                        // these tables is a string.
                        if (m_Dispatch.Tables[DP_TActivityOfficer].Select("Activity_ID='" + nActivityID + "' and Officer_ID='" + Global.AppState.UserId + "' and Site_ID='" + Global.AppState.SiteId + "'").Length != 0)
                        {
                            DataRow rowItem = m_Dispatch.Tables[DP_TDSPList].NewRow();
                            // Actual times are shown only when the actual start is set and later
                            // than 2006-01-01; otherwise the required times are used. Example: an
                            // actual start of 2005-12-31 falls back to the required start and the
                            // required end.
                            if (row["Activity_Actual_Starting_Time"] == DBNull.Value || Convert.ToDateTime(row["Activity_Actual_Starting_Time"]) <= new DateTime(2006, 1, 1))
                            {
                                // With no required start, Start_Date and Sort_Date stay DBNull on
                                // the new row.
                                if (row["Activity_Required_Starting_Time"] != DBNull.Value)
                                {
                                    // Server times are shifted by the user's time zone offset
                                    // before formatting. Sort_Date keeps the full DateTime so the
                                    // list sorts by date and time, while Start_Date and End_Date
                                    // show only HH:mm.
                                    DateTime dtActivity_Required_Starting_Time = TimeZoneHelper.GetClientTimeFromServerTime(Convert.ToDateTime(row["Activity_Required_Starting_Time"]), Global.AppState.UserTimeZoneOffset);
                                    rowItem["Start_Date"] = dtActivity_Required_Starting_Time.ToString("HH:mm");
                                    rowItem["Sort_Date"] = dtActivity_Required_Starting_Time;
                                }
                                if (row["Activity_Required_Complete_Time"] == DBNull.Value)
                                    rowItem["End_Date"] = DBNull.Value;
                                else if (row["Activity_Required_Complete_Time"] != DBNull.Value)
                                    rowItem["End_Date"] = TimeZoneHelper.GetClientTimeFromServerTime(Convert.ToDateTime(row["Activity_Required_Complete_Time"]), Global.AppState.UserTimeZoneOffset).ToString("HH:mm");
                            }
                            else
                            {
                                DateTime dtActivity_Actual_Starting_Time = TimeZoneHelper.GetClientTimeFromServerTime(Convert.ToDateTime(row["Activity_Actual_Starting_Time"]), Global.AppState.UserTimeZoneOffset);
                                rowItem["Start_Date"] = dtActivity_Actual_Starting_Time.ToString("HH:mm");
                                rowItem["Sort_Date"] = dtActivity_Actual_Starting_Time;
                                if (row["Activity_Actual_Complete_Time"] == DBNull.Value)
                                    rowItem["End_Date"] = DBNull.Value;
                                else
                                    rowItem["End_Date"] = TimeZoneHelper.GetClientTimeFromServerTime(Convert.ToDateTime(row["Activity_Actual_Complete_Time"]), Global.AppState.UserTimeZoneOffset).ToString("HH:mm");
                            }

                            // A missing status is treated as 400.
                            int nStatusID = 400;
                            if (row["Activity_Status_ID"] != DBNull.Value)
                                nStatusID = Convert.ToInt16(row["Activity_Status_ID"].ToString());

                            // Status 440 is shown as 430 whenever the comparison of the server
                            // version with the license-check version returns false.
                            if(!ZALROBEX.Core.Helper.Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion) && nStatusID == 440)
                            {
                                nStatusID = 430;
                            }
                            // A row is left out of the list unless three lookups all succeed: its
                            // status in the status table, its request in Request, and that
                            // request's type in the dispatch type table.
                            DataRow[] TDispatchStatusRow = Global.g_InitialInfo.TDispatchStatus.Select("Status_ID ='" + nStatusID.ToString() + "'");
                            if (TDispatchStatusRow.Length != 0)
                            {
                                // Status 490 is always labelled COMPLETED. Other status names have
                                // hyphens replaced by underscores, so 'In-Progress' becomes
                                // 'In_Progress'.
                                if(nStatusID == 490)
                                {
                                    rowItem["Activity_Status"] = "COMPLETED";
                                }
                                else
                                {
                                    rowItem["Activity_Status"] = TDispatchStatusRow[0]["Status_Name"].ToString().Replace('-', '_');
                                }
                                
                                // TDispatchStatusRow is reused for the request and dispatch-type
                                // lookups. The request's DynamicForm_Type_ID is matched against
                                // Option_ID in the type table.
                                TDispatchStatusRow = m_Dispatch.Tables[DP_TRequest].Select("Request_ID='" + row["Request_ID"].ToString() + "'");
                                if (TDispatchStatusRow.Length != 0)
                                {
                                    long lDynamicFormTypeID = Convert.ToInt64(TDispatchStatusRow[0]["DynamicForm_Type_ID"]);
                                    TDispatchStatusRow = Global.g_InitialInfo.TDispatchType.Select("Option_ID='" + lDynamicFormTypeID.ToString() + "'");
                                    if (TDispatchStatusRow.Length != 0)
                                    {
                                        rowItem["Dispatch_Type"] = TDispatchStatusRow[0]["Name"];
                                        // An activity without a GUID gets a key of 'A' plus its
                                        // activity ID, so ID 57 gives 'A57'.
                                        if (string.IsNullOrEmpty(row["Activity_GuID"].ToString()))
                                            rowItem["Activity_GuID"] = "A" + row["Activity_ID"].ToString();
                                        else
                                            rowItem["Activity_GuID"] = row["Activity_GuID"];
                                        rowItem["Activity_ID"] = row["Activity_ID"];
                                        // Update sets this flag when a download contains
                                        // Event_GUID, and at the same time adds that column to
                                        // Global.g_Dispatch's DispatchList.
                                        if (Global.DSPEventGUIDIncluded)
                                        {
                                            rowItem["Event_GUID"] = row["Event_GUID"];
                                        }
                                        m_Dispatch.Tables[DP_TDSPList].Rows.Add(rowItem);
                                    }
                                }
                            }
                        }
                    }
                    // Returns a view over a copy, so the next rebuild cannot change a view the
                    // caller still holds. Any exception during the build returns null instead.
                    DataView dv = m_Dispatch.Tables[DP_TDSPList].Copy().DefaultView;
                    dv.Sort = "Sort_Date";
                    return dv;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// This property and the ones below return the live tables themselves, not copies.
        /// </summary>
        public DataTable TDispatch
        {
            get 
            {
                return m_Dispatch.Tables[DP_TDispatch];
            }
        }

        public DataTable TActivityOfficer
        {
            get
            {
                return  m_Dispatch.Tables[DP_TActivityOfficer];
            }
        }

        public DataTable TRequest
        {
            get 
            {
                return m_Dispatch.Tables[DP_TRequest];            
            }
        }

        public DataTable TLocationOption
        {
            get
            {
                return m_Dispatch.Tables[DP_TLocationOption];
            }
        }
        
        public DataTable TLocationText
        {
            get
            {
                return m_Dispatch.Tables[DP_TLocationText];            
            }
        }

        public DataTable TNarrative
        {
            get
            {
                return m_Dispatch.Tables[DP_TNarrative];    
            }
        }

        public DataTable TDSP_PPToDo
        {
            get
            {
                return m_Dispatch.Tables[DP_TDSP_PPToDo];
            }        
        }

        public DataTable TDSPList
        {
            get
            {
                return m_Dispatch.Tables[DP_TDSPList];
            }        
        }

        public DataTable TSctnInst
        {
            get
            {
                return m_Dispatch.Tables[DP_TSctnInst];
            }
        }

        /// <summary>
        /// Passes the whole DataSet to XFile.SaveXML under the same file name that Load reads.
        /// </summary>
        public void Save()
        {
            XFile.SaveXML(m_Dispatch, "Dispatch.xml");
        }

        /// <summary>
        /// Calls UpdateDSPDataSetByXML before OpenXML on the same file. Both take m_Dispatch by
        /// reference, so either call may replace it.
        /// </summary>
        public void Load()
        {
            XFile.UpdateDSPDataSetByXML("Dispatch.xml", ref m_Dispatch);
            XFile.OpenXML("Dispatch.xml", ref m_Dispatch);
        }

        /// <summary>
        /// Returns false when an upload batch is rejected, when the download returns null, or when
        /// an exception is caught. Returns true after an upload-only run or after a completed
        /// download and save. Action affects only which warning a rejected batch shows.
        /// </summary>
        public bool Update(IContext context, DspService service, bool bUpload, bool bDownload, int Action)
        {
            try
            {
                #region Upload
                // Replaced by a fresh clone of the schema for each officer and site pair, so each
                // UpdateDP call carries only that pair's rows.
                DataSet DispatchDataSet = new DataSet();

                int nEmplID;
                int nSiteID;
                if (bUpload)
                {
                    DispatchDataSet = m_Dispatch.Clone();
                    nEmplID = Global.AppState.UserId;
                    nSiteID = Global.AppState.SiteId;
                    // Loops over the distinct Officer_ID and Site_ID pairs in ActivityOfficer. If
                    // that table is empty nothing is uploaded, but the event update and the
                    // download still run.
                    foreach (DataRow EasyAccess in new DataView(m_Dispatch.Tables[DP_TActivityOfficer]).ToTable(true, new string[] { "Officer_ID", "Site_ID" }).Rows)
                    {
                        nEmplID = Convert.ToInt32(EasyAccess["Officer_ID"]);
                        nSiteID = Convert.ToInt32(EasyAccess["Site_ID"]);
                        DispatchDataSet = m_Dispatch.Clone();
                        // Each pair re-selects the rows whose Updated value is 0. Rows marked by
                        // an earlier pair's successful batch are therefore not sent again. A row
                        // joins this pair's batch only when ActivityOfficer links its activity and
                        // request to this officer and site.
                        foreach (DataRow row in m_Dispatch.Tables[DP_TDispatch].Select("Updated='0'"))
                        {
                            string activityID = row["Activity_ID"].ToString();
                            string requestID = row["Request_ID"].ToString();
                            if (m_Dispatch.Tables[DP_TActivityOfficer].Select("Activity_ID='" + activityID + "' and Request_ID='" + requestID + "' and Officer_ID = '" + nEmplID + "' and Site_ID='" + nSiteID + "'").Length != 0)
                            {
                                // For positive activity IDs, when NewDispatchFeatureInZALROBEX is
                                // off, an activity without event data is sent with status -999.
                                // This also writes to the local row before it is copied. Lookup
                                // failures are swallowed so the upload continues.
                                if (Convert.ToInt32(activityID) > 0 && !Global.NewDispatchFeatureInZALROBEX)
                                {
                                    try
                                    {
                                        if(EventManager.GetEventDataByActivityID(activityID).Length == 0)
                                        {
                                            row["Activity_Status_ID"] = "-999";
                                        }
                                    }
                                    catch { }
                                }
                                // Rows are copied by ItemArray, which depends on the cloned tables
                                // having the same column order as the local ones.
                                DispatchDataSet.Tables[DP_TDispatch].Rows.Add(row.ItemArray);
                                foreach (DataRow newRow in m_Dispatch.Tables[DP_TRequest].Select("Request_ID='" + requestID + "'"))
                                {
                                    DispatchDataSet.Tables[DP_TRequest].Rows.Add(newRow.ItemArray);
                                }

                                foreach (DataRow newRow in m_Dispatch.Tables[DP_TNarrative].Select("Owner_ID='" + activityID + "'"))
                                {
                                    DispatchDataSet.Tables[DP_TNarrative].Rows.Add(FormatNarrative(newRow).ItemArray);
                                }

                                foreach (DataRow newRow in m_Dispatch.Tables[DP_TLocationOption].Select("Owner_ID='" + requestID + "'"))
                                {
                                    DispatchDataSet.Tables[DP_TLocationOption].Rows.Add(newRow.ItemArray);
                                }

                                foreach (DataRow newRow in m_Dispatch.Tables[DP_TLocationText].Select("Owner_ID='" + requestID + "'"))
                                {
                                    DispatchDataSet.Tables[DP_TLocationText].Rows.Add(newRow.ItemArray);
                                }

                                // To-do rows match by Activity_GUID when they have one and by
                                // Activity_ID otherwise. DataTable expressions bind AND before OR,
                                // so the filter reads as these two alternatives.
                                foreach (DataRow newRow in m_Dispatch.Tables[DP_TDSP_PPToDo].Select("isnull(Activity_GuID,'')<>'' and Activity_GUID='" + row["Activity_GuID"].ToString() + "' or isnull(Activity_GUID,'')='' and Activity_ID='" + row["Activity_ID"].ToString() + "'"))
                                {
                                    DispatchDataSet.Tables[DP_TDSP_PPToDo].Rows.Add(newRow.ItemArray);
                                }

                                foreach (DataRow newRow in m_Dispatch.Tables[DP_TSctnInst].Select("OwnerID='" + requestID + "'"))
                                {
                                    DispatchDataSet.Tables[DP_TSctnInst].Rows.Add(newRow.ItemArray);
                                }
                            }
                        }
                        // A pair with no matching pending rows sends nothing and does not count as
                        // a failure.
                        if (DispatchDataSet.Tables[DP_TDispatch].Rows.Count > 0)
                        {
                            // A rejected batch stops the method at once. Pairs not yet processed
                            // are not sent, rows marked by earlier successful pairs stay marked,
                            // and both EventManager.UpdateEvent and the download are skipped.
                            if (service.UpdateDP(context, DispatchDataSet, nEmplID, nSiteID))
                            {
                                foreach (DataRow rowRequest in DispatchDataSet.Tables[DP_TDispatch].Rows)
                                {
                                    int requestID = Convert.ToInt32(rowRequest["Request_ID"]);
                                    string strPPGuid = "";
                                    // For negative request IDs, the request's PP_GUID is passed to
                                    // GetDSPImgMemo when it is set; all other requests pass an
                                    // empty string.
                                    if (requestID < 0 && DispatchDataSet.Tables[DP_TRequest].Select("Request_ID='" + requestID + "'").Length > 0 && !string.IsNullOrEmpty(DispatchDataSet.Tables[DP_TRequest].Select("Request_ID='" + requestID + "'")[0]["PP_GUID"].ToString()))
                                    {
                                        strPPGuid = DispatchDataSet.Tables[DP_TRequest].Select("Request_ID='" + requestID + "'")[0]["PP_GUID"].ToString();
                                    }
                                    // A photo's bytes come from its ImageData column when that is
                                    // non-empty; otherwise they are read from ImageFileName. A
                                    // photo with neither is skipped and does not use a sequence
                                    // number.
                                    DataTable photos = DSPData.GetDSPImgMemo(context, requestID, strPPGuid, -1, false).ToTable();
                                    // Counter for each request, starting at 1. It numbers every
                                    // file that reaches the upload step.
                                    int nMOVseqSuffix = 1;
                                    if (photos.Rows.Count > 0)
                                    {
                                        foreach (DataRow rowPhoto in photos.Rows)
                                        {
                                            string filePath = rowPhoto["ImageFileName"].ToString();
                                            byte[] imageData;
                                            if (rowPhoto["ImageData"] != DBNull.Value && ((byte[])rowPhoto["ImageData"]).Length > 0)
                                            {
                                                imageData = (byte[])rowPhoto["ImageData"];
                                            }
                                            else
                                            {
                                                if (!File.Exists(filePath))
                                                    continue;
                                                imageData = File.ReadAllBytes(filePath);
                                            }
                                            string PPGuid = rowPhoto["PP_GUID"].ToString();
                                            string memo = rowPhoto["Description"].ToString();
                                            // For negative request IDs the suffix carries the
                                            // signed ID and the photo's PP_GUID, so ID -12 with
                                            // GUID g gives '(-12_g)'. Positive IDs give just the
                                            // ID, such as '(12)'.
                                            string suffix = "(" + requestID.ToString();
                                            if (requestID < 0)
                                                suffix += "_" + PPGuid + ")";
                                            else
                                                suffix += ")";
                                            DateTime dtNow = DateTime.Now;
                                            string n = dtNow.Hour.ToString();
                                            string n1 = dtNow.Minute.ToString();
                                            string n2 = dtNow.Second.ToString();
                                            string n3 = dtNow.Millisecond.ToString();
                                            // The time prefix joins hour, minute, second and
                                            // millisecond without padding, so 09:05:07.042 gives
                                            // '95742'.
                                            string prefix = n + n1 + n2 + n3;

                                            string fileName;
                                            // The extension is .mov or .mp4 when the source path
                                            // ends that way in any letter case, and .jpg
                                            // otherwise. Example: request -12, first file, GUID g,
                                            // clip.MP4 at 09:05:07.042 gives
                                            // '95742---PPCDSP_12_1(-12_g).mp4'.
                                            if (filePath.ToLower().EndsWith(".mov"))
                                                fileName = String.Format("PPCDSP_{0}_{1}{2}.mov", Math.Abs(requestID), nMOVseqSuffix++, suffix);
                                            else if(filePath.ToLower().EndsWith(".mp4"))
                                                fileName = String.Format("PPCDSP_{0}_{1}{2}.mp4", Math.Abs(requestID), nMOVseqSuffix++, suffix);
                                            else
                                                fileName = String.Format("PPCDSP_{0}_{1}{2}.jpg", Math.Abs(requestID), nMOVseqSuffix++, suffix);
                                            fileName = prefix + "---" + fileName;
                                            // Only a positive result from UploadDSPImg deletes the
                                            // local file and the stored image record; otherwise
                                            // both are kept.
                                            if (service.UploadDSPImg(context, fileName, memo, imageData, requestID, PPGuid) > 0)
                                            {
                                                if (File.Exists(filePath))
                                                    File.Delete(filePath);
                                                int id = Convert.ToInt32(rowPhoto["ID"].ToString());
                                                DSPData.DeleteDSPImage(context, id, false);
                                            }

                                        }
                                        // Every local Dispatch row with this Request_ID and
                                        // Updated 0 is set to 1, whether or not each photo upload
                                        // returned a positive result.
                                        foreach (DataRow rowDispatch in m_Dispatch.Tables[DP_TDispatch].Select("Request_ID='" + requestID.ToString() + "' and Updated='0'"))
                                        {
                                            rowDispatch["Updated"] = 1;
                                        }
                                    }
                                    else
                                    {
                                        // With no photos, the request's pending rows are marked at
                                        // once.
                                        foreach (DataRow rowDispatch in m_Dispatch.Tables[DP_TDispatch].Select("Request_ID='" + requestID.ToString() + "' and Updated='0'"))
                                        {
                                            rowDispatch["Updated"] = 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Action 3 shows the sync-failure message; any other value shows
                                // the no-network message.
                                if (Action == 3)
                                    context.ShowWarning(CoreRes.String.FailSync);
                                else
                                    context.ShowWarning(CoreRes.String.NoNetwork);
                                return false;
                            }
                        }
                    }
                }
                // Runs after every upload pass that did not stop on a rejected batch, including
                // when bUpload is false.
                EventManager.UpdateEvent(context, true);
                #endregion

                // With bDownload false the method ends here, and nothing is saved to disk.
                if (!bDownload)
                    return true;
                DataSet temp = service.GetDP(context);

                #region Download
                if (temp == null) return false;
                // If the server set has no SCTN_INST table, no instance rows are copied back after
                // the clear below, and the instance edit methods stay disabled.
                SupportInstMerge = temp.Tables.Contains(DP_TSctnInst);
                if (!Global.DSPDescIncluded)
                {
                    Global.DSPDescIncluded = false;
                }
                if (!Global.DSPDispatch_CatIncluded)
                {
                    Global.DSPDispatch_CatIncluded = false;
                }
                // Request_Description, Event_GUID and Dispatch_Cat in the server tables each set a
                // matching global flag. A column missing from this download leaves its flag
                // unchanged.
                foreach (DataColumn col in temp.Tables[DP_TDispatch].Columns)
                {
                    if (col.ColumnName == "Request_Description")
                    {
                        Global.DSPDescIncluded = true;
                    }
                    if (col.ColumnName == "Event_GUID")
                    {
                        Global.DSPEventGUIDIncluded = true;
                    }
                }

                foreach(DataColumn col in temp.Tables[DP_TRequest].Columns)
                {
                    if (col.ColumnName == "Dispatch_Cat")
                    {
                        Global.DSPDispatch_CatIncluded = true;
                    }
                }


                // The columns are added to or removed from Global.g_Dispatch's tables, not
                // necessarily this instance's. An added column goes at the end of its table, which
                // matters because rows are copied by position.
                if (Global.DSPDescIncluded)
                {
                    if (!Global.g_Dispatch.TDispatch.Columns.Contains("Request_Description"))
                    {
                        Global.g_Dispatch.TDispatch.Columns.Add("Request_Description");
                    }
                }
                else
                {
                    if (Global.g_Dispatch.TDispatch.Columns.Contains("Request_Description"))
                    {
                        Global.g_Dispatch.TDispatch.Columns.Remove("Request_Description");
                    }
                }

                if (Global.DSPEventGUIDIncluded)
                {
                    if (!Global.g_Dispatch.TDispatch.Columns.Contains("Event_GUID"))
                    {
                        Global.g_Dispatch.TDispatch.Columns.Add("Event_GUID");
                    }
                    if (!Global.g_Dispatch.TDSPList.Columns.Contains("Event_GUID"))
                    {
                        Global.g_Dispatch.TDSPList.Columns.Add("Event_GUID");
                    }
                }
                else
                {
                    if (Global.g_Dispatch.TDispatch.Columns.Contains("Event_GUID"))
                    {
                        Global.g_Dispatch.TDispatch.Columns.Remove("Event_GUID");
                    }
                    if (Global.g_Dispatch.TDSPList.Columns.Contains("Event_GUID"))
                    {
                        Global.g_Dispatch.TDSPList.Columns.Remove("Event_GUID");
                    }
                }

                if (Global.DSPDispatch_CatIncluded)
                {
                    if (!Global.g_Dispatch.TRequest.Columns.Contains("Dispatch_Cat"))
                    {
                        Global.g_Dispatch.TRequest.Columns.Add("Dispatch_Cat");
                    }
                }
                else
                {
                    if (Global.g_Dispatch.TRequest.Columns.Contains("Dispatch_Cat"))
                    {
                        Global.g_Dispatch.TRequest.Columns.Remove("Dispatch_Cat");
                    }
                }

                // Every local table, ActivityOfficer and DispatchList included, is emptied before
                // server rows are copied in. Afterwards the local content comes from this download
                // plus the ActivityOfficer links added below.
                foreach (DataTable table in m_Dispatch.Tables)
                {
                    table.Rows.Clear();
                }

                // For each server activity, any local row for it with Updated 1 is replaced, and
                // its narrative, location, officer and (when merging) section-instance rows are
                // swapped for the server's. Calling Delete on a row added in this session removes
                // it outright.
                foreach (DataRow rowDispatch in temp.Tables[DP_TDispatch].Rows)
                {
                    string activityID = rowDispatch["Activity_ID"].ToString();
                    foreach (DataRow row in m_Dispatch.Tables[DP_TDispatch].Select("Activity_ID='" + activityID + "' and Updated=1"))
                    {
                        row.Delete();
                        m_Dispatch.Tables[DP_TDispatch].Rows.Add(rowDispatch.ItemArray);

                        foreach (DataRow row1 in m_Dispatch.Tables[DP_TNarrative].Select("Owner_ID='" + activityID + "'"))
                        {
                            row1.Delete();
                        }

                        foreach (DataRow row1 in m_Dispatch.Tables[DP_TLocationOption].Select("Owner_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            row1.Delete();
                        }

                        foreach (DataRow row1 in m_Dispatch.Tables[DP_TLocationText].Select("Owner_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            row1.Delete();
                        }
                        
                        foreach (DataRow com in m_Dispatch.Tables[DP_TActivityOfficer].Select("Request_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            com.Delete();
                        }
                        
                        if (SupportInstMerge)
                        {
                            foreach (DataRow row1 in m_Dispatch.Tables[DP_TSctnInst].Select("OwnerID='" + rowDispatch["Request_ID"].ToString() + "'"))
                            {
                                row1.Delete();
                            }
                        }
                        
                        foreach (DataRow row1 in temp.Tables[DP_TNarrative].Select("Owner_ID='" + activityID + "'"))
                        {
                            m_Dispatch.Tables[DP_TNarrative].Rows.Add(row1.ItemArray);
                        }

                        foreach (DataRow row1 in temp.Tables[DP_TLocationOption].Select("Owner_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            m_Dispatch.Tables[DP_TLocationOption].Rows.Add(row1.ItemArray);
                        }

                        foreach (DataRow row1 in temp.Tables[DP_TLocationText].Select("Owner_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            m_Dispatch.Tables[DP_TLocationText].Rows.Add(row1.ItemArray);
                        }

                        if (SupportInstMerge)
                        {
                            foreach (DataRow row1 in temp.Tables[DP_TSctnInst].Select("OwnerID='" + rowDispatch["Request_ID"].ToString() + "'"))
                            {
                                m_Dispatch.Tables[DP_TSctnInst].Rows.Add(row1.ItemArray);
                            }
                        }
                    }
                    // The add path copies the activity with its request, narrative, location and
                    // section-instance rows only when no row for the activity exists yet. An
                    // activity just replaced above is therefore skipped here, and its existing
                    // request rows are kept.
                    if (TDispatch.Select("Activity_ID='" + activityID + "'").Length == 0)
                    {
                        m_Dispatch.Tables[DP_TDispatch].Rows.Add(rowDispatch.ItemArray);

                        foreach (DataRow row in temp.Tables[DP_TRequest].Select("Request_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            m_Dispatch.Tables[DP_TRequest].Rows.Add(row.ItemArray);
                        }

                        foreach (DataRow row in temp.Tables[DP_TNarrative].Select("Owner_ID='" + activityID + "'"))
                        {
                            m_Dispatch.Tables[DP_TNarrative].Rows.Add(row.ItemArray);
                        }

                        foreach (DataRow row in temp.Tables[DP_TLocationOption].Select("Owner_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            m_Dispatch.Tables[DP_TLocationOption].Rows.Add(row.ItemArray);
                        }

                        foreach (DataRow row in temp.Tables[DP_TLocationText].Select("Owner_ID='" + rowDispatch["Request_ID"].ToString() + "'"))
                        {
                            m_Dispatch.Tables[DP_TLocationText].Rows.Add(row.ItemArray);
                        }
                        if (SupportInstMerge)
                        {
                            foreach (DataRow row in temp.Tables[DP_TSctnInst].Select("OwnerID='" + rowDispatch["Request_ID"].ToString() + "'"))
                            {
                                m_Dispatch.Tables[DP_TSctnInst].Rows.Add(row.ItemArray);
                            }
                        }
                    }
                    // Each downloaded activity is linked to the current user and site when no such
                    // ActivityOfficer row exists, so that DataGridTableView and the next upload
                    // see it under that pair.
                    if (m_Dispatch.Tables[DP_TActivityOfficer].Select("Activity_ID='" + activityID + "' and Officer_ID='" + Global.AppState.UserId + "' and Site_ID='" + Global.AppState.SiteId + "'").Length == 0)
                    {
                        DataRow newRow = m_Dispatch.Tables[DP_TActivityOfficer].NewRow();
                        newRow["Activity_ID"] = activityID;
                        newRow["Request_ID"] = rowDispatch["Request_ID"].ToString();
                        newRow["Officer_ID"] = Global.AppState.UserId.ToString();
                        newRow["Site_ID"] = Global.AppState.SiteId.ToString();
                        m_Dispatch.Tables[DP_TActivityOfficer].Rows.Add(newRow);
                    }
                }

                // Accepting the changes here makes the downloaded instance rows the baseline that
                // RevertChanges returns to.
                if (SupportInstMerge)
                {
                    m_Dispatch.Tables[DP_TSctnInst].AcceptChanges();
                }
                // Only a completed download writes the DataSet to disk.
                Save();
                return true;
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from the upload or the download is logged through both LogDebug
                // and LogException and reported as a network problem.
                context.LogDebug(ex.ToString());
                context.LogException(ex, "DispatchDataSet.Update");
                context.ShowWarning(CoreRes.String.NoNetwork);
                return false;
            }
        }


        /// <summary>
        /// Commits pending section-instance edits as unchanged rows, so a later RevertChanges no
        /// longer undoes them.
        /// </summary>
        public void AcceptChanges()
        {
            m_Dispatch.Tables[DP_TSctnInst].AcceptChanges();
        }

        /// <summary>
        /// Undoes section-instance edits made since the last accept. Rows added by UpdateInstance
        /// are removed, and changed states and ADD_ITEM_NUM values return to their earlier values.
        /// </summary>
        public void RevertChanges()
        {
            m_Dispatch.Tables[DP_TSctnInst].RejectChanges();
        }

        /// <summary>
        /// Static, and works on Global.g_Dispatch. Nothing happens when the status table has no
        /// 'Suspend' entry.
        /// </summary>
        public static void CompletedDispatchAction(string Activity_GUID, DateTime Activity_Actual_Complete_Time)
        {
            if (Global.g_InitialInfo.TDispatchStatus.Select("Status_Name='Suspend'").Length == 0)
                return;
            string SuspendStatusID = Global.g_InitialInfo.TDispatchStatus.Select("Status_Name='Suspend'")[0]["Status_ID"].ToString();
            DataRow[] rows = Global.g_Dispatch.TDispatch.Select("Activity_Status_ID='" + SuspendStatusID + "'");
            // With more than one suspended activity, a to-do row is queued holding the GUID, the
            // current user and the completion time, with Actions 1 and Status 0. With exactly one,
            // that activity is switched to the 'Resume' status and set to Updated 0 for the next
            // upload. With none, nothing changes.
            if (rows.Length > 1)
            {
                DataRow newRow = Global.g_Dispatch.TDSP_PPToDo.NewRow();
                newRow["Activity_GUID"] = Activity_GUID;
                newRow["Empl_ID"] = Global.AppState.UserId;
                newRow["Activity_Actual_Complete_Time"] = Activity_Actual_Complete_Time;
                newRow["Actions"] = 1;
                newRow["Status"] = 0;
                Global.g_Dispatch.TDSP_PPToDo.Rows.Add(newRow);
            }
            else if (rows.Length == 1)
            {
                if (Global.g_InitialInfo.TDispatchStatus.Select("Status_Name='Resume'").Length == 0)
                    return;
                rows[0]["Activity_Status_ID"] = Convert.ToInt32(Global.g_InitialInfo.TDispatchStatus.Select("Status_Name='Resume'")[0]["Status_ID"]);
                rows[0]["Updated"] = 0;
            }
        }

        /// <summary>
        /// Searches Global.g_Dispatch, not this instance, and returns the first row whose
        /// Activity_ID matches, or null.
        /// </summary>
        public DataRow GetActivityRow(int activityID, string dispatchGuid)
        {
            DataRow[] rowDispatch = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityID + "'");
            if (rowDispatch.Length != 0)
            {
                return rowDispatch[0];
            }
            return null;
        }

        /// <summary>
        /// Narrative rows with a null Note_Guid are converted from HTML to plain text: carriage
        /// returns are dropped, and paragraph tags and the rule marker become newlines. Rows with a
        /// GUID are formatted with the author's name and ChangeTime, which must convert to a
        /// DateTime. The two parts are then joined by TextHelper.ConcatNotes.
        /// </summary>
        public string GetNotesByActivityRow(DataRow row)
        {
            string outputNotes = "";
            string addedNote = "";
            foreach (DataRow row1 in TNarrative.Select("Owner_ID='" + row["Activity_ID"].ToString() + "'"))
            {
                if (row1["Note_Guid"] == DBNull.Value)
                {
                    outputNotes += Util.GetHTMLPlainText(row1["Note"].ToString()).Replace("\r", "").Replace("\n", "\n").Replace("<p>", "\n").Replace("</p>", "\n").Replace("<br/><hr size=1>", "\n");
                }
                else
                {
                    addedNote += Util.GetFormatedNote(row1["First_Name"].ToString() + " " + row1["Last_Name"].ToString(), row1["Note"].ToString(), Convert.ToDateTime(row1["ChangeTime"]));
                }
            }
            string outputNote = "";
            if (row != null)
            {
                outputNote = TextHelper.ConcatNotes(outputNotes, addedNote);
            }
            return outputNote;
        }

        public static void UpdateNotes(int activityID, string dispatchGuid, Note notes)
        {
        }
        #region Event Handler
        /// <summary>
        /// Every column except Sort_Date is a string, so values are stored and filtered as text.
        /// The optional columns under NewDispatchFeatureInZALROBEX must line up with what the server
        /// and Dispatch.xml carry, since rows are copied by position.
        /// </summary>
        private void BuildDispatchDataSet()
        {
            m_Dispatch = new DataSet();

            m_Dispatch.Tables.Add(DP_TDispatch);
            m_Dispatch.Tables.Add(DP_TRequest);
            m_Dispatch.Tables.Add(DP_TLocationOption);
            m_Dispatch.Tables.Add(DP_TLocationText);
            m_Dispatch.Tables.Add(DP_TNarrative);
            m_Dispatch.Tables.Add(DP_TDSP_PPToDo);
            m_Dispatch.Tables.Add(DP_TDSPList);
            m_Dispatch.Tables.Add(DP_TSctnInst);
            m_Dispatch.Tables.Add(DP_TActivityOfficer);


            DataTable TActivityOfficer = m_Dispatch.Tables[DP_TActivityOfficer];
            TActivityOfficer.Columns.Add("Activity_ID");
            TActivityOfficer.Columns.Add("Request_ID");
            TActivityOfficer.Columns.Add("Officer_ID");
            TActivityOfficer.Columns.Add("Site_ID");

            DataTable TDispatch = m_Dispatch.Tables[DP_TDispatch];
            TDispatch.Columns.Add("Activity_ID");
            TDispatch.Columns.Add("Activity_GuID");
            TDispatch.Columns.Add("Activity_Actual_Starting_Time", typeof(string));
            TDispatch.Columns.Add("Activity_Actual_Complete_Time", typeof(string));
            TDispatch.Columns.Add("Activity_Required_Starting_Time", typeof(string));
            TDispatch.Columns.Add("Activity_Required_Complete_Time", typeof(string));
            TDispatch.Columns.Add("Time_Call_Received", typeof(string));
            TDispatch.Columns.Add("Request_ID");
            TDispatch.Columns.Add("Activity_Status_ID");
            TDispatch.Columns.Add("New");
            TDispatch.Columns.Add("Updated");
            TDispatch.Columns.Add("Change_ID");
            // When the global feature flag is set, five extra Dispatch columns are added. The same
            // flag adds PP_Guid to Request and Add_Num to both location tables.
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                TDispatch.Columns.Add("Latitude");
                TDispatch.Columns.Add("Longitude");
                TDispatch.Columns.Add("AssociatedLayerID");
                TDispatch.Columns.Add("OnOffSite");
                TDispatch.Columns.Add("CreatedBy");
            }


            DataTable TRequest = m_Dispatch.Tables[DP_TRequest];
            TRequest.Columns.Add("Request_ID");
            TRequest.Columns.Add("LocationSectionID");
            TRequest.Columns.Add("DynamicForm_Type_ID");
            TRequest.Columns.Add("Summary");
            TRequest.Columns.Add("LOCATION");
            TRequest.Columns.Add("REQUEST_NOTE");
            TRequest.Columns.Add("REQUEST_DATE_TIME", typeof(string));
            TRequest.Columns.Add("REQUEST_Narrative");
            TRequest.Columns.Add("REQUEST_DetailInfo");
            TRequest.Columns.Add("REQUEST_Attachments");
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                TRequest.Columns.Add("PP_Guid");
            }

            DataTable TLocationOption = m_Dispatch.Tables[DP_TLocationOption];
            TLocationOption.Columns.Add("DSP_Option_ID");
            TLocationOption.Columns.Add("Option_ID");
            TLocationOption.Columns.Add("Element_ID");
            TLocationOption.Columns.Add("Owner_ID");
            TLocationOption.Columns.Add("Page_ID");
            TLocationOption.Columns.Add("Item_ID");
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                TLocationOption.Columns.Add("Add_Num", typeof(string));
            }

            DataTable TLocationText = m_Dispatch.Tables[DP_TLocationText];
            TLocationText.Columns.Add("DSP_Text_ID");
            TLocationText.Columns.Add("Text");
            TLocationText.Columns.Add("Element_ID");
            TLocationText.Columns.Add("Owner_ID");
            TLocationText.Columns.Add("Page_ID");
            TLocationText.Columns.Add("Item_ID");
            if (Global.NewDispatchFeatureInZALROBEX)
            {
                TLocationText.Columns.Add("Add_Num", typeof(string));
            }

            DataTable TNarrative = m_Dispatch.Tables[DP_TNarrative];
            TNarrative.Columns.Add("Note");
            TNarrative.Columns.Add("AddNote");
            TNarrative.Columns.Add("Owner_ID");
            TNarrative.Columns.Add("ChangeTime");
            TNarrative.Columns.Add("Note_GUID");
            TNarrative.Columns.Add("Officer_ID");
            TNarrative.Columns.Add("First_Name");
            TNarrative.Columns.Add("Last_Name");
            TNarrative.Columns.Add("TimeZone");
            TNarrative.Columns.Add("DateTime", typeof(string));


            DataTable TDSP_PPToDo = m_Dispatch.Tables[DP_TDSP_PPToDo];
            TDSP_PPToDo.Columns.Add("Activity_GUID");
            TDSP_PPToDo.Columns.Add("Empl_ID");
            TDSP_PPToDo.Columns.Add("Activity_Actual_Complete_Time", typeof(string));
            TDSP_PPToDo.Columns.Add("Actions");
            TDSP_PPToDo.Columns.Add("Status");
            TDSP_PPToDo.Columns.Add("Activity_ID");

            DataTable DispatchList = m_Dispatch.Tables[DP_TDSPList];
            DispatchList.Columns.Add("Activity_Status");
            DispatchList.Columns.Add("Start_Date", typeof(string));
            DispatchList.Columns.Add("End_Date", typeof(string));
            DispatchList.Columns.Add("Dispatch_Type");
            DispatchList.Columns.Add("Activity_GuID");
            DispatchList.Columns.Add("Activity_ID");
            // Sort_Date is the only DispatchList column typed as DateTime, so the list sorts by
            // real date and time rather than by text.
            DispatchList.Columns.Add("Sort_Date", typeof(DateTime));

            DataTable TSctnInst = m_Dispatch.Tables[DP_TSctnInst];
            TSctnInst.Columns.Add("OwnerID");
            TSctnInst.Columns.Add("SCTN_ID");
            TSctnInst.Columns.Add("ADD_ITEM_NUM");
            TSctnInst.Columns.Add("SCTN_INST_ID");
            TSctnInst.Columns.Add("SCTN_INST_STATE");
            TSctnInst.Columns.Add("EntityId");
            TSctnInst.Columns.Add("EntityPhotoState");
            // The row-state filter includes added, modified and unchanged rows and excludes
            // deleted ones, so Find never returns a deleted instance.
            sctnInstView = new DataView(TSctnInst, "", "OwnerID, SCTN_ID, ADD_ITEM_NUM", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
        }

        /// <summary>
        /// Returns the row unchanged. The upload passes every narrative row through it before
        /// copying.
        /// </summary>
        private DataRow FormatNarrative(DataRow row)
        {
            return row;
        }
        #endregion

        /// <summary>
        /// Calls Global.RestoreDispatchDataSet and then Global.BackupDispatchDataSet(false), in
        /// that order.
        /// </summary>
        public void Reload()
        {
            Global.RestoreDispatchDataSet();
            Global.BackupDispatchDataSet(false);
        }

        /// <summary>
        /// Does nothing unless a download has set SupportInstMerge and ownerId is positive. An
        /// existing instance with this owner, section and add number gets state 1; otherwise a new
        /// row with state 1 is added. The edit stays pending until AcceptChanges or a download.
        /// </summary>
        public void UpdateInstance(IContext context, long ownerId, int sectionId, int addNum)
        {
            if (!SupportInstMerge || ownerId <= 0)return;
            // Needed when the wrapping constructor was used, because that constructor never builds
            // the view.
            if (sctnInstView == null && m_Dispatch != null)
            {
                DataTable nTable = m_Dispatch.Tables[DP_TSctnInst];
                sctnInstView = new DataView(nTable, "", "OwnerID, SCTN_ID, ADD_ITEM_NUM", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
            }
            int pos = sctnInstView.Find(new object[] { ownerId, sectionId, addNum });
            if (pos != -1)
            {
                sctnInstView[pos]["SCTN_INST_STATE"] = 1;
            }
            else
            {
                DataRow row = m_Dispatch.Tables[DP_TSctnInst].NewRow();
                row["OwnerID"] = ownerId;
                row["SCTN_ID"] = sectionId;
                row["ADD_ITEM_NUM"] = addNum;
                row["SCTN_INST_STATE"] = 1;
                m_Dispatch.Tables[DP_TSctnInst].Rows.Add(row);
            }
        }

        /// <summary>
        /// Marks the matching instance with state 3 and clears its ADD_ITEM_NUM, then shifts each
        /// following consecutive instance down by one, stopping at the first missing number.
        /// Example: with instances 0, 1 and 2 for one owner and section, deleting 0 gives the first
        /// state 3 and no number, 1 becomes 0, 2 becomes 1, and the search for 3 ends the loop.
        /// </summary>
        public void DeleteInstance(IContext context, long ownerId, int sectionId, int addNum)
        {
            if(!SupportInstMerge || ownerId <= 0)return;
            if (sctnInstView == null && m_Dispatch != null)
            {
                DataTable nTable = m_Dispatch.Tables[DP_TSctnInst];
                sctnInstView = new DataView(nTable, "", "OwnerID, SCTN_ID, ADD_ITEM_NUM", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
            }
            bool first = true;
            while (true)
            {
                int pos = sctnInstView.Find(new object[] { ownerId, sectionId, addNum });
                if (pos == -1) break;
                if (first)
                {
                    sctnInstView[pos]["SCTN_INST_STATE"] = 3;
                    // Clearing the number takes the deleted row out of the numbered sequence, so
                    // the next instance can be renumbered into its place.
                    sctnInstView[pos]["ADD_ITEM_NUM"] = DBNull.Value;
                    first = false;
                }else
                {
                    if (sctnInstView[pos]["ADD_ITEM_NUM"] != DBNull.Value)
                    {
                        sctnInstView[pos]["ADD_ITEM_NUM"] = Convert.ToInt32(sctnInstView[pos]["ADD_ITEM_NUM"]) - 1;
                    }
                }
                // Moves on to the next add number. Because the view re-sorts after each edit, a
                // row just renumbered from n to n-1 is not found again.
                addNum++;
            }
        }
    }
}
