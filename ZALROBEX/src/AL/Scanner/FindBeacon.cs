using Android.Content;
using TortaDor;

namespace ZALROBEX.AL.Scanner
{
    /// <summary>
    /// Base of the beacon finders. It owns the TortaDor beacon manager for one context; a
    /// subclass calls Connect with itself and starts ranging in OnServiceReady.
    /// </summary>
    public class FindBeacon : Java.Lang.Object, TortaDor.BeaconManager.IServiceReadyCallback
    {
        protected TortaDor.BeaconManager BeaconManager { get; private set; }

        public FindBeacon(Context context)
        {
            BeaconManager = new TortaDor.BeaconManager(context);
        }

        public bool IsBluetoothEnabled
        {
            get { return BeaconManager.IsBluetoothEnabled; }
        }

        public virtual void OnServiceReady()
        {
        }

        public virtual void Stop()
        {
            BeaconManager.Disconnect();
        }
    }
}
