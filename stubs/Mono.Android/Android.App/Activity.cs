// Stand-in for the Android platform (Mono.Android): an activity (one screen) with its lifecycle, window, action bar and menus.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Imitates Android's Activity. The Platform class drives its lifecycle through the Perform
    /// methods, which run the On hooks and move the fragment manager to the matching state. The
    /// window, action bar and options menu are plain objects that the host reads.
    /// </summary>
    public class Activity : ContextWrapper, View.IOnCreateContextMenuListener
    {
        internal bool finished, destroyed, started, resumed;
        internal Activity caller;
        internal int requestCode = -1;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal readonly List<Tuple<int, Result, Intent>> pendingResults = new List<Tuple<int, Result, Intent>>();
        MenuBuilder optionsMenu;
        FragmentManager fragmentManager;
        ActionBar actionBar;
        Window window;
        string title;

        public Activity()
        {
            var content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            window = new Window(this, content);
            actionBar = new ActionBar(this);
        }

        public Intent Intent { get; set; }

        public Window Window { get { return window; } }

        public ActionBar ActionBar { get { return actionBar; } }

        public FragmentManager FragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(this, null)); } }

        public MenuInflater MenuInflater { get { return new MenuInflater(this); } }

        public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }

        public Application Application { get { return Platform.Application; } }

        public bool IsFinishing { get { return finished; } }

        public bool IsDestroyed { get { return destroyed; } }

        public View CurrentFocus { get { return window.DecorView.FindFocus(); } }

        public string Title
        {
            get { return title ?? Label(); }
            set { title = value; }
        }

        /// <summary>[Activity(NoHistory = true)]: the screen is dropped once another starts over it.</summary>
        internal bool NoHistory
        {
            get { return AttributeOf(GetType()) != null && AttributeOf(GetType()).NoHistory; }
        }

        static ActivityAttribute AttributeOf(Type type)
        {
            return (ActivityAttribute)type.GetCustomAttributes(typeof(ActivityAttribute), false).FirstOrDefault();
        }

        string Label()
        {
            string label = AttributeOf(GetType())?.Label;
            if (label != null && label.StartsWith("@string/")) { label = Resources.GetStringByName(label.Substring(8)); }
            return label;
        }

        public virtual void SetTitle(int titleId) { Title = Resources.GetString(titleId); }

        public override Context ApplicationContext { get { return Platform.Application; } }

        // ---- lifecycle ----

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        public virtual void OnUserInteraction() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        /// <summary>
        /// OnCreate always gets null here. Android instead hands it the Bundle saved before the
        /// activity was recreated.
        /// </summary>
        internal void PerformCreate() { OnCreate(null); FragmentManager.MoveTo(FragmentManager.Created); FragmentManager.MoveTo(FragmentManager.ActivityCreated); }

        internal void PerformNewIntent(Intent intent) { OnNewIntent(intent); }

        internal void PerformStart() { started = true; OnStart(); FragmentManager.MoveTo(FragmentManager.Started); }

        internal void PerformResume()
        {
            if (!started) { OnRestart(); PerformStart(); }
            foreach (var r in pendingResults.ToList())
            {
                pendingResults.Remove(r);
                OnActivityResult(r.Item1, r.Item2, r.Item3);
                FragmentManager.DispatchActivityResult(r.Item1, r.Item2, r.Item3);
            }
            resumed = true;
            OnResume();
            FragmentManager.MoveTo(FragmentManager.Resumed);
            OnPostResume();
            new Handler().Post(() =>
            {
                if (!resumed) { return; }
                EnsureOptionsMenu();
                window.DecorView.ViewTreeObserver.DispatchOnGlobalLayout();
            });
        }

        internal void PerformPause()
        {
            if (!resumed) { return; }
            resumed = false;
            FragmentManager.MoveTo(FragmentManager.Started);
            OnPause();
        }

        internal void PerformStop()
        {
            if (!started) { return; }
            started = false;
            FragmentManager.MoveTo(FragmentManager.ActivityCreated);
            OnStop();
        }

        internal void PerformDestroy()
        {
            if (destroyed) { return; }
            destroyed = true;
            finished = true;
            FragmentManager.MoveTo(FragmentManager.Initializing);
            OnDestroy();
        }

        // ---- screens ----

        public override void StartActivity(Intent intent) { Platform.Launch(intent, this, -1); }

        public void StartActivityForResult(Intent intent, int requestCode) { Platform.Launch(intent, this, requestCode); }

        public void StartActivityForResult(Type activityType, int requestCode) { StartActivityForResult(new Intent(this, activityType), requestCode); }

        public void SetResult(Result resultCode) { this.resultCode = resultCode; }

        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }

        public virtual void Finish() { Platform.Finish(this); }

        public void FinishAffinity()
        {
            foreach (Activity a in Platform.Activities.ToList()) { a.Finish(); }
        }

        public virtual void OnBackPressed() { Finish(); }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) { action(); } else { new Handler().Post(action); }
        }

        /// <summary>
        /// The body is empty, so no permission prompt appears and this call never leads to
        /// OnRequestPermissionsResult. Android reports the outcome through that callback.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) { }

        // ---- content ----

        public virtual void SetContentView(int layoutResID)
        {
            window.Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, window.Content, true);
        }

        public virtual void SetContentView(View view)
        {
            window.Content.RemoveAllViews();
            window.Content.AddView(view);
        }

        public View FindViewById(int id) { return window.DecorView.FindViewById(id); }

        public T FindViewById<T>(int id) where T : View { return window.DecorView.FindViewById<T>(id); }

        // ---- options menu ----

        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }

        public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }

        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        /// <summary>The menu is made again on the next pass of the main loop, as the action bar does.</summary>
        public virtual void InvalidateOptionsMenu()
        {
            optionsMenu = null;
            new Handler().Post(() => { if (resumed) { EnsureOptionsMenu(); } });
        }

        /// <summary>The options menu as the action bar shows it (made on first use after the screen resumes).</summary>
        public MenuBuilder OptionsMenu { get { return EnsureOptionsMenu(); } }

        internal MenuBuilder EnsureOptionsMenu()
        {
            if (optionsMenu == null)
            {
                var menu = new MenuBuilder(this);
                optionsMenu = menu;
                bool show = OnCreateOptionsMenu(menu);
                show |= FragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater);
                if (show)
                {
                    OnPrepareOptionsMenu(menu);
                    FragmentManager.DispatchPrepareOptionsMenu(menu);
                }
                else { menu.Clear(); }
            }
            return optionsMenu;
        }

        /// <summary>A tap on an options item (or on the action bar's home button): the activity, then its fragments.</summary>
        public bool PerformOptionsItemSelected(IMenuItem item)
        {
            if (OnOptionsItemSelected(item)) { return true; }
            return FragmentManager.DispatchOptionsItemSelected(item);
        }

        // ---- context menus ----

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }

        public virtual bool OnContextItemSelected(IMenuItem item) { return false; }

        public virtual void OnContextMenuClosed(IMenu menu) { }

        public void RegisterForContextMenu(View view) { view.SetOnCreateContextMenuListener(this); }

        public void UnregisterForContextMenu(View view) { view.SetOnCreateContextMenuListener(null); }

        public void OpenContextMenu(View view) { view.ShowContextMenu(); }

        public void CloseContextMenu() { Platform.ContextMenu = null; }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    /// <summary>The activity's window: flags, soft input mode and the view tree (decor view holding the content).</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Activity activity, FrameLayout content)
        {
            Content = content;
            var decor = new FrameLayout(activity);
            decor.AddView(content);
            DecorView = decor;
        }

        internal FrameLayout Content { get; private set; }

        public View DecorView { get; private set; }

        public WindowManagerFlags Flags { get; private set; }

        public SoftInput SoftInputMode { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }

        public void AddFlags(WindowManagerFlags flags) { Flags |= flags; }

        public void ClearFlags(WindowManagerFlags flags) { Flags &= ~flags; }

        public void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }

        /// <summary>
        /// The resource is ignored and the window keeps no background. Android sets the window
        /// background from it.
        /// </summary>
        public void SetBackgroundDrawableResource(int resid) { }
    }

    public enum ActionBarNavigationMode
    {
        Standard = 0,
        List = 1,
        Tabs = 2
    }

    /// <summary>The action bar: title, home button and (in list mode) the navigation list the host can pick from.</summary>
    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;
        ISpinnerAdapter navigationAdapter;
        IOnNavigationListener navigationListener;
        int selectedNavigation = -1;

        internal ActionBar(Activity activity) { this.activity = activity; }

        public ActionBarNavigationMode NavigationMode { get; set; }

        public bool IsShowing { get; private set; } = true;

        public bool DisplayHomeAsUp { get; private set; }

        public View CustomView { get; set; }

        public bool DisplayShowCustom { get; private set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public void Hide() { IsShowing = false; }

        public void Show() { IsShowing = true; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUp = showHomeAsUp; }

        /// <summary>
        /// SetDisplayShowHomeEnabled, SetDisplayShowTitleEnabled, SetHomeButtonEnabled,
        /// SetBackgroundDrawable and SetIcon all ignore their argument in this stub. Android
        /// changes the bar's display with each of them.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) { }

        public void SetDisplayShowTitleEnabled(bool showTitle) { }

        public void SetDisplayShowCustomEnabled(bool showCustom) { DisplayShowCustom = showCustom; }

        public void SetHomeButtonEnabled(bool enabled) { }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }

        public void SetIcon(int resId) { }

        /// <summary>List navigation: the first entry is selected (and reported) once the screen is shown, as on Android.</summary>
        public void SetListNavigationCallbacks(ISpinnerAdapter adapter, IOnNavigationListener callback)
        {
            navigationAdapter = adapter;
            navigationListener = callback;
            selectedNavigation = -1;
            if (adapter != null && adapter.Count > 0) { new Handler().Post(() => { if (selectedNavigation < 0) { SetSelectedNavigationItem(0); } }); }
        }

        public int NavigationItemCount { get { return navigationAdapter == null ? 0 : navigationAdapter.Count; } }

        public int SelectedNavigationIndex { get { return selectedNavigation; } }

        public void SetSelectedNavigationItem(int position)
        {
            // Out-of-range positions are silently ignored, and NavigationMode is not checked.
            // Android throws IllegalStateException when the bar is in standard navigation mode.
            if (navigationAdapter == null || position < 0 || position >= navigationAdapter.Count) { return; }
            selectedNavigation = position;
            navigationListener?.OnNavigationItemSelected(position, navigationAdapter.GetItemId(position));
        }

        /// <summary>The navigation list's entries as text (for the host).</summary>
        public IList<string> NavigationItems
        {
            get
            {
                var items = new List<string>();
                for (int i = 0; i < NavigationItemCount; i++) { items.Add(Convert.ToString(navigationAdapter.GetItem(i))); }
                return items;
            }
        }

        public interface IOnNavigationListener
        {
            bool OnNavigationItemSelected(int itemPosition, long itemId);
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Fullscreen = 0x400,
        Secure = 0x2000
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        AdjustResize = 16,
        AdjustPan = 32
    }
}
