using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.DAL
{
    public class DFDataSet
    {
        private bool allowMultiInst = false;
        private bool allowMultiSection = false;
        private Dictionary<int, Dictionary<int, List<int>>> visibleItems;
        private int id;
        private long ownerId;
        private Dictionary<int, int> sectionAddNums;
        private DataView dataOptionView;
        private DataView dataTextView;
        private DataView numOptionView;
        private DataView numTextView;
        private DataView optionElementView;
        private DataView elementView;
        private DataView sectionView;
        private DataTable doption_sop; // option data from sop for instruction
        private DataTable dtext_sop; // text data from sop for instruction

		// IR / Location table structure
        public DataTable SSection { get; set; }
        public DataTable SElement { get; set; }
        public DataTable SOption { get; set; }
        public DataTable SOptionElement { get; set; }

		// IR / Location data tables
        public DataTable DOption { get; set; }
        public DataTable DText { get; set; }

		/// <summary>
		/// Case for Check-In and Check-Out Form (for routing)
		/// </summary>
        public static DFDataSet FromLocationDataSet(IContext context, int id, long ownerId, bool forInspection)
        {
            if (ownerId != 0)
            {
                if (forInspection)
                { // for inspection on route
                    var result = new DFDataSet(context, id, ownerId, Global.g_InitialInfo.TLSection, Global.g_InitialInfo.TLElement, Global.g_InitialInfo.TLOption, 
                                                    Global.g_InitialInfo.TLOptionElement, Global.g_Activity.TGTRouteCheckPoint_LocOption, Global.g_Activity.TGTRouteCheckPoint_LocText);

                    return result;
                }
                else
                { // for checkin and checkout on route
                    var result = new DFDataSet(context, id, ownerId, Global.g_InitialInfo.TLSection, Global.g_InitialInfo.TLElement, Global.g_InitialInfo.TLOption,
                                                    Global.g_InitialInfo.TLOptionElement, Global.g_InitialInfo.TCPLocationOption, Global.g_InitialInfo.TCPLocationText);

                    return result;
                }
            }
            else
            { // for site location
                var result = new DFDataSet(context, id, ownerId, Global.g_InitialInfo.TLSection, Global.g_InitialInfo.TLElement, Global.g_InitialInfo.TLOption,
                                                Global.g_InitialInfo.TLOptionElement, Global.g_Activity.TLocationOption, Global.g_Activity.TLocationText);
                
                return result;
            }
        }

		/// <summary>
		/// Case for Patrol Checkpoint
		/// </summary>
		public static DFDataSet FromCheckpointDataSet(IContext context, long checkpointId)
        {
            return new DFDataSet(context, 0, checkpointId, Global.g_InitialInfo.TLSection, Global.g_InitialInfo.TLElement, Global.g_InitialInfo.TLOption,
											Global.g_InitialInfo.TLOptionElement, CPData.GetCachedOptionData(context, checkpointId), CPData.GetCachedTextData(context, checkpointId));
        }

		/// <summary>
        /// Case for Check List
        /// </summary>
        public static DFDataSet FromChecklistDataSet(IContext context, int id, long ownerId)
        {
            string checkpointID = Global.g_Activity.TGTRoute_CheckPoint.Select($"RouteCheckPointID={ownerId}")[0]["CheckPointID"].ToString();
            string irTypeID = Global.g_InitialInfo.TCPCheckPoint.Select($"CheckPointID={checkpointID}")[0]["CheckPointDFID"].ToString();

            DataTable sSection = DataHelper.GetTable(Global.g_InitialInfo.TCLSection.Select("IR_Typ_ID=" + irTypeID), Global.g_InitialInfo.TCLSection.Clone());

            string sctn_ID = "-1";
            if (sSection.Rows.Count != 0)
            {
                sctn_ID = sSection.Rows[0]["Sctn_ID"].ToString();
            }

            DataTable sElement = DataHelper.GetTable(Global.g_InitialInfo.TCLElement.Select("IR_Typ_ID=" + irTypeID + " And Sctn_ID=" + sctn_ID, "Sctn_Item_Sort_Order"), Global.g_InitialInfo.TCLElement.Clone());

            return new DFDataSet(context, id, ownerId, sSection, sElement,
                                                        DataHelper.GetTable(Global.g_InitialInfo.TCLOption.Select("IR_Typ_ID=" + irTypeID), Global.g_InitialInfo.TCLOption.Clone()),
                                                            DataHelper.GetTable(Global.g_InitialInfo.TCLOptionElement.Select("IR_Typ_ID=" + irTypeID), Global.g_InitialInfo.TCLOptionElement.Clone()),
                                                                Global.g_Activity.TGTCheckListOption, Global.g_Activity.TGTCheckListText);
        }

		/// <summary>
        /// Case for Incident Report Form
        /// </summary>
		public static DFDataSet FromIRDataSet(IContext context, long IR_ID, int typeId)
        {
			StopWatch.Start();
            var dynformData = IRData.GetDynFormData(context, typeId); // get all sections, elements and options data
            if (dynformData == null)
            {
                return null;
            }

            var irData = IRData.GetIRData(context, IR_ID); // get selected options and texts of IR form
            if (irData == null)
            {
                return null;
            }

            StopWatch.Stop(context, "Build IR DFDataSet data in {0} ms");

            return new DFDataSet(context, 0, IR_ID, dynformData.Tables[0], dynformData.Tables[1], dynformData.Tables[2], dynformData.Tables[3], irData.Tables[0], irData.Tables[1]);
        }

		/// <summary>
		/// Case for Dispatch Report Form
		/// </summary>
		public static DFDataSet FromDispatchDataSet(IContext context, long eventId, int typeId)
      {
			StopWatch.Start();
        var dataset = new DFDataSet(context, 0, eventId, DSPData.GetSctn(context, typeId), DSPData.GetElementByType(context, typeId), DSPData.GetOptionByType(context, typeId), 
                                            DSPData.GetSelected_ElementByType(context, typeId), Global.g_Dispatch.TLocationOption, Global.g_Dispatch.TLocationText);
            StopWatch.Stop(context, "Build Dispatch DFDataSet data in {0} ms");

            return dataset;
      }

        public DFDataSet(IContext context, int id, long ownerId, DataTable sSection, DataTable sElement, DataTable sOption, DataTable sOptionElement, 
                                DataTable dOption, DataTable dText)
        {
            this.id = id;
            this.ownerId = ownerId;

            SSection = sSection;
            SElement = sElement;
            SOption = sOption;
            SOptionElement = sOptionElement;

            DOption = dOption;
            DText = dText;
            
            allowMultiInst = DOption.Columns.Contains("Add_Num");
            allowMultiSection = sElement.Columns.Contains("Sctn_ID");

            string filter = GetFilterById();

            sectionAddNums = new Dictionary<int, int>();
            visibleItems = new Dictionary<int, Dictionary<int, List<int>>>();

            #if DEBUG
                StopWatch.Start();
            #endif

            if (allowMultiInst)
            {
                dataOptionView = new DataView(DOption, filter, "Item_ID, Add_Num", DataViewRowState.CurrentRows);
                dataTextView = new DataView(DText, filter, "Item_ID, Add_Num", DataViewRowState.CurrentRows);
            }
            else
            {
                dataOptionView = new DataView(DOption, filter, "Item_ID", DataViewRowState.CurrentRows);
                dataTextView = new DataView(DText, filter, "Item_ID", DataViewRowState.CurrentRows);
            }

            sectionView = new DataView(SSection, "", "Sctn_ID", DataViewRowState.CurrentRows);

            if (allowMultiInst)
            {
                numOptionView = new DataView(DOption, filter, "Page_ID, Add_Num", DataViewRowState.CurrentRows);
                numTextView = new DataView(DText, filter, "Page_ID, Add_Num", DataViewRowState.CurrentRows);
            }
            else
            {
                numOptionView = new DataView(DOption, filter, "Page_ID", DataViewRowState.CurrentRows);
                numTextView = new DataView(DText, filter, "Page_ID", DataViewRowState.CurrentRows);
            }

            optionElementView = new DataView(SOptionElement, "", "Item_ID, Option_ID", DataViewRowState.CurrentRows);

            if (allowMultiSection)
            {
                elementView = new DataView(SElement, "", "Sctn_ID, Initial_Load", DataViewRowState.CurrentRows);
            }
            else
            {
                elementView = new DataView(SElement, "", "Initial_Load", DataViewRowState.CurrentRows);
            }

            #if DEBUG
                StopWatch.Stop(context, "Build DFDataSet views in {0} ms");
            #endif
        }

        public bool ValidateRequiredFields(IContext context, string sectionName)
        {
            var requiredFields = GetNoFilledRequiredFields(context, -1, 0);
            if (requiredFields == null)
            {
                return true;
            }
            else
            {
                string fieldNames = "";
                foreach (RequiredField requiredField in requiredFields)
                {
                    if (fieldNames != "")
                    {
                        fieldNames += ", ";
                    }
                    fieldNames += requiredField.ItemName;
                }

                context.ShowWarning(CoreRes.String.InvalidRequireField, fieldNames, sectionName);
                return false;
            }
        }

        public bool ValidateRequiredFields(IContext context, out int sectionId)
        {
            return ValidateRequiredFields(context, -1, out sectionId);
        }

        public bool ValidateRequiredFields(IContext context, int typeid, out int sectionId)
        {
            return ValidateRequiredFields(context, typeid, out sectionId, null);
        }

        public bool ValidateRequiredFields(IContext context, int typeid, out int sectionId, Action action)
        {
            sectionId = -1;
            var requiredFields = GetNoFilledRequiredFields(context, -1, 0, typeid);

            if (requiredFields == null)
            {
                return true;
            }
            else
            {
                string message = "The following required fields have not been filled:";
                int preSectionId = -999;
                foreach (RequiredField requiredField in requiredFields.OrderBy(m => m.SectionId))
                {
                    if (sectionId == -1)
                    {
                        sectionId = requiredField.SectionId;
                    }

                    if (preSectionId != requiredField.SectionId)
                    {
                        preSectionId = requiredField.SectionId;
                        message += "\n\n* " + requiredField.SectionName + "\n" + requiredField.ItemName;
                    }
                    else
                    {
                        message += ", " + requiredField.ItemName;
                    }

                    if (requiredField.AddNum != 1)
                    {
                        message += "(" + requiredField.AddNum.ToString() + ")";
                    }
                }

                context.ShowMessage(message, action);
                return false;
            }
        }

        public bool ValidateRequiredFields(IContext context, int sectionId, int addNum)
        {
            var requiredFields = GetNoFilledRequiredFields(context, sectionId, addNum);
            if (requiredFields == null)
            {
                return true;
            }
            else
            {
                string fieldNames = "";
                foreach (RequiredField requiredField in requiredFields)
                {
                    if (fieldNames != "")
                    {
                        fieldNames += ", ";
                    }
                    fieldNames += requiredField.ItemName;
                }

                context.ShowWarning(CoreRes.String.InvalidRequireField2, fieldNames);
                return false;
            }
        }

        public List<RequiredField> GetNoFilledRequiredFields(IContext context)
        {
            return GetNoFilledRequiredFields(context, -1, 0);
        }

        public List<RequiredField> GetNoFilledRequiredFields(IContext context, int sectionId, int addNum)
        {
            return GetNoFilledRequiredFields(context, sectionId, addNum, -1);
        }

        public List<RequiredField> GetNoFilledRequiredFields(IContext context, int sectionId, int addNum, int typeid)
        {
            #if DEBUG
                StopWatch.Start();
            #endif

            List<RequiredField> requiredFields = null;

            string filter = @"Attribute = 1 and (Access is null or Access = 1)";
            if (sectionId != -1)
            {
                filter += " and Sctn_ID = " + sectionId;
            }
            
            string sectionName = "";
            foreach (DataRow elementRow in SElement.Select(filter))
            {
                if (allowMultiSection)
                {
                    sectionId = Convert.ToInt32(elementRow["Sctn_ID"]);
                    sectionName = GetSectionName(sectionId);
                }
                int itemId = Convert.ToInt32(elementRow["Item_ID"]);
                string itemName = Convert.ToString(elementRow["Name"]);
                string type = elementRow["Element_Type"].ToString();

                if (addNum == 0)
                {
                    for (int i = 1; i <= GetMaxNum(sectionId); i++)
                    {
                        if (IsSOPInstructionOnlySection(context, sectionId, typeid, itemId))
                        {
                            requiredFields = GetNoFilledRequiredFields(requiredFields, sectionId, sectionName, itemId, itemName, i, type);
                        }
                    }
                }
                else
                {
                    if (IsSOPInstructionOnlySection(context, sectionId, typeid, itemId))
                    {
                        requiredFields = GetNoFilledRequiredFields(requiredFields, sectionId, sectionName, itemId, itemName, addNum, type);
                    }
                }
            }

            #if DEBUG
                StopWatch.Stop(context, "Validate required fields in {0} ms");
            #endif

            return requiredFields;
        }
        
        private string GetSectionName(int sectionId)
        {
            if (SSection.Columns.Contains("Name"))
            {
                var sectionRows = sectionView.FindRows(sectionId);
                if (sectionRows.Length != 0)
                {
                    return sectionRows[0]["Name"].ToString();
                }
            }
            return string.Empty;
        }

        private List<RequiredField> GetNoFilledRequiredFields(List<RequiredField> requiredFields, int sectionId, string sectionName, int itemId, string itemName, int addNum, string type)
        {
            if (ItemIsVisible(sectionId, itemId, addNum) && !ItemHasValue(itemId, addNum, type))
            {
                if (requiredFields == null)
                {
                    requiredFields = new List<RequiredField>();
                }
                requiredFields.Add(new RequiredField { SectionId = sectionId, SectionName = sectionName, ItemId = itemId, ItemName = itemName, AddNum = addNum });
            }
            return requiredFields;
        }
        
		/// <summary>
        /// Returns false when the section's form is not an instruction form (its required fields need no check); loads the SOP instruction data when it is
        /// </summary>
        private bool IsSOPInstructionOnlySection(IContext context, int sectionid, int typeid, int itemId)
        {
            if (typeid < 0)
            {
                return true;
            }

            bool isInstruction = false;
            int formId = -1;
            if (typeid > 0)
            {
                DataTable sCSection = IRData.GetSctn(context, typeid, sectionid);
                if (sCSection.Rows.Count != 0)
                {
                    if (sCSection.Columns["FormID"] != null)
                    {
                        formId = Convert.ToInt32(sCSection.Rows[0]["FormID"]);
                        isInstruction = Convert.ToBoolean(sCSection.Rows[0]["IsInstruction"]);
                    }
                }
            }

            if (formId > 0 && isInstruction == false)
            {
                return false;
            }
            else if ((formId > 0 & isInstruction == true))
            {
                doption_sop = IRData.GetDataByFormID(context, formId, 0);
                dtext_sop = IRData.GetDataByFormID(context, formId, 1);
            }

            return true;
        }

        private bool ItemHasValue(int itemId, int addNum, string type)
        {
            bool hasValue = false;

            DataRowView[] dataViewRows;
            if (IsOption(type))
            {
                if (allowMultiInst)
                {
                    dataViewRows = dataOptionView.FindRows(new object[] { itemId, addNum });
                }
                else
                {
                    dataViewRows = dataOptionView.FindRows(itemId);
                }

                foreach (DataRowView row in dataViewRows)
                {
                    var optionId = row["Option_ID"].ToString();
                    if (optionId != "" && optionId != "-1")
                    {
                        hasValue = true;
                        break;
                    }
                }

                // check instruction option data from sop
                if (!hasValue && doption_sop != null && doption_sop.Rows.Count > 0)
                {
                    if (allowMultiInst)
                    {
                        if (doption_sop.Select("For_Item='" + itemId + "' and Add_Num = '" + addNum + "' and For_Option > 0 ").Length != 0)
                        {
                            hasValue = true;
                        }
                    }
                    else
                    {
                        if (doption_sop.Select("For_Item='" + itemId + "' and For_Option > 0 ").Length != 0)
                        {
                            hasValue = true;
                        }
                    }
                }
            }
            else
            {
                if (allowMultiInst)
                {
                    dataViewRows = dataTextView.FindRows(new object[] { itemId, addNum });
                }
                else
                {
                    dataViewRows = dataTextView.FindRows(itemId);
                }

                foreach (DataRowView row in dataViewRows)
                {
                    if (row["Text"].ToString().Trim() != "")
                    {
                        hasValue = true;
                        break;
                    }
                }

                // check instruction text data from sop
                if (!hasValue && dtext_sop != null && dtext_sop.Rows.Count > 0)
                {
                    if (allowMultiInst)
                    {
                        if (dtext_sop.Select("For_Item='" + itemId + "' and Add_Num = '" + addNum + "' and For_Text <> '' ").Length != 0)
                        {
                            hasValue = true;
                        }
                    }
                    else
                    {
                        if (dtext_sop.Select("For_Item='" + itemId + "' and For_Text <> ''").Length != 0)
                        {
                            hasValue = true;
                        }
                    }
                }
            }

            return hasValue;    
        }

        private bool ItemIsVisible(int sectionId, int itemId, int addNum)
        {
            if (!visibleItems.ContainsKey(sectionId))
            {
                visibleItems.Add(sectionId, GetVisibleItems(sectionId));
            }

            if (!visibleItems[sectionId].ContainsKey(addNum))
            {
                return false;
            }

            return visibleItems[sectionId][addNum].Contains(itemId);
        }

        private Dictionary<int, List<int>> GetVisibleItems(int sectionId)
        {
            int maxNum = GetMaxNum(sectionId);
            Dictionary<int, List<int>> visibleItems = new Dictionary<int, List<int>>();

            DataRowView[] rows;
            if (allowMultiSection)
            {
                rows = elementView.FindRows(new object[] { sectionId, 1 });
            }
            else
            {
                rows = elementView.FindRows(new object[] { 1 });
            }

            foreach (DataRowView row in rows)
            {
                for (int addNum = 1; addNum <= maxNum; addNum++)
                {
                    string type = row["Element_Type"].ToString();
                    int itemId = Convert.ToInt32(row["Item_ID"]);

                    List<int> items;
                    if (visibleItems.ContainsKey(addNum))
                    {
                        items = visibleItems[addNum];
                    }
                    else
                    {
                        items = new List<int>();
                    }
                    items.Add(itemId);
                    
                    if (IsOption(type))
                    {
                        GetVisibleChildItems(items, itemId, addNum);
                    }

                    visibleItems[addNum] = items;
                }
            }

            return visibleItems;
        }

        private void GetVisibleChildItems(List<int> items, int itemId, int addNum)
        {
            DataRowView[] optionRows;
            if (allowMultiInst)
            {
                optionRows = dataOptionView.FindRows(new object[] { itemId, addNum });
            }
            else
            {
                optionRows = dataOptionView.FindRows(itemId);
            }

            foreach (DataRowView optionRow in optionRows)
            {
                string optionId = optionRow["Option_ID"].ToString();

                foreach (DataRowView optionElementRow in optionElementView.FindRows(new object[] { itemId, optionId }))
                {
                    int showItemId = Convert.ToInt32(optionElementRow["Show_Item_ID"]);
                    if (!items.Contains(showItemId))
                    {
                        items.Add(showItemId);
                        GetVisibleChildItems(items, showItemId, addNum);
                    }
                }
            }
        }

        private bool IsOption(string type)
        {
            if (type == "Dropdown Control" || type == "Check Box" || type == "Radio Box" || type == "ListBox" || type == "Country DropDown")
            {
                return true;
            }
            return false;
        }

        private string GetFilterById()
        {
            if (ownerId != 0)
            {
                return "Owner_ID = " + ownerId;
            }
            return "ID = " + id;
        }

        private int GetMaxNum(int sectionId)
        {
            if (!allowMultiInst)
            {
                return 1;
            }

            if (sectionAddNums.ContainsKey(sectionId))
            {
                return sectionAddNums[sectionId];
            }

            int addNum = 1;

            for (int i = addNum + 1; ; i++)
            {
                if (numOptionView.Find(new object[] { sectionId, i }) != -1 || numTextView.Find(new object[] { sectionId, i }) != -1)
                {
                    addNum = i;
                    continue;
                }

                for (int j = addNum + 1; ; j++)
                {
                    if (numTextView.Find(new object[] { sectionId, j }) != -1)
                    {
                        addNum = j;
                        continue;
                    }
                    break;
                }
                break;
            }
            sectionAddNums.Add(sectionId, addNum);
            return addNum;
        }
    }
}
