namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// Whether the asset screens show assets or tasks: the AssetSections numbers.
    /// </summary>
    public enum AssetMode
    {
        assetMode = AssetSections.Asset,
        taskMode = AssetSections.Task
    }
}
