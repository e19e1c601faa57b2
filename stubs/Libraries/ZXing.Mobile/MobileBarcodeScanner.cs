// Stand-in for ZXing.Net.Mobile's scanner (ZXing.Mobile): a scanning screen whose camera is the device host; the barcode the host shows it (Phone.BarcodeScanned) is read with ZXing.Net.
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZXing.Common;
using ZXing.QrCode;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        private readonly Context context;
        private bool torch;

        public MobileBarcodeScanner(Context context)
        {
            this.context = context;
        }

        public bool UseCustomOverlay { get; set; }
        public View CustomOverlay { get; set; }

        public void ToggleTorch()
        {
            torch = !torch;
        }

        /// <summary>
        /// Opens the scanning screen (the custom overlay, if asked for). The result is the barcode read,
        /// or null when the user goes back.
        /// </summary>
        public Task<Result> Scan()
        {
            var result = new TaskCompletionSource<Result>();
            ScannerActivity.Next = new ScannerActivity.Request { Result = result, Overlay = UseCustomOverlay ? CustomOverlay : null };
            context.StartActivity(new Intent(context, typeof(ScannerActivity)));
            return result.Task;
        }

        /// <summary>
        /// The scanning screen: shows the overlay; back closes it with no result.
        /// </summary>
        internal class ScannerActivity : Activity
        {
            internal class Request
            {
                public TaskCompletionSource<Result> Result;
                public View Overlay;
            }

            internal static Request Next;
            private Request request;

            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                request = Next;
                Next = null;
                SetContentView(request.Overlay ?? new TextView(this) { Text = "Scanning: hold a barcode to the camera" });
                Phone.BarcodeScanned += Read;
            }

            /// <summary>
            /// The camera sees a QR code of this text: ZXing reads it from the frame, and the screen
            /// closes with what it read.
            /// </summary>
            private void Read(string text)
            {
                BitMatrix code = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 200, 200);
                var frame = new byte[code.Width * code.Height];
                for (int y = 0; y < code.Height; y++)
                    for (int x = 0; x < code.Width; x++)
                        frame[y * code.Width + x] = code[x, y] ? (byte)0 : (byte)255;
                Result read = new BarcodeReaderGeneric().Decode(frame, code.Width, code.Height, RGBLuminanceSource.BitmapFormat.Gray8);
                if (read != null)
                    Close(read);
            }

            public override void OnBackPressed()
            {
                Close(null);
            }

            protected override void OnDestroy()
            {
                Phone.BarcodeScanned -= Read;
                base.OnDestroy();
            }

            private void Close(Result result)
            {
                Phone.BarcodeScanned -= Read;
                Finish();
                request.Result.TrySetResult(result);
            }
        }
    }
}
