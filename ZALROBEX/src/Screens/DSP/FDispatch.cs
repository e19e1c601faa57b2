/*
 * Hosts the field dispatch sections in a scrolling section activity: it sets the title and builds
 * a DispatchAdapter from values carried by the launching intent.
 */
using Android.App;
using Android.OS;
using ZALROBEX.Adapters;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.DSP
{
    [Activity]
    public class FDispatch : ScrollSectionActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetTitle(Resource.String.FieldDispatch);
        }

        /// <summary>
        /// called in OnCreate of SectionActivity
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        protected override SectionFragmentAdapter OnCreateFragmentAdapter(FragmentManager fm)
        {
            // Missing extras fall back to -1 for the activity id and false for IsNew; the two GUID
            // strings come back null.
            return new DispatchAdapter(this, fm, Intent.GetIntExtra("Activity_ID", -1), Intent.GetStringExtra("Dispatch_GuID"), Intent.GetStringExtra("PP_GUID"), Intent.GetBooleanExtra("IsNew", false));
        }
        
    }
}
