namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Access, which the initial info saves to the database.
    /// </summary>
    public class MACDAccessData
    {
        public const string TDyAccess = "TDy_Access";
    }
}
