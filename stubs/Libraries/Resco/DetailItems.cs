// Stand-in for Resco's DetailView items (Resco.Controls.DetailView, Resco.Controls.DateTimePicker): label, text, combo, date, link, check box and number rows.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Resco.Controls.DateTimePicker;
using Rectangle = System.Drawing.Rectangle;

namespace Resco.Controls.DetailView
{
    public class DetailItem
    {
        public enum ItemLabelPosition
        {
            Left,
            Top,
            None,
            InsideCell
        }

        private object value;

        public DetailItem()
        {
            LabelPosition = ItemLabelPosition.Left;
            LabelAutoWidth = true;
            IsEnabled = true;
            Visible = true;
        }

        public DetailItem(string label) : this()
        {
            Label = label;
        }

        public string Name { get; set; }
        public string Label { get; set; }
        public bool IsEnabled { get; set; }
        public bool Visible { get; set; }
        public DetailView Parent { get; internal set; }
        public DetailViewItemStyle ItemStyle { get; set; }
        public ContentAlignment LabelAlignment { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public ItemLabelPosition LabelPosition { get; set; }
        public bool LabelAutoWidth { get; set; }
        public bool LabelAutoHeight { get; set; }
        public int LabelWidth { get; set; }
        public int LabelHeight { get; set; }
        public int LabelForeColor { get; set; }
        public int LabelBackColor { get; set; }
        public int TextForeColor { get; set; }
        public FontStyle LabelFontStyle { get; set; }

        /// <summary>
        /// Setting a different value raises Changed and the view's ItemChanged, and marks the view dirty.
        /// </summary>
        public virtual object Value
        {
            get { return value; }
            set
            {
                if (Equals(this.value, value))
                    return;
                this.value = value;
                OnChanged();
            }
        }

        public virtual string Text
        {
            get { return Convert.ToString(Value, CultureInfo.CurrentCulture) ?? ""; }
            set { Value = value; }
        }

        public event EventHandler Changed;
        public event EventHandler Clicked;

        protected void OnChanged()
        {
            // The view is dirty before Changed runs, so a handler that saves on a change (FAM_General's type) sees it.
            if (Parent != null)
                Parent.IsDirty = true;
            Changed?.Invoke(this, EventArgs.Empty);
            Parent?.OnItemChanged(this);
        }

        private int RowWidth
        {
            get
            {
                if (Parent == null)
                    return 0;
                return Parent.Width > 0 ? Parent.Width : Parent.Context.Resources.DisplayMetrics.WidthPixels;
            }
        }

        private int RowHeight
        {
            get
            {
                var style = ItemStyle ?? Parent?.ItemStyle;
                return style != null ? style.Height : 0;
            }
        }

        protected virtual Rectangle GetLabelBounds()
        {
            switch (LabelPosition)
            {
                case ItemLabelPosition.None:
                    return Rectangle.Empty;
                case ItemLabelPosition.Top:
                    return new Rectangle(0, 0, RowWidth, LabelAutoHeight ? RowHeight / 2 : LabelHeight);
                case ItemLabelPosition.InsideCell:
                    return new Rectangle(0, 0, RowWidth, RowHeight);
                default:
                    return new Rectangle(0, 0, LabelAutoWidth ? RowWidth / 2 : LabelWidth, RowHeight);
            }
        }

        /// <summary>
        /// The part of the row that shows the value and takes input: what the label leaves.
        /// </summary>
        protected virtual Rectangle GetActivePartBounds()
        {
            Rectangle label = GetLabelBounds();
            if (LabelPosition == ItemLabelPosition.Top)
                return new Rectangle(0, label.Height, RowWidth, Math.Max(RowHeight - label.Height, 0));
            if (LabelPosition == ItemLabelPosition.Left)
                return new Rectangle(label.Width, 0, Math.Max(RowWidth - label.Width, 0), RowHeight);
            return new Rectangle(0, 0, RowWidth, RowHeight);
        }

        /// <summary>
        /// Draws nothing: the host shows the item as the text line Describe gives.
        /// </summary>
        public virtual void Draw(Canvas canvas, Rectangle rect, Paint paint)
        {
        }

        /// <summary>
        /// The value as the host shows it: plain text; an input field in [ ], a link in &lt; &gt;, choices in { }.
        /// </summary>
        internal virtual string Shown()
        {
            return string.IsNullOrEmpty(Text) ? "" : "\"" + Text + "\"";
        }

        /// <summary>
        /// One line for the host's screen: name, label, and the value when the row has room for one.
        /// A value row with neither name nor label is named by its place in the view, "#index".
        /// </summary>
        internal string DescribeForHost(int index)
        {
            string line = string.IsNullOrEmpty(Name) ? "" : Name + "  ";
            if (LabelPosition != ItemLabelPosition.None && !string.IsNullOrEmpty(Label))
                line += Label + " ";
            if (GetActivePartBounds().Width > 0)
                line += (line.Length == 0 ? "#" + index + "  " : "") + Shown();
            return line.TrimEnd() + (IsEnabled ? "" : " (disabled)");
        }

        /// <summary>
        /// A tap on the row raises Clicked.
        /// </summary>
        internal virtual void Tap()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        internal virtual bool Type(string text)
        {
            return false;
        }

        internal virtual bool Pick(int index)
        {
            return false;
        }
    }

    public class DetailItemTextBox : DetailItem
    {
        public DetailItemTextBox()
        {
        }

        public DetailItemTextBox(string label) : base(label)
        {
        }

        public bool Multiline { get; set; }
        public bool MultilineAutoheight { get; set; }
        public int MaxLength { get; set; }
        public ContentAlignment LineAlignment { get; set; }

        internal override string Shown()
        {
            return "[\"" + Text + "\"]";
        }

        internal override bool Type(string text)
        {
            if (MaxLength > 0 && text.Length > MaxLength)
                text = text.Substring(0, MaxLength);
            Text = text;
            return true;
        }
    }

    public class DetailItemNumeric : DetailItem
    {
        public bool IsNullable { get; set; }
        public string NoneText { get; set; }

        public override string Text
        {
            get { return Value == null ? (NoneText ?? "") : base.Text; }
            set { base.Text = value; }
        }

        internal override string Shown()
        {
            return "[" + Text + "]";
        }

        /// <summary>
        /// Takes a number, or nothing when the item is nullable.
        /// </summary>
        internal override bool Type(string text)
        {
            if (string.IsNullOrEmpty(text) && IsNullable)
            {
                Value = null;
                return true;
            }
            decimal number;
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
                return false;
            Value = text;
            return true;
        }
    }

    public class DetailItemComboBox : DetailItem
    {
        private object dataSource;
        private int selectedIndex = -1;

        public DetailItemComboBox(string label) : base(label)
        {
        }

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }

        /// <summary>
        /// A list (DataView, List of T): its rows are the choices. A new source clears the selection.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                selectedIndex = -1;
            }
        }

        private IList Choices
        {
            get { return dataSource as IList ?? new object[0]; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= Choices.Count)
                    value = -1;
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                OnChanged();
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex == -1 ? null : Choices[selectedIndex]; }
        }

        private static object Member(object choice, string member)
        {
            if (choice == null || string.IsNullOrEmpty(member))
                return choice;
            // Member names are matched ignoring case, as data binding does ("EntityID" binds AssetSource.EntityId).
            PropertyDescriptor property = TypeDescriptor.GetProperties(choice).Find(member, true);
            return property != null ? property.GetValue(choice) : null;
        }

        private string Display(object choice)
        {
            return Convert.ToString(Member(choice, DisplayMember), CultureInfo.CurrentCulture) ?? "";
        }

        /// <summary>
        /// The ValueMember of the selected row; setting it selects the first row that has it.
        /// </summary>
        public override object Value
        {
            get { return Member(SelectedItem, ValueMember); }
            set
            {
                string wanted = Convert.ToString(value, CultureInfo.InvariantCulture);
                SelectedIndex = Choices.Cast<object>().ToList().FindIndex(c =>
                    Convert.ToString(Member(c, ValueMember), CultureInfo.InvariantCulture) == wanted);
            }
        }

        /// <summary>
        /// The shown text of the selected row; setting it selects the first row shown with that text.
        /// </summary>
        public override string Text
        {
            get { return selectedIndex == -1 ? "" : Display(SelectedItem); }
            set { SelectedIndex = Choices.Cast<object>().ToList().FindIndex(c => Display(c) == value); }
        }

        internal override string Shown()
        {
            return "{" + string.Join(", ", Choices.Cast<object>().Select((c, i) => (i == selectedIndex ? "*" : "") + i + "=" + Display(c))) + "}";
        }

        internal override bool Pick(int index)
        {
            if (index < 0 || index >= Choices.Count)
                return false;
            SelectedIndex = index;
            return true;
        }
    }

    public class DetailItemDateTime : DetailItem
    {
        public DetailItemDateTime(string label) : base(label)
        {
            TimeIncrement = 1;
        }

        public string Format { get; set; }
        public int TimeIncrement { get; set; }

        /// <summary>
        /// Which part the picker sets: the date, the time, or (default) both.
        /// </summary>
        public Parts Parts { get; set; }

        /// <summary>
        /// The value as a date; DateTime.MinValue when there is none.
        /// </summary>
        public DateTime DateTime
        {
            get { return Value == null ? DateTime.MinValue : Convert.ToDateTime(Value); }
            set { Value = value; }
        }

        public override string Text
        {
            get { return Value == null ? "" : DateTime.ToString(Format, CultureInfo.CurrentCulture); }
            set { Type(value); }
        }

        internal override string Shown()
        {
            return "[" + Text + "]";
        }

        /// <summary>
        /// Takes text in the item's Format (or any form DateTime.Parse reads) and sets the parts the
        /// picker sets, with the minutes stepped down to TimeIncrement.
        /// </summary>
        internal override bool Type(string text)
        {
            DateTime picked;
            if (!DateTime.TryParseExact(text, Format, CultureInfo.CurrentCulture, DateTimeStyles.None, out picked)
                && !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out picked))
                return false;
            DateTime current = Value == null ? DateTime.Today : DateTime;
            if (Parts == Parts.Date)
                picked = picked.Date + current.TimeOfDay;
            else if (Parts == Parts.Time)
                picked = current.Date + picked.TimeOfDay;
            if (TimeIncrement > 1)
                picked = picked.AddMinutes(-(picked.Minute % TimeIncrement));
            DateTime = picked;
            return true;
        }
    }

    public class DetailItemLink : DetailItem
    {
        public DetailItemLink(string label) : base(label)
        {
        }

        internal override string Shown()
        {
            return "<" + Text + ">";
        }
    }

    public class DetailItemCheckBox : DetailItem
    {
        public enum CheckboxState
        {
            OnBeginCheck
        }

        public DetailItemCheckBox(Context context)
        {
            Value = false;
        }

        public CheckboxState CheckState { get; set; }

        public bool Checked
        {
            get { return Convert.ToBoolean(Value); }
            set { Value = value; }
        }

        /// <summary>
        /// The caption beside the box; the box's state is Checked.
        /// </summary>
        public override string Text { get; set; }

        internal override string Shown()
        {
            return (Checked ? "[x] " : "[ ] ") + Text;
        }

        /// <summary>
        /// A tap turns the box over, then raises Clicked.
        /// </summary>
        internal override void Tap()
        {
            Checked = !Checked;
            base.Tap();
        }
    }
}

namespace Resco.Controls.DateTimePicker
{
    public enum Parts
    {
        Date = 1,
        Time = 2
    }
}
