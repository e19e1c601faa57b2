// Stand-in for Xamarin.Essentials' SecureStorage (the phone's key store): the values are kept in
// SecureStorage.xml in the app's data folder (the Android stand-in's Platform.DataDirectory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object sync = new object();

        static string FilePath
        {
            get
            {
                return Path.Combine(Android.App.Platform.DataDirectory, "SecureStorage.xml");
            }
        }

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return XDocument.Load(FilePath).Root.Elements("Item")
                .ToDictionary(e => (string)e.Attribute("Key"), e => (string)e.Attribute("Value"));
        }

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // The values are written to the file unencrypted, unlike Xamarin.Essentials, which
            // encrypts them with a key from the Android key store.
            new XDocument(new XElement("SecureStorage",
                values.Select(v => new XElement("Item", new XAttribute("Key", v.Key), new XAttribute("Value", v.Value ?? "")))))
                .Save(FilePath);
        }

        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            lock (sync)
            {
                string value;
                return Task.FromResult(Load().TryGetValue(key, out value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (sync)
            {
                var values = Load();
                // A null value is stored and reads back as an empty string after the next Load,
                // unlike Xamarin.Essentials, which throws ArgumentNullException.
                values[key] = value;
                Save(values);
                return Task.CompletedTask;
            }
        }

        public static bool Remove(string key)
        {
            lock (sync)
            {
                var values = Load();
                if (!values.Remove(key))
                    return false;
                Save(values);
                return true;
            }
        }
    }
}
