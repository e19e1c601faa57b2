// Stand-in for the Android platform (Mono.Android): the framework's own resource ids (android.R).
using System.Linq;
using System.Reflection;

namespace Android
{
    /// <summary>
    /// Only seven ids and five layouts are defined here, while Android's framework resources hold
    /// many more.
    /// </summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Icon = 16908294;
            public const int List = 16908298;
            public const int Empty = 16908292;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;

            static FieldInfo[] Fields { get { return typeof(Id).GetFields(BindingFlags.Public | BindingFlags.Static); } }

            /// <summary>"android:id/NAME" of a framework id, or null.</summary>
            internal static string NameOf(int id)
            {
                FieldInfo f = Fields.FirstOrDefault(x => (int)x.GetValue(null) == id);
                return f == null ? null : "android:" + f.Name.ToLowerInvariant();
            }

            internal static int ValueOf(string name)
            {
                FieldInfo f = Fields.FirstOrDefault(x => string.Equals(x.Name, name, System.StringComparison.OrdinalIgnoreCase));
                return f == null ? 0 : (int)f.GetValue(null);
            }
        }

        public static class Layout
        {
            public const int ActivityListItem = 17367040;
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleListItemSingleChoice = 17367055;
        }
    }
}
