// Stand-in for the Android platform (Mono.Android): option, context and popup menus, filled in code or from the app's Resources/menu/*.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        ISubMenu AddSubMenu(string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool HasVisibleItems { get; }
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void Clear();
        void SetGroupVisible(int group, bool visible);
        void SetGroupEnabled(int group, bool enabled);
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
        ISubMenu SetHeaderTitle(string title);
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(int titleRes);
        IContextMenu SetHeaderTitle(string title);
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsCheckable { get; }
        bool IsChecked { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        Drawable Icon { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    [Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8
    }

    public static class Menu
    {
        public const int None = 0;
        public const int First = 1;
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(Context context, int groupId, int itemId, int order, string title)
        {
            this.context = context;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            TitleFormatted = title;
        }

        readonly Context context;

        public int ItemId { get; private set; }
        public int GroupId { get; private set; }
        public int Order { get; private set; }
        public string TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public bool IsChecked { get; private set; }
        public bool HasSubMenu { get { return SubMenu != null; } }
        public ISubMenu SubMenu { get; internal set; }
        public Drawable Icon { get; private set; }
        public IContextMenuContextMenuInfo MenuInfo { get; internal set; }
        public ShowAsAction ShowAsAction { get; private set; }

        public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
        public IMenuItem SetTitle(int title) { TitleFormatted = context.Resources.GetString(title); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = new Drawable { ResourceId = iconRes }; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) { ShowAsAction = actionEnum; }

        /// <summary>The name the host shows and taps: the item's Resource.Id name, else its title.</summary>
        public string HostName { get { return Platform.GetResourceName("Id", ItemId) ?? TitleFormatted; } }

        public override string ToString() { return TitleFormatted; }
    }

    public class MenuBuilder : Java.Lang.Object, IMenu
    {
        internal readonly Context context;
        readonly List<MenuItem> items = new List<MenuItem>();

        public MenuBuilder(Context context) { this.context = context; }

        /// <summary>The items in display order.</summary>
        public IList<MenuItem> Items { get { return items.OrderBy(i => i.Order).ToList(); } }

        protected virtual MenuItem NewItem(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(context, groupId, itemId, order, title);
            items.Add(item);
            return item;
        }

        public IMenuItem Add(string title) { return NewItem(0, 0, 0, title); }
        public IMenuItem Add(int titleRes) { return NewItem(0, 0, 0, context.Resources.GetString(titleRes)); }
        public IMenuItem Add(int groupId, int itemId, int order, string title) { return NewItem(groupId, itemId, order, title); }
        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) { return NewItem(groupId, itemId, order, context.Resources.GetString(titleRes)); }

        public ISubMenu AddSubMenu(string title) { return AddSubMenu(0, 0, 0, title); }

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            MenuItem item = NewItem(groupId, itemId, order, title);
            var sub = new SubMenuBuilder(context, item);
            item.SubMenu = sub;
            return sub;
        }

        public IMenuItem FindItem(int id)
        {
            foreach (MenuItem item in items)
            {
                if (item.ItemId == id) { return item; }
                IMenuItem inner = item.SubMenu == null ? null : item.SubMenu.FindItem(id);
                if (inner != null) { return inner; }
            }
            return null;
        }

        public IMenuItem GetItem(int index) { return Items[index]; }
        public int Size() { return items.Count; }
        public bool HasVisibleItems { get { return items.Any(i => i.IsVisible); } }
        /// <summary>
        /// Every item with this id is removed, where Android's removes only the first it finds.
        /// </summary>
        public void RemoveItem(int id) { items.RemoveAll(i => i.ItemId == id); }
        public void RemoveGroup(int groupId) { items.RemoveAll(i => i.GroupId == groupId); }
        public void Clear() { items.Clear(); }
        public void SetGroupVisible(int group, bool visible) { foreach (var i in items.Where(i => i.GroupId == group)) { i.SetVisible(visible); } }
        public void SetGroupEnabled(int group, bool enabled) { foreach (var i in items.Where(i => i.GroupId == group)) { i.SetEnabled(enabled); } }
    }

    public class SubMenuBuilder : MenuBuilder, ISubMenu
    {
        public SubMenuBuilder(Context context, IMenuItem item) : base(context) { Item = item; }

        public IMenuItem Item { get; private set; }

        /// <summary>
        /// The title is ignored here; Android shows it as the submenu's header.
        /// </summary>
        public ISubMenu SetHeaderTitle(string title) { return this; }
    }

    /// <summary>A context menu being shown; the host lists its items and taps one.</summary>
    public class ContextMenu : MenuBuilder, IContextMenu
    {
        public ContextMenu(Activity activity) : base(activity) { Activity = activity; }

        public Activity Activity { get; private set; }

        public string HeaderTitle { get; private set; }

        internal IContextMenuContextMenuInfo Info { get; set; }

        /// <summary>Shows this menu (over the screen, until an item is chosen or back is pressed).</summary>
        public void Show() { Platform.ContextMenu = this; }

        protected override MenuItem NewItem(int groupId, int itemId, int order, string title)
        {
            MenuItem item = base.NewItem(groupId, itemId, order, title);
            item.MenuInfo = Info;
            return item;
        }

        public IContextMenu SetHeaderTitle(int titleRes) { HeaderTitle = context.Resources.GetString(titleRes); return this; }

        public IContextMenu SetHeaderTitle(string title) { HeaderTitle = title; return this; }

        /// <summary>Chooses an item: the activity and then its fragments get OnContextItemSelected; a submenu opens instead.</summary>
        public void Select(MenuItem item)
        {
            Platform.ContextMenu = null;
            // As on Android, the screen is told of the item first; then its submenu, if it has items, opens.
            if (Activity != null && !Activity.OnContextItemSelected(item)) { Activity.FragmentManager.DispatchContextItemSelected(item); }
            if (item.SubMenu != null && ((MenuBuilder)item.SubMenu).Items.Count > 0)
            {
                var sub = new ContextMenu(Activity) { Info = Info, HeaderTitle = item.TitleFormatted };
                // Only group, id, order and title are copied, so hidden or disabled items show as
                // visible and enabled, without icon or check state, unlike Android's submenu.
                foreach (MenuItem i in ((MenuBuilder)item.SubMenu).Items) { sub.NewItem(i.GroupId, i.ItemId, i.Order, i.TitleFormatted); }
                Platform.ContextMenu = sub;
                return;
            }
            if (Activity != null) { Activity.OnContextMenuClosed(this); }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        /// <summary>Adds the items of Resources/menu/NAME.xml: id, title, visible, enabled, checkable, orderInCategory, showAsAction, sub-menus.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var doc = new XmlDocument();
            doc.Load(Platform.ResourceFile("menu", "Menu", menuRes));
            AddItems(doc.DocumentElement, menu, 0);
        }

        void AddItems(XmlElement parent, IMenu menu, int groupId)
        {
            foreach (XmlElement e in parent.ChildNodes.OfType<XmlElement>())
            {
                if (e.LocalName == "group")
                {
                    // Only the group's id is used; its visible, enabled and checkableBehavior
                    // attributes are ignored here, though Android applies them to the group's
                    // items.
                    AddItems(e, menu, IdOf(LayoutInflater.Attr(e, "id")));
                    continue;
                }
                if (e.LocalName != "item") { continue; }
                int id = IdOf(LayoutInflater.Attr(e, "id"));
                int order = int.Parse(LayoutInflater.Attr(e, "orderInCategory") ?? "0");
                string title = LayoutInflater.ResolveText(context, LayoutInflater.Attr(e, "title")) ?? "";
                XmlElement subMenu = e.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "menu");
                IMenuItem item;
                if (subMenu != null)
                {
                    ISubMenu sub = menu.AddSubMenu(groupId, id, order, title);
                    AddItems(subMenu, sub, 0);
                    item = sub.Item;
                }
                else { item = menu.Add(groupId, id, order, title); }
                item.SetVisible(LayoutInflater.Attr(e, "visible") != "false");
                item.SetEnabled(LayoutInflater.Attr(e, "enabled") != "false");
                // The checked and icon attributes are not read, though Android sets both from the
                // menu file.
                item.SetCheckable(LayoutInflater.Attr(e, "checkable") == "true");
                string show = LayoutInflater.Attr(e, "showAsAction") ?? "";
                // Only always or ifRoom is kept, always first; withText and collapseActionView are
                // dropped, while Android combines every flag given.
                item.SetShowAsAction(show.Contains("always") ? ShowAsAction.Always : show.Contains("ifRoom") ? ShowAsAction.IfRoom : ShowAsAction.Never);
            }
        }

        static int IdOf(string value)
        {
            return value == null ? 0 : LayoutInflater.ResolveId(value);
        }
    }

    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
}
