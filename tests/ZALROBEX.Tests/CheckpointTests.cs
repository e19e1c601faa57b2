using System.Linq;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Checkpoint management through CPManager, CPData and DBData, as FList_CP and FCP use them,
    /// at Harbour Gate (checkpoints Main gate CP-101, Loading dock CP-102, Fence east CP-103).
    /// </summary>
    public class CheckpointTests : ServerTestBase
    {
        public CheckpointTests()
        {
            LogIn("officer1", "pass1", 1);
        }

        [Fact]
        public void SyncDownloadsTheSitesLocationTree()
        {
            using (ServiceProvider sp = new ServiceProvider())
            {
                CPManager.UpdateScopeLocations(context, sp);
            }

            Assert.Equal(new[] { "Main building", "Warehouse" }, DBData.GetLocationOptionsByParent(context, -1, -1).Select(o => o.OptionName));
            Assert.Equal(new[] { "Ground floor", "First floor" }, DBData.GetLocationOptionsByParent(context, 1, 11).Select(o => o.OptionName));
            string location = DBData.GetLocationStr(context, "1 : 11 : 2 : 21");
            Assert.Equal(new[] { 1, 11, 2, 21 }, CPManager.GetItemOptionList(location).SelectMany(o => new[] { o.ItemId, o.OptionId }));
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void NewCheckpointNeedsANameAndACodeNoOtherCheckpointHas()
        {
            CPData.UpdateCheckpoint(context, -1, "Main gate", 11, "CP-900");
            Assert.False(CPManager.ValidateCheckpoint(context, -1));
            Assert.Contains((int)ErrorMessages.CPNameDuplicate, context.Warnings);

            CPData.UpdateCheckpoint(context, -1, "Side door", 11, "CP-102");
            Assert.False(CPManager.ValidateCheckpoint(context, -1));
            Assert.Contains((int)ErrorMessages.CPBarcodeDuplicate, context.Warnings);

            CPData.UpdateCheckpoint(context, -1, "Side door", 11, "CP-900");
            Assert.True(CPManager.ValidateCheckpoint(context, -1));
        }
    }
}
