using Device;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The phone on the back office's stand-in. The licence check refuses every site log-in, so a
    /// job behind it begins from the state a licensed log-in leaves, prepared here.
    /// </summary>
    public abstract class DeviceTestBase : ServerTestBase
    {
        internal Host host;

        /// <summary>
        /// Signs in as the log-in screen does, takes the log-in's last steps (App.Load) and opens home.
        /// </summary>
        internal string OpenHome(string userName = "officer1", string password = "pass1", int siteId = 1)
        {
            LogIn(userName, password, siteId);
            Global.g_Activity = new ActivityDataSet(context);
            Global.g_ActivityList = null;
            Global.g_Dispatch = new DispatchDataSet();
            AppStateManager.SaveAppState(context);
            host = NewHost(folder);
            return host.Start(typeof(ZALROBEX.Screens.Home.FHome));
        }

        /// <summary>Sends the commands in turn and returns the last screen.</summary>
        internal string Send(params string[] commands)
        {
            string screen = null;
            foreach (string command in commands)
                screen = host.Send(command);
            return screen;
        }

        /// <summary>The phone on a data folder. Its UI thread has only the context its looper gives, not the test framework's.</summary>
        internal static Host NewHost(string dataDirectory, string assetDirectory = null)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            return new Host(typeof(ZALROBEX.Screens.Home.FSplash).Assembly, dataDirectory, null, assetDirectory);
        }

        /// <summary>The server's settings, as name and value pairs.</summary>
        internal void Settings(params string[] settings)
        {
            for (int i = 0; i < settings.Length; i += 2)
                server.Store.Execute("INSERT INTO Settings VALUES (NULL, ?, ?)", settings[i], settings[i + 1]);
        }
    }
}
