namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// This class used to store Inspection Required Fields
    /// </summary>
    /// <remarks></remarks>
    public class RequiredField
    {
        public int SectionId { get; set; }
        public string SectionName { get; set; }
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// A required field names both its section and its item by id and by name.
        /// </summary>
        public int AddNum { get; set; }
    }
}
