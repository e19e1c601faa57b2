/*
 * Shows a half-transparent popup with an animated card image and waits for an NFC tag. NfcManager
 * enables foreground dispatch on resume and disables it on pause, which routes tag intents back to
 * this activity through OnNewIntent. The first tag whose id reads as a non-empty hex string
 * finishes the activity and reports that string through OnScanCompleted. The cancel button reports
 * null.
 */
using System;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using ZALROBEX.Core;

namespace ZALROBEX.AL.Scanner
{
    [Activity]
    public class NfcActivity : ScanActivity
    {
        private RelativeLayout scanPanel;
        private ImageView scanImage;
        private Button cancelButton;
        private NfcManager nfcManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (ServerSettings.DisableScreenShot)
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);

            SetContentView(Resource.Layout.layout_fill);
            scanPanel = FindViewById<RelativeLayout>(Resource.Id.scanPanel);
            scanImage = FindViewById<ImageView>(Resource.Id.scanImage);
            cancelButton = FindViewById<Button>(Resource.Id.buttonSecondaryExpandable);

            scanPanel.RootView.SetBackgroundColor(new Android.Graphics.Color(0, 0, 0, 128));
            scanPanel.Visibility = ViewStates.Visible;

            scanImage.SetImageResource(Resource.Animation.scan_card);
            (scanImage.Drawable as AnimationDrawable).Start();

            nfcManager = new NfcManager(this);

            cancelButton.Click += (sender, args) =>
            {
                Finish();
                OnScanCompleted(null);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();

            // nfcManager is null after a successful read, so a resume during finishing does not
            // enable dispatch again.
            if (nfcManager != null)
            {
                nfcManager.Enable(this);
            }
        }

        protected override void OnPause()
        {
            // Dispatch is disabled before base.OnPause, because Android requires foreground
            // dispatch to be turned off before the activity pauses.
            if (nfcManager != null)
            {
                nfcManager.Disable(this);
            }

            base.OnPause();
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            // An intent without a tag, or a tag without an id, gives null, and the activity keeps
            // waiting for another tag.
            var code = nfcManager.ReadTag(intent);
            if (!String.IsNullOrEmpty(code))
            {
                Finish();
                // Clearing the field makes the following OnPause skip Disable.
                nfcManager = null;
                OnScanCompleted(code);
            }
        }

    }
}
