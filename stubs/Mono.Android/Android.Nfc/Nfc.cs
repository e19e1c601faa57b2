// Stand-in for the Android platform (Mono.Android): the NFC reader, which reads the tags the host holds to it (Phone.ScanNfc).
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Nfc
{
    public class NfcAdapter : Java.Lang.Object
    {
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";
        public const string ExtraTag = "android.nfc.extra.TAG";
        public const string ExtraId = "android.nfc.extra.ID";

        static NfcAdapter adapter = new NfcAdapter();

        static NfcAdapter() { Platform.OnReset(() => adapter = new NfcAdapter()); }
        Activity foreground;
        PendingIntent intent;

        /// <summary>Whether the phone has an NFC reader (the host may turn it off).</summary>
        public static bool Present { get; set; } = true;

        public bool IsEnabled { get; set; } = true;

        public static NfcAdapter GetDefaultAdapter(Context context) { return Present ? adapter : null; }

        /// <summary>
        /// The filters and tech lists are ignored, so every tag reaches the screen, while Android
        /// delivers only the tags they match.
        /// </summary>
        public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists)
        {
            foreground = activity;
            this.intent = intent;
        }

        public void DisableForegroundDispatch(Activity activity)
        {
            if (foreground == activity) { foreground = null; }
        }

        /// <summary>A tag comes near: the screen with foreground dispatch on gets it as a new intent (paused, OnNewIntent, resumed).</summary>
        internal static bool Discover(string hexId)
        {
            Activity target = adapter.foreground;
            if (!Present || !adapter.IsEnabled || target == null || target.IsFinishing) { return false; }
            byte[] id = Enumerable.Range(0, hexId.Length / 2).Select(i => Convert.ToByte(hexId.Substring(i * 2, 2), 16)).ToArray();
            var tagIntent = new Intent(ActionTagDiscovered) { ComponentType = adapter.intent?.Intent?.ComponentType ?? target.GetType() };
            tagIntent.PutExtra(ExtraTag, new Tag(id));
            tagIntent.PutExtra(ExtraId, id);
            new Handler().Post(() => Platform.DeliverNewIntent(target, tagIntent));
            return true;
        }
    }

    public class Tag : Java.Lang.Object, IParcelable
    {
        readonly byte[] id;

        public Tag(byte[] id) { this.id = id; }

        public byte[] GetId() { return id; }

        public string[] GetTechList() { return new[] { "android.nfc.tech.NfcA" }; }

        public int DescribeContents() { return 0; }

        /// <summary>
        /// Nothing is written, so a tag passed through a parcel keeps no id, while Android's tag
        /// writes its id and technologies.
        /// </summary>
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) { }
    }
}
