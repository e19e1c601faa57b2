// Stand-in for the Android platform (Mono.Android): default shared preferences and the preference screen fragment.
using System.Xml;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    /// <summary>
    /// The default preferences are the shared preferences named after the package plus
    /// "_preferences". The fragment shows each keyed check box, switch or edit text preference of
    /// the resource as a plain check box or text field that commits its key on every change, and it
    /// skips any other kind.
    /// </summary>
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return SharedPreferences.Open(context.PackageName + "_preferences");
        }
    }

    /// <summary>Shows the preferences of an xml resource as check boxes and fields bound to the default shared preferences.</summary>
    public class PreferenceFragment : Fragment
    {
        LinearLayout list;

        public void AddPreferencesFromResource(int preferencesResId)
        {
            list = list ?? new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
            var doc = new XmlDocument();
            doc.Load(Platform.ResourceFile("xml", "Xml", preferencesResId));
            foreach (XmlElement e in doc.GetElementsByTagName("*"))
            {
                string key = LayoutInflater.Attr(e, "key");
                if (key == null) { continue; }
                string title = LayoutInflater.ResolveText(Activity, LayoutInflater.Attr(e, "title"));
                int id = Platform.GetResourceId("Id", key);
                if (e.LocalName.EndsWith("CheckBoxPreference") || e.LocalName.EndsWith("SwitchPreference"))
                {
                    bool def = LayoutInflater.Attr(e, "defaultValue") == "true";
                    var box = new CheckBox(Activity) { Id = id, Text = title, Checked = prefs.GetBoolean(key, def) };
                    box.CheckedChange += (s, a) => prefs.Edit().PutBoolean(key, a.IsChecked).Commit();
                    list.AddView(box);
                }
                else if (e.LocalName.EndsWith("EditTextPreference"))
                {
                    var text = new EditText(Activity) { Id = id, Hint = title, Text = prefs.GetString(key, LayoutInflater.Attr(e, "defaultValue") ?? "") };
                    text.TextChanged += (s, a) => prefs.Edit().PutString(key, text.Text).Commit();
                    list.AddView(text);
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return list ?? new LinearLayout(Activity);
        }
    }
}
