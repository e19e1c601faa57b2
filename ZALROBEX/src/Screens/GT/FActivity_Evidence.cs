/*
 * Inspection screen that shows evidence information for a checkpoint, supplying only the data set
 * to the shared InspectionFragment.
 */
using Android.OS;
using System.Data;
using Resco.Controls.DetailView;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Screens.GT
{
    public class FActivity_Evidence : Screens.Shared.InspectionFragment
    {
        public FActivity_Evidence() { }

        public FActivity_Evidence(long routeCheckPointID, long checkPointID, string type, bool isSigned)
            : base(routeCheckPointID, checkPointID, type, isSigned) { }

        public override DataSet GetDataSource(long checkPointID)
        {
            // Narrows the checkpoint ID to int for the manager call.
            return InspectionManager.GetEvidenceInfo(this, (int)checkPointID);
        }
    }
}
