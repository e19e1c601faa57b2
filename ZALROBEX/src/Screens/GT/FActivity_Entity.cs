/*
 * Inspection screen that shows the entity information for a checkpoint, supplying only the data
 * set to the shared InspectionFragment.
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
    public class FActivity_Entity : Screens.Shared.InspectionFragment
    {
        public FActivity_Entity() { }

        public FActivity_Entity(long routeCheckPointID, long checkPointID, string type, bool isSigned)
            : base(routeCheckPointID, checkPointID, type, isSigned) { }

        public override DataSet GetDataSource(long checkPointID)
        {
            // Narrows the checkpoint ID to int for the manager call.
            return InspectionManager.GetEntityInfo(this, (int)checkPointID);
        }
    }
}
