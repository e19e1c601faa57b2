// Stands in for the back office's services: the location tree of checkpoint management.
using System.Data;

namespace BackOffice
{
    public partial class DataService
    {
        /// <summary>
        /// The site's locations as DBData.UpdateScopeLocations keeps them. ItemOptionID is the
        /// chain of item and option ids from the top ("1 : 11 : 2 : 21"), as FCP_Location looks a
        /// location up; LocationStr is "LocationID::1:11:2:21 | site, Item: Option, ...", from
        /// which CPManager.GetItemOptionList reads the chain back.
        /// </summary>
        public DataSet GetLocationWithScope(int siteId, string userName, string password)
        {
            User(userName, password);
            return DataSetOf(store.Select("ScopeLocations", "WITH RECURSIVE tree (LocationID, ItemName, OptionName, ItemID, OptionID, ParentItemID, ParentOptionID, ItemOptionID, Names) AS (" +
                "SELECT LocationID, ItemName, OptionName, ItemID, OptionID, ParentItemID, ParentOptionID, ItemID || ' : ' || OptionID, ItemName || ': ' || OptionName " +
                "FROM ScopeLocation WHERE Group_ID = ? AND ParentItemID = -1 UNION ALL " +
                "SELECT l.LocationID, l.ItemName, l.OptionName, l.ItemID, l.OptionID, l.ParentItemID, l.ParentOptionID, t.ItemOptionID || ' : ' || l.ItemID || ' : ' || l.OptionID, " +
                "t.Names || ', ' || l.ItemName || ': ' || l.OptionName FROM ScopeLocation l JOIN tree t ON l.ParentItemID = t.ItemID AND l.ParentOptionID = t.OptionID WHERE l.Group_ID = ?) " +
                "SELECT LocationID, ItemName, OptionName, ItemID, OptionID, ParentItemID, ParentOptionID, ItemOptionID, " +
                "LocationID || '::' || replace(ItemOptionID, ' ', '') || ' | ' || (SELECT Name FROM Site WHERE Group_ID = ?) || ', ' || Names AS LocationStr FROM tree ORDER BY ItemOptionID",
                siteId, siteId, siteId));
        }
    }
}
