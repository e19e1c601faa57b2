/*
 * Hosts the IR screen as scrolling section fragments built by IRAdapter from the IR_ID and IsNew
 * intent extras. The title reads as a new IR or as the IR label plus its number. NFC tag reads go
 * to the fragment of section -5 when that fragment exists.
 */
using System;
using Android.App;
using Android.OS;
using ZALROBEX.AL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.IR
{
    [Activity]
    public class FIR : ScrollSectionActivity
    {
       
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (IsNew)
                SetTitle(Resource.String.IR_New);
            else
                Title = string.Format("{0} - {1}", Resources.GetString(Resource.String.IR), Math.Abs(IR_ID));
        }
        protected override Adapters.SectionFragmentAdapter OnCreateFragmentAdapter(FragmentManager fm)
        {
            return new Adapters.IRAdapter(this, fm, IR_ID, IsNew);
        }

        public override void OnNfcDetect(String tagId)
        {
            BaseFragment fragment = (BaseFragment)GetFragmentBySection(-5);
            if (fragment != null)
                fragment.OnNfcDetect(tagId);
        }

        public override bool AllowNfcManager { get { return true; } }

        private Int64 IR_ID { get { return Intent.GetLongExtra("IR_ID", -1); } }

        private bool IsNew { get { return Intent.GetBooleanExtra("IsNew", true); } }
    }
}
