/*
 * A service connection that holds the binder of the bound LocationService. It replaces the binder
 * given at construction when the service connects, and sets it to null when the connection is
 * lost.
 */
using Android.Content;
using Android.OS;

namespace ZALROBEX.AL.Services
{
    /// <summary>
    /// Keeps LocationService bound (and so running) from StartService until StopService.
    /// </summary>
    public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public LocationServiceConnection(IBinder binder)
        {
            Binder = binder;
        }

        public IBinder Binder { get; private set; }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            Binder = service;
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            Binder = null;
        }
    }
}
