/*
 * Wraps the device's default NFC adapter for a single activity. Enable turns on foreground
 * dispatch of tag-discovered intents back to that same activity, and Disable turns it off. The
 * enabled flag keeps either call from being applied twice in a row. ReadTag turns a received tag's
 * id into an uppercase hex string.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using System.Text;
using ZALROBEX.Core;
using ZALROBEX.Screens.Shared;

namespace ZALROBEX.AL.Scanner
{
    [Android.App.ServiceAttribute(DirectBootAware = true, Exported = false, Enabled = true)]
    public class NfcManager
    {
        private NfcAdapter adapter;
        private bool enabled;

        public NfcManager(Activity context)
        {
            // Null when the device has no NFC adapter; Enable and Disable then do nothing.
            adapter = NfcAdapter.GetDefaultAdapter(context);
            enabled = false;
        }

        public void Enable(Activity context)
        {
            // Dispatch is enabled only while BaseActivity reports that the app is in the
            // foreground.
            if (adapter != null && !enabled && BaseActivity.IsForeground)
            {
                var filter = new IntentFilter(NfcAdapter.ActionTagDiscovered);
                var filters = new[] { filter };
                // SingleTop delivers the tag intent to the running activity through OnNewIntent
                // instead of starting a new copy of it.
                var intent = new Intent(context, context.GetType()).AddFlags(ActivityFlags.SingleTop);
                // Mutable lets the system add the tag extras to the intent it delivers.
                var pintent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.Mutable);
                adapter.EnableForegroundDispatch(context, pintent, filters, null);
                enabled = true;
            }
        }

        public void Disable(Activity context)
        {
            if (adapter != null && enabled)
            {
                adapter.DisableForegroundDispatch(context);
                enabled = false;
            }
        }

        public string ReadTag(Intent intent)
        {
            var tag = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag;
            if (tag != null)
            {
                var payLoad = tag.GetId();
                if (payLoad != null)
                {
                    var builder = new StringBuilder();
                    // Each byte becomes two uppercase hex digits, so the id bytes 0x04 and 0xA1
                    // give 04A1.
                    foreach (var x in payLoad)
                    {
                        builder.Append(x.ToString("X2"));
                    }

                    return builder.ToString();
                }
            }

            return null;
        }
    }
}
