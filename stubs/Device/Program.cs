// Stand-in for the phone (stubs/Device): the console program that loads the app, starts it and takes commands, one a line.
using System;
using System.IO;
using System.Reflection;

namespace Device
{
    public static class Program
    {
        const string Usage = "usage: Device [--app ZALROBEX.dll] [--data DIR] [--resources DIR] [--assets DIR] [--log]";

        public static int Main(string[] args)
        {
            string app = null, data = null, resources = null, assets = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--app": app = args[++i]; break;
                    case "--data": data = args[++i]; break;
                    case "--resources": resources = args[++i]; break;
                    case "--assets": assets = args[++i]; break;
                    case "--log": Android.Util.Log.Echo = true; break;
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }
            Assembly assembly;
            try { assembly = app != null ? Assembly.LoadFrom(app) : Assembly.Load("ZALROBEX"); }
            catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException)
            {
                Console.Error.WriteLine("cannot load the app: " + e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var host = new Host(assembly, data, resources, assets);
            Console.WriteLine(host.Start());
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) { continue; }
                string screen = host.Send(line);
                if (host.Quit) { break; }
                Console.WriteLine();
                Console.WriteLine(screen);
            }
            return 0;
        }
    }
}
