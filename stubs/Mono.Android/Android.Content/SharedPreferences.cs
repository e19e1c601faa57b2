// Stand-in for the Android platform (Mono.Android): shared preferences, kept as Android does in shared_prefs/NAME.xml under the app's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Android.App;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();

        static SharedPreferences() { Platform.OnReset(() => { lock (open) { open.Clear(); } }); }
        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static SharedPreferences Open(string name)
        {
            string path = Path.Combine(Platform.DataDirectory, "shared_prefs", name + ".xml");
            lock (open)
            {
                SharedPreferences prefs;
                if (!open.TryGetValue(path, out prefs)) { open[path] = prefs = new SharedPreferences(path); }
                return prefs;
            }
        }

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) { return; }
            var doc = new XmlDocument();
            doc.Load(path);
            // Only string, boolean, int, long and float elements are read. Any other element, such
            // as a string set, is skipped silently here.
            foreach (XmlElement e in System.Linq.Enumerable.OfType<XmlElement>(doc.DocumentElement.ChildNodes))
            {
                string key = e.GetAttribute("name"), v = e.GetAttribute("value");
                switch (e.Name)
                {
                    case "string": values[key] = e.InnerText; break;
                    case "boolean": values[key] = bool.Parse(v); break;
                    case "int": values[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "long": values[key] = long.Parse(v, CultureInfo.InvariantCulture); break;
                    case "float": values[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
                }
            }
        }

        public IDictionary<string, object> All { get { lock (values) { return new Dictionary<string, object>(values); } } }

        public bool Contains(string key) { lock (values) { return values.ContainsKey(key); } }

        T Get<T>(string key, T defValue)
        {
            object v;
            lock (values) { if (!values.TryGetValue(key, out v)) { return defValue; } }
            if (!(v is T)) { throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name); }
            return (T)v;
        }

        public string GetString(string key, string defValue) { return Get(key, defValue); }
        public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
        public int GetInt(string key, int defValue) { return Get(key, defValue); }
        public long GetLong(string key, long defValue) { return Get(key, defValue); }
        public float GetFloat(string key, float defValue) { return Get(key, defValue); }

        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        void Save()
        {
            var doc = new XmlDocument();
            XmlElement map = doc.CreateElement("map");
            doc.AppendChild(map);
            lock (values)
            {
                foreach (var p in values)
                {
                    string kind = p.Value is string ? "string" : p.Value is bool ? "boolean" : p.Value is int ? "int" : p.Value is long ? "long" : "float";
                    XmlElement e = doc.CreateElement(kind);
                    e.SetAttribute("name", p.Key);
                    if (p.Value is string) { e.InnerText = (string)p.Value; }
                    else { e.SetAttribute("value", Convert.ToString(p.Value, CultureInfo.InvariantCulture).ToLowerInvariant()); }
                    map.AppendChild(e);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            doc.Save(path);
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }

            public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
            public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
            public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
            public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
            public ISharedPreferencesEditor Remove(string key) { return Put(key, null); }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            public bool Commit()
            {
                lock (prefs.values)
                {
                    if (clear) { prefs.values.Clear(); }
                    foreach (var p in changes)
                    {
                        if (p.Value == null) { prefs.values.Remove(p.Key); } else { prefs.values[p.Key] = p.Value; }
                    }
                }
                // Any exception from Save reaches the caller, whereas Android's commit returns
                // false when the write fails. The in-memory values are already changed by this
                // point.
                prefs.Save();
                return true;
            }

            /// <summary>
            /// Unlike Android, where apply writes to disk in the background, this runs Commit at
            /// once and writes the file on the calling thread.
            /// </summary>
            public void Apply() { Commit(); }
        }
    }
}
