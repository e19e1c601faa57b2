/*
 * Each test drives the device host with text commands, each of which returns the screen text. It
 * then checks that text or the rows the app's sync left in server.Store. Settings, where a test
 * calls it, comes before OpenHome, so home starts with those server settings. Tests that start
 * timers or the location service end them in finally, because those outlive the screen that made
 * them.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The app's background work while home is in front: event polling, the sync service, location
    /// tracking and push messages, against the back office's stand-in.
    /// </summary>
    public class BackgroundScreenTests : DeviceTestBase
    {
        [Fact]
        public void PollingSendsQueuedDispatchStatusesAndNotifiesOfNewDispatches()
        {
            // Dispatch notifications are turned on with a short timer interval, and the two-unit
            // waits below rely on that.
            Settings("DspNotiEnabled", "true", "DspNotificationCount", "1", "DspTimerInterval", "1", "DspNotification_Icon", "true");
            OpenHome();
            try
            {
                // These steps open the dispatch list, pick the second dispatch and choose status
                // item 3, which the screen shows as On Scene.
                host.Send("pick nav 2");
                host.Send("pick list 1");
                Assert.Contains("[3] On Scene", host.Screen());
                host.Send("pick menu 3");
                host.Send("wait 2");
                // The status is queued on the device and reaches the store only once a poll has
                // run, so the check comes after the wait.
                Assert.NotEqual(0L, server.Store.Scalar("SELECT count(*) FROM DSP_Status WHERE Activity_ID = 7001 AND Status_ID = 420"));

                // The dispatcher changes a dispatch: the next poll tells the officer.
                server.Store.Execute("UPDATE DSP_Activity SET Downloaded = 0 WHERE Activity_ID = 7003");
                Assert.Contains("notification 1000: New dispatches: They will arrive soon.", host.Send("wait 2"));
            }
            finally
            {
                // Closing home closes its event manager, whose timer would outlive the test.
                host.Current.Finish();
                // Settle with a zero span lets the finish take effect before the next test builds
                // its own host.
                host.Settle(TimeSpan.Zero);
            }
        }

        [Fact]
        public void SyncShowsTheAlertOfARouteTheServerNoLongerHolds()
        {
            OpenHome();
            // The route's rows are deleted on the server only after home has synced it, so the
            // next sync finds a local route the server no longer has.
            server.Store.Execute("DELETE FROM Activity WHERE Post_ID = 503");
            string alert = host.Send("pick Button 5");
            Assert.StartsWith("== FAlert", alert);
            // The alert names the deleted route, here Yard roam.
            Assert.Contains("deleted:\" | \"Yard roam", alert);
        }

        [Fact]
        public void RefreshSyncsTheListAndTellsWhenTheServerIsDown()
        {
            OpenHome();
            // The rename is made on the server, so the new name can only reach the list through
            // the sync that Refresh starts.
            server.Store.Execute("UPDATE ActivityRoute SET RouteName = 'Yard sweep' WHERE RouteID = 302");
            Assert.Contains("5 Yard sweep | Start", host.Send("tap Refresh"));

            // With the server stopped, the same tap must end in a toast rather than a stale list
            // or an exception.
            server.Stop();
            Assert.Contains("toast: No network connection.", host.Send("tap Refresh"));
        }

        [Fact]
        public void LocationFixIsKeptAndSentAtTheNextSync()
        {
            Settings("XpsEnabled", "1");
            OpenHome();
            // The fix is only kept on the device, and the check after Refresh shows it was
            // uploaded with that sync.
            host.Send("location 51.6 -0.13");
            host.Send("tap Refresh");
            Assert.Equal(51.6, Convert.ToDouble(server.Store.Scalar("SELECT XpsLatitude FROM Xps_Dt_Xps WHERE Upload_User = 'officer1'")));
        }

        [Fact]
        public void LocationTrackingStopsAtHomeAndStartsAgainOnReturn()
        {
            // A new process: no screen started and no location service made by earlier tests.
            typeof(ZALROBEX.Screens.Shared.BaseActivity).GetField("activityCounter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
            // OpenHome then builds a new location service manager instead of reusing one from an
            // earlier test.
            ZALROBEX.AL.Services.LocationServiceManager.Current = null;
            // Background tracking is off, so going home must stop tracking; the 10.5 fix sent
            // while away must never reach the store (checked at the end).
            Settings("XpsEnabled", "1", "XpsBackgroundEnabled", "0", "XpsSampleIntervalByTime", "0");
            OpenHome();
            try
            {
                host.Send("home");
                host.Send("location 10.5 20.5");
                host.Send("resume");
                // The wait lets tracking start again after resume before the next fix arrives.
                host.Send("wait 1");
                host.Send("location 51.6 -0.13");
                host.Send("tap Refresh");
                Assert.Equal(51.6, Convert.ToDouble(server.Store.Scalar("SELECT XpsLatitude FROM Xps_Dt_Xps WHERE Upload_User = 'officer1'")));
                Assert.Equal(0L, server.Store.Scalar("SELECT count(*) FROM Xps_Dt_Xps WHERE XpsLatitude = 10.5"));
            }
            finally { ZALROBEX.AL.Services.LocationServiceManager.Current = null; }
        }

        [Fact]
        public void FirstSyncAfterLogInSendsTheDeviceInfoRow()
        {
            OpenHome();
            // No Refresh is tapped: the sync that OpenHome's log-in starts must already have sent
            // exactly one info row.
            DataRow info = Assert.Single(server.Store.Select("Info", "SELECT * FROM DeviceLog_Table1 WHERE Upload_User = 'officer1'").Rows.Cast<DataRow>());
            Assert.Equal("Stand-in Device", info["OemInfo"]);
            // The address is compared with the core's own DeviceInfo value, not with a fixed one.
            Assert.Equal(ZALROBEX.Core.DM.DeviceInfo.IPAddress, info["IPAddress"]);
            Assert.False(string.IsNullOrEmpty(info["MacAddress"].ToString()));
        }

        [Fact]
        public void PushMessageShowsItsNotificationAndTheTokenReachesTheServer()
        {
            OpenHome();
            Assert.Contains("notification 100: D3 ZALROBEX Message: Gate 4 needs a patrol", host.Send("push Gate 4 needs a patrol"));
            Assert.Equal(Firebase.Iid.FirebaseInstanceId.Instance.Token,
                server.Store.Scalar("SELECT DeviceToken FROM DeviceLog_Table2 WHERE Action = 'PushRegistration' AND Upload_User = 'officer1'"));
        }
    }
}
