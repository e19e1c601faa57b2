/*
 * Pairs an item and an option by id and name, plus a location id.
 */
namespace ZALROBEX.Core.DM
{
    public class ItemOption
    {
        public int ItemId { get; set; }
        public int OptionId { get; set; }
        public string ItemName { get; set; }
        public string OptionName { get; set; }
        public int LocationId { get; set; }
    }
}
