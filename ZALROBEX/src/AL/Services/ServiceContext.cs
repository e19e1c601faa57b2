/*
 * A Core-facing context for code running outside a screen. Resource texts go through ResHelper's
 * Core-to-app id map, errors go to LogManager's error log and debug text to D3Log. Each message,
 * warning or error becomes a long toast posted to the main looper, so these methods can be called
 * from background threads such as the sync task.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Widget;

using ZALROBEX.Core.BL;
using ZALROBEX.Core.DM;

namespace ZALROBEX.AL.Services
{
    /// <summary>
    /// The IContext that the app's services hand to Core: texts from the app's resources, logs to
    /// the debug and error logs, and messages as toasts on the main thread, since a service has no
    /// screen for dialogs.
    /// </summary>
    public class ServiceContext : IContext
    {
        readonly Context context;

        public ServiceContext(Context context)
        {
            this.context = context;
        }

        public string GetResourceString(int coreResId, params object[] args)
        {
            string text = context.Resources.GetString(ResHelper.GetStringId(coreResId));
            // Without args the text comes back as is, so braces in it do not make String.Format
            // throw.
            return (args == null || args.Length == 0) ? text : String.Format(text, args);
        }

        public void LogException(Exception ex, string source)
        {
            LogException(ex.ToString(), source);
        }

        public void LogException(string error, string source)
        {
            LogManager.AddErrorLog(this, error, source);
        }

        public void ShowMessage(string message, params object[] args)
        {
            ShowToast(message, args);
        }

        public void ShowMessage(string message, Action action, params object[] args)
        {
            ShowToast(message, args);
            // The action runs right after the toast is queued, without waiting for the toast to
            // show or for any user response.
            if (action != null) action();
        }

        public void ShowWarning(string message, params object[] args)
        {
            ShowToast(message, args);
        }

        public void ShowWarning(int coreResId, params object[] args)
        {
            // The Core text is already formatted here, so ShowToast gets no args and formats
            // nothing again.
            ShowToast(GetResourceString(coreResId, args));
        }

        public void ShowError(string error, params object[] args)
        {
            ShowToast(error, args);
        }

        public void LogDebug(string text)
        {
            D3Log.Debug(text);
        }

        public void LogDebug(string format, params object[] args)
        {
            D3Log.Debug(format, args);
        }

        void ShowToast(string message, params object[] args)
        {
            if (args != null && args.Length > 0) { message = String.Format(message, args); }
            // A toast must be made on a thread with a looper; posting to the main looper lets
            // worker threads call these methods, while the message itself is formatted first on
            // the caller's thread.
            new Handler(Looper.MainLooper).Post(() => Toast.MakeText(context, message, ToastLength.Long).Show());
        }
    }
}
