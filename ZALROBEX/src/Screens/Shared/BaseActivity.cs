/*
 * Base Android activity that initializes the app layer on create, can own an EventManager and an
 * NfcManager, and counts started activities so the location service starts when the app enters the
 * foreground and stops when it leaves. Subclasses opt in through AllowEventManager,
 * AllowNfcManager and LayoutView, and receive callbacks such as OnNfcDetect and OnGlobalLayout.
 * RunTask runs work on a thread-pool task and sets runInTask, which the Show* methods read to move
 * dialogs onto the UI thread. As the event manager's delegate it posts or cancels notifications
 * and recolors the action bar from the dispatch and post-order flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.App;
using Android.Support.V4.App;

using ZALROBEX;
using ZALROBEX.AL;
using ZALROBEX.AL.Scanner;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.Helper;
using ZALROBEX.AL.Services;

using TortaDor;

namespace ZALROBEX.Screens.Shared
{
    public class BaseActivity : Activity, ViewTreeObserver.IOnGlobalLayoutListener, IAssetFile, IContext, IEventManagerDelegate
    {
        /// <summary>
        /// Static and shared by every BaseActivity: true between any instance's OnResume and
        /// OnPause.
        /// </summary>
        public static bool IsForeground = false;
        /// <summary>
        /// Counts started BaseActivity instances; OnStart and OnStop move it and detect the change
        /// from zero to one and from one to zero.
        /// </summary>
        private static int activityCounter = 0;
        private const int REQUEST_ENABLE_BLUETOOTH = 123321;

        /// <summary>
        /// Created only in OnCreate when the subclass allows NFC and the server scan mode is NFC;
        /// it stays null otherwise, and every NFC method checks for null.
        /// </summary>
        private NfcManager nfcManager;

        public EventManager EventManager { get; set; }

        public BaseActivity() { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ZALROBEX.AL.App.Init(this);
            // This activity is passed both as the context and as the delegate argument, which is
            // why it implements IEventManagerDelegate.
            if (AllowEventManager)
            {
                EventManager = EventManager.GetInstance(this, this);
            }
            if (AllowNfcManager)
            {
                if (ServerSettings.NfcScanMode == (int)CPScanMode.NFC)
                {
                    nfcManager = new NfcManager(this);
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The global-layout listener is added on resume and removed in OnPause, so
            // OnGlobalLayout only fires while the activity is in front and LayoutView is non-null.
            IsForeground = true;
            if (LayoutView != null)
            {
                LayoutView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            }
            // Start runs on every resume, matching the Stop in OnPause; StartEventManager is
            // virtual, so subclasses can change or skip it.
            StartEventManager();
        }

        protected override void OnPause()
        {
            IsForeground = false;
            // The event manager is stopped before base.OnPause, and the layout listener is removed
            // after it.
            if (EventManager != null)
            {
                EventManager.Stop();
            }
            base.OnPause();
            if (LayoutView != null)
            {
                LayoutView.ViewTreeObserver.RemoveGlobalOnLayoutListener(this);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Post-increment: only the first started activity sees 0. Android starts the next
            // activity before stopping the previous one, so switching screens keeps the count
            // above zero.
            if (activityCounter++ == 0)
            {
                // application started
                OnEnterForeground();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Pre-decrement: only the activity whose stop brings the count to 0 reports the app as
            // backgrounded.
            if (--activityCounter == 0)
            {
                // application minimized
                OnEnterBackground();
            }
        }

        public virtual void OnEnterForeground() {
            if (LocationServiceManager.Current != null) {
                LocationServiceManager.Current.StartService();
            }
        }

        public virtual void OnEnterBackground() { 
            // Location tracking keeps running in the background when
            // ServerSettings.XpsBackgroundEnabled is set.
            if (LocationServiceManager.Current != null && !ServerSettings.XpsBackgroundEnabled) {
                LocationServiceManager.Current.StopService();
            }
        }

        protected override void OnDestroy()
        {
            // Close, unlike the Stop in OnPause, is only called when the activity is destroyed.
            if (EventManager != null)
            {
                EventManager.Close();
            }
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Without an NfcManager nothing is done with the intent; with one, only non-empty tag
            // ids reach OnNfcDetect.
            if (nfcManager != null)
            {
                string tagId = nfcManager.ReadTag(intent);
                if (!string.IsNullOrEmpty(tagId))
                {
                    OnNfcDetect(tagId);
                }
            }
        }

        public virtual void StartEventManager()
        {
            if (EventManager != null)
            {
                EventManager.Start();
            }
        }

        /// <summary>
        /// Default does nothing; subclasses override it to react to a scanned NFC tag id.
        /// </summary>
        public virtual void OnNfcDetect(string tagId)
        {

        }

        public void EnableNfc()
        {
            if (nfcManager != null)
            {
                nfcManager.Enable(this);
            }
        }

        public void DisableNfc()
        {
            if (nfcManager != null)
            {
                nfcManager.Disable(this);
            }
        }

        public virtual void OnSyncCompleted() {

        }

        /// <summary>
        /// These defaults are false and null, so a subclass gets no event manager, NFC or layout
        /// listener unless it overrides them.
        /// </summary>
        public virtual bool AllowEventManager
        {
            get { return false; }
        }

        public virtual bool AllowNfcManager
        {
            get { return false; }
        }

        public virtual View LayoutView
        {
            get { return null; }
        }

        /// <summary>
        /// Override to add extras to the intent that StartActivityWithData builds, before it is
        /// started.
        /// </summary>
        protected virtual void PutData(Intent intent)
        {

        }

        public bool IsKeyboardVisible
        {
            // Treats the keyboard as shown when the root view is more than 100 raw pixels taller
            // than LayoutView; for example 1920 minus 1100 is 820, giving true. False when
            // LayoutView is null.
            get { return LayoutView != null && (LayoutView.RootView.Height - LayoutView.Height > 100);
            }
        }

        public int ScaleUIValue(int val)
        {
            // Converts dp to pixels and truncates: 3 at density 1.5 gives 4.5, returned as 4.
            return (int)(val * Resources.DisplayMetrics.Density);
        }

        public float ScaleFontSize(float fs)
        {
            // ScaledDensity includes the user's font-size setting as well as screen density.
            return (fs * Resources.DisplayMetrics.ScaledDensity);
        }

        public void HideKeyboard(IBinder binder)
        {
            InputMethodManager mgr = (InputMethodManager)GetSystemService(Context.InputMethodService);
            mgr.HideSoftInputFromWindow(binder, HideSoftInputFlags.None);
        }

        public void StartActivityWithData(System.Type type)
        {
            Intent intent = new Intent(this, type);
            PutData(intent);
            StartActivity(intent);
        }

        public void RunTask(Action action, Action done)
        {
            // The action runs on a thread-pool thread; through the finally block, done always runs
            // afterwards on the UI thread, whether the action succeeded or threw.
            System.Threading.Tasks.Task.Run(delegate
               {
                   // runInTask is set here on the worker and cleared on the UI thread, so Show*
                   // calls made from the action are posted to the UI thread.
                   runInTask = true;
                   try
                   {
                       action();
                   }
                   catch (Exception ex)
                   {
                       LogException(ex, "RunTask");
                       // Null args leave the exception message unformatted, so braces in it are
                       // not treated as placeholders.
                       ShowError(ex.Message, null);
                   }
                   finally
                   {
                       this.RunOnUiThread(delegate
                       {
                           runInTask = false;
                           if (done != null) { done(); }
                       });
                   }
               });
        }

        public void SetActionBarBack(bool hasDispatchEvent, bool hasPostOrderEvent) {
            // Picks one of four action-bar backgrounds from the two flags; both false selects the
            // all-events drawable. Nothing happens without an action bar.
            if (ActionBar != null) {
                if (hasDispatchEvent && hasPostOrderEvent) {
                    ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_highlighted));
                } else if (hasDispatchEvent) {
                    ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_dispatch));
                } else if (hasPostOrderEvent) {
                    ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_postorder));
                } else {
                    ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_allevents));
                }
            }
        }

        public virtual void OnGlobalLayout() {
        }

        public Stream OpenAssetFile(string fileName)
        {
            return Assets.Open(fileName);
        }

        public string GetResourceString(int coreResId, params object[] args) {
            // Core resource ids go through ResHelper.GetStringId to get the Android id. Null args
            // return the raw string; calling with no args passes an empty array, not null, so
            // String.Format still runs.
            if (args == null) {
                return Resources.GetString(ResHelper.GetStringId(coreResId));
            }  else {
                return String.Format(Resources.GetString(ResHelper.GetStringId(coreResId)), args);
            }
        }

        public void LogException(Exception ex, string source) {
            // ToString includes the stack trace, so the full exception text is logged.
            LogException(ex.ToString(), source);
        }

        public void LogException(string error, string source) {
            LogManager.AddErrorLog(this, error,source);
        }

        /// <summary>
        /// suppressMessage allows at most one warning dialog at a time: each ShowWarning sets it
        /// and the dialog's callback clears it, and warnings arriving meanwhile are dropped.
        /// ShowError and ShowMessage ignore it.
        /// </summary>
        private bool suppressMessage = false;
        private bool runInTask = false;

        public void ShowWarning(int coreResId, params object[] args)
        {
            if (suppressMessage) { return; }
            suppressMessage = true;
            // Inside RunTask this runs on a worker thread, so the dialog is posted to the UI
            // thread.
            if (runInTask)
            {
                this.RunOnUiThread(delegate
                {
                    MessageBox.Show(this, coreResId, () => { suppressMessage = false; }, args);
                });
            }
            else
            {
                MessageBox.Show(this, coreResId, () => { suppressMessage = false; }, args);
            }
        }

        public void ShowError(string error, params object[] args) {
            if (args != null) { error = String.Format(error, args); }
            if (runInTask)
            {
                this.RunOnUiThread(delegate
                {
                    MessageBox.Show(this, this.Resources.GetString(Resource.String.Error), error);
                });
            }
            else
            {
                MessageBox.Show(this, this.Resources.GetString(Resource.String.Error), error);
            }
        }

        public void ShowMessage(string message,params object[] args) {
            if (args != null) { message = String.Format(message, args); }
            if (runInTask)
            {
                this.RunOnUiThread(delegate
                {
                    MessageBox.Show(this, message);
                });
            } else {
                MessageBox.Show(this, message);
            }
        }

        public void ShowMessage(string message, Action action, params object[] args) {
            if (args != null) { message = String.Format(message, args); }
            if (runInTask)
            {
                this.RunOnUiThread(delegate
                {
                    // Empty title; the action is handed to the dialog as its callback.
                    MessageBox.Show(this, "", message, action);
                });
            }
            else
            {
                MessageBox.Show(this,"",message, action);
            }
        }

        public void ShowWarning(string message,params object[] args)
        {
            if (suppressMessage) { return; }
            suppressMessage = true;
            if (args != null) { message = String.Format(message, args); }
            if (runInTask)
            {
                this.RunOnUiThread(delegate
                {
                    MessageBox.Show(this, Resources.GetString(Resource.String.Warning), message, () => { suppressMessage = false; });
                });
            }
            else
            {
                MessageBox.Show(this, this.Resources.GetString(Resource.String.Warning), message, () => { suppressMessage = false; });
            }
        }

        public void LogDebug(string text)
        {
            D3Log.Debug(text);
        }

        public void LogDebug(string format,params object[] args)
        {
            D3Log.Debug(format,args);
        }

        /// <summary>
        /// One fixed notification id, so each notification posted by EventUpdated replaces the
        /// previous one.
        /// </summary>
        private const int TimerIntervalNotificationId = 1000;
        private const string TAG = "PushSharp-GCM";

        public void EventUpdated(bool hasDispatchEvent, bool hasPostOrderEvent)
        {
            // All three event callbacks do their work through RunOnUiThread.
            RunOnUiThread(delegate
            {
                NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(this, ZALROBEX.Screens.Home.FHome.CHANNEL_ID);
                notificationBuilder.SetAutoCancel(true);
                notificationBuilder.SetLights(Android.Graphics.Color.Blue.ToArgb(), 500, 500);
                // allow multi-line notification
                notificationBuilder.SetStyle(new NotificationCompat.InboxStyle());

               if (ServerSettings.DspNotification_Vibrate)
                {
                     // Vibrate
                    List<long> vibrations = new List<long>();
                    // Adds DspVibrationTime pairs of 500 ms; Android reads the pattern as off, on,
                    // off, on, so 3 gives six entries and three 500 ms buzzes over three seconds.
                    // Zero or less leaves the list empty, and no vibration is set.
                    for (int i = 0; i < ServerSettings.DspVibrationTime; i++)
                    {
                        vibrations.Add(500);
                        vibrations.Add(500);
                    }
                    if (vibrations.Count>0)
                    {
                        notificationBuilder.SetVibrate(vibrations.ToArray());
                    }
                }
                if (ServerSettings.DspNotification_Sound)
                {
                    // Sound
                    Android.Net.Uri notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                    // Falls back from the default notification sound to the alarm, then to the
                    // ringtone; if all are null, null is passed to SetSound.
                    if (notificationSound == null)
                    {
                        notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Alarm);
                        if (notificationSound == null)
                        {
                            notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Ringtone);
                        }
                    }
                    notificationBuilder.SetSound(notificationSound);
                }
                // Notifications are only posted and the action bar only recolored when the icon
                // setting is on; otherwise the builder with its sound and vibration is never used.
                if (ServerSettings.DspNotification_Icon)
                {
                    // action bar
                    SetActionBarBack(hasDispatchEvent, hasPostOrderEvent);
                    NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                    if (hasDispatchEvent && hasPostOrderEvent)
                    {
                        notificationBuilder.SetContentTitle(Resources.GetString(Resource.String.Message_NewDispatchEvent));
                        notificationBuilder.SetContentText(Resources.GetString(Resource.String.Message_NewPostorderEvent));
                        notificationBuilder.SetSmallIcon(Resource.Drawable.icon);
                        notificationManager.Notify(TimerIntervalNotificationId, notificationBuilder.Build());
                    } else if (hasDispatchEvent) {
                        notificationBuilder.SetContentTitle(Resources.GetString(Resource.String.Message_NewDispatchEvents));
                        notificationBuilder.SetContentText(Resources.GetString(Resource.String.Message_ArrivedSoon));
                        notificationBuilder.SetSmallIcon(Resource.Drawable.icon);
                        notificationManager.Notify(TimerIntervalNotificationId, notificationBuilder.Build());
                    }  else if(hasPostOrderEvent) {
                        notificationBuilder.SetContentTitle(Resources.GetString(Resource.String.Message_NewPostorderEvents));
                        notificationBuilder.SetContentText(Resources.GetString(Resource.String.Message_NewPostorderEvent));
                        notificationBuilder.SetSmallIcon(Resource.Drawable.icon);
                        notificationManager.Notify(TimerIntervalNotificationId, notificationBuilder.Build());
                    } else {
                        // No pending events: CancelAll clears every notification this app has
                        // posted, not only this id.
                        notificationManager.CancelAll();
                    }
               }
           });
        }

        public void EventHighlight(bool hasDispatchEvent, bool hasPostOrderEvent)
        {
            RunOnUiThread(delegate
            {
                // Only recolors the action bar; no notification is posted.
                SetActionBarBack(hasDispatchEvent, hasPostOrderEvent);
            });
        }

        public void EventReset()
        {
            RunOnUiThread(delegate
            {
                // False, false selects the all-events background, and all of the app's
                // notifications are removed.
                SetActionBarBack(false, false);
                NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                notificationManager.CancelAll();
            });
        }
    }
}
