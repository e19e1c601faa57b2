using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;

using ZALROBEX.AL.Services;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;

namespace ZALROBEX.AL
{
    /// <summary>
    /// Runs one sync off the UI thread with the "Mode" extra as the sync action (ServiceMode
    /// bits), then sends the "SyncCompleted" broadcast. Global.g_onSync is set meanwhile.
    /// </summary>
    [Service(Exported = false)]
    public class SyncService : Service
    {
        public enum enService
        {
            Send = ServiceMode.SyncActivityOnly
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            int mode = intent.GetIntExtra("Mode", ServiceMode.SyncDownload);
            Global.g_onSync = true;
            Task.Run(() =>
            {
                try
                {
                    // The first sync after a log-in (NeedInitIR) first takes the site's preferences and
                    // form database (IR and dispatch types and sections).
                    if (Global.AppState.NeedInitIR && IRManager.SyncInfo(new ServiceContext(this)))
                        Global.AppState.NeedInitIR = false;

                    SyncManager.SyncData(new ServiceContext(this), mode);
                }
                finally
                {
                    Global.g_onSync = false;
                    SendOrderedBroadcast(new Intent("SyncCompleted"), null);
                    StopSelf(startId);
                }
            });
            return StartCommandResult.NotSticky;
        }
    }
}
