/*
 * Base for the scanner popups that sends the scan result out as a broadcast. When the configured
 * action name is not ScanCompleted, the code goes out under the configured extra key as an ordered
 * broadcast limited to this package. Otherwise it goes out as a local broadcast under the key
 * Code. Pressing back reports null.
 */
using Android.App;
using Android.Support.V4.Content;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Scanner
{
    public class ScanActivity : BaseActivity
    {
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            OnScanCompleted(null);
        }

        public void OnScanCompleted(string code)
        {
            var intent = new Android.Content.Intent(ServerSettings.NfcScanActionName);

            // ScanManager.ScanNfc chooses its receiver registration by this same comparison, so
            // the two sides stay matched.
            if (ServerSettings.NfcScanActionName != "ScanCompleted")
            {
                intent.PutExtra(ServerSettings.NfcScanActionIntentString, code);
                intent.SetPackage(PackageName);
                SendOrderedBroadcast(intent, null);
            }
            else
            {
                intent.PutExtra("Code", code);
                LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
            }

        }

    }
}
