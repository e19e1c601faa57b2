/*
 * Tests RosterService directly for officer1 at site 2, with a fixed device id. Each test gets its
 * own service on a new ServiceProvider. The test walks through the refusals in order: a missing
 * call sign, a call sign already taken, then a successful roster followed by a second roster that
 * is refused. The warnings are read from the context.
 */
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Roster on and off through RosterService, as FRoster_OnOrOff calls it, at North Warehouse,
    /// where officer3 is on duty as Bravo 1.
    /// </summary>
    public class RosterTests : ServerTestBase
    {
        readonly RosterService service;

        public RosterTests()
        {
            LogIn("officer1", "pass1", 2);
            // The device id is set before the service is built.
            DeviceInfo.DeviceID = "device-11";
            service = new RosterService(new ServiceProvider());
        }

        [Fact]
        public void RosterOnRefusesMissingFieldsATakenCallSignAndASecondRoster()
        {
            Assert.False(service.RosterOn(context, 1, "North", -1, "", 1, "Callsign"));
            // Bravo 1 (id 21) belongs to officer3, who is on duty, so the call fails with
            // RSTUnavailableCallsign.
            Assert.False(service.RosterOn(context, 2, "South", 21, "Bravo 1", 1, ""));
            Assert.Contains(CoreRes.String.RSTUnavailableCallsign, context.Warnings);
            Assert.True(service.IsRosterOn(context));

            Assert.True(service.RosterOn(context, 1, "North", 11, "Alpha 1", 1, ""));
            // officer1's roster from the line above is still open, so a second one is refused with
            // RSTAlreadyRoster.
            Assert.False(service.RosterOn(context, 1, "North", 12, "Alpha 2", 2, ""));
            Assert.Contains(CoreRes.String.RSTAlreadyRoster, context.Warnings);
        }
    }
}
