/*
 * Supplies the tabbed sections of a dispatch screen and builds the fragment behind each section on
 * demand. The constructor takes the event id, the self-created flag and pp_Guid from the tables of
 * the shared Global.g_Dispatch. It then calls Refresh, which lays out either a fixed list of five
 * sections or, under NewDispatchFeatureInZALROBEX, General, then dynamic sections from DBData,
 * then optional map, log, attachment and image sections. GetItem maps each section id to its
 * fragment type, and DestroyItem drops the fragment from the position map. OnSave and OnCancel
 * back up, validate or reload the shared dispatch data.
 */
using System;
using System.Data;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.DSP;
using ZALROBEX.Screens.Shared;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;

namespace ZALROBEX.Adapters
{
    public class DispatchAdapter : SectionFragmentAdapter
    {
        private int activityId = 0;
        /// <summary>
        /// Dispatch type id that each Refresh sets from DSPData. It selects the dynamic section
        /// rows and is passed to the dynamic fragments and to save validation.
        /// </summary>
        private int typeId = 0;
        private bool coordRequired = false;
        /// <summary>
        /// Set by the constructor, and OnSave runs required-field validation only when it is true.
        /// </summary>
        private bool isNew = false;
        /// <summary>
        /// The constructor sets this. It is the Activity_ID itself when that id is zero or
        /// negative, otherwise the Request_ID of the matching TDispatch row, and it stays 0 when no
        /// row matches or the new dispatch feature is off.
        /// </summary>
        public long EventID { get; set; }
        public bool HasActualTime { get; set; }

        /// <summary>
        /// Fragments currently alive, keyed by pager position: GetItem adds entries and DestroyItem
        /// removes them.
        /// </summary>
        private SparseArray<BaseFragment> fragments = null;
        /// <summary>
        /// These hold the latest fragment GetItem created for each fixed section kind, and each is
        /// overwritten whenever that section is rebuilt.
        /// </summary>
        private FDispatch_General activityGeneral = null;
        private FDispatch_Location activityLocation = null;
        private FDispatch_Narrative activityNarrative = null;
        private FDispatch_Notes activityNotes = null;
        private FDispatch_Event activityEvent = null;
        private FDispatch_Attachment activityAttachment = null;
        private FDispatch_ImageSection activityImageSection = null;
        private FDispatch_MapSection activityMapSection = null;
        public string m_DispatchGuID = "";
        public string pp_Guid { get; set; }

        private bool bChanged = false;
        private bool _allowClose = false;
        private int RowIndex = -1;
        public int Activity_ID
        {
            get
            {
                return activityId;
            }
            set
            {
                activityId = value;
            }
        }
        private IContext cont { get; set; }
        private bool _isDSPSelfCreated = false;
        public bool IsDSPSelfCreated { get { return _isDSPSelfCreated; } set { _isDSPSelfCreated = value; } }
        private string strOldNote = "";
        private string strOldEventNote = "";
        private string strOldEventLocation = "";
        private string strOldEventDescription = "";
        public DispatchAdapter(IContext context, FragmentManager fm, int activityId, string dispatchGuid, string pp_guid, bool isNew)
            : base(fm)
        {
            // Every lookup below reads the shared global dispatch data set, so an empty one is
            // created first when none exists yet.
            if (Global.g_Dispatch == null)
            {
                Global.g_Dispatch = new Core.DAL.DispatchDataSet();
            }
            cont = context;
            Activity_ID = activityId;
            m_DispatchGuID = dispatchGuid;
            pp_Guid = pp_guid;
            this.isNew = isNew;

            if (Global.NewDispatchFeatureInZALROBEX)
            {
                // A zero or negative id is taken directly as the event id, and the dispatch counts
                // as self-created without any table lookup.
                if (Activity_ID <= 0)
                {
                    EventID = Activity_ID;
                    IsDSPSelfCreated = true;
                }
                else
                {
                    // The filter quotes the numeric id, and only the first matching TDispatch row
                    // supplies Request_ID.
                    if (Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityId.ToString() + "'").Length > 0)
                    {
                        EventID = Convert.ToInt32(Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityId.ToString() + "'")[0]["Request_ID"].ToString());
                    }
                    // The dispatch counts as self-created only when the CreatedBy column exists, a
                    // row matches, and its CreatedBy is not null and equals the signed-in user id.
                    // Every other case gives false.
                    if (Global.g_Dispatch.TDispatch.Columns.Contains("CreatedBy") && Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityId.ToString() + "'").Length > 0)
                    {
                        DataRow dr = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + activityId.ToString() + "'")[0];
                        if (dr["CreatedBy"] != DBNull.Value && Global.AppState.UserId == Convert.ToInt32(dr["CreatedBy"].ToString()))
                            IsDSPSelfCreated = true;
                        else
                            IsDSPSelfCreated = false;
                    }
                    else
                    {
                        IsDSPSelfCreated = false;
                    }
                }

            }


            // When the caller passed no pp_Guid, it is taken from the TRequest row of the resolved
            // event, if such a row exists.
            if (Activity_ID != 0 && Global.NewDispatchFeatureInZALROBEX)
            {
                if (Global.g_Dispatch.TRequest.Select("Request_ID='" + EventID.ToString() + "'").Length > 0 && string.IsNullOrEmpty(pp_Guid))
                    pp_Guid = Global.g_Dispatch.TRequest.Select("Request_ID='" + EventID.ToString() + "'")[0]["PP_GUID"].ToString();
            }

            HasActualTime = true;
            fragments = new SparseArray<BaseFragment>();
            // Builds the initial section list. GetItem later reads the ids and flags set above
            // when it creates fragments.
            Refresh(context);
        }

        public override void Refresh(IContext context)
        {
            // Read again on every refresh, so a changed dispatch type gets its own dynamic
            // sections.
            typeId = DSPData.GetType(context, activityId);

            // Without the new dispatch feature, the tabs are a fixed list of five sections with
            // plain titles.
            if (!Global.NewDispatchFeatureInZALROBEX)
            {
                ClearSections();
                AddSection((int)Constants.DispatchSections.General, "General", "General");
                AddSection((int)Constants.DispatchSections.Location, "Location", "Location");
                AddSection((int)Constants.DispatchSections.Narrative, "Event Log", "Event Log");
                AddSection((int)Constants.DispatchSections.Notes, "Office Log", "Office Log");
                AddSection((int)Constants.DispatchSections.Event, "Event", "Event");
            }
            else
            {
                coordRequired = false;
                ClearSections();
                AddSection(context, (int)Constants.DispatchSections.General, Resource.String.Section_General, "General");
                // dynamic section
                var addNum = 1;
                // addNum is the fixed slot just after General, and sort is the next slot for
                // ordinary dynamic rows.
                var sort = 1;
                var table = DBData.GetSctn(context, typeId, Constants.Cat_DSP);
                if (table != null)
                {
                    int count = sort;
                    foreach (DataRow row in table.Rows)
                    {
                        // Location should insert after General immediately
                        var sortOrder = Convert.ToInt32(row["Sort_Order"]);
                        // Only -1 is special: such a row goes to slot 1, and sort also grows
                        // because that row pushes the others one slot further. For rows in table
                        // order 5, -1, 3, the slots are 1, 1 and 3, giving General, the -1 row,
                        // the 5 row, then the 3 row.
                        if (sortOrder == -1)
                        {
                            count = addNum; 
                            sort += 1;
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

                        // GetItem checks this bookmark to tell the dynamic fragment that it is a
                        // location section.
                        if (sortOrder == -1)
                        {
                            section.Bookmark = "Location";
                        }
                        else
                        {
                            section.Bookmark = "DynamicSection";
                        }

                        InsertSection(count, section);
                    }
                }
                // Sections from here on are appended after every dynamic one, and the Event
                // section is not added in this mode.
                if (ServerSettings.IREnableMapSection)
                {
                    AddSection(context, (int)Constants.DispatchSections.MapSection, Resource.String.Section_Map, "MapSection", coordRequired);
                    sort += 1;
                }
                // Narrative
                if (ServerSettings.DispatchNarrativeEnabled)
                {
                    AddSection(context, (int)Constants.DispatchSections.Narrative, Resource.String.Section_EventLog, "Event Log");
                }
                // Event
                AddSection(context, (int)Constants.DispatchSections.Attachment, Resource.String.Section_EventAttachment, "Event Attachment");
                // Office Log
                AddSection(context, (int)Constants.DispatchSections.Notes, Resource.String.Section_OfficerLog, "Officer Log");
                // Image Section
                if (ServerSettings.ImgMemoEnabled)
                {
                    AddSection(context, (int)Constants.DispatchSections.ImageSection, Resource.String.document_image_section, "ImageSection");
                }
            }
            // Tells the pager that the section list was rebuilt.
            NotifyDataSetChanged();
        }

        public override Fragment GetItem(int position)
        {
            Section section = GetSection(position);
            // Marks the section as having had its fragment created.
            section.Loaded = true;
            Fragment fragment = null;
            switch (section.Id)
            {
                case (int)Constants.DispatchSections.General:
                    fragment = new FDispatch_General() { Activity_ID = Activity_ID, HasActualTime = this.HasActualTime, m_DispatchGuID = this.m_DispatchGuID, pp_Guid = pp_Guid };
                    activityGeneral = (FDispatch_General)fragment;
                    break;
                case (int)Constants.DispatchSections.Location:
                    fragment = new FDispatch_Location(Activity_ID, m_DispatchGuID);
                    activityLocation = (FDispatch_Location)fragment;
                    // Adds a trailing " *" to the tab bookmark when the location form has required
                    // fields, and strips the asterisk otherwise. Any error is swallowed so the
                    // fragment is still returned.
                    try
                    {
                        if (activityLocation.IsRequiredFieldInLocation())
                        {
                            if (!section.Bookmark.EndsWith("*"))
                                section.Bookmark = section.Bookmark + " *";
                        }
                        else
                        {
                            if (section.Bookmark.EndsWith("*"))
                                section.Bookmark = section.Bookmark.TrimEnd('*');
                        }
                    }
                    catch { }
                    break;
                case (int)Constants.DispatchSections.Narrative:
                    fragment = new FDispatch_Narrative(Activity_ID, m_DispatchGuID);
                    activityNarrative = (FDispatch_Narrative)fragment;
                    break;
                case (int)Constants.DispatchSections.Notes:
                    fragment = new FDispatch_Notes(Activity_ID, m_DispatchGuID);
                    activityNotes = (FDispatch_Notes)fragment;
                    break;
                case (int)Constants.DispatchSections.Event:
                    fragment = new FDispatch_Event(Activity_ID, m_DispatchGuID);
                    activityEvent = (FDispatch_Event)fragment;
                    break;
                case (int)Constants.DispatchSections.Attachment:
                    fragment = new FDispatch_Attachment(Activity_ID, m_DispatchGuID);
                    activityAttachment = (FDispatch_Attachment)fragment;
                    break;
                case (int)Constants.DispatchSections.ImageSection:
                    // Only the image section receives EventID, narrowed to int, together with
                    // pp_Guid.
                    fragment = new FDispatch_ImageSection((int)EventID, Activity_ID, m_DispatchGuID, pp_Guid);
                    activityImageSection = (FDispatch_ImageSection)fragment;
                    break;
                case (int)Constants.DispatchSections.MapSection: // Map
                    // The map fragment takes an editable flag, which is the inverse of the
                    // read-only rule.
                    fragment = new FDispatch_MapSection(Activity_ID, m_DispatchGuID, !this.GetSectionReadOnly());
                    activityMapSection = (FDispatch_MapSection)fragment;
                    break;
                // Any id not listed above is a dynamic form section. Outside the new feature it
                // gets an empty Fragment.
                default: // Dynamic form
                    if (!Global.NewDispatchFeatureInZALROBEX)
                        fragment = new Fragment();
                    else
                        fragment = new FDispatch_DynamicSection(EventID, activityId, typeId, section.Id, section.AddNum, section.Bookmark == "Location", GetSectionReadOnly());
                    break;
            }
            ((SparseArray)fragments).Put(position, fragment);
            return fragment;
        }

        /// <summary>
        /// Starts read-only when the new feature is off, but a non-positive EventID always makes
        /// the section editable. With Dispatch_Cat included, a TRequest row of category "1" is
        /// editable, and other categories are read-only only when DynFormEditable is 1; with no
        /// such row, the starting value stands. Without categories, DynFormEditable alone decides,
        /// and 1 means read-only.
        /// </summary>
        private bool GetSectionReadOnly()
        {
            bool sectionReadonly = false;
            if(!Global.NewDispatchFeatureInZALROBEX)
                sectionReadonly = true;
            if (EventID <= 0)
                sectionReadonly = false;
            else if (Global.DSPDispatch_CatIncluded)
            {
                if (Global.g_Dispatch.TRequest.Select("Request_ID='" + EventID.ToString() + "'").Length > 0)
                {
                    if (Global.g_Dispatch.TRequest.Select("Request_ID='" + EventID.ToString() + "'")[0]["Dispatch_Cat"].ToString() == "1")
                        sectionReadonly = false;
                    else if (ServerSettings.DynFormEditable == 1)
                        sectionReadonly = true;
                    else
                        sectionReadonly = false;
                }
            }
            else
            {
                if (ServerSettings.DynFormEditable == 1)
                    sectionReadonly = true;
                else
                    sectionReadonly = false;
            }
            return sectionReadonly;
        }
        public override void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
            base.DestroyItem(container, position, @object);
            fragments.Remove(position);
        }

        public override bool OnSave(IContext context, out int position)
        {
            // Lets the base adapter set position before the dispatch-specific steps run.
            base.OnSave(context, out position);

            // Runs before validation, so the backup is taken even when the save is then refused.
            Global.BackupDispatchDataSet(false);
            
            // Only new dispatches validate the required fields of dynamic sections. The callback
            // finishes the screen, so context must be an Activity, and on failure position keeps
            // the value the base adapter gave it.
            if (isNew)
            {
                // validate required for dynamic section
                int sctnId;
                DFDataSet dfData = DFDataSet.FromDispatchDataSet(context, EventID, typeId);
                if (dfData != null && !dfData.ValidateRequiredFields(context, typeId, out sctnId, () => { ((Activity)context).Finish(); })) {
                    return false;
                }
            }
            return true;
        }

        public override bool OnCancel(IContext context)
        {
            base.OnCancel(context);

            // Reloads the shared dispatch data set that the section fragments read, then always
            // accepts the cancel.
            Global.g_Dispatch.Reload();
            return true;

        }

    }
}
