// Stand-in for Resco's AdvancedList (Resco.Controls.AdvancedList): a view listing the rows of its data source through row templates, shown and driven through the device host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Views;

namespace Resco.Controls.AdvancedList
{
    public class AdvancedList : View
    {
        private object dataSource;

        public AdvancedList(Context context) : base(context)
        {
            RowTemplates = new TemplateSet();
            StaticHeaderTemplateIndex = -1;
            SelectedIndex = -1;
        }

        public TemplateSet RowTemplates { get; private set; }
        public IDataTemplateSelector ItemTemplateSelector { get; set; }
        public int StaticHeaderTemplateIndex { get; set; }
        public int ScrollIndicatorWidth { get; set; }
        public int SelectedIndex { get; private set; }

        /// <summary>
        /// A list (DataView, List of T): one row each. A new source clears the selection.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                SelectedIndex = -1;
            }
        }

        private IList Rows
        {
            get { return dataSource as IList ?? new object[0]; }
        }

        public event EventHandler<RowClickEventArgs> RowClick;
        public event EventHandler<ListCellEventArgs> CellClick;

        public int AddTemplate(string name, int width, int height)
        {
            return AddTemplate(name, width, height, 0);
        }

        public int AddTemplate(string name, int width, int height, int backColor)
        {
            RowTemplates.Add(new RowTemplate { Name = name, Width = width, Height = height, BackColor = backColor });
            return RowTemplates.Count - 1;
        }

        /// <summary>
        /// Adds a cell to a template. A constant cell shows text as it is; any other shows the row's
        /// field named by text.
        /// </summary>
        public void AddCell(int templateIndex, ListCellKind kind, string name, bool constant, string text, int[] bounds, ListCellAnchor anchor, ListCellStyle style)
        {
            RowTemplates[templateIndex].Cells.Add(new Cell
            {
                Kind = kind,
                Name = name,
                IsConstant = constant,
                Text = text,
                Bounds = bounds,
                Anchor = anchor,
                Style = style
            });
        }

        private int separatorColor, selectedSeparatorColor;

        public void SetSeparatorColors(int color, int selectedColor)
        {
            separatorColor = color;
            selectedSeparatorColor = selectedColor;
        }

        /// <summary>
        /// Scrolls a row into sight. The host's screen lists every row, so each is in sight already.
        /// </summary>
        public void EnsureVisible(int index)
        {
        }

        private RowTemplate TemplateOf(int index)
        {
            if (ItemTemplateSelector != null)
                return ItemTemplateSelector.SelectTemplate(RowTemplates, Rows[index], index == SelectedIndex);
            return RowTemplates.Where((t, i) => i != StaticHeaderTemplateIndex).FirstOrDefault();
        }

        private static string CellText(Cell cell, object row)
        {
            if (cell.IsConstant || row == null)
                return cell.Text;
            PropertyDescriptor property = TypeDescriptor.GetProperties(row)[cell.Text];
            return property == null ? "" : Convert.ToString(property.GetValue(row), CultureInfo.CurrentCulture);
        }

        private static string RowLine(RowTemplate template, object row)
        {
            return template == null ? Convert.ToString(row) : string.Join(" | ", template.Cells.Select(c => CellText(c, row)));
        }

        /// <summary>
        /// The name the host knows the list by: its id's, or "list" for a list made in code.
        /// </summary>
        private string ListName
        {
            get { return HostName ?? "list"; }
        }

        /// <summary>
        /// The list's name (when it has no id), the header, then each row with its index; '*' marks
        /// the selected row.
        /// </summary>
        public override string DescribeForHost()
        {
            var text = new StringBuilder(HostName == null ? ListName : "(list)");
            if (StaticHeaderTemplateIndex >= 0 && StaticHeaderTemplateIndex < RowTemplates.Count)
                text.AppendLine().Append("   " + RowLine(RowTemplates[StaticHeaderTemplateIndex], null));
            for (int i = 0; i < Rows.Count; i++)
                text.AppendLine().Append((i == SelectedIndex ? "*" : " ") + i + " " + RowLine(TemplateOf(i), Rows[i]));
            return text.ToString();
        }

        /// <summary>
        /// The list's name (a row tap), or the name of a cell in its templates (a tap on that cell).
        /// </summary>
        public override bool HostHas(string name)
        {
            return name == ListName || RowTemplates.Any(t => t.Cells.Any(c => c.Name == name));
        }

        /// <summary>
        /// "pick list N": row N becomes the selected row, then RowClick. "pick CELL N": the same row,
        /// then CellClick for its cell of that name.
        /// </summary>
        public override bool HostPick(string name, int index)
        {
            if (index < 0 || index >= Rows.Count)
                return false;
            if (name == ListName)
            {
                SelectedIndex = index;
                RowClick?.Invoke(this, new RowClickEventArgs(index));
                return true;
            }
            RowTemplate template = TemplateOf(index);
            Cell cell = template == null ? null : template.Cells.FirstOrDefault(c => c.Name == name);
            if (cell == null)
                return false;
            SelectedIndex = index;
            CellClick?.Invoke(this, new ListCellEventArgs(cell));
            return true;
        }
    }

    public interface IDataTemplateSelector
    {
        RowTemplate SelectTemplate(TemplateSet templates, object item, bool forSelectedState);
    }

    public class TemplateSet : List<RowTemplate>
    {
    }

    public class RowTemplate
    {
        public RowTemplate()
        {
            Cells = new List<Cell>();
        }

        internal string Name;
        internal int Width;
        internal int Height;
        internal List<Cell> Cells;
        public int BackColor { get; set; }
        public int ForeColor { get; set; }
    }

    public class Cell
    {
        public string Name { get; internal set; }
        internal ListCellKind Kind;
        internal bool IsConstant;
        internal string Text;
        internal int[] Bounds;
        internal ListCellAnchor Anchor;
        internal ListCellStyle Style;
    }

    public class ListCellStyle
    {
        public int ForeColor { get; set; }
        public int BackColor { get; set; }
        public int BorderColor { get; set; }
        public ListCellBorder Border { get; set; }
        public float FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
        public ContentAlignment VerticalAlignment { get; set; }
        public ContentAlignment HorizontalAlignment { get; set; }
    }

    public enum ListCellKind
    {
        Label,
        AbsoluteText
    }

    public enum ListCellAnchor
    {
        none,
        Left,
        TopLeft
    }

    [Flags]
    public enum ListCellBorder
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        All = Left | Top | Right | Bottom
    }

    public class RowClickEventArgs : EventArgs
    {
        public RowClickEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; private set; }
    }

    public class ListCellEventArgs : EventArgs
    {
        public ListCellEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }
    }

    public class ButtonClickEventArgs : EventArgs
    {
    }
}
