/*
 * Starts the three kinds of scans and hands each result to an IScanListener. Barcode scans run
 * through ZXing's MobileBarcodeScanner with a custom overlay. For NFC and beacon scans, the code
 * registers a ScannerReceiver, starts a scanner activity, and blocks a background task on the
 * receiver until a broadcast arrives; it then unregisters the receiver. For NFC, the configured
 * action name chooses between an external scanner reached through global broadcasts and
 * NfcActivity reached through a local broadcast. When a broadcast arrives, the receiver releases
 * the waiting task, reads the code from the extra that matches the action and calls the listener.
 */
using Android.App;
using ZALROBEX.Core;
using ZXing;
using ZXing.Mobile;
using System.Threading.Tasks;
using Android.Content;
using ZALROBEX.Screens.Shared;
using Android.Views;
using Android.Widget;
using System;
using Android.Runtime;
using Android.Support.V4.Content;

namespace ZALROBEX.AL.Scanner
{


    [Android.App.ServiceAttribute(DirectBootAware = true, Exported = false, Enabled = true)]
    public class ScanManager
    {

        /// <summary>
        /// Holds the most recent NFC receiver; each ScanNfc call replaces it.
        /// </summary>
        public static ScannerReceiver receiver;

        public static void ScanBarcode(Activity context, IScanListener listener)
        {
            var scanner = new MobileBarcodeScanner(context);
            scanner.UseCustomOverlay = true;

            var view = LayoutInflater.FromContext(context).Inflate(Resource.Layout.scan_backward, null);
            var help = view.FindViewById<Button>(Resource.Id.help);
            scanner.CustomOverlay = view;	
            // The overlay's help button toggles the torch.
            help.Click += (sender, e) => {
                scanner.ToggleTorch();	
            };
            scanner.Scan().ContinueWith(t =>
            {
                // Cancelled, faulted or empty scans never reach the listener; a text result is
                // delivered on the UI thread.
                if (t.Status == TaskStatus.RanToCompletion && t.Result != null && !string.IsNullOrEmpty(t.Result.Text))
                {
                    context.RunOnUiThread(() => listener.OnScan(t.Result.Text));
                }
            });

        }

        public static void ScanNfc(Activity context, IScanListener listener)
        {
            receiver = new ScannerReceiver(listener);
            var nfcReceiver = receiver;
            // Any action name other than ScanCompleted means an external scanner app.
            var externalScanner = ServerSettings.NfcScanActionName != "ScanCompleted";
            var filter = new IntentFilter(ServerSettings.NfcScanActionName);
            // A high priority places this receiver early in the delivery order of ordered
            // broadcasts.
            filter.Priority = 1000;
            if (externalScanner)
            {
                filter.AddAction(ServerSettings.NfcScanActionName);
                context.RegisterReceiver(nfcReceiver, filter);
            }
            else
                LocalBroadcastManager.GetInstance(context).RegisterReceiver(nfcReceiver, filter);

            // The wait runs off the UI thread because WaitOne blocks until the receiver gets a
            // broadcast.
            Task.Factory.StartNew(() =>
            {
                if (externalScanner)
                {
                    var aIntent = new Intent(ServerSettings.NfcScanActionName);
                    // Launches whichever activity handles the configured action.
                    context.StartActivity(aIntent);
                }
                else
                {
                    var intent = new Intent(context, typeof(NfcActivity));
                    context.StartActivity(intent);
                }

                // The receiver stays registered until it has seen one broadcast.
                nfcReceiver.WaitOne();
                if (externalScanner)
                    context.UnregisterReceiver(nfcReceiver);
                else
                    LocalBroadcastManager.GetInstance(context).UnregisterReceiver(nfcReceiver);
            });
        }

        public static void ScanBeacon(Activity context, IScanListener listener, bool showAllBeacons)
        {
            // Listens only for the local ScanCompleted action.
            var receiver = new ScannerReceiver(listener);
            var filter = new IntentFilter(ScannerReceiver.ScanCompleted);
            filter.Priority = 1000;
            LocalBroadcastManager.GetInstance(context).RegisterReceiver(receiver, filter);
            Task.Factory.StartNew(() =>
            {
                var intent = new Intent(context, typeof(BeaconActivity));
                intent.PutExtra("ShowAllBeacons", showAllBeacons);
                context.StartActivity(intent);

                receiver.WaitOne();
                LocalBroadcastManager.GetInstance(context).UnregisterReceiver(receiver);
            });
        }


    }

    /// <summary>
    /// Forwards one scan result to a listener and signals a ManualResetEvent that the scan task
    /// waits on; once set, the event stays set.
    /// </summary>
    public class ScannerReceiver : BroadcastReceiver
    {

        public const string ScanCompleted = "ScanCompleted";
        private IScanListener scanListener;
        private System.Threading.ManualResetEvent resetEvent;

        public ScannerReceiver(IScanListener scanListener)
        {
            resetEvent = new System.Threading.ManualResetEvent(false);
            this.scanListener = scanListener;
        }

        public void WaitOne()
        {
            resetEvent.WaitOne();
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // An intent without an action is ignored apart from aborting it if it is ordered.
            if (intent != null && intent.Action != null)
            {
                // The waiting task is released before the listener runs.
                resetEvent.Set();
                Action deliver = () =>
                {
                    string code = String.Empty;
                    // A code from an external scanner sits under the configured extra key; a local
                    // result sits under Code.
                    if (intent.Action != null && intent.Action == ServerSettings.NfcScanActionName && intent.Action != ScanCompleted)
                        code = intent.GetStringExtra(ServerSettings.NfcScanActionIntentString);
                    else
                        code = intent.GetStringExtra("Code");
                    scanListener.OnScan(code);
                };

                // When the given context is an Activity, the listener runs on that activity's UI
                // thread; otherwise it runs directly.
                var activity = context as Activity;
                if (activity != null)
                    activity.RunOnUiThread(deliver);
                else
                    deliver();

                // Aborting an ordered broadcast keeps receivers with lower priority from getting
                // the same code.
                if (IsOrderedBroadcast)
                    InvokeAbortBroadcast();
            }

            if (IsOrderedBroadcast)
                InvokeAbortBroadcast();
        }
    }
}
