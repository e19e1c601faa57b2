// Stand-in for the Android platform (Mono.Android): a bundle of named values (fragment arguments, intent extras, saved state).
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Keeps each value as put in a dictionary. A typed get returns the value only when it has that
    /// type; otherwise it returns the given default or the type's default, and GetString likewise
    /// gives null or its default.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle b) { PutAll(b); }

        internal void Put(string key, object value) { values[key] = value; }

        internal object Get(string key) { object v; values.TryGetValue(key, out v); return v; }

        // A value read as another type than it was put gives the default, as on Android.
        T Get<T>(string key, T defaultValue) { object v = Get(key); return v is T ? (T)v : defaultValue; }

        public void PutAll(Bundle bundle) { foreach (var p in bundle.values) { values[p.Key] = p.Value; } }

        public ICollection<string> KeySet() { return values.Keys; }

        public int Size() { return values.Count; }

        public bool ContainsKey(string key) { return values.ContainsKey(key); }

        public void Remove(string key) { values.Remove(key); }

        public void Clear() { values.Clear(); }

        public void PutString(string key, string value) { Put(key, value); }
        public void PutInt(string key, int value) { Put(key, value); }
        public void PutLong(string key, long value) { Put(key, value); }
        public void PutBoolean(string key, bool value) { Put(key, value); }
        public void PutDouble(string key, double value) { Put(key, value); }

        public string GetString(string key) { return Get(key) as string; }
        public string GetString(string key, string defaultValue) { return Get(key) as string ?? defaultValue; }
        public int GetInt(string key) { return Get(key, 0); }
        public int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public long GetLong(string key) { return Get(key, 0L); }
        public long GetLong(string key, long defaultValue) { return Get(key, defaultValue); }
        public bool GetBoolean(string key) { return Get(key, false); }
        public bool GetBoolean(string key, bool defaultValue) { return Get(key, defaultValue); }
        public double GetDouble(string key) { return Get(key, 0.0); }
        public double GetDouble(string key, double defaultValue) { return Get(key, defaultValue); }
    }

    public interface IParcelable
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    public sealed class Parcel : Java.Lang.Object
    {
    }

    [System.Flags]
    public enum ParcelableWriteFlags
    {
        None = 0,
        ReturnValue = 1
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}
