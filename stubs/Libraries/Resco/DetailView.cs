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
                    text.AppendLine().Append(Items[i].DescribeForHost(i));
            }
            return text.ToString();
        }

        /// <summary>
        /// The visible item with this name, or else (for an item with no name) this label, or at this place ("#index").
        /// </summary>
        private DetailItem Find(string name)
        {
            return Matches(name).FirstOrDefault();
        }

        /// <summary>
        /// The items Find may mean, in order: a label row and the field labelled the same both match, and
        /// a label row also names the field under it when that field has neither name nor label.
        /// </summary>
        private System.Collections.Generic.IEnumerable<DetailItem> Matches(string name)
        {
            int index;
            if (name.StartsWith("#") && int.TryParse(name.Substring(1), out index))
                return Items.Where((i, at) => at == index && i.Visible);
            var visible = Items.Where(i => i.Visible).ToList();
            var labelled = visible.Where(i => string.IsNullOrEmpty(i.Name) && string.Equals((i.Label ?? "").Trim(), name, StringComparison.OrdinalIgnoreCase)).ToList();
            var under = labelled.Select(i => visible.IndexOf(i) + 1).Where(at => at < visible.Count).Select(at => visible[at])
                .Where(i => string.IsNullOrEmpty(i.Name) && string.IsNullOrEmpty(i.Label));
            return visible.Where(i => i.Name == name).Concat(labelled).Concat(under);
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

        public override bool HostType(string name, string text)
        {
            return Matches(name).Any(item => item.IsEnabled && item.Type(text));
        }

        public override bool HostPick(string name, int index)
        {
            return Matches(name).Any(item => item.IsEnabled && item.Pick(index));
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
