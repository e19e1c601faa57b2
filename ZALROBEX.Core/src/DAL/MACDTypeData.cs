namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Type, which the initial info saves to the database.
    /// </summary>
    public class MACDTypeData
    {
        public const string TDyType = "TDy_Type";
    }
}
