/*
 * Builds the tab sections for viewing or editing an asset, or a task and its ticket attached to a
 * parent asset, and creates the fragment behind each tab. Refresh reads the type ids, asks
 * AssetData for the section rows of each type, and places those rows using two position counters.
 * GetItemBySection then turns each Section into a fragment, passing the stored ids and type ids.
 * Outside Asset mode, when the General fragment reports a new current asset, the adapter stores it
 * as ParentAssetId and rebinds the asset sections that already exist. OnSave flushes the AM cache
 * and OnCancel drops it, and both clear the shared editing flag.
 */
using System;
using System.Data;
using Android.App;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.GT;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Screens.Asset;

namespace ZALROBEX.Adapters
{
    public class AMAdapter : SectionFragmentAdapter
    {
        /// <summary>
        /// These ids are handed unchanged to every fragment. AssetMode is compared against
        /// AssetSections.Asset and AssetSections.Task to choose the behaviour.
        /// </summary>
        long AssetId, AssetEntityId, TaskId;
        int AssetMode;

        /// <summary>
        /// Type ids of the asset, the task and the ticket are each -1 until Refresh reads them. In
        /// Asset mode only typeId is read, so the other two stay -1.
        /// </summary>
        int typeId, typeId_task, typeId_ticket;

        string ppguid;
        bool isNew;

        /// <summary>
        /// True only outside Asset mode, when the map section and coordinate requirement settings
        /// are both on and the task type requires coordinates. It is passed along when the map
        /// section is added.
        /// </summary>
        bool coordRequired;

        /// <summary>
        /// Kept as a string and converted with Convert.ToInt64 where a number is needed; a null
        /// value converts to 0. Fg_CurrentAssetChanged overwrites it with the asset picked in the
        /// General section.
        /// </summary>
        string ParentAssetId; 

        public AMAdapter(IContext context, FragmentManager fm, long AssetId, long TaskId, int AssetMode, bool isNew, string ParentAssetId, string ppguid,long AssetEntityId)
            : base(fm)
        {

            this.AssetId = AssetId;
            this.AssetEntityId = AssetEntityId;
            this.TaskId = TaskId;
            this.AssetMode = AssetMode;
            this.isNew = isNew;
            this.ParentAssetId = ParentAssetId; 
            this.ppguid = ppguid;
            
            typeId = -1; 
            typeId_task = typeId_ticket = -1;

            // Refresh must run after every field is set, because it reads the ids, the mode and
            // ParentAssetId to load the type ids and build the sections.
            this.Refresh(context);
        }

        #region SectionFragmentAdapter Members

        public override Fragment GetItemBySection( Section section)
        {
            switch (section.Id)
            {
                case (int)AMSectionType.General:
                    // In Asset mode the General fragment gets parent 0 and no event handlers. In
                    // other modes it gets the parent id, and its asset change events are wired to
                    // this adapter.
                    if (AssetMode == (int)AssetSections.Asset)
                    {
                        return new FAM_General(AssetId, TaskId, AssetMode, isNew, ppguid, AssetEntityId, 0);
                    }
                    else
                    {
                        var fg = new FAM_General(AssetId, TaskId, AssetMode, isNew, ppguid, AssetEntityId, Convert.ToInt64(ParentAssetId));

                        
                        // These subscriptions are what let a change of asset in General reach the
                        // dynamic sections through Fg_CurrentAssetChanged.
                        fg.ReplaceAssetChanged += new System.EventHandler(Fg_ReplaceAssetChanged);
                        fg.CurrentAssetChanged += new System.EventHandler(Fg_CurrentAssetChanged);

                        return fg;
                    }
                     
                case (int)AMSectionType.MapSection:
                    return new FAM_MapSection(AssetId, TaskId, AssetMode,AssetEntityId);
                    
                case (int)AMSectionType.ImageSection:
                    return new FAM_ImageSection(AssetId, TaskId, AssetMode, AssetEntityId);

                case (int)AMSectionType.TaskList:
                    return new FAM_TaskList(AssetId, TaskId, AssetMode, AssetEntityId);

                // Any id that matches no fixed section is a dynamic section from Refresh, chosen
                // by its SubAssetMode. In Task mode with a parent set, asset sections use the
                // parent id as their entity and pass true last, while ticket sections keep
                // AssetEntityId. Otherwise both use AssetEntityId. Asset sections take typeId,
                // ticket sections take typeId_ticket, and a Bookmark of "Location" becomes a flag.
                default:
                    if (AssetMode == (int)AssetSections.Task && section.SubAssetMode == (int)AssetSections.Asset && !string.IsNullOrEmpty(ParentAssetId) && ParentAssetId != "0")
                    {
                        return new FAM_DynamicSection(Convert.ToInt64(AssetId), Convert.ToInt64(ParentAssetId), TaskId, section.SubAssetMode, typeId, section.Id, section.AddNum, section.Bookmark == "Location", section.Name, Convert.ToInt64(ParentAssetId), -1, true);
                    }
                    else if (AssetMode == (int)AssetSections.Task && section.SubAssetMode == (int)AssetSections.Ticket && !string.IsNullOrEmpty(ParentAssetId) && ParentAssetId != "0")
                    {
                        return new FAM_DynamicSection(Convert.ToInt64(AssetId), AssetEntityId, TaskId, section.SubAssetMode, typeId_ticket, section.Id, section.AddNum, section.Bookmark == "Location", section.Name, Convert.ToInt64(ParentAssetId), -1, false);
                    }
                    else if (section.SubAssetMode == (int)AssetSections.Asset)
                    {
                        return new FAM_DynamicSection(AssetId, AssetEntityId, TaskId, section.SubAssetMode, typeId, section.Id, section.AddNum, section.Bookmark == "Location", section.Name, Convert.ToInt64(ParentAssetId), -1, false);
                    }
                    else if (section.SubAssetMode == (int)AssetSections.Ticket)
                    {
                        return new FAM_DynamicSection(AssetId, AssetEntityId, TaskId, section.SubAssetMode, typeId_ticket, section.Id, section.AddNum, section.Bookmark == "Location", section.Name, Convert.ToInt64(ParentAssetId), -1, false);
                    }
                    break;

            }

            // Reached only through the default branch's break, that is, for a dynamic section
            // whose SubAssetMode is neither Asset nor Ticket. In practice these are the task
            // sections added by Refresh, which use typeId_task.
            return new FAM_DynamicSection(AssetId, AssetEntityId, TaskId, section.SubAssetMode, typeId_task, section.Id, section.AddNum, section.Bookmark == "Location", section.Name, Convert.ToInt64(ParentAssetId), -1, false);

        }

        /// <summary>
        /// Nothing happens when the General fragment is missing, when its current asset is 0, or
        /// when that id equals ParentAssetId. Otherwise, for example with ParentAssetId "0" and
        /// current asset 42, ParentAssetId becomes "42". In Task mode, each returned asset section
        /// marked IsAssetSectionInTask then gets 42 as its parent and rebinds its data. Sections
        /// for which no fragment is returned read the stored ParentAssetId later, when
        /// GetItemBySection builds them.
        /// </summary>
        void Fg_CurrentAssetChanged(object sender, EventArgs e)
        {
            BaseFragment fGenral = (BaseFragment)GetFragmentBySection((int)AMSectionType.General);
            if (fGenral != null && fGenral is FAM_General && ((FAM_General)fGenral).AMCurrentAssetId != 0)
            {
                if (ParentAssetId != ((FAM_General)fGenral).AMCurrentAssetId.ToString())
                {
                    ParentAssetId = ((FAM_General)fGenral).AMCurrentAssetId.ToString();
                    foreach (Section sn in GetSections())
                    {
                        if (sn.SubAssetMode == (int)AssetSections.Asset && AssetMode == (int)AssetSections.Task)
                        {
                            BaseFragment fg = (BaseFragment)this.GetFragmentBySection(sn.Id);
                            if (fg != null && ((FAM_DynamicSection)fg).IsAssetSectionInTask)
                            {
                                long pid = ((FAM_General)fGenral).AMCurrentAssetId;
                                ((FAM_DynamicSection)fg).SetParentAssetId = pid;
                                ((FAM_DynamicSection)fg).BindAssetData(pid);
                            }
                        }
                    }
                }
            }

        }

        void Fg_ReplaceAssetChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region IFragmentViewPagerAdapter Members



        /// <summary>
        /// Lets the base adapter set position, then writes the cached AM edits for this entity,
        /// task and mode and clears the editing flag. It returns true whatever the base call
        /// returned.
        /// </summary>
        public override bool OnSave(IContext context, out int position)
        {
            base.OnSave(context, out position);

            AssetData.FlushAMCache(context, AssetEntityId, TaskId, AssetMode);

            GTManager.IsActivityEditting = false;

            return true;
        }

        /// <summary>
        /// Discards the AM cache instead of writing it, then clears the editing flag.
        /// </summary>
        public override bool OnCancel(IContext context)
        {
            base.OnCancel(context);

            AssetData.RemoveAMCache(context);

            GTManager.IsActivityEditting = false;

            return true;
        }

        /// <summary>
        /// Reports a change only when the base adapter does; this adapter adds no check of its own.
        /// </summary>
        public override bool IsChanged(IContext context)
        {
            if (base.IsChanged(context))
            {
                return true;
            }
            else
            {
               return false;
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole section list. Type ids are loaded first because the section queries
        /// and the coordinate check need them. Outside Asset mode the asset and ticket types come
        /// from the parent asset, and the task type comes from AssetEntityId.
        /// </summary>
        public override void Refresh( IContext context)
        {

            if (AssetMode == (int)AssetSections.Asset)
            {
                typeId = AssetData.GetTypeValue(context, AssetEntityId, TaskId, (int)AssetSections.Asset);

            }
            else
            {
                typeId = AssetData.GetTypeValue(context, Convert.ToInt64(ParentAssetId), TaskId, (int)AssetSections.Asset);
                typeId_task = AssetData.GetTypeValue(context, AssetEntityId, TaskId, (int)AssetSections.Task);
                typeId_ticket = AssetData.GetTypeValue(context, Convert.ToInt64(ParentAssetId), TaskId, (int)AssetSections.Ticket);
            }

            coordRequired = false;

            if (AssetMode != (int)AssetSections.Asset && ServerSettings.AMEnableMapSection)
            {
                if (ServerSettings.AMCoordRequired)
                {
                    coordRequired=AssetData.IsCoordRequired(context,typeId_task);
                }
            }

            // Clearing first means a repeated Refresh starts from an empty list. General always
            // sits at index 0.
            ClearSections();

            // general section
            AddSection(context, (int)AMSectionType.General, Resource.String.ActivitySection_General, "General");

            // postionLocalSection stays 1, the slot right after General, where location sections
            // are inserted. postionEndSection is the index after the last placed section and grows
            // by one with each placement. In Asset mode TaskList takes index 1 and moves the end
            // to 2.
            int postionLocalSection = 1;   
            int postionEndSection = 1;
            

            if (AssetMode == (int)AssetSections.Asset)
            {

                AddSection(context, (int)AMSectionType.TaskList, Resource.String.Section_TaskList, "TaskList");
                postionEndSection++;

            }

            DataTable dtTask = new DataTable(),dtTicket=new DataTable();

            // The task and ticket section rows are read up front because the task rows feed two
            // passes: the leading location rows here, and the remaining rows after the asset
            // sections.
            if (AssetMode == (int)AssetSections.Task)
            {
                dtTask = AssetData.GetSctn(context,typeId_task,(int)AMSectionType.General, (int)AssetSections.Task);
                dtTicket = AssetData.GetSctn(context, typeId_ticket, (int)AMSectionType.General, (int)AssetSections.Ticket);
            
            }

            if (AssetMode == (int)AssetSections.Task)
            {
                 if (ServerSettings.AssetTaskLocationEnable)
                 {
                     // Only the leading rows with Sort_Order -1 become location sections; the loop
                     // stops at the first other value. With Sort_Order values -1, -1, 3, two
                     // location tabs are inserted at index 1, each ahead of the one before.
                     // postionEndSection goes from 1 to 3, and the row with 3 is left for the
                     // later pass.
                     if (dtTask != null && dtTask.Rows.Count > 0)
                     {
                         int localSectionPostion = postionEndSection;
                         foreach (DataRow dr in dtTask.Rows)
                         {
                             if (Convert.ToInt32(dr["Sort_Order"]) != -1)
                             {
                                 break;
                             }
                             else
                             {
                                 localSectionPostion = postionLocalSection;
                                 postionEndSection++;
                                 Section aSection = new Section
                                 {
                                     Id = Convert.ToInt32(dr["Sctn_ID"]),
                                     Name = Convert.ToString(dr["Name"]),
                                     IsRequired = Convert.ToBoolean(dr["IsRequired"]),
                                     AddNum = 1,
                                     Loaded = false,
                                     SubAssetMode = (int)AssetSections.Task
                                 };
                                 aSection.Bookmark = "Location";
                                 InsertSection(localSectionPostion, aSection);
                             }
                         }
                     }
                }


                 if (ServerSettings.AMEnableMapSection)
                 {
                     // The map tab is counted into postionEndSection so that the following inserts
                     // land after it.
                     AddSection(context, (int)AMSectionType.MapSection, Resource.String.WorkMapSection, "MapSection", coordRequired);
                     postionEndSection++;
                 }
            }

            //sections from assetType

            DataTable dt = new DataTable();

            
            // Asset type sections are added in every mode. In Task mode they describe the parent
            // asset and are all titled "Associated Asset".
            dt = AssetData.GetSctn(context, typeId, (int)AMSectionType.General, (int)AssetSections.Asset);
            if (dt != null)
            {

                int insertPosition = postionEndSection;
                foreach (DataRow dr in dt.Rows)
                {
                    int sid = Convert.ToInt32(dr["Sort_Order"]);
                    // A Sort_Order of -1 inserts the section at index 1 with the Location
                    // bookmark; any other value appends it at the end with the DynamicSection
                    // bookmark. Either way the end counter grows by one. In Asset mode (end 2),
                    // rows -1 then 5 put the location tab at 1 and the other tab at 3.
                    if (sid == -1)
                    {
                        insertPosition = postionLocalSection;
                        postionEndSection++;
                    }
                    else
                    {
                        insertPosition = postionEndSection++;
                    }

                    Section aSection = new Section
                    {
                        Id = Convert.ToInt32(dr["Sctn_ID"]),
                        Name = AssetMode ==(int)AssetSections.Task? "Associated Asset" :Convert.ToString(dr["Name"]),
                        IsRequired = Convert.ToBoolean(dr["IsRequired"]),
                        AddNum=1,
                        Loaded=false,
                        SubAssetMode = (int)AssetSections.Asset
                    };
                    if (sid == -1)
                    {
                        aSection.Bookmark = "Location";
                    }
                    else
                    {
                        aSection.Bookmark = "DynamicSection";
                    }

                    InsertSection(insertPosition, aSection);
                }
            }


            // In this second pass over the task rows, every row not marked -1 is appended as a
            // task section. Rows marked -1 therefore appear only through the location pass above,
            // and not at all when AssetTaskLocationEnable is off.
            if (AssetMode == (int)AssetSections.Task)
            {
                if (dtTask != null && dtTask.Rows.Count > 0)
                {
                    int insertPosition = postionEndSection;
                    foreach (DataRow dr in dtTask.Rows)
                    {
                        int sid = Convert.ToInt32(dr["Sort_Order"]);
                        if (sid != -1)
                        {
                            insertPosition = postionEndSection++;

                            Section aSection = new Section
                            {
                                Id = Convert.ToInt32(dr["Sctn_ID"]),
                                Name = Convert.ToString(dr["Name"]),
                                IsRequired = Convert.ToBoolean(dr["IsRequired"]),
                                AddNum = 1,
                                Loaded = false,
                                SubAssetMode = (int)AssetSections.Task
                            };

                            aSection.Bookmark = "DynamicSection";

                            InsertSection(insertPosition, aSection);
                        }
                    }
                }

                // Every ticket row is appended, whatever its Sort_Order, after the task sections.
                if (dtTicket != null && dtTicket.Rows.Count > 0)
                {
                    int insertPosition = postionEndSection;
                    foreach (DataRow dr in dtTicket.Rows)
                    {
                        
                            insertPosition = postionEndSection++;

                            Section aSection = new Section
                            {
                                Id = Convert.ToInt32(dr["Sctn_ID"]),
                                Name = Convert.ToString(dr["Name"]),
                                IsRequired = Convert.ToBoolean(dr["IsRequired"]),
                                AddNum = 1,
                                Loaded = false,
                                SubAssetMode = (int)AssetSections.Ticket
                            };

                            aSection.Bookmark = "DynamicSection";

                            InsertSection(insertPosition, aSection);
                        
                    }
                }
            }

            //ImageSection
            if (ServerSettings.ImgMemoEnabled)
            {
                // Added after all the counted sections, so postionEndSection is no longer needed.
                AddSection(context, (int)AMSectionType.ImageSection, Resource.String.ActivitySection_Images, "ImageSection");
            }
            try
            {

                // update parent image

                if (AssetMode == (int)AssetSections.Task && !string.IsNullOrEmpty(ParentAssetId) && ParentAssetId != "0")
                {
                    // Runs only in Task mode with a nonzero parent id, passing TaskId, the parent
                    // id and the HasImg status value.
                    AssetData.UpdateTaskInAsset(context, TaskId, ParentAssetId, (int)ZALROBEX.Core.AssetType.AssetImgStatus.HasImg, "", true);
                }

                

                // This call sits after the parent update inside the same try, so an exception
                // there also skips the data set notification.
                this.NotifyDataSetChanged();

            }
            catch (Exception ex) { }

        }
    }

}
