// Stand-in for the Android platform (Mono.Android): adapters and the lists and spinners they feed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) { return GetView(position, convertView, parent); }

        public virtual bool IsEnabled(int position) { return true; }

        public virtual bool IsEmpty { get { return Count == 0; } }

        public void RegisterDataSetObserver(DataSetObserver observer) { observers.Add(observer); }

        public void UnregisterDataSetObserver(DataSetObserver observer) { observers.Remove(observer); }

        public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) { o.OnChanged(); } }

        public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) { o.OnInvalidated(); } }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) { return Java.Lang.Object.Wrap(this[position]); }
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly int resource, textViewResourceId;
        readonly List<T> objects;
        int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, 0, new List<T>()) { }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, 0, objects) { }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : this(context, textViewResourceId, 0, objects) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : this(context, resource, textViewResourceId, (IList<T>)objects) { }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            this.resource = dropDownResource = resource;
            this.textViewResourceId = textViewResourceId;
            // The list is copied, so later edits to the caller's list are not seen here, and Add
            // works even for an array; Android's ArrayAdapter keeps the given list itself, and
            // with an array Add throws.
            this.objects = objects.ToList();
        }

        public Context Context { get { return context; } }

        public override int Count { get { return objects.Count; } }

        public override T this[int position] { get { return objects[position]; } }

        public new T GetItem(int position) { return objects[position]; }

        public override long GetItemId(int position) { return position; }

        public int GetPosition(T item) { return objects.IndexOf(item); }

        public void Add(T item) { objects.Add(item); NotifyDataSetChanged(); }

        public void AddAll(ICollection<T> items) { objects.AddRange(items); NotifyDataSetChanged(); }

        public void Clear() { objects.Clear(); NotifyDataSetChanged(); }

        public void Remove(T item) { objects.Remove(item); NotifyDataSetChanged(); }

        public void SetDropDownViewResource(int resource) { dropDownResource = resource; }

        public override View GetView(int position, View convertView, ViewGroup parent) { return Row(resource, position, parent); }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) { return Row(dropDownResource, position, parent); }

        View Row(int layout, int position, ViewGroup parent)
        {
            // A new row is inflated on every call and convertView is ignored, unlike Android's
            // ArrayAdapter, which reuses convertView when one is given.
            View view = LayoutInflater.From(context).Inflate(layout, parent, false);
            TextView text = textViewResourceId == 0 ? (TextView)view : view.FindViewById<TextView>(textViewResourceId);
            text.Text = Convert.ToString(objects[position]);
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        IAdapter adapter;
        readonly Observer observer;
        List<View> rows;
        View emptyView;

        protected AdapterView(Context context) : base(context) { observer = new Observer(this); }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

        protected IAdapter RawAdapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null) { adapter.UnregisterDataSetObserver(observer); }
                adapter = value;
                if (adapter != null) { adapter.RegisterDataSetObserver(observer); }
                DataChanged();
            }
        }

        public int Count { get { return adapter == null ? 0 : adapter.Count; } }

        public View EmptyView
        {
            get { return emptyView; }
            set { emptyView = value; DataChanged(); }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public Java.Lang.Object GetItemAtPosition(int position) { return adapter == null || position < 0 || position >= adapter.Count ? null : adapter.GetItem(position); }

        public long GetItemIdAtPosition(int position) { return adapter == null || position < 0 || position >= adapter.Count ? long.MinValue : adapter.GetItemId(position); }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) { return false; }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        protected void RaiseItemSelected(int position)
        {
            if (position < 0) { NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this)); return; }
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, Rows.ElementAtOrDefault(position), position, adapter.GetItemId(position)));
        }

        protected virtual void DataChanged()
        {
            rows = null;
            if (emptyView != null)
            {
                bool empty = adapter == null || adapter.IsEmpty;
                emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
                Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>The row views, asked of the adapter when the list is shown after a change.</summary>
        internal List<View> Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new List<View>();
                    for (int i = 0; i < Count; i++)
                    {
                        View row = adapter.GetView(i, null, this);
                        if (row != null) { row.Parent = this; }
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        public override IEnumerable<View> HostChildren { get { return base.HostChildren.Concat(Rows.Where(r => r != null)); } }

        public override bool HostShowsChildren { get { return false; } }

        /// <summary>The row count, then each row's text on its own line as "[N] text".</summary>
        public override string DescribeForHost()
        {
            var lines = new List<string> { "(" + Count + (Count == 1 ? " row)" : " rows)") + (Enabled ? "" : " (disabled)") };
            var rows = Rows;
            for (int i = 0; i < rows.Count; i++) { lines.Add("[" + i + "] " + HostTextOf(rows[i])); }
            return string.Join("\n", lines);
        }

        public override bool HostHold(string name, int index)
        {
            if (index < 0 || index >= Count) { return false; }
            var e = new ItemLongClickEventArgs(true, this, Rows[index], index, adapter.GetItemId(index));
            if (ItemLongClick != null)
            {
                ItemLongClick(this, e);
                if (e.Handled) { return true; }
            }
            return ShowContextMenu(new AdapterContextMenuInfo(Rows[index], index, adapter.GetItemId(index)));
        }

        class Observer : DataSetObserver
        {
            readonly AdapterView view;

            public Observer(AdapterView view) { this.view = view; }

            public override void OnChanged() { view.DataChanged(); }

            public override void OnInvalidated() { view.DataChanged(); }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }

            public View TargetView { get; private set; }

            public int Position { get; private set; }

            public long Id { get; private set; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { Handled = handled; }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }

            public AdapterView Parent { get; private set; }
        }
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public abstract class AbsListView : AdapterView
    {
        int checkedPosition = InvalidPosition;

        protected AbsListView(Context context) : base(context) { }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ChoiceMode ChoiceMode { get; set; }

        public int CheckedItemPosition { get { return ChoiceMode == ChoiceMode.Single ? checkedPosition : InvalidPosition; } }

        public void SetItemChecked(int position, bool value)
        {
            if (value) { checkedPosition = position; } else if (checkedPosition == position) { checkedPosition = InvalidPosition; }
        }

        public void ClearChoices() { checkedPosition = InvalidPosition; }

        public bool IsItemChecked(int position) { return checkedPosition == position; }

        /// <summary>
        /// This does nothing here; on Android it scrolls the list to the position.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }

        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single) { checkedPosition = position; }
            return base.PerformItemClick(view, position, id);
        }
    }

    public class ListView : AbsListView
    {
        readonly List<View> headers = new List<View>(), footers = new List<View>();

        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }

        public int HeaderViewsCount { get { return headers.Count; } }

        public int FooterViewsCount { get { return footers.Count; } }

        public int DividerHeight { get; set; }

        public void AddHeaderView(View v) { headers.Add(v); v.Parent = this; }

        public void AddFooterView(View v) { footers.Add(v); v.Parent = this; }

        public bool RemoveFooterView(View v) { return footers.Remove(v); }

        public override IEnumerable<View> HostChildren { get { return headers.Concat(base.HostChildren).Concat(footers); } }

        public override string DescribeForHost()
        {
            string rows = base.DescribeForHost();
            var extra = headers.Concat(footers).Select(HostTextOf).Where(t => t.Length > 0).ToList();
            return extra.Count == 0 ? rows : rows + "\n" + string.Join("\n", extra);
        }

        // Row N of the adapter is list position N + the header count, as on Android.
        public override bool HostPick(string name, int index)
        {
            if (index < 0 || index >= Count || !Enabled) { return false; }
            int position = index + headers.Count;
            PerformItemClick(Rows[index], position, Adapter.GetItemId(index));
            return true;
        }
    }

    public abstract class AbsSpinner : AdapterView
    {
        int selected = InvalidPosition;

        protected AbsSpinner(Context context) : base(context) { }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ISpinnerAdapter Adapter
        {
            get { return (ISpinnerAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }

        public int SelectedItemPosition { get { return selected; } }

        public long SelectedItemId { get { return selected < 0 ? long.MinValue : Adapter.GetItemId(selected); } }

        public Java.Lang.Object SelectedItem { get { return GetItemAtPosition(selected); } }

        public View SelectedView { get { return selected < 0 ? null : Rows.ElementAtOrDefault(selected); } }

        public void SetSelection(int position)
        {
            if (position < 0 || position >= Count || position == selected) { return; }
            selected = position;
            Post(() => RaiseItemSelected(position));
        }

        public void SetSelection(int position, bool animate) { SetSelection(position); }

        protected override void DataChanged()
        {
            base.DataChanged();
            int count = Count;
            int old = selected;
            if (count == 0) { selected = InvalidPosition; }
            else if (selected < 0 || selected >= count) { selected = 0; }
            if (old != selected) { int now = selected; Post(() => RaiseItemSelected(now)); }
        }

        // A spinner shows its chosen row only; the host lists the choices with their numbers.
        public override IEnumerable<View> HostChildren { get { return Enumerable.Empty<View>(); } }

        public override string DescribeForHost()
        {
            var choices = new List<string>();
            for (int i = 0; i < Count; i++) { choices.Add((i == selected ? "*" : "") + i + "=" + HostTextOf(Rows[i])); }
            return "{" + string.Join(", ", choices) + "}" + (Enabled ? "" : " (disabled)");
        }

        public override bool HostPick(string name, int index)
        {
            if (index < 0 || index >= Count || !Enabled) { return false; }
            SetSelection(index);
            return true;
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Prompt { get; set; }
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly View anchor;

        public PopupMenu(Context context, View anchor)
        {
            this.anchor = anchor;
            Menu = new ContextMenu(context as Activity);
        }

        public IMenu Menu { get; private set; }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show() { Platform.ContextMenu = (ContextMenu)Menu; }

        public void Dismiss() { if (Platform.ContextMenu == Menu) { Platform.ContextMenu = null; } }

        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; set; }

            public bool Handled { get; set; }
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }

        public virtual void OnInvalidated() { }
    }
}
