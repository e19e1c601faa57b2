/*
 * Checkpoint owners take Misc.enumOwnerType's Entity and Inventory values, so casts between the
 * enums keep them.
 */
namespace ZALROBEX.Core
{
    public class TCPCheckPoint
    {
        public enum CheckpointOwnerType
        {
            Entity = Misc.enumOwnerType.Entity,
            Inventory = Misc.enumOwnerType.Inventory
        }
    }
}
