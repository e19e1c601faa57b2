using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The least IContext the core's managers need: it records warnings and debug lines, and
    /// gives each test its own data folder.
    /// </summary>
    public class TestContext : IContext
    {
        public readonly List<string> Warnings = new List<string>();
        public readonly List<string> Log = new List<string>();
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "zalrobex-tests", Guid.NewGuid().ToString("N"));

        public TestContext()
        {
            Directory.CreateDirectory(DataPath);
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string GetResourceString(int coreResId, params object[] args)
        {
            return coreResId.ToString();
        }

        public void LogException(Exception ex, string source)
        {
            Log.Add(source + ": " + ex.Message);
        }

        public void LogException(string error, string source)
        {
            Log.Add(source + ": " + error);
        }

        public void ShowMessage(string message, params object[] args)
        {
            Warnings.Add(string.Format(message, args));
        }

        public void ShowMessage(string message, Action action, params object[] args)
        {
            Warnings.Add(string.Format(message, args));
        }

        public void ShowWarning(string message, params object[] args)
        {
            Warnings.Add(string.Format(message, args));
        }

        public void ShowWarning(int coreResId, params object[] args)
        {
            Warnings.Add(coreResId.ToString());
        }

        public void ShowError(string error, params object[] args)
        {
            Warnings.Add(string.Format(error, args));
        }

        public void LogDebug(string text)
        {
            Log.Add(text);
        }

        public void LogDebug(string format, params object[] args)
        {
            Log.Add(string.Format(format, args));
        }
    }
}
