// Stand-in for the Android platform (Mono.Android): the system services a context hands out (one of each per process).
using System.Collections.Generic;

namespace Android.Content
{
    internal static class SystemServices
    {
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

        static SystemServices() { Android.App.Platform.OnReset(() => { lock (services) { services.Clear(); } }); }

        internal static Java.Lang.Object Get(string name, Context context)
        {
            lock (services)
            {
                Java.Lang.Object service;
                if (services.TryGetValue(name, out service)) { return service; }
                switch (name)
                {
                    case Context.NotificationService: service = new Android.App.NotificationManager(); break;
                    case Context.InputMethodService: service = new Android.Views.InputMethods.InputMethodManager(); break;
                    case Context.KeyguardService: service = new Android.App.KeyguardManager(); break;
                    case Context.LayoutInflaterService: return new Android.Views.LayoutInflater(context);
                    case Context.LocationService: service = Android.Locations.LocationManager.Instance; break;
                    case Context.ConnectivityService: service = new Android.Net.ConnectivityManager(); break;
                    case Context.WifiService: service = new Android.Net.Wifi.WifiManager(); break;
                    // Any other service name gives null here, while Android also hands out
                    // services such as the vibrator or the alarm manager.
                    default: return null;
                }
                services[name] = service;
                return service;
            }
        }
    }
}
