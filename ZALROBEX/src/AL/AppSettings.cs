/*
 * Reads and writes single boolean and string values in the default shared preferences of the given
 * context. It opens the store anew on each call, and a missing key gives back the caller's
 * default.
 */
using Android.Content;
using Android.Preferences;

namespace ZALROBEX.AL
{
    /// <summary>
    /// App settings kept in the default shared preferences, the same store the logout
    /// preference screen writes its choices to.
    /// </summary>
    public static class AppSettings
    {
        public static bool GetBool(Context context, string key, bool defaultValue)
        {
            return PreferenceManager.GetDefaultSharedPreferences(context).GetBoolean(key, defaultValue);
        }

        public static string GetString(Context context, string key, string defaultValue)
        {
            return PreferenceManager.GetDefaultSharedPreferences(context).GetString(key, defaultValue);
        }

        public static void PutBool(Context context, string key, bool value)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(context).Edit();
            editor.PutBoolean(key, value);
            // Commit writes synchronously on the calling thread, so the value is persisted when
            // the method returns and a read right after sees it.
            editor.Commit();
        }

        public static void PutString(Context context, string key, string value)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(context).Edit();
            editor.PutString(key, value);
            editor.Commit();
        }
    }
}
