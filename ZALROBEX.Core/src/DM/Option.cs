/*
 * Holds the id and name of one option. The parameterless constructor leaves Option_ID at 0 and
 * Name null.
 */
namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// Option for Logic Item
    /// </summary>
    /// <remarks></remarks>
    public class Option
    {
        public Option()
        {
        }
        public Option(long option_id, string name)
        {
            Option_ID = option_id;
            Name = name;
        }
        #region Properties
        public long Option_ID { get; set; }

        public string Name { get; set; }
        #endregion
    }
}
