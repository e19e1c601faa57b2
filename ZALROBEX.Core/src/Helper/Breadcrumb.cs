using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.Helper
{
    /// <summary>
    /// Core resource ids of the warnings shown when a service call times out or fails.
    /// </summary>
    public class Breadcrumb
    {
        public const int E_SearchTimeout = CoreRes.String.FailConnectWebService;
        public const int E_GTTimeout = CoreRes.String.FailConnectWebService;
    }
}
