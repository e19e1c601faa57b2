// Stands in for the back office's services: the web methods of the post orders.
using System;
using System.Data;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace BackOffice
{
    /// <summary>
    /// A site's post orders are the pages in postorders/&lt;site id&gt;/ of the data folder, one
    /// Level&lt;n&gt;.html per level; POManager unzips them and shows the officer's level page.
    /// </summary>
    public partial class DataService
    {
        /// <summary>
        /// When the site's pages last changed (to the second), or DateTime.MinValue when it has none.
        /// </summary>
        public DateTime PostOrderDate(int siteId, string userName, string password)
        {
            User(userName, password);
            DirectoryInfo folder = PostOrderFolder(siteId.ToString());
            if (!folder.Exists)
                return DateTime.MinValue;
            DateTime changed = folder.GetFiles("*", SearchOption.AllDirectories).Select(f => f.LastWriteTime).DefaultIfEmpty(DateTime.MinValue).Max();
            return changed.AddTicks(-(changed.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>
        /// The officer's level at the site; one without a level of their own has level 1.
        /// </summary>
        public int GetPostOrderLevel(string siteId, string userName, string password)
        {
            DataRow user = User(userName, password);
            object level = store.Scalar("SELECT Level FROM PostOrderLevel WHERE User_ID = ? AND Group_ID = ?", user["User_ID"], Convert.ToInt32(siteId));
            return level == null ? 1 : Convert.ToInt32(level);
        }

        /// <summary>
        /// All pages of the site, zipped with their paths in the site's folder. The app empties
        /// its post order folder before it unzips them, so every page is sent each time.
        /// </summary>
        public byte[] ZipPostOrder(DateTime lastUpdated, string siteId, bool siteChanged, string officerName, string userName, string password)
        {
            User(userName, password);
            DirectoryInfo folder = PostOrderFolder(siteId);
            if (!folder.Exists)
                return null;
            MemoryStream zip = new MemoryStream();
            new FastZip().CreateZip(zip, folder.FullName, true, null, null);
            return zip.ToArray();
        }

        private DirectoryInfo PostOrderFolder(string siteId)
        {
            return new DirectoryInfo(Path.Combine(store.DataDir, "postorders", Convert.ToInt32(siteId).ToString()));
        }
    }
}
