namespace ZALROBEX.Core.DAL
{
    /// <summary>
    /// Name of the task form table TDy_Option, which the initial info saves to the database.
    /// </summary>
    public class MACDOptionData
    {
        public const string TDyOption = "TDy_Option";
    }
}
