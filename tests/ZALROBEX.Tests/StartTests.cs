using System;
using System.IO;
using Xunit;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The program as the phone starts it: the device host loads the app and opens its first screen.
    /// </summary>
    public class StartTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "zalrobex-device-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void FirstStartOnAnEmptyDataFolderShowsSetUp()
        {
            // A new process: nothing is loaded yet.
            ZALROBEX.Core.Global.AppState = null;
            ZALROBEX.Core.Global.g_InitialInfo = null;
            Device.Host host = DeviceTestBase.NewHost(folder);
            string screen = host.Start();
            Assert.StartsWith("== FSetup ", screen);
            Assert.Contains("nextButton: <Next>", screen);
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch { }
        }
    }
}
