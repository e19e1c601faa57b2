using System;
using System.Data;

using Android.App;
using Android.Content;

using ZALROBEX.Core;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.IR;

namespace ZALROBEX.AL
{
    public class IRHelper
    {
        /// <summary>
        /// Opens FIR with the chosen entities added to the report. An irId of 0 starts a new
        /// report of type irTypeId, under the same limit as the IR list; any other irId adds them
        /// to that saved report.
        /// </summary>
        public static void EditIR(Activity activity, int irId, int irTypeId, int[] selectedEntityIds, DataSet entitySearchResult, int entityTypeId)
        {
            IContext context = (IContext)activity;
            long id = irId;
            bool isNew = (id == 0);
            if (isNew)
            {
                id = IRData.GetNewIRID(context);
                int maxIRNumber = ServerSettings.MaxIRNumber;
                if (maxIRNumber != -1 && Math.Abs(id) > maxIRNumber)
                {
                    context.ShowWarning(activity.Resources.GetString(Resource.String.maxIRNumberError));
                    return;
                }
                IRData.NewCacheIR(context, id, irTypeId);
            }
            else
            {
                IRData.CacheIR(context, id);
                irTypeId = IRData.GetType(context, id);
            }
            IRData.CacheEntityForIR(context, id, irTypeId, selectedEntityIds, entitySearchResult, entityTypeId);

            Intent intent = new Intent(activity, typeof(FIR));
            intent.PutExtra("IR_ID", id);
            intent.PutExtra("IsNew", isNew);
            activity.StartActivity(intent);
        }
    }
}
