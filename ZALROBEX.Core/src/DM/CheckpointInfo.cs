/*
 * Holds one checkpoint's id, owner type, entity type, signed flag, layer id and coordinates.
 */
namespace ZALROBEX.Core.DM
{
    public class CheckpointInfo
    {
        public long CheckpointId { get; set; }
        public int OwnerType { get; set; }
        public string EntityType { get; set; }
        public bool IsSigned { get; set; }
        public int LayerId { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
