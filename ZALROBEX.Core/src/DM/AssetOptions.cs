/*
 * Supplies fixed name/value choice lists for asset task screens: a date-range filter and a
 * task-assignment filter. The values are kept as strings.
 */
using System.Collections.Generic;

namespace ZALROBEX.Core.DM
{
    public class AssetOptions
    {
        public AssetOptions()
        {

        }

        /// <summary>
        /// A new list is built on every read, so a caller can change the result without affecting
        /// later reads. The values are day counts, with "0" paired with Today and "-2" paired with
        /// This Year.
        /// </summary>
        public static List<NameValue> IdentifyTskOption
        {
            get
            {
                List<NameValue> v = new List<NameValue>();
                v.Add(new NameValue("Today", "0"));
                v.Add(new NameValue("7 days", "7"));
                v.Add(new NameValue("15 days", "15"));
                v.Add(new NameValue("30 days", "30"));
                v.Add(new NameValue("This Year", "-2"));

                return v;
            }
        }

        public static List<NameValue> IdentityTaskSearchType
        {
            get
            {
                List<NameValue> v = new List<NameValue>();

                v.Add(new NameValue("All Tasks", "0"));
                v.Add(new NameValue("Tasks Assigned To Me", "1"));
                v.Add(new NameValue("Unassigned Tasks", "2"));

                return v;
            }
        }

    }
}
