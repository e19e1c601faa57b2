/*
 * Ties four location tag names to the core string resource ids of the checkpoint owner types.
 */
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core
{
    public class PCommunityPlace
    {
        /// <summary>
        /// Core resource ids of the checkpoint owner type names.
        /// </summary>
        public enum ConstString
        {
            /// <summary>
            /// Each member's value is the constant it names, so casting a member yields that
            /// resource id.
            /// </summary>
            Tags_Resource_AppGeneral_Name_AllLocations = CoreRes.String.CPOwnerTypeCommon,
            Tags_Resource_AppGeneral_Name_LocationsWithIR = CoreRes.String.CPOwnerTypeInspection,
            Tags_Resource_AppGeneral_Name_LocationsWithFA = CoreRes.String.CPOwnerTypeInventory,
            Tags_Resource_AppGeneral_Name_LocationsWithChainOfCustody = CoreRes.String.CPOwnerTypeEvidence
        }
    }
}
