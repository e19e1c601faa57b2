using ZALROBEX.Core.DM;

namespace ZALROBEX.Core
{
    /// <summary>
    /// Core resource ids of the checkpoint and asset warnings.
    /// </summary>
    public enum ErrorMessages
    {
        CPNameEmpty = CoreRes.String.InvalidCheckpointName,
        CPNameDuplicate = CoreRes.String.InvalidCheckpointName2,
        CPScopeRequired = CoreRes.String.InvalidChecklistType,
        CPBarcodeEmpty = CoreRes.String.InvalidCheckpointCode,
        CPBarcodeDuplicate = CoreRes.String.InvalidCheckpointCode2,
        FailSyncData = CoreRes.String.FailSync
    }
}
