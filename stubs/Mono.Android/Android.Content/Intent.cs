// Stand-in for the Android platform (Mono.Android): intents, intent filters and broadcast receivers.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        readonly Bundle extras = new Bundle();

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Intent(Context packageContext, Type type) { ComponentType = type; }

        /// <summary>The screen or service class the intent names (null for an implicit intent).</summary>
        public Type ComponentType { get; set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Package { get; private set; }

        public ActivityFlags Flags { get; set; }

        /// <summary>
        /// Never null here, even when nothing was put. Android's Intent.getExtras returns null for
        /// an intent without extras.
        /// </summary>
        public Bundle Extras { get { return extras; } }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent SetPackage(string packageName) { Package = packageName; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, string value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, long value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, double value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { extras.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { extras.Put(name, value); return this; }
        public Intent PutExtras(Bundle bundle) { extras.PutAll(bundle); return this; }

        public bool HasExtra(string name) { return extras.ContainsKey(name); }

        public string GetStringExtra(string name) { return extras.GetString(name); }
        public int GetIntExtra(string name, int defaultValue) { return extras.GetInt(name, defaultValue); }
        public long GetLongExtra(string name, long defaultValue) { return extras.GetLong(name, defaultValue); }
        public bool GetBooleanExtra(string name, bool defaultValue) { return extras.GetBoolean(name, defaultValue); }
        public double GetDoubleExtra(string name, double defaultValue) { return extras.GetDouble(name, defaultValue); }
        public byte[] GetByteArrayExtra(string name) { return extras.Get(name) as byte[]; }
        public IParcelable GetParcelableExtra(string name) { return extras.Get(name) as IParcelable; }

        public override string ToString()
        {
            // The cmp part shows only the class's short name, where Android's Intent.toString
            // shows the package and class.
            return "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (ComponentType != null ? "cmp=" + ComponentType.Name + " " : "") + "}";
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ClearTask = 0x00008000
    }

    public enum IntentFilterPriority
    {
        LowPriority = -1000,
        HighPriority = 1000
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action) { actions.Add(action); }

        public int Priority { get; set; }

        public void AddAction(string action) { actions.Add(action); }

        /// <summary>
        /// Matching looks only at the action, and an intent with a null action never matches.
        /// </summary>
        internal bool Matches(Intent intent) { return intent.Action != null && actions.Contains(intent.Action); }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        internal Context context;
        internal bool ordered, aborted;

        public abstract void OnReceive(Context context, Intent intent);

        public bool IsOrderedBroadcast { get { return ordered; } }

        public void InvokeAbortBroadcast() { aborted = true; }
    }
}
