/*
 * Loads entity data from the service into local storage once, and passes entity searches and IR
 * lookups straight to the service, each inside a ServiceProvider that is disposed on return.
 */
using System.Data;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
    public class EntityManager
    {
        /// <summary>
        /// Set after the first update attempt even when the feature is off or the service returned
        /// null, so later calls skip the service.
        /// </summary>
        public static bool EntityDataUpdated;

        public static void UpdateEntityData(IContext context, ServiceProvider sp)
        {
            if (!EntityDataUpdated)
            {
                if (ServerSettings.EnableEntitySearch)
                {
                    context.LogDebug("Update entity data");
                    var entityService = new EntityService(sp);
                    var data = entityService.GetData(context);
                    if (data != null)
                    {
                        EntityData.UpdateData(context, data);
                    }
                }
                EntityDataUpdated = true;
            }
        }

        /// <summary>
        /// Returns the service's data set unchanged; nothing is stored locally.
        /// </summary>
        public static DataSet GetSearchResults(IContext context, int entityTypeId, DataSet data)
        {
            using (var sp = new ServiceProvider())
            {
                var entityService = new EntityService(sp);
                return entityService.GetSearchResults(context, entityTypeId, data);
            }
        }

		// Get the IRs of the selected entity
		public static DataSet GetSearchIRs(IContext context, int entityTypeId, int entityId)
		{
			using (var sp = new ServiceProvider())
			{
				var entityService = new EntityService(sp);
				return entityService.GetSearchIRs(context, entityTypeId, entityId);
			}
		}
    }
}
