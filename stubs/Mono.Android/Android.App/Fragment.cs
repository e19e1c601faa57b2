// Stand-in for the Android platform (Mono.Android): fragments, placed in their container views by the fragment manager, with their lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object, View.IOnCreateContextMenuListener
    {
        internal int state;
        internal int containerId;
        internal ViewGroup container;
        internal FragmentManager manager;
        FragmentManager childManager;
        bool hasOptionsMenu;

        public Activity Activity { get; internal set; }

        public Context Context { get { return Activity; } }

        public Bundle Arguments { get; set; }

        public View View { get; private set; }

        public int Id { get { return containerId; } }

        public string Tag { get; internal set; }

        public Fragment ParentFragment { get { return manager == null ? null : manager.parent; } }

        public FragmentManager FragmentManager { get { return manager; } }

        public FragmentManager ChildFragmentManager { get { return childManager ?? (childManager = new FragmentManager(Activity, this)); } }

        public Resources Resources
        {
            get
            {
                if (Activity == null) { throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to Activity"); }
                return Activity.Resources;
            }
        }

        public bool IsAdded { get { return Activity != null && manager != null && manager.added.Contains(this); } }

        public bool IsVisible { get { return IsAdded && View != null && View.IsShown; } }

        public bool IsResumed { get { return state == FragmentManager.Resumed; } }

        public bool HasOptionsMenu { get { return hasOptionsMenu; } }

        public bool RetainInstance { get; set; }

        public bool UserVisibleHint { get; set; } = true;

        public string GetString(int resId) { return Resources.GetString(resId); }

        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) { return false; }

        public void SetHasOptionsMenu(bool hasMenu)
        {
            if (hasOptionsMenu == hasMenu) { return; }
            hasOptionsMenu = hasMenu;
            if (IsAdded) { Activity.InvalidateOptionsMenu(); }
        }

        public void RegisterForContextMenu(View view) { view.SetOnCreateContextMenuListener(this); }

        public void UnregisterForContextMenu(View view) { view.SetOnCreateContextMenuListener(null); }

        public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

        public void StartActivity(Type type) { Activity.StartActivity(new Intent(Activity, type)); }

        public void StartActivityForResult(Intent intent, int requestCode) { Platform.Launch(intent, Activity, requestCode); }

        // Lifecycle steps, driven by the fragment manager.
        internal void MoveTo(int target)
        {
            while (state < target)
            {
                switch (state)
                {
                    case FragmentManager.Initializing:
                        Activity = manager.activity;
                        OnAttach(Activity);
                        // The saved-state bundle is always null in this stub, here and in the view
                        // and activity-created calls below, unlike Android, which passes the
                        // bundle saved by OnSaveInstanceState when a fragment is recreated.
                        OnCreate(null);
                        break;
                    case FragmentManager.Created:
                        if (container == null && containerId != 0) { container = manager.FindContainer(containerId); }
                        View = OnCreateView(new LayoutInflater(Activity), container, null);
                        if (View != null)
                        {
                            if (container != null && View.Parent == null) { container.AddView(View); }
                            OnViewCreated(View, null);
                        }
                        OnActivityCreated(null);
                        break;
                    case FragmentManager.ActivityCreated: OnStart(); break;
                    case FragmentManager.Started: OnResume(); break;
                }
                state++;
                if (childManager != null) { childManager.MoveTo(state); }
            }
            while (state > target)
            {
                if (childManager != null) { childManager.MoveTo(state - 1); }
                switch (state)
                {
                    case FragmentManager.Resumed: OnPause(); break;
                    case FragmentManager.Started: OnStop(); break;
                    case FragmentManager.ActivityCreated:
                        OnDestroyView();
                        if (View != null && View.Parent is ViewGroup parent) { parent.RemoveView(View); }
                        View = null;
                        break;
                    case FragmentManager.Created:
                        OnDestroy();
                        OnDetach();
                        Activity = null;
                        break;
                }
                state--;
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;

        readonly Activity host;
        internal readonly Fragment parent;
        internal readonly List<Fragment> added = new List<Fragment>();
        int state;

        internal FragmentManager(Activity activity, Fragment parent)
        {
            host = activity;
            this.parent = parent;
            if (parent != null) { state = parent.state; }
        }

        // A child manager's activity is its fragment's current one.
        internal Activity activity { get { return parent != null ? parent.Activity : host; } }

        public IList<Fragment> Fragments { get { return added.ToList(); } }

        public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }

        /// <summary>The fragment shown in the container with this id (the last added), or the one with this id.</summary>
        public Fragment FindFragmentById(int id) { return added.LastOrDefault(f => f.containerId == id); }

        public T FindFragmentById<T>(int id) where T : Fragment { return FindFragmentById(id) as T; }

        public Fragment FindFragmentByTag(string tag) { return added.LastOrDefault(f => f.Tag == tag); }

        readonly List<Action> pending = new List<Action>();

        internal void Enqueue(Action transaction)
        {
            pending.Add(transaction);
            new Handler().Post(() => ExecutePendingTransactions());
        }

        /// <summary>Runs the committed transactions now (they run on the main loop otherwise).</summary>
        public bool ExecutePendingTransactions()
        {
            bool ran = false;
            while (pending.Count > 0)
            {
                Action next = pending[0];
                pending.RemoveAt(0);
                next();
                ran = true;
            }
            return ran;
        }

        internal ViewGroup FindContainer(int id)
        {
            View root = parent != null ? parent.View : activity.Window.DecorView;
            var container = root == null ? null : root.FindViewById(id) as ViewGroup;
            if (container == null) { throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x") + " (" + Platform.GetResourceName("Id", id) + ") for fragment"); }
            return container;
        }

        internal void Add(Fragment f, int containerId, string tag)
        {
            f.manager = this;
            f.containerId = containerId;
            f.container = null;
            f.Tag = tag ?? f.Tag;
            added.Add(f);
            f.MoveTo(state);
            if (f.HasOptionsMenu) { activity.InvalidateOptionsMenu(); }
        }

        internal void Remove(Fragment f)
        {
            if (!added.Remove(f)) { return; }
            f.MoveTo(Initializing);
            f.manager = null;
            if (f.HasOptionsMenu) { activity.InvalidateOptionsMenu(); }
        }

        // A <fragment> in a layout: added at once; its view goes in the holder made for it.
        internal void AddFromLayout(Fragment f, ViewGroup holder)
        {
            f.container = holder;
            f.manager = this;
            f.containerId = holder.Id;
            added.Add(f);
            f.MoveTo(Math.Min(state, Created));
            if (state > Created) { new Handler().Post(() => { if (added.Contains(f)) { f.MoveTo(state); } }); }
        }

        internal void MoveTo(int newState)
        {
            state = newState;
            foreach (Fragment f in added.ToList()) { f.MoveTo(newState); }
        }

        IEnumerable<Fragment> MenuFragments { get { return added.ToList().Where(f => f.HasOptionsMenu && f.state >= Created); } }

        internal bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            bool show = false;
            foreach (Fragment f in added.ToList())
            {
                if (f.HasOptionsMenu) { show = true; f.OnCreateOptionsMenu(menu, inflater); }
                show |= f.ChildFragmentManager.DispatchCreateOptionsMenu(menu, inflater);
            }
            return show;
        }

        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (Fragment f in added.ToList())
            {
                if (f.HasOptionsMenu) { f.OnPrepareOptionsMenu(menu); }
                f.ChildFragmentManager.DispatchPrepareOptionsMenu(menu);
            }
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (Fragment f in added.ToList())
            {
                if (f.HasOptionsMenu && f.OnOptionsItemSelected(item)) { return true; }
                if (f.IsAdded && f.ChildFragmentManager.DispatchOptionsItemSelected(item)) { return true; }
            }
            return false;
        }

        internal bool DispatchContextItemSelected(IMenuItem item)
        {
            foreach (Fragment f in added.ToList())
            {
                if (f.UserVisibleHint && f.OnContextItemSelected(item)) { return true; }
                if (f.IsAdded && f.ChildFragmentManager.DispatchContextItemSelected(item)) { return true; }
            }
            return false;
        }

        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data)
        {
            foreach (Fragment f in added.ToList()) { f.OnActivityResult(requestCode, resultCode, data); }
        }
    }

    /// <summary>Changes to the fragments shown; Commit runs them on the main loop, after the current work.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) { return Add(containerViewId, fragment, null); }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() => manager.Add(fragment, containerViewId, tag));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) { return Add(0, fragment, tag); }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { return Replace(containerViewId, fragment, null); }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                foreach (Fragment old in manager.added.Where(f => f.containerId == containerViewId && f != fragment).ToList()) { manager.Remove(old); }
                if (!manager.added.Contains(fragment)) { manager.Add(fragment, containerViewId, tag); }
            });
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            ops.Add(() => manager.Remove(fragment));
            return this;
        }

        /// <summary>
        /// The transition is ignored in this stub and the same transaction comes back, unlike
        /// Android, which animates the fragments' views with it.
        /// </summary>
        public FragmentTransaction SetTransition(FragmentTransit transit) { return this; }

        /// <summary>
        /// Both animation resources are ignored in this stub, unlike Android, which plays them on
        /// the entering and exiting views.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) { return this; }

        public int Commit()
        {
            if (committed) { throw new Java.Lang.IllegalStateException("commit already called"); }
            committed = true;
            manager.Enqueue(() => { foreach (Action op in ops) { op(); } });
            // Always 0 in this stub, unlike Android, which gives a negative number when the
            // transaction was not added to the back stack.
            return 0;
        }

        /// <summary>
        /// Same as Commit here, and Commit in this stub has no check for state already saved,
        /// unlike Android, where Commit throws IllegalStateException after the activity saved its
        /// state and only this method allows it.
        /// </summary>
        public int CommitAllowingStateLoss() { return Commit(); }
    }

    public enum FragmentTransit
    {
        None = 0,
        FragmentOpen = 4097,
        FragmentClose = 8194,
        FragmentFade = 4099
    }
}
