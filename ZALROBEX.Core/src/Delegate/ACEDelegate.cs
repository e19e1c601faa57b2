/*
 * Two stateless adapters implement form delegate interfaces by passing every argument unchanged to
 * static handlers: Global.g_Dispatch for instance updates and deletes, IRData for entity cache
 * removal.
 */
using ZALROBEX.Core;
using System;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ZALROBEX.Core.Delegate
{
    /// <summary>
    /// Both methods depend on the shared static Global.g_Dispatch.
    /// </summary>
    public class DSPFormInstDelegate : IFormInstDelegate
    {
        public void Update(IContext context, long ownerId, int sectionId, int addNum)
        {
            Global.g_Dispatch.UpdateInstance(context, ownerId, sectionId, addNum);
        }

        public void Delete(IContext context, long ownerId, int sectionId, int addNum)
        {
            Global.g_Dispatch.DeleteInstance(context, ownerId, sectionId, addNum);
        }
    }

    public class IRFormDelegate : IFormDelegate
    {
        /// <summary>
        /// Arguments go straight to IRData unchecked.
        /// </summary>
        public void DeleteEntity(IContext context, long ownerId, int sectionId, int addNum)
        {
            IRData.DeleteEntityFromCache(context, ownerId, sectionId, addNum);
        }
    }
}
