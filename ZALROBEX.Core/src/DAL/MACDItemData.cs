namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Item, which the initial info saves to the database.
    /// </summary>
    public class MACDItemData
    {
        public const string TDyItem = "TDy_Item";
    }
}
