namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Element, which the initial info saves to the database.
    /// </summary>
    public class MACDElementData
    {
        public const string TDyElement = "TDy_Element";
    }
}
