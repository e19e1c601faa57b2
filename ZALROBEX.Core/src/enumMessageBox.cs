namespace ZALROBEX.Core
{
    /// <summary>
    /// Sync actions that change how a failed sync is reported. Sign is the next free bit after
    /// the ServiceMode flags.
    /// </summary>
    public enum enumMessageBox
    {
        Sign = 0x10
    }
}
