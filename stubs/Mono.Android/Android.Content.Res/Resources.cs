// Stand-in for the Android platform (Mono.Android): the app's resources, read from its Resources and Assets folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Android.App;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        Dictionary<string, string> strings;
        readonly DisplayMetrics metrics = new DisplayMetrics();

        public DisplayMetrics DisplayMetrics { get { return metrics; } }

        public string GetString(int id)
        {
            string name = Platform.GetResourceName("String", id);
            string value;
            if (name == null || !Strings.TryGetValue(name, out value)) { throw new NotFoundException("String resource ID #0x" + id.ToString("x")); }
            return value;
        }

        public string GetText(int id) { return GetString(id); }

        /// <summary>A string by name ("@string/x" in layouts and menus), or null.</summary>
        internal string GetStringByName(string name)
        {
            string value;
            return Strings.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Unlike Android, which throws Resources.NotFoundException for an unknown ID, this stub
        /// never checks the ID and always returns a new Drawable that only records it.
        /// </summary>
        public Drawable GetDrawable(int id) { return new Drawable { ResourceId = id }; }

        /// <summary>
        /// Always returns 0, whatever the ID. Android returns the resource's color value, or throws
        /// NotFoundException for an unknown ID.
        /// </summary>
        public int GetColor(int id) { return 0; }

        Dictionary<string, string> Strings
        {
            get
            {
                if (strings == null)
                {
                    var table = new Dictionary<string, string>();
                    // Only the unqualified values folder is read, so locale or configuration
                    // variants such as values-fr are never chosen, unlike Android.
                    string dir = Platform.ResourceDirectory == null ? null : Path.Combine(Platform.ResourceDirectory, "values");
                    if (dir != null && Directory.Exists(dir))
                    {
                        foreach (string file in Directory.GetFiles(dir, "*.xml"))
                        {
                            var doc = new XmlDocument();
                            doc.Load(file);
                            foreach (XmlElement e in doc.GetElementsByTagName("string")) { table[e.GetAttribute("name")] = Unescape(e.InnerText); }
                        }
                    }
                    strings = table;
                }
                return strings;
            }
        }

        // Android's string rules: \n, \t, \', \", \\, \uXXXX; quotes keep spaces, else runs of space become one.
        static string Unescape(string raw)
        {
            var sb = new StringBuilder();
            bool quoted = false, space = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char n = raw[++i];
                    if (n == 'n') { sb.Append('\n'); }
                    else if (n == 't') { sb.Append('\t'); }
                    else if (n == 'u' && i + 4 < raw.Length) { sb.Append((char)Convert.ToInt32(raw.Substring(i + 1, 4), 16)); i += 4; }
                    else { sb.Append(n); }
                    space = false;
                }
                else if (c == '"') { quoted = !quoted; }
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (!space) { sb.Append(' '); }
                    space = true;
                }
                else { sb.Append(c); space = false; }
            }
            // Spaces at either end are trimmed even if quotes kept them, so "\" a \"" gives "a"
            // where Android keeps " a ".
            return sb.ToString().Trim(' ');
        }

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            string dir = Platform.AssetDirectory;
            string path = dir == null ? null : Path.Combine(dir, fileName);
            if (path == null || !File.Exists(path)) { throw new Java.IO.FileNotFoundException(fileName); }
            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            string dir = Platform.AssetDirectory == null ? null : Path.Combine(Platform.AssetDirectory, path);
            if (dir == null || !Directory.Exists(dir)) { return new string[0]; }
            var names = new List<string>();
            foreach (string entry in Directory.GetFileSystemEntries(dir)) { names.Add(Path.GetFileName(entry)); }
            return names.ToArray();
        }
    }
}
