// Stand-in for the phone (stubs/Device): drives the app on the Android stand-in. It starts a screen, runs what the app
// queued, prints the screen as text and carries out the user's commands (tap, type, pick, back, device readings).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Device
{
    public class Host
    {
        readonly AutoResetEvent posted = new AutoResetEvent(false);

        /// <summary>The phone for an app assembly; the folders default as Platform describes.</summary>
        public Host(Assembly app, string dataDirectory = null, string resourceDirectory = null, string assetDirectory = null)
        {
            Platform.Reset();
            Platform.AppAssembly = app;
            if (dataDirectory != null) { Platform.DataDirectory = dataDirectory; }
            if (resourceDirectory != null) { Platform.ResourceDirectory = resourceDirectory; }
            if (assetDirectory != null) { Platform.AssetDirectory = assetDirectory; }
            Looper.PrepareMainLooper();
            Looper.Posted += (s, e) => posted.Set();
            Android.OS.Process.Killed += () => Quit = true;
        }

        /// <summary>Set by "quit" or when the app ends its own process.</summary>
        public bool Quit { get; private set; }

        /// <summary>How long a command may wait for the app's queued and background work.</summary>
        public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>How long the app must stay quiet before the screen is taken as settled.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

        public Activity Current { get { return Platform.Current; } }

        /// <summary>Starts the app's launcher activity and returns the screen.</summary>
        public string Start()
        {
            Run(() => Platform.StartMainActivity());
            return Screen();
        }

        /// <summary>Starts a given activity (with an optional intent) and returns the screen.</summary>
        public string Start(Type activityType, Intent intent = null)
        {
            Run(() => Platform.Start(activityType, intent));
            return Screen();
        }

        /// <summary>Carries out one command line and returns what it said followed by the screen.</summary>
        public string Send(string line)
        {
            string said = "";
            try { said = Execute(line.Trim()); }
            catch (CommandException e) { said = "error: " + e.Message; }
            catch (Exception e)
            {
                // A fault of the app's code, as a crash on the phone.
                if (e is TargetInvocationException && e.InnerException != null) { e = e.InnerException; }
                said = "crash: " + e.GetType().Name + ": " + e.Message + Where(e);
            }
            Settle(TimeSpan.Zero);
            string screen = Quit ? "" : Screen();
            return string.IsNullOrEmpty(said) ? screen : said + "\n" + screen;
        }

        void Run(Action action)
        {
            action();
            Settle(TimeSpan.Zero);
        }

        /// <summary>Runs queued work until the app has been quiet for a while with no progress dialog or spinner showing
        /// (or MaxWait passes); runs at least for the given time.</summary>
        public void Settle(TimeSpan atLeast)
        {
            DateTime start = DateTime.UtcNow, quietSince = start;
            while (true)
            {
                if (Platform.RunPending() > 0) { quietSince = DateTime.UtcNow; continue; }
                DateTime now = DateTime.UtcNow;
                TimeSpan? next = Looper.MainLooper.NextDue;
                bool busy = Busy() || (next.HasValue && next.Value < TimeSpan.FromSeconds(2));
                if (now - start >= atLeast && now - quietSince >= Quiet && !busy) { return; }
                if (now - start >= MaxWait + atLeast) { return; }
                posted.WaitOne(next.HasValue && next.Value < TimeSpan.FromMilliseconds(50) ? next.Value : TimeSpan.FromMilliseconds(50));
            }
        }

        static bool Busy()
        {
            if (Platform.Dialogs.Any(d => d is ProgressDialog)) { return true; }
            Activity a = Platform.Current;
            return a != null && Visible(a.Window.DecorView).Any(v => v is ProgressBar);
        }

        // ---- commands ----

        string Execute(string line)
        {
            // A name with spaces (a label, a menu title) is written in double quotes: tap "Scan and Complete".
            string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
            if (words.Length == 0) { return ""; }
            string verb = words[0].ToLowerInvariant();
            string Rest(int from) { return string.Join(" ", words.Skip(from)); }
            int Number(int index) { return (int)Num(words[index]); }
            switch (verb)
            {
                case "screen": return "";
                case "quit": Quit = true; return "";
                case "back": Platform.Back(); return "";
                case "home": Platform.Home(); return "";
                case "resume": Platform.Return(); return "";
                case "wait": Settle(TimeSpan.FromSeconds(words.Length > 1 ? Num(words[1]) : 5)); return "";
                case "tap":
                    // A name may hold spaces ("tap Roster On"); a number after it is the index.
                    Need(words, 2, "tap NAME [N]");
                    double n;
                    bool counted = words.Length > 2 && double.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out n);
                    return Tap(string.Join(" ", words.Skip(1).Take(words.Length - (counted ? 2 : 1))), counted ? Number(words.Length - 1) : 0);
                case "hold": Need(words, 2, "hold NAME [N]"); return Hold(words[1], words.Length > 2 ? Number(2) : 0);
                case "type": Need(words, 2, "type NAME TEXT"); return Type(words[1], Rest(2));
                case "pick": Need(words, 3, "pick NAME N"); return Pick(words[1], Number(2));
                case "enter": Need(words, 2, "enter NAME"); return Enter(words[1]);
                case "location":
                    Need(words, 3, "location LAT LNG");
                    Phone.SetLocation(Num(words[1]), Num(words[2]));
                    return "";
                case "photo": Need(words, 2, "photo PATH"); Phone.Media = Rest(1); return "";
                case "push": Need(words, 2, "push TEXT"); return Phone.Push(Rest(1)) ? "" : "nothing receives push messages";
                case "scan":
                    Need(words, 3, "scan barcode TEXT | scan nfc TAG | scan beacon UUID MAC");
                    switch (words[1].ToLowerInvariant())
                    {
                        case "barcode": return Phone.ScanBarcode(Rest(2)) ? "" : "no barcode scanner is open";
                        case "nfc": return Phone.ScanNfc(words[2]) ? "" : "no screen is reading NFC tags";
                        case "beacon": Need(words, 4, "scan beacon UUID MAC"); return Phone.SeeBeacon(words[2], words[3]) ? "" : "nothing is looking for beacons";
                    }
                    break;
            }
            throw new CommandException("unknown command: " + line + " (screen, tap, hold, type, pick, enter, back, home, resume, wait, scan, location, photo, push, quit)");
        }

        static double Num(string word)
        {
            double value;
            if (!double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { throw new CommandException(word + " is not a number"); }
            return value;
        }

        static void Need(string[] words, int count, string usage)
        {
            if (words.Length < count) { throw new CommandException("usage: " + usage); }
        }

        static bool Same(string a, string b) { return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase); }

        /// <summary>The views that may be touched now: a dialog's (when one is open) or the screen's, visible ones only.</summary>
        static IEnumerable<View> Touchable()
        {
            Dialog dialog = Platform.Dialogs.LastOrDefault();
            if (dialog != null) { return dialog.View == null ? Enumerable.Empty<View>() : Visible(dialog.View); }
            Activity a = Platform.Current;
            if (a == null) { return Enumerable.Empty<View>(); }
            // A custom action bar view (an edit screen's save and title buttons) is touched like the screen's own.
            ActionBar bar = a.ActionBar;
            View custom = bar.IsShowing && bar.DisplayShowCustom ? bar.CustomView : null;
            return custom == null ? Visible(a.Window.DecorView) : Visible(custom).Concat(Visible(a.Window.DecorView));
        }

        static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible) { yield break; }
            yield return view;
            foreach (View child in view.HostChildren) { foreach (View v in Visible(child)) { yield return v; } }
        }

        static View Find(string name, int index)
        {
            View view = Touchable().Where(v => v.HostHas(name)).Skip(index).FirstOrDefault();
            if (view == null) { throw new CommandException("no " + name + (index > 0 ? " #" + index : "") + " on the screen"); }
            return view;
        }

        string Tap(string name, int index)
        {
            ContextMenu menu = Platform.ContextMenu;
            if (menu != null)
            {
                MenuItem item = menu.Items.Where(i => i.IsVisible && (Same(i.HostName, name) || Same(i.TitleFormatted, name))).Skip(index).FirstOrDefault();
                if (item == null) { throw new CommandException("the menu has no " + name); }
                if (!item.IsEnabled) { return name + " is disabled"; }
                menu.Select(item);
                return "";
            }
            Dialog dialog = Platform.Dialogs.LastOrDefault();
            if (dialog is AlertDialog alert)
            {
                foreach (var b in alert.Buttons)
                {
                    if (Same(b.Key.ToString(), name) || Same(b.Value, name)) { alert.Click(b.Key); return ""; }
                }
                int at = alert.Items.ToList().FindIndex(i => Same(i, name));
                if (at >= 0) { alert.PickItem(at); return ""; }
            }
            if (dialog != null && (dialog.View == null || !Touchable().Any(v => v.HostHas(name)))) { throw new CommandException("the dialog has no " + name); }
            View view = Touchable().Where(v => v.HostHas(name)).Skip(index).FirstOrDefault();
            if (view != null) { return view.HostTap(name) ? "" : name + " is disabled"; }
            Activity activity = Platform.Current;
            if (activity == null) { throw new CommandException("no screen is open"); }
            if ((Same(name, "home") || Same(name, "up")) && activity.ActionBar.DisplayHomeAsUp)
            {
                activity.PerformOptionsItemSelected(new MenuBuilder(activity).Add(0, Android.Resource.Id.Home, 0, "home"));
                return "";
            }
            MenuItem option = Options(activity).Where(i => Same(i.HostName, name) || Same(i.TitleFormatted, name)).Skip(index).FirstOrDefault();
            if (option == null) { throw new CommandException("no " + name + " on the screen or in its menu"); }
            if (!option.IsEnabled) { return name + " is disabled"; }
            if (option.HasSubMenu)
            {
                var sub = new ContextMenu(activity);
                foreach (MenuItem i in ((MenuBuilder)option.SubMenu).Items) { sub.Add(i.GroupId, i.ItemId, i.Order, i.TitleFormatted); }
                sub.SetHeaderTitle(option.TitleFormatted);
                sub.Show();
                return "";
            }
            activity.PerformOptionsItemSelected(option);
            return "";
        }

        static IEnumerable<MenuItem> Options(Activity activity)
        {
            return activity.OptionsMenu.Items.Where(i => i.IsVisible);
        }

        string Hold(string name, int index)
        {
            if (Platform.Dialogs.Count > 0 || Platform.ContextMenu != null) { throw new CommandException("close the dialog or menu first"); }
            View view = Touchable().Where(v => v.HostHas(name)).FirstOrDefault();
            if (view == null) { throw new CommandException("no " + name + " on the screen"); }
            return view.HostHold(name, index) ? "" : "holding " + name + " did nothing";
        }

        string Type(string name, string text)
        {
            if (Platform.ContextMenu != null) { throw new CommandException("close the menu first"); }
            return Find(name, 0).HostType(name, text) ? "" : name + " takes no text";
        }

        string Pick(string name, int index)
        {
            ContextMenu menu = Platform.ContextMenu;
            if (menu != null && (Same(name, "menu") || Same(name, "contextmenu")))
            {
                var items = menu.Items.Where(i => i.IsVisible).ToList();
                if (index < 0 || index >= items.Count) { throw new CommandException("the menu has " + items.Count + " items"); }
                menu.Select(items[index]);
                return "";
            }
            if (Platform.Dialogs.LastOrDefault() is AlertDialog alert && Same(name, "dialog"))
            {
                if (index < 0 || index >= alert.Items.Count) { throw new CommandException("the dialog has " + alert.Items.Count + " items"); }
                alert.PickItem(index);
                return "";
            }
            Activity activity = Platform.Current;
            if (activity != null && Same(name, "nav") && activity.ActionBar.NavigationMode == ActionBarNavigationMode.List && Platform.Dialogs.Count == 0)
            {
                if (index < 0 || index >= activity.ActionBar.NavigationItemCount) { throw new CommandException("nav has " + activity.ActionBar.NavigationItemCount + " entries"); }
                activity.ActionBar.SetSelectedNavigationItem(index);
                return "";
            }
            return Find(name, 0).HostPick(name, index) ? "" : name + " has no item " + index;
        }

        string Enter(string name)
        {
            var text = Find(name, 0) as TextView;
            if (text == null) { throw new CommandException(name + " is not a text field"); }
            var action = text.ImeOptions == 0 ? Android.Views.InputMethods.ImeAction.Done : text.ImeOptions;
            return text.OnEditorAction(action) ? "" : "enter on " + name + " did nothing";
        }

        // ---- the screen as text ----

        /// <summary>The current screen: activity, action bar, views with their id names and values, dialogs, menus, toasts.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            foreach (Exception e in Platform.Crashes) { sb.AppendLine("crash: " + e.GetType().Name + ": " + e.Message + Where(e)); }
            Platform.Crashes.Clear();
            Activity activity = Platform.Current;
            if (activity == null)
            {
                sb.AppendLine("== (no screen: the app is closed)");
            }
            else
            {
                sb.AppendLine("== " + activity.GetType().Name + (string.IsNullOrEmpty(activity.Title) ? "" : " \"" + activity.Title + "\""));
                ActionBar bar = activity.ActionBar;
                if (bar.IsShowing)
                {
                    if (bar.DisplayHomeAsUp) { sb.AppendLine("home: <up>"); }
                    if (bar.NavigationMode == ActionBarNavigationMode.List && bar.NavigationItemCount > 0)
                    {
                        sb.AppendLine("nav: {" + string.Join(", ", bar.NavigationItems.Select((t, i) => (i == bar.SelectedNavigationIndex ? "*" : "") + i + "=" + t)) + "}");
                    }
                    var options = Options(activity).ToList();
                    if (options.Count > 0)
                    {
                        sb.AppendLine("menu: " + string.Join(" | ", options.Select(i => "[" + i.HostName + "]" + (i.HostName == i.TitleFormatted ? "" : " " + i.TitleFormatted) + (i.IsEnabled ? "" : " (disabled)"))));
                    }
                    if (bar.DisplayShowCustom && bar.CustomView != null) { Describe(bar.CustomView, sb, 0); }
                }
                Describe(activity.Window.DecorView, sb, 0);
            }
            foreach (Dialog d in Platform.Dialogs.ToList())
            {
                sb.AppendLine("dialog:");
                string text = d.DescribeForHost();
                if (!string.IsNullOrEmpty(text)) { foreach (string l in text.Split('\n')) { sb.AppendLine("  " + l); } }
                if (d.View != null) { Describe(d.View, sb, 1); }
            }
            ContextMenu menu = Platform.ContextMenu;
            if (menu != null)
            {
                sb.AppendLine("context menu" + (menu.HeaderTitle == null ? "" : " \"" + menu.HeaderTitle + "\"") + ":");
                int n = 0;
                foreach (MenuItem i in menu.Items.Where(i => i.IsVisible)) { sb.AppendLine("  [" + n++ + "] " + i.TitleFormatted + (i.IsEnabled ? "" : " (disabled)")); }
            }
            lock (Platform.Toasts)
            {
                foreach (string t in Platform.Toasts) { sb.AppendLine("toast: " + t); }
                Platform.Toasts.Clear();
            }
            lock (Platform.Notifications)
            {
                foreach (var p in Platform.Notifications) { sb.AppendLine("notification " + p.Key + ": " + p.Value); }
            }
            return sb.ToString().TrimEnd('\n', '\r');
        }

        static string Where(Exception e)
        {
            string frame = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            return frame == null ? "" : " (" + frame + ")";
        }

        static void Describe(View view, StringBuilder sb, int depth)
        {
            if (view.Visibility != ViewStates.Visible) { return; }
            string text = view.DescribeForHost(), name = view.HostName;
            bool group = view is ViewGroup;
            if (text != null || (name != null && !group))
            {
                string indent = new string(' ', depth * 2);
                string[] lines = (text ?? "(" + view.GetType().Name + ")").Split('\n');
                sb.AppendLine(indent + (name ?? "-") + ": " + lines[0]);
                foreach (string l in lines.Skip(1)) { sb.AppendLine(indent + "  " + l); }
            }
            if (!view.HostShowsChildren) { return; }
            foreach (View child in view.HostChildren) { Describe(child, sb, depth + (text != null ? 1 : 0)); }
        }
    }

    /// <summary>A command the screen cannot carry out (no such view, wrong arguments).</summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }
}
