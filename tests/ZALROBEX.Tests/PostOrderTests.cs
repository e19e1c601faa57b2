using System.IO;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The post order refresh through POManager, as the sync runs it.
    /// </summary>
    public class PostOrderTests : ServerTestBase
    {
        [Fact]
        public void RefreshUnzipsTheSitesPagesAndKeepsTheOfficersLevel()
        {
            LogIn("officer1", "pass1", 1);
            // The post order info of a site chosen before is dropped with the site choice (SiteManager.UpdateSite).
            POData.DeleteInfo(context);
            using (ServiceProvider sp = new ServiceProvider())
            {
                POManager.UpdatePostOrder(context, sp);
            }

            Assert.Equal(2, POData.GetInfo(context).Level);
            Assert.Contains("Supervisor", File.ReadAllText(Path.Combine(Global.PostOrderPath, "Level2.html")));
            Assert.True(File.Exists(Path.Combine(Global.PostOrderPath, "Level1.html")));
            Assert.Empty(context.Errors);
        }
    }
}
