/*
 * Change a menu item's state and dim its icon to match, skipping null items and items without an
 * icon.
 */
using Android.Views;

namespace ZALROBEX.AL
{
    public class ControlHelper
    {
        public static void EnableMenuItem(IMenuItem item, bool enabled)
        {
            if (item != null)
            {
                item.SetEnabled(enabled);
                // Alpha runs from 0 to 255, so 255 is fully opaque and 100 is about 40 percent.
                if (item.Icon != null)
                    item.Icon.Alpha = enabled ? 255 : 100; // Used 100 here because 50 is too transparent.
            }
        }

        public static void SetMenuItemVisible(IMenuItem item, bool visible)
        {
            if (item != null)
            {
                item.SetVisible(visible);
                // The icon is also dimmed when the item is hidden, using the same alpha values as
                // EnableMenuItem.
                if (item.Icon != null)
                    item.Icon.Alpha = visible ? 255 : 100; // Used 100 here because 50 is too transparent.
            }
        }

    }
}
