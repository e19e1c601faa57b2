/*
 * Downloads the post order package for the stored POInfo and unpacks it into Global.PostOrderPath,
 * replacing the previous contents. POData.UpdateInfo saves the info only after extraction
 * succeeds. A null reply leaves files and info unchanged, and exceptions are logged, not rethrown.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;
using System;
using System.IO;

namespace ZALROBEX.Core.BL
{
    public class POManager
    {
        public static void UpdatePostOrder(IContext context, ServiceProvider sp)
        {
            try
            {
                context.LogDebug("Update post order");
                POInfo poInfo = POData.GetInfo(context);
                POService service = new POService(sp);

                byte[] content = service.GetPostOrder(context, poInfo);
                if (content == null)
                    return;

                // Emptied before extraction so no stale files remain from the previous package.
                XFile.DeleteDFileR(Global.PostOrderPath);

                context.LogDebug("Unzip Post Order");
                using (MemoryStream ms = new MemoryStream(content))
                {
                    ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                    fastZip.ExtractZip(ms, Global.PostOrderPath, ICSharpCode.SharpZipLib.Zip.FastZip.Overwrite.Always, null, null, null, true, false);
                }

                // Reached only after a successful extraction; an exception before this point
                // leaves the stored info as it was.
                POData.UpdateInfo(context, poInfo);

            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "POManager.UpdatePostOrder");
            }
        }
    }
}
