/*
 * Pairs a checkpoint name with its code string.
 */
namespace ZALROBEX.Core.DM
{
    public class CheckpointCode
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
