namespace ZALROBEX.Core
{
    public class Misc
    {
        /// <summary>
        /// RowType of a checkpoint row in g_ActivityList.
        /// </summary>
        public enum enumRowType
        {
            ROW_CHECKPOINT = DAL.enumRowType.RouteCheckPoint
        }

        /// <summary>
        /// OwnerType of a checkpoint, with the ids CPManager.GetOwnerTypes lists: 1 inspection
        /// (an entity), 2 inventory.
        /// </summary>
        public enum enumOwnerType
        {
            Entity = 1,
            Inventory = 2
        }
    }
}
