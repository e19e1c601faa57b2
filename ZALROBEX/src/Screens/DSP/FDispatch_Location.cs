/*
 * Builds a read-only "pLocation" form for one dispatch. DynamicForm takes its section, element and
 * option definitions from Global.g_InitialInfo and its option and text values from
 * Global.g_Dispatch. BuildForm must run before LoadLocationData, which loads the data of the
 * dispatch's Request_ID into the built form. The form's component rows are then split into runs of
 * equal item_id, and those run lengths become the DetailView groups. Every item is disabled. Once
 * the view exists, IsChanged follows the DetailView's dirty flag.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Widget;
using Resco.Controls.DetailView;
using Android.Runtime;
using ZALROBEX.AL;
using System.Data;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Screens.DSP
{
    public class FDispatch_Location : BaseFragment
    {
        /// <summary>
        /// Stays null until OnCreateView builds the form, so IsRequiredFieldInLocation returns
        /// false before then.
        /// </summary>
        DynamicForm df;
        DetailView detailView;

        public DynamicForm Df
        {
            get { return df; }
        }

        public int m_ActivityID = 0;
        public string m_DispatchGuID;
        public FDispatch_Location() : base() { }
        public FDispatch_Location(int Activity_ID, string dispatchGuid) : base() 
        {
            Bundle args = new Bundle();
            args.PutInt("ActivityID", Activity_ID);
            args.PutString("DispatchGuID", dispatchGuid);
            this.Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null)
            {
                m_ActivityID = this.Arguments.GetInt("ActivityID");
                m_DispatchGuID = this.Arguments.GetString("DispatchGuID");
            }


        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With no positive activity id no view is created, and df and detailView stay null.
            if (m_ActivityID <= 0)
            {
                return null;
            }

            // A saved "Activity_ID" value overrides the id read from Arguments in OnCreate.
            if (savedInstanceState != null)
            {
                if (savedInstanceState.ContainsKey("Activity_ID"))
                    m_ActivityID = savedInstanceState.GetInt("Activity_ID");
            }


            detailView = RescoHelper.CreateDetailView(this.Activity);
            df = new DynamicForm(this, detailView);
            
            df.PageName = "pLocation";
            df.SSection = Global.g_InitialInfo.TLSection;
            df.SElement = Global.g_InitialInfo.TLElement;
            df.SOption = Global.g_InitialInfo.TLOption;
            df.SOptionElement = Global.g_InitialInfo.TLOptionElement;
            df.DOption = Global.g_Dispatch.TLocationOption;
            df.DText = Global.g_Dispatch.TLocationText;
            // The form must be built before LoadLocationData, because that call loads data into
            // the form's components through Df.
            df.BuildForm(false, true);
            LoadLocationData();
          

            DataTable CDVData = df.M_Components;
            ArrayList groups = new ArrayList();
            int preItemId = -1;
            int count = 0;

            // Counts consecutive rows with the same item_id; a null item_id counts as 0. For item
            // ids 5,5,7,7,7,0: the first row sets count to 1, the change to 7 records 2, the
            // change to 0 records 3, and the final add records 1, giving groups 2,3,1.
            foreach (DataRow s in CDVData.Rows)
            {
                int itemId = s["item_id"] != DBNull.Value ? Convert.ToInt32(s["item_id"].ToString()) : 0;
                if (itemId != preItemId && preItemId != -1)
                {
                    groups.Add(count);
                    count = 1;
                    preItemId = itemId;
                }
                else
                {
                    count++;
                    preItemId = itemId;
                }
            }
            // Records the last run. With no rows at all this adds a single group of length 0.
            groups.Add(count);

            int[] groupLength = new int[groups.Count];
            for (int i = 0; i < groupLength.Length; i++)
            {
                groupLength[i] = (int)groups[i];
            }

            // The group lengths must sum to the number of component rows, because the DataSource
            // is bound right after.
            detailView.SetupGroups(groupLength);
            detailView.DataSource = df;

            // Disables every item and then clears the dirty flag, so the form starts out unchanged
            // after loading.
            SetEditing(false);
            this.IsChanged = false;

            LinearLayout main = new LinearLayout(this.Activity);
            main.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Converts 10dp to pixels; at density 2.0 the padding is 20 pixels on each side.
            int pad = ((int)(10 * this.Activity.Resources.DisplayMetrics.Density));
            main.SetPadding(pad, pad, pad, pad);
            main.AddView(detailView);
            return main;
        }

        /// <summary>
        /// The setter writes both the DetailView flag and the base flag. Once the view exists, the
        /// getter reads only the DetailView, so edits it tracks are reported.
        /// </summary>
        public override bool IsChanged
        {
            set
            {
                if (detailView != null)
                {
                    detailView.IsDirty = value;
                }
                base.IsChanged = value;
            }
            get
            {
                if (detailView != null)
                {
                    return detailView.IsDirty;
                }
                else
                {
                    return base.IsChanged;
                }
            }
        }

        void SetEditing(bool editing)
        {
            foreach (DetailItem det in detailView.Items)
            {
                // The exact type is compared, so subclasses of DetailItemLink follow the editing
                // flag; link items themselves are always disabled.
                if (det.GetType() != typeof(DetailItemLink))
                {
                    det.IsEnabled = editing;
                }
                else
                {
                    det.IsEnabled = false;
                }
            }
        }
        public bool IsRequiredFieldInLocation()
        {
            if (this.df != null )
            {
                if (CheckInitialRequiredField(this.df.SElement))
                {
                    return true;
                }
            }

            
            return false;
        }


        /// <summary>
        /// Returns true as soon as any element row with Initial_Load = 1 has Attribute "1". An
        /// empty table or no such row gives false.
        /// </summary>
        bool CheckInitialRequiredField(DataTable dt)
        {
            bool doCheck = false;
            foreach (DataRow dr in dt.Select("Initial_Load = 1"))
            {
                if (dr["Attribute"].ToString() == "1")
                {
                    doCheck = true;
                    break;
                }
            }

            return doCheck;
        }

        public bool SaveData(DispatchData data)
        {
            return true;
        }

        public void LoadLocationData()
        {
            DataRow drDispatch = null;           
            // With no dispatch GUID, the first row matching the activity id is used. Otherwise the
            // row is found by Activity_GUID. If both lookups miss, nothing is loaded.
            if(string.IsNullOrEmpty(m_DispatchGuID) && Global.g_Dispatch.TDispatch.Select("Activity_ID='" + m_ActivityID + "'").Length >0)
            {
                drDispatch = Global.g_Dispatch.TDispatch.Select("Activity_ID='" + m_ActivityID + "'")[0];
            }
            else if (  Global.g_Dispatch.TDispatch.Select("Activity_GUID='"+ m_DispatchGuID + "'").Length >0)
            {
                drDispatch = Global.g_Dispatch.TDispatch.Select("Activity_GUID='" + m_DispatchGuID + "'")[0];
            }
            if (drDispatch != null)
            {
                // Request_ID must be convertible to Int64; a DBNull value would make Convert
                // throw.
                Df.LoadData(0, Convert.ToInt64(drDispatch["Request_ID"]));
            }
        }
    }
}
