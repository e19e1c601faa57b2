namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Type_Sctn, which the initial info saves to the database.
    /// </summary>
    public class MACDTypeSctnData
    {
        public const string TDySctn = "TDy_Type_Sctn";
    }
}
