using Android.App;
using Android.Util;
using Firebase.Iid;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Services
{
    // Register the service that will handle your tokens once they have been refreshed.
    [Android.App.Service(DirectBootAware = true, Exported = false, Enabled = true)]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class D3FirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "D3FirebaseIIDService";

        // Called when the token is refreshed on the device.
        public override void OnTokenRefresh()
        {
            // Get the updated device token.
            var refreshedToken = FirebaseInstanceId.Instance.Token;

            // Log the new device token.
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);

            // Every refreshed token is handed to PushManager.
            PushManager.OnClientRegistered(this, refreshedToken);
        }

        public void SendRegistrationToServer(string token)
        {
            // Only stores the token in app state.
            Global.AppState.DeviceToken = token;
        }
    }
}
