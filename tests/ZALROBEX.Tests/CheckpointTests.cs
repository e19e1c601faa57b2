using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;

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
