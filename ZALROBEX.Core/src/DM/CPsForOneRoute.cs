/*
 * Groups a route's name and type with a default CP and a list of CPs.
 */
using ZALROBEX.Core.DAL;
using System.Collections.Generic;

namespace ZALROBEX.Core.DM
{
    public class CPsForOneRoute
    {
        public CP DefaultCP { get; set; }
        public string RouteName { get; set; }
        public enumRouteType RouteType { get; set; }
        public List<CP> CPList { get; set; }

        /// <summary>
        /// Returns null for an index at or past the end. A negative index still throws, and CPList
        /// must not be null.
        /// </summary>
        public CP this[int indexer]
        {
            get
            {
                if (this.CPList.Count > indexer)
                    return this.CPList[indexer];
                else
                    return null;
            }
        }
    }
}
