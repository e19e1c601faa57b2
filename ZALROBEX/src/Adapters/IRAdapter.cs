/*
 * Provides the section tabs of an IR record screen and the fragment behind each tab. Refresh reads
 * the record's type and decides whether coordinates are required. It then builds General, optional
 * map and CPLocation sections, dynamic sections from DBData with SOP markings, and optional
 * narrative and image sections. GetItemBySection turns a section into its fragment. OnSave
 * validates dynamic required fields and coordinates, moves position to the failing section, and
 * then flushes the IR cache; OnCancel removes that cache, and IsChanged also consults it.
 */
using System;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.IR;
using Android.App;
using System.Data;
using ZALROBEX.Core;
using Android.Graphics;

namespace ZALROBEX.Adapters
{
    public class IRAdapter : SectionFragmentAdapter
    {
        private long IR_ID = 0;
        /// <summary>
        /// Type of the record, refreshed by Refresh and passed to the dynamic fragments and to save
        /// validation.
        /// </summary>
        private int typeId = 0;
        private bool isNew = false;
        /// <summary>
        /// True only when the map section is enabled, the settings require coordinates and the type
        /// requires them. OnSave checks the coordinates only in that case.
        /// </summary>
        private bool coordRequired = false;

        public IRAdapter(IContext context, FragmentManager fm,  long IR_ID, bool isNew)
            : base(fm)
        {
            this.IR_ID = IR_ID;
            this.isNew = isNew;
            Refresh(context);
        }

        public override Fragment GetItemBySection(Section section)
        {
            switch (section.Id)
            {
                case (int)IRSectionType.General:           // general
                    return new FIR_General(IR_ID, isNew);
                case (int)IRSectionType.MapSection:           // map
                    return new FIR_MapSection(IR_ID);
                case (int)IRSectionType.Narrative:           // narrative
                    return new FIR_Narrative(IR_ID);
                case (int)IRSectionType.ImageSection:           // image section
                    return new FIR_ImageSection(IR_ID);
                case (int)IRSectionType.CPLocation:
                    return new FIR_CPLocation(IR_ID);
                // Ids not listed above are dynamic forms, and a Location bookmark marks one placed
                // directly after General.
                default:           // dynamic form
                    return new FIR_DynamicSection(IR_ID, typeId, section.Id, section.AddNum, section.Bookmark == "Location");
            }
        }

        public override bool OnSave(IContext context, out int position)
        {
            base.OnSave(context, out position);

            // validate required for dynamic section
            int sctnId;
            DFDataSet dfData = DFDataSet.FromIRDataSet(context, IR_ID, typeId);
            // On failure, position is moved to the section that holds the missing field.
            if (dfData!=null && !dfData.ValidateRequiredFields(context, typeId, out sctnId))
            {
                position = GetPosition(sctnId);
                return false;
            }

            // validate required for map
            if (coordRequired && !IRData.IsCoordValid(context, IR_ID))
            {
                context.ShowWarning(CoreRes.String.InvalidCoord);
                position = GetPosition((int)IRSectionType.MapSection);
                return false;
            }

            // The suffix advances only for new records and only after both checks have passed.
            if (isNew)
            {
                Global.AppState.PocketGuidSuffix++;
            }
            // Flushes the cached IR data once every check has passed.
            IRData.FlushIRCache(context, IR_ID);

            return true;
        }

        public override bool OnCancel(IContext context)
        {
            base.OnCancel(context);
            // Removes the IR cache and always accepts the cancel.
            IRData.RemoveIRCache(context);
            return true;
        }

        public override bool IsChanged(IContext context)
        {
            if (base.IsChanged(context))
            {
                return true;
            }
            // Also reports a change when IRData sees the record as modified, even if the base
            // adapter does not.
            return IRData.IsIRModified(context, IR_ID);
        }

        public override void Refresh(IContext context)
        {
            typeId = IRData.GetType(context, IR_ID);
            coordRequired = false;
            if (ServerSettings.IREnableMapSection && ServerSettings.IRCoordRequired)
            {
                coordRequired = IRData.IsCoordRequired(context, typeId);
            }

            // build sections
            ClearSections();
            // general section
            AddSection(context, (int)IRSectionType.General, Resource.String.Section_General, "General");
            // dynamic section
            var addNum = 1;
            // sort starts after General and moves past the map and CPLocation sections below, so
            // ordinary dynamic rows follow those sections.
            var sort = 1;
            // Map section
            if (ServerSettings.IREnableMapSection)
            {
                AddSection(context, (int)IRSectionType.MapSection, Resource.String.Section_Map, "MapSection", coordRequired);
                sort += 1;
            }

            // IndexOf returns -1 when the token is not found at all.
            if (ServerSettings.IREnableMapLocation && Global.RoleToken.IndexOf(",UI_130,") >= 0)
            {
                // The token is matched with commas on both sides, so RoleToken needs a comma at
                // each end for its first and last entries to match.
                AddSection(context, (int)IRSectionType.CPLocation, Resource.String.Section_CPLocation, "CPLocation");
                sort += 1;
            }

            var table = DBData.GetSctn(context, typeId);
            bool ExistSOPInstruct = IRData.IsSOPInstructExist(context);
            if (table != null)
            {
                int count = sort;
                foreach (DataRow row in table.Rows)
                {
                    // Location should insert after General immediately
                    var sortOrder = Convert.ToInt32(row["Sort_Order"]);
                    // With both map and CPLocation on, sort is 3. Rows A, B with -1, and C then go
                    // to slots 3, 1 and 5, giving General, B, Map, CPLocation, A, C.
                    if (sortOrder == -1)
                    {
                        count = addNum; sort += 1;
                    }
                    else
                    {
                        count = sort++;
                    }

                    Section section = new Section
                    {
                        Id = Convert.ToInt32(row["Sctn_ID"]),
                        Name = Convert.ToString(row["Name"]),
                        IsRequired = Convert.ToBoolean(row["IsRequired"]),
                        AddNum = 1,
                        Loaded = false,
                    };

                    if (sortOrder == -1)
                    {
                        section.Bookmark = "Location";
                    }
                    else
                    {
                        section.Bookmark = "DynamicSection";
                    }


                    int postFORMID = -1;
                    bool ISInstruction = false;
                    // SOP data is looked up for each section only when the feature is on and SOP
                    // instructions exist. Otherwise FormID stays -1 and the section is left
                    // unchanged.
                    if (Global.IsIncludeSOPInstructFeature & ExistSOPInstruct)
                    {
                        DataTable dt = IRData.GetSctn(context, typeId, Convert.ToInt32(row["Sctn_ID"]));
                        if (dt != null && dt.Rows.Count > 0 && dt.Columns["FormID"] != null)
                        {
                            postFORMID = Convert.ToInt32(dt.Rows[0]["FormID"]);
                            ISInstruction = Convert.ToBoolean(dt.Rows[0]["IsInstruction"]);
                        }

                        // An SOP form that was required gets a "* " prefix in its name but is no
                        // longer flagged required, so the tab shows the star without the flag.
                        if (postFORMID > 0 && !ISInstruction) // for SOP, not for instruction
                        {
                            if (section.IsRequired && !section.Name.StartsWith("* "))
                                section.Name = "* " + section.Name;
                            section.IsRequired = false;
                        }
                        else if(postFORMID > 0)    // for SOP instruction
                        {
                            // if required fields have been auto filled, don't make section required(show* in tab)
                            DataTable dynamicTable = IRData.GetElementBySctn(context, typeId, Convert.ToInt32(row["Sctn_ID"]));
                            // An instruction form gets the same treatment only when all its
                            // required fields can be filled automatically.
                            if (IRData.CanAllRequiredFieldsAutoFilled(context, typeId, Convert.ToInt32(row["Sctn_ID"]), postFORMID, dynamicTable))
                            {
                                if (section.IsRequired && !section.Name.StartsWith("* "))
                                    section.Name = "* " + section.Name;
                                section.IsRequired = false;
                            }

                        }
                    }

                    section.FormID = postFORMID;
                    section.IsInstruction = ISInstruction;

                    // Appends the instruction or SOP title suffix. These EndsWith checks, like the
                    // StartsWith checks above, stop a doubled marker when the stored name already
                    // carries one.
                    if (postFORMID > 0)
                    {
                        if (ISInstruction)
                        {
                            if (!string.IsNullOrEmpty(Global.Post_SOPInstTitle) && !section.Name.EndsWith(Global.Post_SOPInstTitle))
                                section.Name += Global.Post_SOPInstTitle;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(Global.Post_SOPTitle) && !section.Name.EndsWith(Global.Post_SOPTitle))
                                section.Name += Global.Post_SOPTitle;
                        }
                    }

                    InsertSection(count, section);
                }
            }

            // The narrative and image sections always come last, after every dynamic section.
            if (!ServerSettings.IRNarrativeInvisible)
            {
                AddSection(context, (int)IRSectionType.Narrative, Resource.String.Section_Narrative, "Narrative");
            }

            if (ServerSettings.ImgMemoEnabled)
            {
                AddSection(context, (int)IRSectionType.ImageSection, Resource.String.document_image_section, "ImageSection");
            }

            NotifyDataSetChanged();
        }
    }

}
