/*
 * Runs LocationService as both a started and a bound service through the application context.
 * StartService sets serviceStarted at once, then starts and binds the service on a thread-pool
 * task, passing two location settings as extras. StopService stops the service, unbinds the stored
 * connection and clears the flag so that a later start works again. Current is a settable static
 * slot for a shared instance.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Services
{
    public class LocationServiceManager
    {
        public static LocationServiceManager Current { get; set; }

        protected LocationServiceConnection locationServiceConnection;
        protected bool serviceStarted;

        public LocationServiceManager()
        {
        }

        public void StartService()
        {
            // The flag is set before the task runs, so a second call returns at once instead of
            // starting another task.
            if (serviceStarted)
                return;

            serviceStarted = true;

            // Errors inside the task are logged and not rethrown.
            Task.Run(() =>
            {
                try
                {
                    D3Log.Debug("location service: start service");
                    var intent = new Intent(Android.App.Application.Context, typeof(LocationService));
                    intent.PutExtra("XpsAccuracyForAndroid", ServerSettings.XpsAccuracyForAndroid);
                    intent.PutExtra("XpsBackgroundSync", ServerSettings.XpsBackgroundSync);

                    Android.App.Application.Context.StartService(intent);
                    // The connection is kept so that StopService can unbind it.
                    locationServiceConnection = new LocationServiceConnection(null);
                    Android.App.Application.Context.BindService(intent, locationServiceConnection, Bind.AutoCreate);
                    D3Log.Debug("location service: service started");
                }
                catch (Exception exp)
                {
                    D3Log.Debug(exp.ToString());
                }
            });
        }

        public void StopService()
        {
            if (serviceStarted)
            {
                D3Log.Debug("location service: stop service");
                Android.App.Application.Context.StopService(new Intent(Android.App.Application.Context, typeof(LocationService)));

                // Null when StopService runs before the task has created the connection.
                if (locationServiceConnection != null)
                {
                    try
                    {
                        // Unbind errors are only logged, so the connection and flag are still
                        // reset.
                        Android.App.Application.Context.UnbindService(locationServiceConnection);
                    }
                    catch (Exception exp)
                    {
                        D3Log.Debug(exp.ToString());
                    }
                    locationServiceConnection = null;
                }
                serviceStarted = false;
            }
        }
    }
}
