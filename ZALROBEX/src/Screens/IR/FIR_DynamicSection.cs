/*
 * Shows one IR section as a dynamic form. DynamicForm is filled with the section's layout tables
 * (section, elements, options) and the IR's saved option and text answers, then built, loaded and
 * bound to a DetailView. Answers are written back with IRData.UpdateIRDetail on every pause.
 * Constructor values travel in the fragment Bundle and are read back in OnCreate. Refresh saves
 * with the changed flag false and asks the hosting ScrollSectionActivity to rebuild the current
 * section.
 */
using System;
using System.Data;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.Delegate;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using Resco.Controls.DetailView;

namespace ZALROBEX.Screens.IR
{
    public class FIR_DynamicSection : BaseFragment
    {
        private DetailView detailView;
        private DynamicForm df;
        Int64 IR_ID;
        int typeId;
        int sectionId;
        /// <summary>
        /// Passed to BuildForm; 1 starts the form clean, and any other value marks it changed.
        /// </summary>
        int addNum;

        bool needUpdate;
        bool isLocation;

        // Instruction
        private DataTable sopTable;

        public FIR_DynamicSection()
        {
        }

        /// <summary>
        /// Values go into Arguments so a fragment re-created through the empty constructor gets
        /// them back in OnCreate.
        /// </summary>
        public FIR_DynamicSection(Int64 IR_ID, int typeId, int sectionId, int addNum, bool isLocation)
        {        
            Bundle bundle = new Bundle();
            bundle.PutLong("IR_ID", IR_ID);
            bundle.PutInt("Type_ID", typeId);
            bundle.PutInt("Section_ID", sectionId);
            bundle.PutInt("Add_Num", addNum);
            bundle.PutBoolean("IsLocation", isLocation);
            this.Arguments = bundle;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (this.Arguments != null)
            {
                IR_ID = Arguments.GetLong("IR_ID");
                typeId = Arguments.GetInt("Type_ID");
                sectionId = Arguments.GetInt("Section_ID");
                addNum = Arguments.GetInt("Add_Num");
                isLocation = Arguments.GetBoolean("IsLocation");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            detailView = RescoHelper.CreateDetailView(Activity);
            df = new DynamicForm(this, detailView);

            // The first Stop reports the time for loading the data, the second the time for the
            // whole build.
            StopWatch.Start();
            df.PageName = "p" + this.sectionId.ToString();
            df.SSection = IRData.GetSctn(this, typeId, sectionId);
            df.SElement = IRData.GetElementBySctn(this, typeId, sectionId);
            df.SOption = IRData.GetOptionBySctn(this, sectionId);
            df.SOptionElement = IRData.GetSelected_ElementBySctn(this, sectionId);

            // SOP instruction rows are set up for this IR section only when the feature is
            // included, SOP instructions exist, the section has rows and it is linked to a form
            // (FormID > 0) that is not an instruction form.
            if (Global.IsIncludeSOPInstructFeature && IRData.IsSOPInstructExist(this) && df.SSection.Rows.Count > 0 && df.FormID > 0 && !df.IsInstruction)
            {
                IRData.InitIRSOPSection(this, IR_ID, sectionId, df.FormID, df.IsInstruction);
            }

            df.DOption = IRData.GetIRDetailOptionBySctn(this, IR_ID, sectionId);
            df.DText = IRData.GetIRDetailTextBySctn(this, IR_ID, sectionId);
            df.DTextForm = IRData.GetDataByFormID(this, df.FormID, 1);

            df.Delegate = new IRFormDelegate();

            StopWatch.Stop(this, "Load IR Dynamic section data in {0} ms");

            df.Owner_ID = IR_ID;

            if (isLocation)
            {
                // Location sections are built with type id -999 instead of the IR type.
                df.BuildForm(-999, addNum, ServerSettings.AllowEmptyForDropdownControl);
            }
            else
            {
                df.BuildForm(typeId, addNum, ServerSettings.AllowEmptyForDropdownControl);
            }
            // BuildForm, then LoadData, then SetupGroups, and only then binding to the detail
            // view.
            df.LoadData();
            df.SetupGroups();
            detailView.DataSource = df;

            StopWatch.Stop(this, "Load IR Dynamic section all in {0} ms");

            // The first instance (addNum 1) starts clean; any other instance is marked changed, so
            // it is written on the next pause even without edits.
            if (addNum == 1)
                IsChanged = false;
            else
            {
                IsChanged = true;
            }

            LinearLayout root = new LinearLayout(Activity);
            root.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // 10 dp of padding converted to pixels by screen density, e.g. 20 px at density 2.0.
            int padding = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            root.SetPadding(padding, padding, padding, padding);
            root.AddView(detailView);

            return root;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            if(df != null)
            {
                // The form goes with its view and is built again in the next OnCreateView.
                df.Dispose();
                df = null;
            }
        }

        public override void OnFocus()
        {
            base.OnFocus();
            needUpdate = true;
        }

        public override void OnPause()
        {
            base.OnPause();
            UpdateData();
        }

        public override void BeforeUpdateData()
        {
            if (detailView != null)
                detailView.FinishEditing();
        }

        public override bool OnUpdateData()
        {
            if(df != null)
            {
                // Only sections with no linked form, or whose form is an instruction form, are
                // saved here.
                if (df.FormID <= 0 || df.IsInstruction)
                {
                    df.SaveData();
                    IRData.UpdateIRDetail(this, IR_ID, sectionId, df.DOption, df.DText, IsChanged);
                }
            }
            return true;
        }

        public override int SectionId{ get {return sectionId;} }

        public override bool IsChanged
        {
            get {
                if (detailView != null) 
                    return detailView.IsDirty;
                else
                    return base.IsChanged;
            }
            set
            {
                if (detailView != null)
                    detailView.IsDirty = value;
                base.IsChanged = value;
            }
        }

        public override void Refresh()
        {
            IsChanged = false;
            needUpdate = false;
            // Writes the current answers with the changed flag false, then asks the activity to
            // rebuild the section using the form's AddNum.
            IRData.UpdateIRDetail(this, IR_ID, sectionId, df.DOption, df.DText, false);
            ((ScrollSectionActivity)Activity).RefreshCurrentSection(df.AddNum);
        }
    }
}
