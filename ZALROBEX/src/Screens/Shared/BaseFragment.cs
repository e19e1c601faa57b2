/*
 * Base fragment for screens hosted in a BaseActivity. It keeps IsChanged, IsCancelled and
 * ForceUpdate flags that UpdateData uses to decide whether to call the OnUpdateData save hook, and
 * offers empty hooks for refresh, focus, removal, NFC, beacons, sync and back presses. NFC control
 * and the EventManager are delegated to the hosting activity, which must be a BaseActivity. The
 * task, dialog, logging and scaling helpers work as in BaseActivity, using the hosting Activity as
 * context and a runInTask flag to post dialogs to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;

using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.Helper;
using ZALROBEX.AL;

namespace ZALROBEX.Screens.Shared
{
    public class BaseFragment : Android.App.Fragment, IContext, IAssetFile
    {
        private RelativeLayout scanPanel;
        private ImageView scanImage;
        private Button cancelButton;

        public virtual bool IsChanged {
            get;
            set;
        }

        public virtual bool IsCancelled
        {
            get;
            set;
        }

        public virtual bool ForceUpdate
        {
            get;
            set;
        }

        public virtual int SectionId
        {
            get
            {
                return 0;
            }
        }

        public CPScanMode ScanMode
        {
            get;
            set;
        }

        public virtual void Refresh()
        {

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Every fragment starts in the default scan mode when created.
            ScanMode = CPScanMode.Default;
        }

        public bool UpdateData()
        {
            // BeforeUpdateData always runs first, even when cancelled; a cancelled fragment then
            // reports success without saving.
            BeforeUpdateData();
            if (!IsCancelled)
            {
                // Saving happens only when something changed or an update is forced; otherwise
                // true is returned without calling OnUpdateData.
                if (IsChanged || ForceUpdate)
                {
                    if (OnUpdateData() != true)
                    {
                        // A failed save leaves IsChanged and ForceUpdate set, so the next
                        // UpdateData tries again; for example, IsChanged true and OnUpdateData
                        // false returns false with IsChanged still true.
                        return false;
                    }
                    IsChanged = false;
                    ForceUpdate = false;
                }
            }
            return true;
        }

        public virtual void BeforeUpdateData()
        {

        }

        public virtual bool OnUpdateData()
        {
            return true;
        }

        public virtual void OnRemove()
        {

        }

        public virtual void OnFocus()
        {

        }

        public virtual void OnNfcDetect(string tagId)
        {

        }
        public virtual void OnBeaconDetect(List<CheckpointCode> codes) { }

        public virtual void OnSyncCompleted()
        {

        }

        public virtual void OnBackPressed()
        {

        }
        
        public EventManager EventManager {
            get
            {
                // The cast throws InvalidCastException when the host is not a BaseActivity, and
                // Activity is null while the fragment is detached.
                return ((BaseActivity)Activity).EventManager;
            }
        }

        public void EnableNfc()
        {
            ((BaseActivity)Activity).EnableNfc();
        }

        public void DisableNfc()
        {
            ((BaseActivity)Activity).DisableNfc();
        }

        public void RunTask(Action action, Action done)
        {
            // Unlike BaseActivity.RunTask, an exception is only logged with no error dialog, and
            // done is then posted to the UI thread in either case.
            System.Threading.Tasks.Task.Run(delegate 
               {
                   runInTask = true;
                   try
                   {
                       action();
                   }
                   catch (Exception ex)
                   {
                       LogException(ex, "RunTask");
                   }
                   // Activity is read on the worker thread once the action ends, so the fragment
                   // needs to be attached at that point.
                   Activity.RunOnUiThread(delegate
                   {
                       runInTask = false;
                       if (done != null) { done(); }
                   });
               });
        }

        public void ShowKeyboard(EditText editText, bool visible)
        {
            // Showing makes an implicit request for the given field; hiding uses that field's
            // window token.
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            Android.OS.IBinder binder = editText.WindowToken;
            if (visible)
            {
                imm.ShowSoftInput(editText, ShowFlags.Implicit);
            }
            else
            {
                imm.HideSoftInputFromWindow(binder, HideSoftInputFlags.None);
            }
        }

        public int ScaleUIValue(int val)
        {
            // Same dp-to-pixel truncation as BaseActivity.ScaleUIValue: 8 at density 2.0 gives 16.
            return (int)(val * Resources.DisplayMetrics.Density);
        }

        public float ScaleFontSize(float fs)
        {
            return (fs * Resources.DisplayMetrics.ScaledDensity);
        }

        public string GetResourceString(int coreResId, params object[] args)
        {
            if (args == null)
            {
                // Null args return the raw string; an empty params array still goes through
                // String.Format.
                return Resources.GetString(ResHelper.GetStringId(coreResId));
            } else {
                return String.Format(Resources.GetString(ResHelper.GetStringId(coreResId)), args);
            }
        }

        public void LogException(Exception ex, string source) {
            LogException(ex.ToString(), source);
        }

        public void LogException(string error, string source) {
            LogManager.AddErrorLog(this,error,source);
        }

        /// <summary>
        /// As in BaseActivity, only one warning dialog is shown at a time; later ShowWarning calls
        /// are dropped until the open one is dismissed.
        /// </summary>
        private bool suppressMessage = false;
        private bool runInTask = false;

        public void ShowWarning(int coreResId, params object[] args)
        {
            if(suppressMessage) { return;}
            suppressMessage = true;
            if (runInTask)
            {
                Activity.RunOnUiThread(delegate
               {
                   MessageBox.Show(Activity, coreResId, () => { suppressMessage = false; }, args);
               });
            }
            else
            {
                MessageBox.Show(Activity, coreResId, () => { suppressMessage = false; }, args);
            }
        }

        public void ShowError(string error, params object[] args)
        {
            if (args != null) { error = String.Format(error, args); }
            // runInTask is true while RunTask's action runs, so the dialog is posted to the UI
            // thread.
            if (runInTask)
            {
                Activity.RunOnUiThread(delegate
          {
              MessageBox.Show(Activity, Resources.GetString(Resource.String.Error), error);
          });
            }
            else
            {
                MessageBox.Show(Activity, Resources.GetString(Resource.String.Error), error);
            }
        }

        public void ShowMessage(string message, params object[] args)
        {
            if (args != null) { message = String.Format(message, args); }
            if (runInTask)
            {
                Activity.RunOnUiThread(delegate
           {
               MessageBox.Show(Activity, message);
           });
            }
            else
            {
                MessageBox.Show(Activity, message);
            }
        }

        public void ShowMessage(string message, Action action, params object[] args)
        {
            if (args != null) { message = String.Format(message, args); }
            if (runInTask)
            {
                Activity.RunOnUiThread(delegate
                {
                    MessageBox.Show(Activity, "", message, action);
                });
            }
            else
            {
                MessageBox.Show(Activity, "", message, action);
            }
        }

        public void ShowWarning(string message, params object[] args)
        {
            if (suppressMessage) { return; }
            suppressMessage = true;
            if (args != null) { message = String.Format(message, args); }
            if (runInTask)
            {
                Activity.RunOnUiThread(delegate
                {
                    MessageBox.Show(Activity, Resources.GetString(Resource.String.Warning), message, () => { suppressMessage = false; });
                });
            }
            else
            {
                MessageBox.Show(Activity, Resources.GetString(Resource.String.Warning), message, () => { suppressMessage = false; });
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

        /* Asset */
        public Stream OpenAssetFile(string fileName)
        {
            // Uses the hosting activity's assets, so the fragment must be attached.
            return Activity.Assets.Open(fileName);
        }
    }
}
