using Android.App;
using Android.Content;
using Firebase.Iid;

using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.AL.Services
{
    /// <summary>
    /// Keeps the device's push token in the app state and logs its registration once per token.
    /// </summary>
    public static class PushManager
    {
        public static void RegisterClient(Activity activity)
        {
            string token = FirebaseInstanceId.Instance.Token;
            if (!string.IsNullOrEmpty(token))
            {
                Global.AppState.DeviceToken = token;
                LogManager.RegisterDeviceToken((IContext)activity);
            }
        }

        /// <summary>
        /// A refreshed token replaces the old one and is registered again.
        /// </summary>
        public static void OnClientRegistered(Context context, string token)
        {
            Global.AppState.DeviceToken = token;
            Global.AppState.DeviceTokenRegistered = false;
            LogManager.RegisterDeviceToken(new ServiceContext(context));
        }
    }
}
