using ZALROBEX.Screens.Shared;

namespace ZALROBEX
{
    public static class ZALROBEXApp
    {
        /// <summary>
        /// True while none of the app's screens is in front.
        /// </summary>
        public static bool IsBackground
        {
            get { return !BaseActivity.IsForeground; }
        }
    }
}
