using System.Collections.Generic;
using System.Reflection;

using ZALROBEX.Core.DM;

namespace ZALROBEX.AL
{
    /// <summary>
    /// Maps the Core string ids (CoreRes.String) to the app's string resources of the same name.
    /// </summary>
    public static class ResHelper
    {
        private static Dictionary<int, int> stringIds;

        /// <summary>
        /// Returns 0 for a Core id that has no string resource.
        /// </summary>
        public static int GetStringId(int coreResId)
        {
            if (stringIds == null)
            {
                var ids = new Dictionary<int, int>();
                foreach (FieldInfo field in typeof(CoreRes.String).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    FieldInfo resField = typeof(Resource.String).GetField(field.Name, BindingFlags.Public | BindingFlags.Static);
                    if (resField != null)
                    {
                        ids[(int)field.GetValue(null)] = (int)resField.GetValue(null);
                    }
                }
                stringIds = ids;
            }
            int id;
            return stringIds.TryGetValue(coreResId, out id) ? id : 0;
        }
    }
}
