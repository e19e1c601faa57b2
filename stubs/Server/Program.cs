// Stands in for the back office's services: the console program that starts them.
using System;
using System.IO;
using System.Threading;

namespace BackOffice
{
    /// <summary>
    /// ZALROBEX.Server.exe --port 8085 --data stubs/Server/SampleData
    /// Without --data the SampleData folder beside the program is used. Ctrl+C stops it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8085;
            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = Convert.ToInt32(args[i + 1]);
                else if (args[i] == "--data")
                    dataDir = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: ZALROBEX.Server.exe [--port N] [--data DIR]");
                    return 1;
                }
            }

            Server server = new Server();
            server.Start(port, dataDir);
            Console.WriteLine("Admin service: {0}", server.AdminServiceUrl);
            Console.WriteLine("Data service:  {0}", server.DataServiceUrl);
            Console.WriteLine("Data: {0}", Path.GetFullPath(dataDir));

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
