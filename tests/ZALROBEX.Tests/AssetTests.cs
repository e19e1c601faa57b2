using Xunit;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The asset tag check through AssetManager against the back office's stand-in, which holds
    /// four assets at Harbour Gate (PMP-001, PMP-002, GEN-001, GEN-002); the asset screens'
    /// jobs are in AssetScreenTests.
    /// </summary>
    public class AssetTests : ServerTestBase
    {
        public AssetTests()
        {
            LogIn("officer1", "pass1", 1);
        }

        [Fact]
        public void TagIsTakenOnlyWhenAnotherAssetOfTheSiteHasIt()
        {
            Assert.False(AssetManager.ExistedAssetTagNumber(context, "GEN-001", 3, 103));
            Assert.True(AssetManager.ExistedAssetTagNumber(context, "GEN-002", 3, 103));
            Assert.True(AssetManager.ExistedAssetTagNumber(context, "GEN-001", -1, -1));
            Assert.False(AssetManager.ExistedAssetTagNumber(context, "PMP-101", -1, -1));
        }
    }
}
