namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// Use this class to display news structure in Form
    /// </summary>
    /// <remarks></remarks>
    public class Section
    {
        /// <summary>
        /// No defaults are set, so the booleans start false, the ints 0 and the strings null.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public bool Loaded { get; set; }
        public int AddNum { get; set; }
        public string Bookmark { get; set; }
        public int FormID { get; set; }
        public bool IsInstruction { get; set; }
        public int SubAssetMode { get; set; }
    }
}
