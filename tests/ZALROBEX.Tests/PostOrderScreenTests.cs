using Xunit;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Post orders (FList_PO) as officer1 reads them at Harbour Gate: the sync downloads the site's
    /// pages and the web view shows the page of the officer's level (2).
    /// </summary>
    public class PostOrderScreenTests : DeviceTestBase
    {
        [Fact]
        public void LevelPageIsShownWithBackForwardAndHome()
        {
            // The post order info of a site chosen before is dropped with the site choice (SiteManager.UpdateSite).
            POData.DeleteInfo(context);
            OpenHome();
            string screen = host.Send("pick nav 4");
            Assert.Contains("/PostOrder/Level2.html) Harbour Gate - Supervisor post orders", screen);

            Assert.Contains("/PostOrder/Level1.html) Harbour Gate - Post orders", host.Send("tap Level1.html"));
            Assert.Contains("/PostOrder/Level2.html)", host.Send("tap action_back"));
            Assert.Contains("/PostOrder/Level1.html)", host.Send("tap action_forward"));
            Assert.Contains("/PostOrder/Level2.html)", host.Send("tap action_home"));
        }
    }
}
