/*
 * An Android service that, on its first start, asks each enabled location provider for updates
 * throttled by the server's sample time and distance. It drops fixes less accurate than the limit
 * given in the start intent and hands the rest to XpsManager.SaveXps. Each start command re-reads
 * the accuracy and background-sync extras, while OnDestroy unregisters and clears the manager so a
 * later start registers again. After a successful save, with background sync on and no screen in
 * front, it also starts an upload.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;

using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.AL.Services
{
    /// <summary>
    /// Keeps the device positions (XPS) while it runs: each fix within the accuracy given at start
    /// is saved, sampled by the server's time and distance intervals. With background sync on,
    /// fixes taken while no screen is shown are also sent at once.
    /// </summary>
    [Service(Exported = false)]
    public class LocationService : Service, ILocationListener
    {
        LocationManager locationManager;
        IContext context;
        /// <summary>
        /// Largest accepted accuracy radius in meters, 100 when the start intent carries no value.
        /// </summary>
        int accuracy;
        bool backgroundSync;

        public override IBinder OnBind(Intent intent)
        {
            // A plain Binder with no methods, enough for LocationServiceConnection to keep the
            // service bound.
            return new Binder();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            accuracy = intent.GetIntExtra("XpsAccuracyForAndroid", 100);
            backgroundSync = intent.GetBooleanExtra("XpsBackgroundSync", false);
            // The manager is null only before the first start or after OnDestroy, so repeated
            // start commands update the settings without registering the listener twice.
            if (locationManager == null)
            {
                context = new ServiceContext(this);
                locationManager = (LocationManager)GetSystemService(Context.LocationService);
                foreach (string provider in locationManager.GetProviders(true))
                {
                    // The time interval goes from seconds to the milliseconds Android expects, so
                    // 30 becomes 30000; the distance is in meters.
                    locationManager.RequestLocationUpdates(provider, ServerSettings.XpsSampleIntervalByTime * 1000, ServerSettings.XpsSampleIntervalByDistance, this);
                }
            }
            // Sticky asks Android to restart the service if its process is killed.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            if (locationManager != null)
            {
                locationManager.RemoveUpdates(this);
                locationManager = null;
            }
            base.OnDestroy();
        }

        public void OnLocationChanged(Location location)
        {
            // A fix without accuracy is kept; one reporting 150 m against a limit of 100 is
            // dropped.
            if (location.HasAccuracy && location.Accuracy > accuracy)
                return;

            // The upload starts only after SaveXps reports success, background sync is on and no
            // app screen is in front.
            if (XpsManager.SaveXps(context, location.Altitude, location.Latitude, location.Longitude, true)
                && backgroundSync && !BaseActivity.IsForeground)
            {
                XpsManager.UpdateXpsAsync(context);
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }
    }
}
