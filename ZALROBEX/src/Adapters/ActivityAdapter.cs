/*
 * Builds the tab sections for editing one activity, optionally tied to a route checkpoint, and
 * maps each section id to its fragment. The data lives in the shared Global.g_Activity dataset,
 * which is created on first use. Refresh decides which tabs exist from the checkpoint owner type,
 * required fields, equipment rows and server settings. It also stores the checkpoint details that
 * the fragments need. OnSave validates through GTManager before saving, and OnCancel drops the
 * cache and reloads; AlertAdapter separately lists alert rows with their assignment names.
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
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace ZALROBEX.Adapters
{
  public  class ActivityAdapter : SectionFragmentAdapter
    {
        int activityID;
        /// <summary>
        /// routeCheckPointID comes from the caller. checkPointID, isSigned, type, forInspection,
        /// layerId, lat and lng are set by Refresh from the checkpoint info, and keep their
        /// defaults when routeCheckPointID is 0.
        /// </summary>
        long routeCheckPointID, checkPointID;
        bool hasActualTime;
        bool isNewActivity;
        bool isNewCheckpoint;
        /// <summary>
        /// Post_GuID of an existing activity, or empty for a new one. It is used to find equipment
        /// rows and is passed to the equipment fragment.
        /// </summary>
        string OwnerGuid;
        bool isSigned;
        bool forInspection;
        string type;

        int layerId = -1;
		double lat;
		double lng;
        public bool IsSigned
        {
            get { return isSigned; }
        }

        public ActivityAdapter(IContext context, FragmentManager fm, int activityId, long routeCheckPointId,
            bool isNewCheckpoint, bool hasActualTime)
            : base(fm)
        {
            if (Global.g_Activity == null)
            {
                Global.g_Activity = new ActivityDataSet(context);
            }

            // An id of -1 creates a new activity in the shared dataset. Any other id must match a
            // TActivity row, and the Post_GuID is read from the first match.
            if (activityId != -1)
            {
                this.activityID = activityId;
                this.isNewActivity = false;
                OwnerGuid = Global.g_Activity.TActivity.Select("Activity_ID="+activityId)[0]["Post_GuID"].ToString();
            }
            else
            {
                this.activityID = Global.g_Activity.CreateNewActivity();
                this.isNewActivity = true;
                OwnerGuid = "";
            }

            this.routeCheckPointID = routeCheckPointId;
            this.isNewCheckpoint = isNewCheckpoint;
            this.hasActualTime = hasActualTime;

            // Refresh comes last because it needs the activity and checkpoint ids set above.
            this.Refresh(context);
        }

        #region SectionFragmentAdapter Members

        /// <summary>
        /// Unknown section ids return null. Notes and picture notes receive the inverse of
        /// isSigned, and the map fragment gets the layer and coordinates taken from the checkpoint
        /// info.
        /// </summary>
        public override Fragment GetItemBySection( Section section)
        {
            switch (section.Id)
            {
                case (int)ActivitySectionType.General:
                    return new FActivity_General(this.activityID, this.routeCheckPointID, this.isNewActivity, this.hasActualTime);

                case (int)ActivitySectionType.Location:
                    return new FActivity_Location(this.activityID, this.routeCheckPointID,this.checkPointID,forInspection);
                case (int)ActivitySectionType.Checklist:
                    return new FActivity_Checklist(this.activityID, this.routeCheckPointID);
                case (int)ActivitySectionType.Notes:
                    return new FActivity_Notes(this.activityID, this.routeCheckPointID, !isSigned);
                case (int)ActivitySectionType.NewNotes:
                    return new FActivity_PictureNotes(this.activityID, this.routeCheckPointID, !isSigned);
                case (int)ActivitySectionType.Equip:
                    return new FActivity_Equip(OwnerGuid);
                case (int)ActivitySectionType.Entity:
                    return new FActivity_Entity(routeCheckPointID, checkPointID, type, isSigned);
                case (int)ActivitySectionType.Evidence:
                    return new FActivity_Evidence(routeCheckPointID, checkPointID, type, isSigned);
                case (int)ActivitySectionType.Map:
                    return new FActivity_MapSection(routeCheckPointID, layerId, lat, lng);
                case (int)ActivitySectionType.Inventory:
                    return new FActivity_Inventory(routeCheckPointID);
                case (int)ActivitySectionType.CustodyChange:
                    return new FActivity_CustodyChange(routeCheckPointID);
                default:
                    return null;
            }
        }
        #endregion

        #region IFragmentViewPagerAdapter Members

        /// <summary>
        /// Every section passes here; the whole activity is validated in OnSave.
        /// </summary>
        public override bool ValidateSection(IContext context, int sectionId)
        {
            return true;
        }

        /// <summary>
        /// If GTManager.ValidateActivity fails, nothing is saved: position is set to the tab of the
        /// failing page, false is returned, and the editing flag is left as it was. On success the
        /// dataset is saved before the global list is rebuilt from it, the cache is saved, and a
        /// check status of 2 sets Global.ActivityPassOn.
        /// </summary>
        public override bool OnSave(IContext context, out int position)
        {
            base.OnSave(context, out position);

            int checkStatus;
            int failPageNum = 0;

            if (!GTManager.ValidateActivity(context, activityID, routeCheckPointID, ref failPageNum, out checkStatus)) 
            {
                position = this.GetPosition(failPageNum);
                return false;
            }
            Global.g_Activity.Save(); 
            Global.g_ActivityList = Global.g_Activity.GetDataGridTableView(context);

            Global.g_Activity.SaveActivityCache(context, activityID, routeCheckPointID);
            if (checkStatus == 2)
            {
                Global.ActivityPassOn = true;
            }

            GTManager.IsActivityEditting = false;

            return true;
        }

        /// <summary>
        /// Deletes this activity's cache, reloads the shared dataset and clears the editing flag;
        /// it always returns true.
        /// </summary>
        public override bool OnCancel(IContext context)
        {
            base.OnCancel(context);

            Global.g_Activity.DeleteActivityCache(context, activityID, routeCheckPointID);
            Global.g_Activity.Reload(context);

            GTManager.IsActivityEditting = false;

            return true;
        }

        /// <summary>
        /// Always reports a change, for every activity.
        /// </summary>
        public override bool IsChanged(IContext context)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// General is always first. With a route checkpoint, a Checklist tab follows, prefixed with
        /// "* " when that checkpoint has required fields, and the checkpoint info adds the
        /// owner-dependent tabs. Location and Notes are added in every case.
        /// </summary>
        public override void Refresh(IContext context)
        {
            AddSection(context, (int)ActivitySectionType.General, Resource.String.ActivitySection_General, "General");
            forInspection = false;
            type = "";
            string str;
            if (routeCheckPointID != 0)
            {
                str = context.GetResourceString(CoreRes.String.Checklist);
                if (GTManager.ContainRequiredFieldByRouteCheckPoint(routeCheckPointID))
                {
                    str = "* " + str;
                }
                AddSection((int)ActivitySectionType.Checklist, str, "Checklist");
                var cpInfo = GTManager.GetCheckpointInfo(context, routeCheckPointID);
                // A checkpoint with an owner that is not marked signed is still treated as signed
                // when the activity dataset reports a signature for this route checkpoint.
                if (cpInfo.OwnerType != 0 && !cpInfo.IsSigned && Global.g_Activity.IsSigned(context, routeCheckPointID))
                {
                    cpInfo.IsSigned = true;
                }
                checkPointID = cpInfo.CheckpointId;
                isSigned = cpInfo.IsSigned;
                layerId = cpInfo.LayerId;
				lat = cpInfo.Lat;
				lng = cpInfo.Lng;

                Activity activity = (Activity)context;

                // Owner types 1, 2 and 3 each set the screen title, the type text passed to the
                // entity and evidence fragments, and forInspection. Type 2 also adds Inventory,
                // and type 3 adds Evidence with CustodyChange. Any other value, including 0, adds
                // no extra tab.
                switch (cpInfo.OwnerType)
                {
                    case 1:
                        type = activity.Resources.GetString(Resource.String.Section_Entity);
                        activity.SetTitle(Resource.String.Section_Entity);
                        AddSection((int)ActivitySectionType.Entity, cpInfo.EntityType, "Entity");
                        forInspection = true;
                        break;
                    case 2:
                        type = activity.Resources.GetString(Resource.String.Facility);
                        activity.SetTitle(Resource.String.Facility);
                        AddSection((int)ActivitySectionType.Entity, cpInfo.EntityType, "Entity");
                        AddSection(context, (int)ActivitySectionType.Inventory, Resource.String.ActivitySection_Inventory, "Inventory");
                        forInspection = true;
                        break;
                    case 3:
                        type = activity.Resources.GetString(Resource.String.Section_Evidence);
                        activity.SetTitle(Resource.String.Section_Evidence);
                        AddSection(context, (int)ActivitySectionType.Evidence, Resource.String.Section_Evidence, "Evidence");
                        AddSection(context, (int)ActivitySectionType.CustodyChange, Resource.String.ActivitySection_Inventory, "CustodyChange");
                        forInspection = true;
                        break;
                }
            }

            // The Location label gets the "* " prefix when the location elements of the initial
            // info contain a required field.
            str = context.GetResourceString(CoreRes.String.Location);
            if (GTManager.ContainRequiredField(Global.g_InitialInfo.TLElement))
            {
                str = "* " + str;
            }
            AddSection((int)ActivitySectionType.Location, str, "Location");
            // The map tab appears only for owner types 1 to 3, which set forInspection, and only
            // when the inspection map setting is on.
            if (forInspection && ServerSettings.EnableInspectionMap)
            {
                AddSection(context, (int)ActivitySectionType.Map, Resource.String.WorkMapSection, "MapSection");
            }
            AddSection(context, (int)ActivitySectionType.Notes, Resource.String.ActivitySection_Notes, "Notes");
            // The equipment taken on the activity's post, when it has any.
            if (Global.g_Activity.TEquipment.Select("Post_GuID = '" + OwnerGuid + "'").Length > 0)
                AddSection(context, (int)ActivitySectionType.Equip, Resource.String.ActivitySection_Equip, "Equip");

            // Picture notes are offered only when image memos are enabled in the server settings.
            if (ServerSettings.ImgMemoEnabled)
                AddSection(context, (int)ActivitySectionType.NewNotes, Resource.String.NewNote, "NewNotes");
        }
    }

    /// <summary>
    ///AlertAdapter 
    /// </summary>
        public class AlertAdapter : BaseAdapter<DataRow>
        {
            /// <summary>
            /// Alert rows are loaded once from AlertData in the constructor. Count and the indexer
            /// read that table, so new alerts appear only with a new adapter.
            /// </summary>
            Activity context;
            DataTable alertTable;
            public int LayoutId { get; set; }

            public AlertAdapter(Activity context)
            {
                this.context = context;
                this.alertTable = AlertData.GetAlerts((IContext)context);
            }
            public override DataRow this[int position]
            {
                get
                {
                    return alertTable.Rows[position];
                }
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override int Count
            {
                get { return this.alertTable.Rows.Count; }
            }
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                DataRow dataRow = this.alertTable.Rows[position];
                // Reuses a recycled row view when the list supplies one, and inflates Alert_row
                // only otherwise.
                View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.Alert_row, parent, false);
                TextView alertMessageText = view.FindViewById<TextView>(Resource.Id.AlertTitle);
                TextView alertNameText = view.FindViewById<TextView>(Resource.Id.alertnames);
                // A Post_Cat of "0" marks post alerts, and any other value is treated as tours.
                // Alert_Type is lower-cased into the sentence.
                alertMessageText.Text = String.Format("The following {0} have been {1}:", dataRow["Post_Cat"].ToString() == "0" ? "post(s)" : "tour(s)", dataRow["Alert_Type"].ToString().ToLower());
                string postco = dataRow["Post_Cat"].ToString();
                // Assignment_Names is a comma list; each entry is trimmed and blanks are skipped.
                // For posts, each entry is an Assignment_ID looked up in TActivityType for its
                // name, while tour entries are shown as they are, one per line. For example, " 7,
                // ,9" with Post_Cat "0" shows the names of assignments 7 and 9.
                string[] assignmentString = dataRow["Assignment_Names"].ToString().Split(',');
                var alretassignment = new System.Text.StringBuilder();
                for (int i = 0; i <= assignmentString.Length - 1; i++)
                {
                    string assingmentname = assignmentString[i].ToString().Trim();
                    if (!string.IsNullOrEmpty(assingmentname))
                    {
                        if (postco == "0")
                        {
                            assingmentname = Global.g_InitialInfo.TActivityType.Select("Assignment_ID=" + assingmentname)[0]["Assignment_Name"].ToString();
                        }
                        alretassignment.Append(assingmentname).Append("\n");
                    }
                }
                alertNameText.Text = alretassignment.ToString();
                return view;
            }

        }

    }
