/*
 * Builds Android alert dialogs that back or an outside touch cannot dismiss, so they close only
 * through a button. The Show overloads all end in one Show that wires an OK button to an optional
 * callback, and Confirm adds a Cancel button, reporting the choice as a DialogResult.
 */
using System;

using Android.App;
using Android.Content;

namespace ZALROBEX.AL
{
    /// <summary>
    /// Modal message and confirmation dialogs. The callbacks run when a button is tapped.
    /// </summary>
    public static class MessageBox
    {
        public static void Show(Context context, string message)
        {
            Show(context, "", message, null);
        }

        public static void Show(Context context, string title, string message)
        {
            Show(context, title, message, null);
        }

        public static void Show(Context context, string title, string message, Action onClosed)
        {
            // Show returns at once while the dialog stays open, so code after a call runs before
            // the user answers; only the callback runs after the tap.
            new AlertDialog.Builder(context)
                .SetTitle(title)
                .SetMessage(message)
                .SetCancelable(false)
                .SetPositiveButton(Resource.String.CommonOK, (sender, e) => { if (onClosed != null) onClosed(); })
                .Show();
        }

        /// <summary>
        /// A warning whose text is a Core resource, formatted with args.
        /// </summary>
        public static void Show(Context context, int coreResId, Action onClosed, params object[] args)
        {
            // The Core id is mapped through ResHelper; a Core id with no app string of the same
            // name maps to 0, for which GetString throws Resources.NotFoundException.
            string message = context.Resources.GetString(ResHelper.GetStringId(coreResId));
            // Formatting only when args are given keeps literal braces in a plain message from
            // making String.Format throw.
            if (args != null && args.Length > 0)
            {
                message = String.Format(message, args);
            }
            Show(context, context.Resources.GetString(Resource.String.Warning), message, onClosed);
        }

        public static void Confirm(Context context, string title, string message, Action<DialogResult> onResult)
        {
            // onResult is called with no null check, so every caller must pass one.
            new AlertDialog.Builder(context)
                .SetTitle(title)
                .SetMessage(message)
                .SetCancelable(false)
                .SetPositiveButton(Resource.String.CommonOK, (sender, e) => onResult(DialogResult.OK))
                .SetNegativeButton(Resource.String.CommonCancel, (sender, e) => onResult(DialogResult.Cancel))
                .Show();
        }
    }
}
