namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Sctn, which the initial info saves to the database.
    /// </summary>
    public class MACDSctnData
    {
        public const string TDySctn = "TDy_Sctn";
    }
}
