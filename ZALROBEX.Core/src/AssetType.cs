namespace ZALROBEX.Core
{
    public class AssetType
    {
        /// <summary>
        /// Add_Num of a task's link to its parent asset.
        /// </summary>
        public enum AssetImgStatus
        {
            HasImg = 1
        }
    }
}
