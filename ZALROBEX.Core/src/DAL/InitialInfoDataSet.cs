/*
 * Wraps one DataSet of reference tables, exposes each table through a read-only property by name,
 * and adds lookups over checkpoints, activity types and statuses. The DataSet comes either from
 * the local InitialInfo.xml file (parameterless constructor) or from a DataSet handed in, whose
 * dynamic-form tables are first written to the database and emptied. Every table property reads
 * m_IIDataSet on each call, and a name the set lacks yields null. Only the checkpoint table is
 * cached and given a primary key, which GetCheckPointRow and the checkpoint helpers depend on, so
 * replace it only through the TCPCheckPoint setter.
 */
namespace ZALROBEX.Core.DAL
{
    using DM;
    using Helper;
    using System;
    using System.Data;
    using System.Collections.Specialized;

    public class InitialInfoDataSet
    {
        #region Internal DataSet

        /// <summary>
        /// Backing store for every table property. Replacing it through IIDataSet does not reset
        /// _checkpointTable, so TCPCheckPoint can keep returning the table from the previous set.
        /// </summary>
        private DataSet m_IIDataSet;

        public DataSet IIDataSet
        {
            get { return m_IIDataSet; }
            set { m_IIDataSet = value; }
        }

        /// <summary>
        /// Names looked up in m_IIDataSet by the table properties. Each must match a TableName in
        /// the loaded XML or the incoming DataSet, otherwise the matching property returns null.
        /// </summary>
        private const string II_Version = "Version";
        private const string II_Settings = "Settings";
        private const string II_TUser = "User";
        private const string II_TActivityType = "ActivityType";
        private const string II_TActivityStatus = "ActivityStatus";
        private const string II_TDispatchType = "DispatchType";
        private const string II_TDispatchStatus = "DispatchStatus";
        private const string II_TIRType = "IRType";
        private const string II_TLSection = "L_Section";
        private const string II_TLElement = "L_Element";
        private const string II_TLOption = "L_Option";
        private const string II_TLOptionElement = "L_Option_Element";
        private const string II_TShift = "Shift";
        private const string II_TUserGroup = "UserGroup";
        private const string II_TTimeZoneInformation = "TimeZoneInformation";
        private const string II_TCLSection = "CL_Section";
        private const string II_TCLElement = "CL_Element";
        private const string II_TCLOption = "CL_Option";
        private const string II_TCLOptionElement = "CL_Option_Element";
        private const string II_TCPSkippingReason = "CP_SkippingReason";
        private const string II_TCPType = "CP_Type";
        private const string II_TCPCheckPoint = "CP_CheckPoint";
        private const string II_TCPLocationOption = "CP_LocationOption";
        private const string II_TCPLocationText = "CP_LocationText";
        private const string II_TCountryList = "CountryList";
        private const string II_TCountryNameList = "CountryNameList";
        private const string II_TCountryStateNameList = "StateProvinceNameList";

        #endregion

        #region Version

        public DataTable TVersion
        {
            get { return m_IIDataSet.Tables[II_Version]; }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Builds a new StringDictionary from the Settings rows on every read, so keep the result
        /// when reading several keys. StringDictionary keys are case-insensitive, and Add throws
        /// ArgumentException when two rows share a keyName, including names differing only in case.
        /// A missing Settings table throws NullReferenceException.
        /// </summary>
        public StringDictionary DSettings
        {
            get
            {
                StringDictionary settings = new StringDictionary();
                
                foreach (DataRow row in m_IIDataSet.Tables[II_Settings].Rows)
                {
                    settings.Add(row["keyName"].ToString(), row["keyValue"].ToString());
                }
                return settings;
            }
        }

        #endregion

        #region User

        public DataTable TUser
        {
            get { return m_IIDataSet.Tables[II_TUser]; }
        }

        #endregion

        #region Activity Type

        public DataTable TActivityType
        {
            get { return m_IIDataSet.Tables[II_TActivityType]; }
        }
        #endregion

        #region Activity Status

        public DataTable TActivityStatus
        {
            get { return m_IIDataSet.Tables[II_TActivityStatus]; }
        }

        #endregion

        #region Dispatch Type

        public DataTable TDispatchType
        {
            get { return m_IIDataSet.Tables[II_TDispatchType]; }
        }

        #endregion

        #region Dispatch Status

        public DataTable TDispatchStatus
        {
            get { return m_IIDataSet.Tables[II_TDispatchStatus]; }
        }

        #endregion

        #region IR Type

        public DataTable TIRType
        {
            get { return m_IIDataSet.Tables[II_TIRType]; }
        }

        #endregion

        #region Location Section

        public DataTable TLSection
        {
            get { return m_IIDataSet.Tables[II_TLSection]; }
        }

        #endregion

        #region Location Element

        public DataTable TLElement
        {
            get { return m_IIDataSet.Tables[II_TLElement]; }
        }

        #endregion

        #region Location Option

        public DataTable TLOption
        {
            get { return m_IIDataSet.Tables[II_TLOption]; }
        }

        #endregion

        #region Location OptionElement

        public DataTable TLOptionElement
        {
            get { return m_IIDataSet.Tables[II_TLOptionElement]; }
        }

        #endregion

        #region Shift

        public DataTable TShift
        {
            get { return m_IIDataSet.Tables[II_TShift]; }
        }

        #endregion

        #region TimeZoneInformation

        public DataTable TTimeZoneInformation
        {
            get { return m_IIDataSet.Tables[II_TTimeZoneInformation]; }
        }

        #endregion

        #region Check List Section

        public DataTable TCLSection
        {
            get { return m_IIDataSet.Tables[II_TCLSection]; }
        }

        #endregion

        #region Check List Element

        public DataTable TCLElement
        {
            get { return m_IIDataSet.Tables[II_TCLElement]; }
        }

        #endregion

        #region Check List Option

        public DataTable TCLOption
        {
            get { return m_IIDataSet.Tables[II_TCLOption]; }
        }

        #endregion

        #region Check List OptionElement

        public DataTable TCLOptionElement
        {
            get { return m_IIDataSet.Tables[II_TCLOptionElement]; }
        }

        #endregion

        #region Checkpoint Skipping Reasons

        public DataTable TCPSkippingReason
        {
            get { return m_IIDataSet.Tables[II_TCPSkippingReason]; }
        }

        #endregion

        #region CheckPoint Type

        public DataTable TCPType
        {
            get { return m_IIDataSet.Tables[II_TCPType]; }
        }

        #endregion

        #region CheckPoint

        /// <summary>
        /// Cached checkpoint table. It is null until the first read or after the setter runs, so
        /// the getter then fetches it again and reapplies the primary key.
        /// </summary>
        DataTable _checkpointTable;

        public DataTable TCPCheckPoint
        {
            get
            {
                if (_checkpointTable == null)
                {
                    _checkpointTable = m_IIDataSet.Tables[II_TCPCheckPoint];
                    if (_checkpointTable != null)
                    {
                        // The primary key on CheckPointID is what lets Rows.Find in
                        // GetCheckPointRow work. Setting it throws when that column holds
                        // duplicate or null values.
                        _checkpointTable.PrimaryKey = new DataColumn[] { _checkpointTable.Columns["CheckPointID"] };
                    }
                }
                return _checkpointTable;
            }
            // Stores a copy of the given table (structure and rows) under the CP_CheckPoint name,
            // so later edits to the caller's table do not reach this set.
            // DataTableCollection.Remove(string) throws ArgumentException when no table of that
            // name exists, so the set must already hold one.
            set
            {
                // Dropping the cache first makes the next get pick up the new table and set its
                // primary key again.
                _checkpointTable = null;
                m_IIDataSet.Tables.Remove(II_TCPCheckPoint);
                DataTable tbl = value.Copy();
                tbl.TableName = II_TCPCheckPoint;
                m_IIDataSet.Tables.Add(tbl);
            }
        }

        #endregion

        #region CheckPoint Location Option

        public DataTable TCPLocationOption
        {
            get { return m_IIDataSet.Tables[II_TCPLocationOption]; }
        }

        #endregion

        #region Location Text

        public DataTable TCPLocationText
        {
            get { return m_IIDataSet.Tables[II_TCPLocationText]; }
        }

        #endregion

        #region CountryList

        public DataTable TCountryList
        {
            get { return m_IIDataSet.Tables[II_TCountryList]; }
        }

        #endregion

        #region CountryNameList

        public DataTable TCountryNameList
        {
            get { return m_IIDataSet.Tables[II_TCountryNameList]; }
        }

        #endregion

        #region CountryStateNameList

        public DataTable TCountryStateNameList
        {
            get { return m_IIDataSet.Tables[II_TCountryStateNameList]; }
        }

        #endregion

        #region Views

        /// <summary>
        /// Returns the DefaultView of a newly built table on each call, so a filter or sort set on
        /// one returned view does not carry over to the next.
        /// </summary>
        public DataView VActivityStatusView(bool New)
        {
            return VActivityStatus(New).DefaultView;
        }

        /// <summary>
        /// Unlike VActivityStatusView, this is the source table's own DefaultView. A RowFilter or
        /// Sort set on it stays in effect for every other user of TCPSkippingReason.DefaultView.
        /// </summary>
        public DataView TCPSkippingReasonView
        {
            get { return TCPSkippingReason.DefaultView; }
        }

        /// <summary>
        /// Clone copies only the schema. Matching rows are then added by value through ItemArray,
        /// so edits to the returned table leave TActivityStatus untouched. With New true only
        /// StatusID 0 and 2 are kept; otherwise 0, 2, 8 and 16 are kept.
        /// </summary>
        public DataTable VActivityStatus(bool New)
        {
            DataTable DT = TActivityStatus.Clone();

            if (New)
            {
                foreach (DataRow row in TActivityStatus.Select("StatusID in (0,2)"))
                {
                    DT.Rows.Add(row.ItemArray);
                }
            }
            else
            {
                foreach (DataRow row in TActivityStatus.Select("StatusID in (0,2,8,16)"))
                {
                    DT.Rows.Add(row.ItemArray);
                }
            }

            return DT;
        }

        #endregion

        #region Constructing

        /// <summary>
        /// Fills m_IIDataSet from InitialInfo.xml, the same file Save writes.
        /// </summary>
        public InitialInfoDataSet()
        {
            Load();
        }

        /// <summary>
        /// Each table whose name equals one of the MACD*Data dynamic table names is saved through
        /// DBData.SaveDtTables with DBLib.SYSTEM and then emptied. Clear drops the rows but keeps
        /// the columns, and all other tables are kept as received. The passed DataSet itself
        /// becomes the backing set, so the caller also sees the emptied tables.
        /// </summary>
        public InitialInfoDataSet(IContext context, DataSet InitialInfo)
        {
            foreach (DataTable DT in InitialInfo.Tables)
            {
                if((DT.TableName == MACDTypeData.TDyType) || (DT.TableName == MACDTypeSctnData.TDySctn) ||
                    (DT.TableName == MACDSctnData.TDySctn) || (DT.TableName == MACDItemData.TDyItem) ||
                    (DT.TableName == MACDElementData.TDyElement) || (DT.TableName == MACDOptionData.TDyOption) ||
                    (DT.TableName == MACDSelectedElementData.TDySelectedElement) || (DT.TableName == MACDAccessData.TDyAccess))
                {
                    // The save must come before Clear, otherwise an empty table would be written.
                    DBData.SaveDtTables(context, DT, DBLib.SYSTEM);
                    DT.Clear();
                }
            }
            
            m_IIDataSet = InitialInfo;
        }

        /// <summary>
        /// Writes the whole set, including any table replaced through TCPCheckPoint, to the file
        /// that the parameterless constructor reads.
        /// </summary>
        public void Save()
        {
            XFile.SaveXML(m_IIDataSet, "InitialInfo.xml");
        }

        public void Load()
        {
            // XFile.OpenXML receives the field by ref and so can replace it with the loaded set.
            XFile.OpenXML("InitialInfo.xml", ref m_IIDataSet);
        }

        /// <summary>
        /// Relies on the primary key set in the TCPCheckPoint getter. The id is converted to long
        /// before Find, and a null id becomes 0. Returns null when no checkpoint has that id.
        /// </summary>
        public DataRow GetCheckPointRow(object checkPointId)
        {
            return TCPCheckPoint.Rows.Find(Convert.ToInt64(checkPointId));
        }

        public bool ContainsBarCode(string barCode)
        {
            return GetCheckPointRowByBarCode(barCode) != null;
        }

        /// <summary>
        /// The bar code is embedded in a DataTable.Select filter. Null becomes an empty string and
        /// each single quote is doubled, so a'b is searched as 'a''b'. The first matching row is
        /// returned, or null when none match.
        /// </summary>
        public DataRow GetCheckPointRowByBarCode(string barCode)
        {
            DataRow[] rows = TCPCheckPoint.Select("CheckPointBarCode='" + (barCode ?? "").Replace("'", "''") + "'");
            if(rows.Length != 0)
            {
                return rows[0];
            }
            return null;

        }

        /// <summary>
        /// Reads SCTN_ID from the first L_Section row only. An empty table throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int GetLocationSectionID()
        {
            return Convert.ToInt32(TLSection.Rows[0]["SCTN_ID"]);
        }

        /// <summary>
        /// A null or empty name falls back to Self_Initiated, the same default that
        /// GetAssignmentName returns. The loop returns on its first pass, so only the first
        /// matching row counts, and -1 means no activity type has that name.
        /// </summary>
        public int GetAssignmentID(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "Self_Initiated";
            }
            DataRow[] rows = TActivityType.Select("Assignment_Name='" + name.Replace("'", "''") + "'");
            for (int i = 0; i < rows.Length; i++)
            {
                return Convert.ToInt32(rows[i]["Assignment_ID"]);
            }
            return -1;
        }

        /// <summary>
        /// Reverse of GetAssignmentID: the first row with the given Assignment_ID supplies the
        /// name. An unknown id yields Self_Initiated rather than an empty string.
        /// </summary>
        public string GetAssignmentName(int assignmentId)
        {
            DataRow[] rows = TActivityType.Select("Assignment_ID=" + assignmentId.ToString());
            for (int i = 0; i < rows.Length; i++)
            {
                return Convert.ToString(rows[i]["Assignment_Name"]);
            }
            return "Self_Initiated";
        }

        /// <summary>
        /// The column check lets checkpoint tables without EntityTypeId work. A missing column, an
        /// unknown checkpoint or DBNull each give an empty string; otherwise
        /// EntityData.GetEntityType resolves the id.
        /// </summary>
        public string GetEntityTypeByCheckpoint(IContext context, long checkPointId)
        {
            if (TCPCheckPoint.Columns.Contains("EntityTypeId"))
            {
                DataRow row = GetCheckPointRow(checkPointId);
                if (row != null && row["EntityTypeId"] != System.DBNull.Value)
                {
                    return EntityData.GetEntityType(context, Convert.ToInt32(row["EntityTypeId"]));
                }
            }
            return "";
        }

        /// <summary>
        /// Same pattern as GetEntityTypeByCheckpoint: a missing ScanOnly column, an unknown
        /// checkpoint or DBNull each mean false.
        /// </summary>
        public bool IsCheckPointScanOnly(long checkPointId)
        {
            if (TCPCheckPoint.Columns.Contains("ScanOnly"))
            {
                DataRow row = GetCheckPointRow(checkPointId);
                if (row != null && row["ScanOnly"] != System.DBNull.Value)
                {
                    return Convert.ToBoolean(row["ScanOnly"]);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the StatusName of the first row with that StatusID, or an empty string when
        /// there is none.
        /// </summary>
        public string GetActivityStatusName(int status)
        {
            DataRow[] rows = TActivityStatus.Select("StatusID=" + status.ToString());
            if (rows.Length > 0)
            {
                return rows[0]["StatusName"].ToString();
            }
            return string.Empty;
        }

        #endregion


    }
}
