// Stand-in for Resco's DetailView (Resco.Controls.DetailView): a view holding a column of items (label + value), shown and driven through the device host.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Views;

namespace Resco.Controls.DetailView
{
    public class DetailView : View
    {
        private int[] groups = new int[0];

        public DetailView(Context context) : base(context)
        {
            Items = new DetailItemCollection(this);
        }

        public DetailItemCollection Items { get; private set; }
        public DetailViewItemStyle ItemStyle { get; set; }
        public object DataSource { get; set; }
        public bool IsDirty { get; set; }
        public int GroupDividerHeight { get; set; }
        public int SeparatorColor { get; set; }
        public int ScrollIndicatorWidth { get; set; }

        public event EventHandler<DetailViewItemChangedArgs> ItemChanged;

        public void AddItem(DetailItem item)
        {
            Items.Add(item);
        }

        public void AddItem(DetailItem item, DetailViewItemStyle style)
        {
            if (style != null)
                item.ItemStyle = style;
            Items.Add(item);
        }

        /// <summary>
        /// Splits the items, in order, into groups of the given sizes; a divider goes between groups.
        /// </summary>
        public void SetupGroups(params int[] groupSizes)
        {
            groups = groupSizes ?? new int[0];
        }

        /// <summary>
        /// Ends an edit in progress. Values typed on the host are committed at once, so there is none.
        /// </summary>
        public void FinishEditing()
        {
        }

        internal void OnItemChanged(DetailItem item)
        {
            IsDirty = true;
            ItemChanged?.Invoke(this, new DetailViewItemChangedArgs(item));
        }

        private bool IsGroupStart(int index)
        {
            int start = 0;
            foreach (int size in groups)
            {
                start += size;
                if (start == index)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The visible items, one a line after a heading line, with a blank line between groups.
        /// </summary>
        public override string DescribeForHost()
        {
            var text = new StringBuilder("(details)");
            for (int i = 0; i < Items.Count; i++)
            {
                if (i > 0 && IsGroupStart(i))
                    text.AppendLine();
                if (Items[i].Visible)
                    text.AppendLine().Append(Items[i].DescribeForHost());
            }
            return text.ToString();
        }

        /// <summary>
        /// The visible item with this name, or else (for an item with no name) this label.
        /// </summary>
        private DetailItem Find(string name)
        {
            var visible = Items.Where(i => i.Visible).ToList();
            return visible.FirstOrDefault(i => i.Name == name)
                ?? visible.FirstOrDefault(i => string.IsNullOrEmpty(i.Name) && string.Equals((i.Label ?? "").Trim(), name, StringComparison.OrdinalIgnoreCase));
        }

        public override bool HostHas(string name)
        {
            return base.HostHas(name) || Find(name) != null;
        }

        public override bool HostTap(string name)
        {
            DetailItem item = Find(name);
            if (item == null || !item.IsEnabled)
                return false;
            item.Tap();
            return true;
        }

        /// <summary>
        /// The item a heading row names: the one just below it when that has no name and no label.
        /// </summary>
        private DetailItem Below(DetailItem heading)
        {
            var visible = Items.Where(i => i.Visible).ToList();
            int at = visible.IndexOf(heading) + 1;
            DetailItem next = at > 0 && at < visible.Count ? visible[at] : null;
            return next != null && next.IsEnabled && string.IsNullOrEmpty(next.Name) && string.IsNullOrEmpty(next.Label) ? next : null;
        }

        public override bool HostType(string name, string text)
        {
            DetailItem item = Find(name);
            return item != null && item.IsEnabled && (item.Type(text) || (Below(item)?.Type(text) ?? false));
        }

        public override bool HostPick(string name, int index)
        {
            DetailItem item = Find(name);
            return item != null && item.IsEnabled && (item.Pick(index) || (Below(item)?.Pick(index) ?? false));
        }
    }

    public class DetailItemCollection : Collection<DetailItem>
    {
        private readonly DetailView owner;

        internal DetailItemCollection(DetailView owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, DetailItem item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public class DetailViewItemChangedArgs : EventArgs
    {
        public DetailViewItemChangedArgs(DetailItem item)
        {
            Item = item;
        }

        public DetailItem Item { get; private set; }
    }

    public class DetailViewItemStyle
    {
        public int BackColor { get; set; }
        public int DisabledColor { get; set; }
        public int LabelForeColor { get; set; }
        public int TextForeColor { get; set; }
        public int Height { get; set; }
        public int LabelFontHeight { get; set; }
        public int TextFontHeight { get; set; }
        public FontStyle LabelFontStyle { get; set; }
        public FontStyle TextFontStyle { get; set; }

        /// <summary>
        /// Black on white, a 40 dp row and 14 sp fonts, scaled by the device's display metrics.
        /// </summary>
        public void SetDefaults(Context context)
        {
            var metrics = context.Resources.DisplayMetrics;
            BackColor = Android.Graphics.Color.White;
            LabelForeColor = Android.Graphics.Color.Black;
            TextForeColor = Android.Graphics.Color.Black;
            DisabledColor = Android.Graphics.Color.Gray;
            Height = (int)(40 * metrics.Density);
            LabelFontHeight = (int)(14 * metrics.ScaledDensity);
            TextFontHeight = (int)(14 * metrics.ScaledDensity);
            LabelFontStyle = FontStyle.Regular;
            TextFontStyle = FontStyle.Regular;
        }
    }
}
