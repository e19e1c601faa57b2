/*
 * Person picker that writes the chosen value into one inventory field of a route check point. The
 * Type extra chooses both the title and the field: 1 sets IssuedBy and 2 sets PossessionBy. Any
 * other type keeps the default title, and a selection then stores nothing.
 */
using System.Data;
using Android.App;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.BL;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.Screens.GT
{
    [Activity]
    public class FActivity_SelectUser:SelectActivity
    {
        long routeCheckPointId;
        int type;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            routeCheckPointId = Intent.GetLongExtra("RouteCheckPointID", -1);
            type = Intent.GetIntExtra("Type", -1);
            switch (type)
            {
                case 1:
                    SetTitle(Resources.GetString(Resource.String.InspectionVehicleIssue));
                    break;
                case 2:
                    SetTitle(Resources.GetString(Resource.String.InspectionVehiclePossession));
                    break;
            }
        }

        /// <summary>
        /// Searches people by the typed term, with a limit of 100 results.
        /// </summary>
        public override DataView GetDataSource(string term)
        {
            return InspectionData.GetPersonView(this, term, 100);
        }

        public override void OnSelect(string name, string value)
        {
            switch (type)
            {
                case 1:
                    InspectionManager.SetInventoryValue(routeCheckPointId, "IssuedBy", value);
                    break;
                case 2:
                    InspectionManager.SetInventoryValue(routeCheckPointId, "PossessionBy", value);
                    break;
            }
        }

        /// <summary>
        /// The 100 filled into the description matches the search limit in GetDataSource.
        /// </summary>
        public override string Description
        {
            get
            {
                return string.Format(Resources.GetString(Resource.String.UserDropDownDescription), 100);
            }
        }
    }
}
