// Stand-in for the Android platform (Mono.Android): text, button and image widgets that keep their state and raise their events.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

        public virtual string Text
        {
            get { return text; }
            set
            {
                // As on Android, listeners hear every set, also of the same text.
                string old = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannableStringBuilder(text)));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return new Java.Lang.String(Text); }
            set { Text = value == null ? "" : value.ToString(); }
        }

        public string Hint { get; set; }

        /// <summary>A password field (inputType textPassword): the host shows its text as stars.</summary>
        public bool IsPassword { get; set; }

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        public GravityFlags Gravity { get; set; }

        public float TextSize { get; set; } = 14;

        /// <summary>
        /// Until SetTextColor is called this reads as the default Color value, whereas Android
        /// reports the theme's text color.
        /// </summary>
        public Color CurrentTextColor { get; private set; }

        public Typeface Typeface { get; set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string text, BufferType type) { Text = text; }

        public void SetText(Java.Lang.ICharSequence text, BufferType type) { Text = text == null ? "" : text.ToString(); }

        public void SetText(int resid) { Text = Context.Resources.GetString(resid); }

        public void SetTextColor(Color color) { CurrentTextColor = color; }

        /// <summary>
        /// The unit is ignored and the size is kept as given, whereas Android converts it by unit,
        /// so TextSize then reads back in pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }

        /// <summary>
        /// The style is dropped here, while Android applies it and fakes bold or italic when the
        /// typeface lacks them.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }

        /// <summary>
        /// This and the four setters below do nothing here, while Android changes the lines or the
        /// size the view measures to.
        /// </summary>
        public void SetSingleLine(bool singleLine) { }

        public void SetLines(int lines) { }

        public void SetMaxLines(int maxLines) { }

        public void SetHeight(int pixels) { }

        public void SetWidth(int pixels) { }

        public void Append(string text) { Text = Text + text; }

        /// <summary>The keyboard's action key (Done, Search...); false when no listener handled it.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
            if (EditorAction == null) { return false; }
            var e = new EditorActionEventArgs(false, actionCode, null);
            EditorAction(this, e);
            return e.Handled;
        }

        public override string DescribeForHost()
        {
            string shown = IsPassword ? new string('*', Text.Length) : Text;
            if (shown.Length == 0 && !string.IsNullOrEmpty(Hint)) { return "(" + Hint + ")"; }
            return "\"" + shown + "\"";
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; private set; }

            public KeyEvent Event { get; private set; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }

        /// <summary>
        /// This does nothing here, whereas Android moves the cursor to the index; SelectAll below
        /// likewise selects nothing.
        /// </summary>
        public void SetSelection(int index) { }

        public void SelectAll() { }

        public ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }

        public bool LongClickable { get; set; } = true;

        public override string DescribeForHost() { return "[" + base.DescribeForHost() + "]"; }

        public override bool HostTap(string name)
        {
            if (!Enabled) { return false; }
            RequestFocus();
            PerformClick();
            return true;
        }

        public override bool HostType(string name, string text)
        {
            if (!Enabled) { return false; }
            RequestFocus();
            Text = text;
            return true;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }

        public override string DescribeForHost() { return "<" + Text + ">" + (Enabled ? "" : " (disabled)"); }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) { return; }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle() { Checked = !Checked; }

        protected override void OnClick() { Toggle(); }

        public override string DescribeForHost() { return (Checked ? "[x] " : "[ ] ") + Text + (Enabled ? "" : " (disabled)"); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; private set; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void OnClick() { Checked = true; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }

        public Bitmap Bitmap { get; private set; }

        public ScaleType ScaleType { get; private set; }

        /// <summary>A drawable, or an animation (Resource.Animation, an &lt;animation-list&gt;) that can be started.</summary>
        public void SetImageResource(int resId)
        {
            Drawable = Platform.GetResourceName("Animation", resId) != null ? new AnimationDrawable { ResourceId = resId } : new Drawable { ResourceId = resId };
            Bitmap = null;
        }

        public void SetImageBitmap(Bitmap bm) { Bitmap = bm; Drawable = bm == null ? null : new BitmapDrawable(bm); }

        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }

        public void SetScaleType(ScaleType scaleType) { ScaleType = scaleType; }

        public override string DescribeForHost()
        {
            if (Bitmap != null) { return "(image " + Bitmap.Width + "x" + Bitmap.Height + ")"; }
            string name = Drawable == null ? null : Platform.GetResourceName("Drawable", Drawable.ResourceId);
            return name == null ? null : "(image " + name + ")";
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
    }

    public enum ScaleType
    {
        Center,
        CenterCrop,
        CenterInside,
        FitCenter,
        FitXy
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Indeterminate { get; set; } = true;

        public int Progress { get; set; }

        public int Max { get; set; } = 100;

        public override string DescribeForHost() { return "(busy)"; }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast { text = text }; }

        public static Toast MakeText(Context context, int resId, ToastLength duration) { return new Toast { text = context.Resources.GetString(resId) }; }

        public void SetText(string s) { text = s; }

        /// <summary>
        /// Shown toasts only gather in Platform.Toasts and the duration goes unused, while Android
        /// puts the text on screen; Cancel, empty here, hides it there.
        /// </summary>
        public void Show() { lock (Platform.Toasts) { Platform.Toasts.Add(text); } }

        public void Cancel() { }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Orientation Orientation { get; set; }

        public GravityFlags Gravity { get; set; }

        public float WeightSum { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            /// <summary>
            /// Both overloads drop the rule here, whereas Android stores it to place the child
            /// against its parent or siblings.
            /// </summary>
            public void AddRule(LayoutRules verb) { }

            public void AddRule(LayoutRules verb, int anchor) { }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            /// <summary>
            /// The gravity is ignored here, unlike Android, which keeps it for placing the child.
            /// </summary>
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// This returns true without scrolling, whereas Android scrolls to the top or bottom edge.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { return true; }

        /// <summary>
        /// This jumps at once, whereas Android animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) { ScrollTo(x, y); }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
