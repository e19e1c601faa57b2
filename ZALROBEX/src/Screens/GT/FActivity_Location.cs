/*
 * Shows and saves the location details of an activity as a DynamicForm bound to a Resco
 * DetailView. The constructor puts the IDs into the fragment's Arguments, and OnCreate reads them
 * back into fields. OnCreateView chooses the source tables, the owner key and whether the form is
 * editable, based on whether a route check point is given and whether it is for an inspection. It
 * then builds and loads the form. On pause, the base UpdateData path reaches BeforeUpdateData and
 * OnUpdateData, which save the form and pass the resulting location string to GTManager.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using Resco.Controls.DetailView;
using ZALROBEX.AL;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_Location : BaseFragment
    {
        private DynamicForm df;
        private DetailView detailView;
        private int activityID;
        private long routeCheckPointID;
        /// <summary>
        /// Stays -1 only when the fragment has no Arguments; otherwise OnCreate overwrites it.
        /// </summary>
        private long checkPointID = -1;
        /// <summary>
        /// Each branch in OnCreateView sets this again, so this default matters only before the
        /// view is created.
        /// </summary>
        private bool isEditable = true;
        private bool isSelfInitiated;
        private bool forInspection;

        public DynamicForm Df
        {
            get
            {
                return df;
            }
        }
       
        public bool IsEditable
        {
            get { return isEditable; }
            set { isEditable = value; }
        }

        /// <summary>
        /// Android re-creates fragments through a public no-argument constructor, so state must
        /// come from Arguments rather than from this constructor.
        /// </summary>
        public FActivity_Location()
        {
        }

        /// <summary>
        /// Whether the activity is self-initiated is worked out once, here, and stored with the
        /// other values so it survives re-creation.
        /// </summary>
        public FActivity_Location(int activityID, long routeCheckPointID, long checkPointID, bool forInspection)
        {
            Bundle arguments = new Bundle();
            arguments.PutInt("Activity_ID", activityID);
            arguments.PutLong("RouteCheckPointID", routeCheckPointID);
            arguments.PutLong("CheckPointID", checkPointID);
            arguments.PutBoolean("IsSelfInitiated", Global.g_Activity.IsSelfInitiatedActivity(activityID));
            arguments.PutBoolean("ForInspection", forInspection);
            Arguments = arguments;
        }
        

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                activityID = Arguments.GetInt("Activity_ID");
                routeCheckPointID = Arguments.GetLong("RouteCheckPointID");
                checkPointID = Arguments.GetLong("CheckPointID");
                isSelfInitiated = Arguments.GetBoolean("IsSelfInitiated");
                forInspection = Arguments.GetBoolean("ForInspection");
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            detailView = RescoHelper.CreateDetailView(Activity);

            df = new DynamicForm(this, detailView);
            df.PageName = "pLocation";
            df.SSection = Global.g_InitialInfo.TLSection;
            df.SElement = Global.g_InitialInfo.TLElement;
            df.SOption = Global.g_InitialInfo.TLOption;
            df.SOptionElement = Global.g_InitialInfo.TLOptionElement;

            // There are three cases. An inspection of a route check point is editable and owned by
            // routeCheckPointID. A plain route check point shows the check point's own location
            // tables read-only, owned by checkPointID. With no route check point, the activity's
            // location is keyed by activityID.
            if (routeCheckPointID != 0)
            {
                if (forInspection)
                {
                    // The route check point's location data is imported before its tables are
                    // assigned to the form.
                    GTManager.ImportLocationData(routeCheckPointID, checkPointID);
                    df.DOption = Global.g_Activity.TGTRouteCheckPoint_LocOption;
                    df.DText = Global.g_Activity.TGTRouteCheckPoint_LocText;
                    df.Owner_ID = routeCheckPointID;
                    isEditable = true;
                } else 
                {
                    df.DOption = Global.g_InitialInfo.TCPLocationOption;
                    df.DText = Global.g_InitialInfo.TCPLocationText;
                    df.Owner_ID = checkPointID;
                    isEditable = false;
                }

                df.BuildForm(true, true);
            }
            else
            {
                df.DOption = Global.g_Activity.TLocationOption;
                df.DText = Global.g_Activity.TLocationText;
                df.ID = activityID;

                // Self-initiated activities are editable and take the dropdown empty-value setting
                // from the server; other activities always pass true and are read-only.
                if (isSelfInitiated)
                {
                    df.BuildForm(false, ServerSettings.AllowEmptyForDropdownControl);
                    isEditable = true;
                } else
                {
                  df.BuildForm(false, true);
                  isEditable = false;
                }
            }

            // The form is loaded and grouped before it becomes the DetailView's data source.
            df.LoadData();
            df.SetupGroups();
            detailView.DataSource = df;
            // A read-only form is disabled and marked unchanged. An editable one is marked changed
            // from the start.
            if (!isEditable)
            {
                RescoHelper.EnableDetailView(detailView, false);
                IsChanged = false;
            }
            else
                IsChanged = true;

            var layout = new LinearLayout(Activity);
            layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Converts 10 density-independent pixels to pixels. For example, on a screen with
            // density 2.0 the padding is 20 pixels on each side.
            int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            layout.SetPadding(padding, padding, padding, padding);
            layout.AddView(detailView);
            return layout;
        }

        public override void OnFocus()
        {
            base.OnFocus();
            ForceUpdate = true;
        }

        public override void OnPause()
        {
            base.OnPause();           

            // Saving happens on every pause through the base class's UpdateData.
            UpdateData();
        }

        /// <summary>
        /// Once the view exists, the changed flag is the DetailView's dirty flag; before that, it
        /// falls back to the base value. The setter writes to both.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                if (detailView != null)
                    return detailView.IsDirty;
                return base.IsChanged;
            }
            set
            {
                if (detailView != null)
                    detailView.IsDirty = value;
                base.IsChanged = value;
            }
        }

        public override void BeforeUpdateData()
        {
            // Commits the value of the field being edited so that SaveData sees it.
            if (detailView != null)
                detailView.FinishEditing();
        }

        /// <summary>
        /// Does nothing for read-only forms and always returns true. The section ID comes from the
        /// first row of the section table, so that table needs at least one row.
        /// </summary>
        public override bool OnUpdateData()
        {
            if (isEditable)
            {
                int section = Convert.ToInt32(df.SSection.Rows[0]["Sctn_ID"]);
                string validStr = "";
                // If SaveData fails, an empty location string is still sent, which replaces the
                // stored string.
                if (df.SaveData(activityID, routeCheckPointID, routeCheckPointID != 0, false))
                    validStr = df.LocationStr;
                GTManager.UpdateLocationInfo(activityID, section, validStr);
                IsChanged = false;
            }
            return true;
        }
    }
}
