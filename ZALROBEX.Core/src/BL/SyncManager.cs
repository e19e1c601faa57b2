/*
 * Runs one full data sync with the server through a single ServiceProvider. The server function in
 * the first TVersion row, or "vsoc" when action is 1, decides which of the IR, dispatch, activity
 * and asset syncs run; each writes its outcome to a flag in Global.AppState. Checkpoints, post
 * orders, help, Xps data, WiFi data and logs are then updated in every mode. If
 * AppManager.IsDbValid fails, the whole method runs again once; otherwise scope locations, entity
 * and inspection data are updated and PushEvents is reset.
 */
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;
using System;

namespace ZALROBEX.Core.BL
{
    public class SyncManager
    {
        /// <summary>
        /// Per thread, so a retry on one thread does not block a sync on another; it limits
        /// recursion to one nested pass.
        /// </summary>
        [ThreadStatic]
        private static bool s_dbRetrying;

        /// <summary>
        /// Returns false only when there is no network. Other failures are logged and still return
        /// true, so callers read the AppState flags for per-part results.
        /// </summary>
        public static bool SyncData(IContext context, int action)
        {
            if (!ServiceProvider.IsConnected(context, ServiceSettings.RetryTimes))
            {
                context.ShowWarning(CoreRes.String.NoNetwork);
                return false;
            }

            try
            {
                // Needs g_InitialInfo with at least one TVersion row; otherwise the exception is
                // caught, logged and true is returned.
                string serverFunctionality = Global.g_InitialInfo.TVersion.Rows[0]["Function"].ToString();
                if (action == 1)
                {
                    serverFunctionality = "vsoc";
                }

                AlertData.DeleteAlerts(context);

                using (ServiceProvider sp = new ServiceProvider())
                {

                    switch (serverFunctionality.ToLower())
                    {
                        // IR-only server: the other parts are marked OK. IRSyncOK keeps its old
                        // value while IR initialisation is pending.
                        case "ir": //Inspection Rounds
                            {
                                if (!Global.AppState.NeedInitIR)
                                {
                                    Global.AppState.IRSyncOK = IRManager.UpdataIR(context, sp);
                                }
                                Global.AppState.ActSyncOK = true;
                                Global.AppState.DspSyncOK = true;
                                Global.AppState.AssetSyncOK = true;
                                break;
                            }
                        case "dispatch":
                            {
                                Global.AppState.IRSyncOK = true;
                                Global.AppState.AssetSyncOK = true;
                                Global.AppState.DspSyncOK = DspManager.Syn_Dispatch(context, sp, true, true, action);
                                Global.AppState.ActSyncOK = GTManager.SyncActivity(context, sp, true, true, action);
                                break;
                            }
                        // Runs every part. AssetSyncOK keeps its old value when assets are
                        // disabled.
                        case "vsoc":
                            {
                                if (!Global.AppState.NeedInitIR)
                                {
                                    Global.AppState.IRSyncOK = IRManager.UpdataIR(context, sp);
                                }

                                Global.AppState.DspSyncOK = DspManager.Syn_Dispatch(context, sp, true, true, action);
                                Global.AppState.ActSyncOK = GTManager.SyncActivity(context, sp, true, true, action);
                                if (ServerSettings.EnableAsset)
                                {
                                    Global.AppState.AssetSyncOK = AssetManager.UpdateAsset(context, sp, true);
                                }
                                break;
                            }
                        // An unknown function name skips the mode-specific syncs, but the common
                        // updates below still run.
                        default:
                            break;
                    }

                    // These run in every mode, in this order, sharing the same ServiceProvider.
                    GTManager.UpdateCheckpoints(context, sp);
                    POManager.UpdatePostOrder(context, sp);
                    HelpManager.UpdateHelp(context, sp);
                    XpsManager.UpdateXps(context, sp);
                    WifiInfoManager.UpdateWifiInfo(context, sp);
                    LogManager.UpdateErrorLog(context, sp);
                    LogManager.UploadHelpLog(context, sp);
                    BeaconManager.UpdateBeaconLog(context, sp);


                    // An invalid database repeats the whole sync once, including the connection
                    // check and the alert deletion.
                    if (!AppManager.IsDbValid())
                    {
                        // The nested pass sees the flag set and returns true after logging, so a
                        // sync makes at most two passes. The nested result is returned and the
                        // flag is cleared in finally.
                        if (s_dbRetrying)
                        {
                            context.LogDebug("SyncManager.SyncData: database still invalid after retries");
                            return true;
                        }
                        s_dbRetrying = true;
                        try
                        {
                            return SyncData(context, action);
                        }
                        finally
                        {
                            s_dbRetrying = false;
                        }
                    }
                    else
                    {
                        //update site scope location
                        CPManager.UpdateScopeLocations(context, sp);
                        //update Entity data
                        EntityManager.UpdateEntityData(context, sp);

                        InspectionManager.UpdateInspectionData(context, sp);

                        // PushEvents is reset only on the valid-database path.
                        Global.PushEvents = new System.Collections.ArrayList();
                    }
                }
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "SyncManager.SyncData");
            }
            return true;
        }
    }
}
