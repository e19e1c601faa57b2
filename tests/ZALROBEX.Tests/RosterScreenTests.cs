/*
 * Device-level tests of the roster screen at site 2. Each test opens home, drives the screen with
 * taps and picks through host.Send, and checks the returned screen text. OpenRosters then counts
 * the open Roster rows in the server store for the user ids these tests use: 11 for officer1 and
 * 14 for officer3.
 */
using System;
using Xunit;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Roster on and off (FRoster_OnOrOff, home's first entry at North Warehouse), where officer1 is
    /// scheduled for the Day shift as Alpha 1 in North and officer3 is on duty as Bravo 1.
    /// </summary>
    public class RosterScreenTests : DeviceTestBase
    {
        /// <summary>
        /// A roster counts as open while its CheckoutTime is null, so this is 1 after Roster On and
        /// 0 again after Roster Off.
        /// </summary>
        int OpenRosters(int userId)
        {
            return Convert.ToInt32(server.Store.Scalar("SELECT COUNT(*) FROM Roster WHERE User_ID = ? AND CheckoutTime IS NULL", userId));
        }

        [Fact]
        public void OfficerRostersOnWithTheScheduledDefaultsAndOff()
        {
            string screen = OpenHome(siteId: 2);
            // The star marks the preset choice: Shift comes preset to Day and Callsign to Alpha 1,
            // as scheduled.
            Assert.Contains("dShift  Shift * {0=N/A, *1=Day, 2=Night} (disabled)", screen);
            Assert.Contains("dCallsign  Callsign * {0=No Callsign, *1=Alpha 1} (disabled)", screen);

            screen = host.Send("tap Roster On");
            Assert.Contains("dSite  Site [\"North Warehouse\"]", screen);
            Assert.Contains("dCallsign2  Callsign [\"Alpha 1\"]", screen);
            Assert.Contains("Roster Off  <Roster Off>", screen);
            Assert.Equal(1, OpenRosters(11));

            screen = host.Send("tap Roster Off");
            Assert.Contains("dShift  Shift *", screen);
            Assert.EndsWith("  Roster On  <Roster On>", screen);
            Assert.Equal(0, OpenRosters(11));
        }

        [Fact]
        public void RosterOnNamesTheMissingFields()
        {
            // Emptying the schedule removes the defaults, and picking 0 sets N/A and No Callsign,
            // so the warning names both fields and no roster row is written.
            server.Store.Execute("DELETE FROM RosterSchedule");
            OpenHome(siteId: 2);
            host.Send("pick dShift 0");
            host.Send("pick dCallsign 0");
            Assert.Contains("Warning\n  Shift, Callsign", host.Send("tap Roster On"));
            Assert.Equal(0, OpenRosters(11));
        }

        [Fact]
        public void RosterOffIsRefusedWhileTheCallSignHasOpenCases()
        {
            // officer3 starts already rostered on, so the refused Roster Off leaves the count at
            // 1.
            string screen = OpenHome("officer3", "pass4", 2);
            Assert.Contains("dCallsign2  Callsign [\"Bravo 1\"]", screen);
            Assert.Contains("officer3 (E-014) cannot roster off: callsign Bravo 1 still has open cases: DSP-0042.", host.Send("tap Roster Off"));
            Assert.Equal(1, OpenRosters(14));
        }
    }
}
