namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// Name/value pair used for data binding in lists.
    /// </summary>
    /// <remarks></remarks>
    public class NameValue
    {
        /// <summary>
        /// Value is always a string, so numeric values such as "-2" must be parsed by the caller.
        /// </summary>
        public NameValue(string name, string value)
        {
            Name = name;
            Value = value;
        }
        #region Properities

        public string Name { get; set; }

        public string Value { get; set; }

        #endregion Properities
    }
}
