// Stand-in for the Android platform (Mono.Android): dialogs, kept in Platform.Dialogs while shown so the host can show them and tap their buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Imitates Android's dialogs. Show adds a dialog to Platform.Dialogs and Dismiss removes it,
    /// so membership in that list decides IsShowing. The host taps buttons and list items through
    /// Click and PickItem.
    /// </summary>
    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; private set; }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal bool cancelable = true;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; private set; }

        public string Title { get; protected set; }

        public View View { get; protected set; }

        public bool IsShowing { get { return Platform.Dialogs.Contains(this); } }

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public void SetTitle(string title) { Title = title; }

        public void SetTitle(int titleId) { Title = Context.Resources.GetString(titleId); }

        public void SetContentView(View view) { View = view; }

        public void SetContentView(int layoutResID) { View = LayoutInflater.From(Context).Inflate(layoutResID, null); }

        public T FindViewById<T>(int id) where T : View { return View == null ? null : View.FindViewById<T>(id); }

        public void SetCancelable(bool flag) { cancelable = flag; }

        /// <summary>
        /// The argument is ignored here. Android then cancels the dialog on a touch outside it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public virtual void Show()
        {
            if (!IsShowing) { Platform.Dialogs.Add(this); }
        }

        public virtual void Dismiss()
        {
            if (!Platform.Dialogs.Remove(this)) { return; }
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public void Hide() { Platform.Dialogs.Remove(this); }

        /// <summary>The text the host shows for the dialog (title, message, items, buttons).</summary>
        public virtual string DescribeForHost() { return Title; }
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
        string[] items;
        EventHandler<DialogClickEventArgs> itemHandler;

        protected AlertDialog(Context context) : base(context) { }

        public string Message { get; private set; }

        public void SetMessage(string message) { Message = message; }

        public void SetView(View view) { View = view; }

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Positive, text, handler); }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[(DialogButtonType)whichButton] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
        }

        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Negative, text, handler); }

        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Neutral, text, handler); }

        /// <summary>The buttons shown: which button and its text.</summary>
        public IDictionary<DialogButtonType, string> Buttons { get { return buttons.ToDictionary(b => b.Key, b => b.Value.Key); } }

        public IList<string> Items { get { return items ?? new string[0]; } }

        /// <summary>A tap on a button: its listener runs, then the dialog closes.</summary>
        public void Click(DialogButtonType which)
        {
            KeyValuePair<string, EventHandler<DialogClickEventArgs>> b;
            if (!buttons.TryGetValue(which, out b)) { throw new ArgumentException("the dialog has no " + which + " button"); }
            b.Value?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
        }

        /// <summary>A tap on list item N: its listener runs, then the dialog closes.</summary>
        public void PickItem(int index)
        {
            if (index < 0 || index >= Items.Count) { throw new ArgumentOutOfRangeException("index", "the dialog has " + Items.Count + " items"); }
            itemHandler?.Invoke(this, new DialogClickEventArgs(index));
            Dismiss();
        }

        public override string DescribeForHost()
        {
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(Title)) { lines.Add(Title); }
            if (!string.IsNullOrEmpty(Message)) { lines.Add(Message); }
            for (int i = 0; i < Items.Count; i++) { lines.Add("[" + i + "] " + Items[i]); }
            if (buttons.Count > 0) { lines.Add(string.Join("  ", buttons.OrderBy(b => -(int)b.Key).Select(b => "<" + b.Key.ToString().ToLowerInvariant() + ": " + b.Value.Key + ">"))); }
            return string.Join("\n", lines);
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Context Context { get { return dialog.Context; } }

            string Text(int id) { return dialog.Context.Resources.GetString(id); }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int titleId) { return SetTitle(Text(titleId)); }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetMessage(int messageId) { return SetMessage(Text(messageId)); }
            /// <summary>
            /// The icon is ignored, unlike Android, which shows it next to the title.
            /// </summary>
            public Builder SetIcon(int iconId) { return this; }
            public Builder SetView(View view) { dialog.View = view; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Positive, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(Text(textId), handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Negative, text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(Text(textId), handler); }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Neutral, text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNeutralButton(Text(textId), handler); }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.items = items; dialog.itemHandler = handler; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { dialog.CancelEvent += (s, e) => listener.OnCancel(dialog); return this; }

            public AlertDialog Create() { return dialog; }

            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }

        public static ProgressDialog Show(Context context, string title, string message)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.cancelable = false;
            dialog.Show();
            return dialog;
        }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            ProgressDialog dialog = Show(context, title, message);
            dialog.Indeterminate = indeterminate;
            return dialog;
        }

        public override string DescribeForHost() { return "(busy) " + base.DescribeForHost(); }
    }
}
