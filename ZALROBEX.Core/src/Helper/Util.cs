using System;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;

namespace ZALROBEX.Core.Helper
{
    public class Util
    {
        /// <summary>
        /// True when the dotted version ver is at or above minVer, comparing part by part as
        /// numbers; a missing part counts as 0, so "12.7.246" equals "12.7.246.0". An empty ver is
        /// never at or above anything, and a part that is not a number counts as 0.
        /// </summary>
        public static bool VersionCompare(string ver, string minVer)
        {
            if (string.IsNullOrEmpty(ver))
                return false;
            if (string.IsNullOrEmpty(minVer))
                return true;

            string[] a = ver.Trim().Split('.');
            string[] b = minVer.Trim().Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x = 0, y = 0;
                if (i < a.Length) int.TryParse(a[i], out x);
                if (i < b.Length) int.TryParse(b[i], out y);
                if (x != y)
                    return x > y;
            }
            return true;
        }

        /// <summary>
        /// Hash of the key the running app is signed with: Base64 of the SHA-1 of the entry
        /// assembly's public key, or "" when the app is not signed.
        /// </summary>
        public static string Sig_Hash()
        {
            Assembly app = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            byte[] key = app.GetName().GetPublicKey();
            if (key == null || key.Length == 0)
                return "";
            using (SHA1 sha = SHA1.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(key));
            }
        }

        /// <summary>
        /// Decodes the HTML entities of stored text ("&amp;lt;p&amp;gt;" gives "&lt;p&gt;"); tags
        /// are left for the caller to replace.
        /// </summary>
        public static string GetHTMLPlainText(string html)
        {
            return WebUtility.HtmlDecode(html ?? "");
        }

        /// <summary>
        /// One note line signed with the writer and time, ending in a line break so notes can be
        /// appended one after another: "John Smith (2024-05-01 14:30): Gate locked\n".
        /// </summary>
        public static string GetFormatedNote(string name, string note, DateTime time)
        {
            return string.Format("{0} ({1:yyyy-MM-dd HH:mm}): {2}\n", name, time, note);
        }
    }
}
