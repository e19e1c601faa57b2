// Stand-in for the Android platform (Mono.Android): the support library's view pager and fragment pager adapter.
// The pager keeps the current page and its neighbours alive (as Android's offscreen limit of 1), and shows the current one.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    /// <summary>
    /// The pager asks its adapter, between StartUpdate and FinishUpdate, for the pages within the
    /// offscreen limit of the current one, and destroys the pages outside it. The fragment adapter
    /// gathers those adds and removes into one transaction, which is committed and run at
    /// FinishUpdate. A host pick moves the current page.
    /// </summary>
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action Changed;

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) { throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden"); }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { DestroyItem((Android.Views.View)container, position, @object); }

        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object) { throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden"); }

        public virtual int GetItemPosition(Java.Lang.Object @object) { return PositionUnchanged; }

        public virtual void StartUpdate(ViewGroup container) { }

        public virtual void FinishUpdate(ViewGroup container) { }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }

        public virtual void NotifyDataSetChanged() { Changed?.Invoke(); }
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;
        readonly SortedDictionary<int, Java.Lang.Object> pages = new SortedDictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int OffscreenPageLimit { get; set; } = 1;

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    adapter.Changed -= DataSetChanged;
                    adapter.StartUpdate(this);
                    foreach (var p in pages.ToList()) { adapter.DestroyItem(this, p.Key, p.Value); }
                    adapter.FinishUpdate(this);
                    pages.Clear();
                }
                adapter = value;
                current = 0;
                if (adapter != null)
                {
                    adapter.Changed += DataSetChanged;
                    PagerAdapter set = adapter;
                    Post(() => { if (adapter == set) { Populate(); } });
                }
            }
        }

        public int CurrentItem
        {
            get { return current; }
            set { SetCurrentItem(value, true); }
        }

        /// <summary>
        /// smoothScroll is ignored. The page changes at once, without the scroll Android animates.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) { return; }
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == current) { return; }
            current = item;
            Populate();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            // Only OnPageSelected is ever called here. Unlike Android, no scroll or scroll state
            // callbacks are made.
            foreach (var l in listeners.ToList()) { l.OnPageSelected(item); }
        }

        public void SetOnPageChangeListener(IOnPageChangeListener listener) { listeners.Clear(); if (listener != null) { listeners.Add(listener); } }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) { listeners.Add(listener); }

        void DataSetChanged()
        {
            if (adapter == null) { return; }
            adapter.StartUpdate(this);
            foreach (var p in pages.ToList())
            {
                int position = adapter.GetItemPosition(p.Value);
                // A page whose position changes to anything other than PositionNone keeps its old
                // index here, whereas Android moves it to its new position.
                if (position == PagerAdapter.PositionNone || p.Key >= adapter.Count)
                {
                    pages.Remove(p.Key);
                    adapter.DestroyItem(this, p.Key, p.Value);
                }
            }
            adapter.FinishUpdate(this);
            if (current >= adapter.Count) { current = Math.Max(0, adapter.Count - 1); }
            Populate();
        }

        // Keeps pages current-limit..current+limit; fragment pages are placed in this pager by the fragment manager.
        void Populate()
        {
            if (adapter == null) { return; }
            int first = Math.Max(0, current - OffscreenPageLimit), last = Math.Min(adapter.Count - 1, current + OffscreenPageLimit);
            adapter.StartUpdate(this);
            foreach (var p in pages.Where(p => p.Key < first || p.Key > last).ToList())
            {
                pages.Remove(p.Key);
                adapter.DestroyItem(this, p.Key, p.Value);
            }
            for (int i = first; i <= last; i++)
            {
                if (!pages.ContainsKey(i)) { pages[i] = adapter.InstantiateItem(this, i); }
            }
            Java.Lang.Object primary;
            if (pages.TryGetValue(current, out primary)) { adapter.SetPrimaryItem(this, current, primary); }
            adapter.FinishUpdate(this);
        }

        /// <summary>The view of the page shown (the host shows only it).</summary>
        internal Android.Views.View PageView(Java.Lang.Object page)
        {
            return page is Fragment f ? f.View : page as Android.Views.View;
        }

        public override IEnumerable<Android.Views.View> HostChildren
        {
            get
            {
                Java.Lang.Object page;
                Android.Views.View shown = pages.TryGetValue(current, out page) ? PageView(page) : null;
                return shown == null ? Enumerable.Empty<Android.Views.View>() : new[] { shown };
            }
        }

        public override string DescribeForHost() { return adapter == null ? null : "(page " + (current + 1) + " of " + adapter.Count + ")"; }

        public override bool HostPick(string name, int index)
        {
            if (adapter == null || index < 0 || index >= adapter.Count) { return false; }
            CurrentItem = index;
            return true;
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }

            public int Position { get; private set; }
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }
}

namespace Android.Support.V13.App
{
    /// <summary>Pages made of fragments: each page's fragment is added to the pager's fragment manager in the pager view, and removed when it goes.</summary>
    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;
        readonly List<Fragment> fragments = new List<Fragment>();
        FragmentTransaction transaction;

        protected FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (position < fragments.Count && fragments[position] != null) { return fragments[position]; }
            if (transaction == null) { transaction = manager.BeginTransaction(); }
            Fragment fragment = GetItem(position);
            while (fragments.Count <= position) { fragments.Add(null); }
            fragments[position] = fragment;
            transaction.Add(container.Id, fragment);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            if (transaction == null) { transaction = manager.BeginTransaction(); }
            if (position < fragments.Count) { fragments[position] = null; }
            // No instance state is saved before removal, unlike Android's state pager adapter, so
            // a page made again by GetItem starts fresh.
            transaction.Remove((Fragment)@object);
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (transaction == null) { return; }
            transaction.Commit();
            transaction = null;
            manager.ExecutePendingTransactions();
        }
    }
}
