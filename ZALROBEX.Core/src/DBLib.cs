namespace ZALROBEX.Core
{
    /// <summary>
    /// The database a DBConnect opens: 0 the system database, any other value the user database.
    /// </summary>
    public class DBLib
    {
        public const int SYSTEM = 0;
        public const int MAIN = 1;
    }
}
