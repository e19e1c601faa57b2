using Android.Content;

using ZALROBEX.Screens.Shared;

namespace ZALROBEX.AL
{
    /// <summary>
    /// Registered by the home screen for "SyncCompleted"; tells the screen it is registered on.
    /// </summary>
    public class SyncServiceReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            BaseActivity activity = context as BaseActivity;
            if (activity != null)
            {
                activity.OnSyncCompleted();
            }
        }
    }
}
