namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Selected_Element, which the initial info saves to the database.
    /// </summary>
    public class MACDSelectedElementData
    {
        public const string TDySelectedElement = "TDy_Selected_Element";
    }
}
