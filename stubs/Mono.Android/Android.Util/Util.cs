// Stand-in for the Android platform (Mono.Android): display metrics, logging, sparse arrays, layout attributes.
using System;
using System.Collections.Generic;

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        // A 1080x1920 phone at density 3, as many are.
        public float Density { get; set; } = 3f;
        public float ScaledDensity { get; set; } = 3f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public int DensityDpi { get; set; } = 480;
    }

    public static class Log
    {
        /// <summary>Log lines go to standard error when set (the host turns it on with a flag).</summary>
        public static bool Echo { get; set; }

        static int Write(string level, string tag, string msg)
        {
            if (Echo) { Console.Error.WriteLine(level + "/" + tag + ": " + msg); }
            // Android's Log methods return the number of bytes written; these always return 0.
            return 0;
        }

        public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
        public static int Debug(string tag, string format, params object[] args) { return Write("D", tag, string.Format(format, args)); }
        public static int Info(string tag, string msg) { return Write("I", tag, msg); }
        public static int Info(string tag, string format, params object[] args) { return Write("I", tag, string.Format(format, args)); }
        public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
        public static int Warn(string tag, string format, params object[] args) { return Write("W", tag, string.Format(format, args)); }
        public static int Error(string tag, string msg) { return Write("E", tag, msg); }
        public static int Error(string tag, string format, params object[] args) { return Write("E", tag, string.Format(format, args)); }
    }

    public class SparseArray : Java.Lang.Object
    {
        internal readonly SortedDictionary<int, object> items = new SortedDictionary<int, object>();

        public void Put(int key, Java.Lang.Object value) { items[key] = value; }

        public Java.Lang.Object Get(int key) { object v; return items.TryGetValue(key, out v) ? (Java.Lang.Object)v : null; }

        public void Remove(int key) { items.Remove(key); }

        public int Size() { return items.Count; }
    }

    public class SparseArray<E> : SparseArray
    {
        public void Put(int key, E value) { items[key] = value; }

        public new E Get(int key) { object v; return items.TryGetValue(key, out v) ? (E)v : default(E); }
    }

    /// <summary>The attributes of a layout element, as a custom view's (Context, IAttributeSet) constructor gets them.</summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }
}
