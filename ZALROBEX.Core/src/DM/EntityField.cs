/*
 * Describes one entity field: id, display name, type text and optional list id.
 */
namespace ZALROBEX.Core.DM
{
    public class EntityField
    {
        public int FieldId { get; set; }
        public string DisplayName { get; set; }
        public string FieldType { get; set; }
        public int? ListId { get; set; }
    }
}
