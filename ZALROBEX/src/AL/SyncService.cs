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
    /// bits), then sends the "SyncCompleted" broadcast. Global.g_onSync is set meanwhile. While
    /// AppState.NeedInitIR is set, a connected sync also downloads the IR configuration, and
    /// clears the flag once it is in.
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
                    ServiceContext context = new ServiceContext(this);
                    if (SyncManager.SyncData(context, mode) && Global.AppState.NeedInitIR)
                        Global.AppState.NeedInitIR = !IRManager.SyncInfo(context);
                    // The log-out's sync (FLogout) then tells the server that this device logged out.
                    if ((mode & ServiceMode.SyncLogoutInfo) != 0)
                        LogManager.UpdataLogoutInfo(context);
                    // A sync with the SyncDeviceLog bit (the first one after log-in) also sends the
                    // device log: its log-ins, syncs and push registration with the device token.
                    if ((mode & ServiceMode.SyncDeviceLog) != 0)
                        LogManager.UpdateDeviceLog(context);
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
