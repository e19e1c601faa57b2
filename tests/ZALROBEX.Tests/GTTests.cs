using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BackOffice;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Guard tours, help and the background uploads through the core's managers against the back
    /// office's stand-in, begun behind the licence check: officer1 signed in at Harbour Gate.
    /// </summary>
    public class GTTests : ServerTestBase, IDisposable
    {
        /// <summary>
        /// Hides the base class's context, so that the calls made here pass a ScanContext, which
        /// records EditActivity calls.
        /// </summary>
        new readonly ScanContext context = new ScanContext();

        public GTTests()
        {
            // The help tests look for downloaded pages under this folder.
            Global.HelpPath = Path.Combine(Global.UserDataPath, "help");
            // Cleared before LogIn so that an earlier test's activities and entity or inspection
            // flags do not carry over.
            Global.g_Activity = null;
            Global.g_ActivityList = null;
            EntityManager.EntityDataUpdated = false;
            InspectionManager.IsInspectionDataUpdated = false;

            // The state a licensed log-in leaves: the site's initial info, the user and the login.
            LogIn("officer1", "pass1", 1);
        }

        /// <summary>
        /// Because the class lists IDisposable again, the interface call xUnit makes reaches this
        /// method, which clears the activity statics before the base cleanup runs.
        /// </summary>
        public new void Dispose()
        {
            Global.g_Activity = null;
            Global.g_ActivityList = null;
            base.Dispose();
        }

        static DataRowView[] Rows(long routeId, enumRowType rowType)
        {
            // RouteID is compared as text, so the column's numeric type does not matter; RowType
            // is compared as an int.
            return Global.g_ActivityList.Cast<DataRowView>()
                .Where(r => r["RouteID"].ToString() == routeId.ToString() && Convert.ToInt32(r["RowType"]) == (int)rowType).ToArray();
        }

        static DataRow CheckPoint(string name)
        {
            // Takes the first list row with that name and returns the checkpoint row behind it,
            // looked up by RouteCheckPointID; First throws if no row has the name.
            DataRowView row = Global.g_ActivityList.Cast<DataRowView>().First(r => r["CheckPointName"].ToString() == name);
            return Global.g_Activity.GetRouteCheckPointRow(Convert.ToInt64(row["RouteCheckPointID"]));
        }

        static int ActivityOf(long routeId)
        {
            // A route's activity ID sits on its RouteStart row; indexing throws if the route has
            // none.
            return Convert.ToInt32(Rows(routeId, enumRowType.RouteStart)[0]["Activity_ID"]);
        }

        [Fact]
        public void ScanCompletesAVisitWithoutChecklistAndOpensOneWithIt()
        {
            GTManager.SyncActivity(context, true);
            // Route 301 is set to Started before any of its scans are tried.
            Global.g_Activity.SetRouteStatus(context, 301, enumRouteStatus.Started, ActivityOf(301));

            // A scheduled route is walked in order: the required main gate comes first.
            Assert.False(GTManager.ProcessBarcodeScan(context, "CP-102", true, 301, enumRouteType.Scheduled));
            // An out-of-order scan is refused, and the test expects warning 3003.
            Assert.Contains(3003, context.Warnings);
            // The Main gate scan returns false, yet its visit is passed to EditActivity, because
            // it has a checklist to fill.
            Assert.False(GTManager.ProcessBarcodeScan(context, "CP-101", true, 301, enumRouteType.Scheduled));
            Assert.Equal(new[] { Convert.ToInt64(CheckPoint("Main gate")["RouteCheckPointID"]) }, context.Edited);

            // Yard lights on the roam has no checklist, so the scan returns true and completes the
            // visit at once.
            Assert.True(GTManager.ProcessBarcodeScan(context, "CP-104", true, 302, enumRouteType.Roam));
            // The list view is rebuilt so that CheckPoint reads the new status.
            Global.g_ActivityList = Global.g_Activity.GetDataGridTableView(context);
            Assert.Equal((int)enumCheckPointStatus.Completed, Convert.ToInt32(CheckPoint("Yard lights")["CheckPointStatus"]));
        }

        [Fact]
        public void SkipNeedsAReasonAndOtherNeedsANote()
        {
            GTManager.SyncActivity(context, true);
            SkipReason skip = new SkipReason { Activity_ID = ActivityOf(301), RouteCheckPointID = Convert.ToInt64(CheckPoint("Loading dock")["RouteCheckPointID"]) };
            // With no reason chosen, the skip is refused with warning 4005.
            Assert.False(GTManager.UpdateSkipReason(context, skip));
            Assert.Contains(4005, context.Warnings);

            skip.SkipReasonID = 2;
            // Reason 2 is Other, as the expected AddNote below shows; with an empty description it
            // is refused with 3006.
            skip.SkipReasonText = GTManager.GetSkipReasonDesciption(2);
            skip.Description = "";
            Assert.False(GTManager.UpdateSkipReason(context, skip));
            Assert.Contains(3006, context.Warnings);

            skip.Description = "Gate chained";
            // With a note given, the skip is accepted and written as "Skip: (reason) description".
            Assert.True(GTManager.UpdateSkipReason(context, skip));
            DataRow visit = Global.g_Activity.GetRouteCheckPointRow(skip.RouteCheckPointID);
            Assert.Equal((int)enumCheckPointStatus.Skipped, Convert.ToInt32(visit["CheckPointStatus"]));
            Assert.Contains("Skip: (Other) Gate chained", visit["AddNote"].ToString());
        }

        [Fact]
        public void NewShiftTemplateReplacesTheRoutesAndAlertsOnesInProgress()
        {
            GTManager.SyncActivity(context, true);
            // Starting the Yard roam makes it a route in progress when the template changes.
            Global.g_Activity.SetRouteStatus(context, 302, enumRouteStatus.Started, ActivityOf(302));

            // Shift template 2 is applied on the server, and the following sync brings the new
            // schedule.
            Assert.True(GTManager.UpdateScheduleByShiftTemplate(context, 2));
            Assert.True(GTManager.SyncActivity(context, true));

            // The Yard roam is gone, and the Perimeter round now starts at 19:00.
            Assert.Empty(Rows(302, enumRowType.RouteStart));
            Assert.Equal("19:00", Rows(301, enumRowType.RouteStart)[0]["RouteStartTime"]);
            DataTable alerts = AlertData.GetAlerts(context);
            // Removing a route that was in progress raises a Deleted alert that names it.
            Assert.Equal("Deleted", alerts.Rows[0]["Alert_Type"]);
            Assert.Equal("Yard roam", alerts.Rows[0]["Assignment_Names"]);
        }

        [Fact]
        public void CheckpointInspectionShowsItsEntityAndEvidence()
        {
            GTManager.SyncActivity(context, true);
            using (ServiceProvider sp = new ServiceProvider())
            {
                // Entity data is fetched first, so the searches below can run.
                EntityManager.UpdateEntityData(context, sp);
                InspectionService service = new InspectionService(sp);
                Assert.Equal("GV-1001 Transit van", service.SearchEntity(context, 1, "transit").Tables[0].Rows[0]["IdentityFields"]);
                Assert.Equal("Locker bag 7", service.SearchEvidence(context, -1, "bag").Tables[0].Rows[0]["EvidenceName"]);
            }

            // The Gate van checkpoint belongs to an entity of type Vehicle.
            CheckpointInfo van = GTManager.GetCheckpointInfo(context, Convert.ToInt64(CheckPoint("Gate van")["RouteCheckPointID"]));
            Assert.Equal((int)Misc.enumOwnerType.Entity, van.OwnerType);
            Assert.Equal("Vehicle", van.EntityType);
            DataSet entity = InspectionManager.GetEntityInfo(context, (int)van.CheckpointId);
            Assert.Equal("GV-1001", entity.Tables[0].Select("FieldName = 'Plate'")[0]["FieldValue"]);
            // Checkpoint 106 is the Evidence locker, and its description field comes from the
            // evidence record.
            Assert.Equal("Found phone, sealed", InspectionManager.GetEvidenceInfo(context, 106).Tables[0].Select("FieldName = 'Description'")[0]["FieldValue"]);
        }

        [Fact]
        public void HelpPagesDownloadOncePerVersion()
        {
            string index = Path.Combine(Global.HelpPath, "oxygen", "index.html");
            using (ServiceProvider sp = new ServiceProvider())
                HelpManager.UpdateHelp(context, sp);
            // The first update writes an index page that links Routes.html.
            Assert.Contains("Routes.html", File.ReadAllText(index));

            // After the page is deleted, a second update leaves it missing and records no error,
            // so the same version is not downloaded again.
            File.Delete(index);
            using (ServiceProvider sp = new ServiceProvider())
                HelpManager.UpdateHelp(context, sp);
            Assert.False(File.Exists(index));
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void FeedbackIsKept()
        {
            // SendFeedback returns the new FeedbackID, which is used to find the stored row.
            long id = HelpManager.SendFeedback(context, "555-0100", "olive@sample.test", "The map does not load");
            Assert.Equal("The map does not load", server.Store.Scalar("SELECT Description FROM Feedback WHERE FeedbackID = ? AND Upload_User = 'officer1'", id));
        }

        [Fact]
        public void PanicDataIsKept()
        {
            DataSet data = new DataSet();
            DataTable log = data.Tables.Add("PanicLog");
            log.Columns.Add("Lat", typeof(double));
            log.Columns.Add("Lng", typeof(double));
            log.Columns.Add("Description", typeof(string));
            log.Columns.Add("FactoryDeviceId", typeof(string));
            // One row in a PanicLog table with a position, a message and a device ID.
            log.Rows.Add(51.501, -0.12, "Officer needs help at the gate", "device-1");

            using (ServiceProvider sp = new ServiceProvider())
                Assert.True(new PanicService(sp).UpdatePanicLog(context, data));
            // The stored row is found by the uploading user and the device ID.
            Assert.Equal(51.501, server.Store.Scalar("SELECT Lat FROM Panic_PanicLog WHERE Upload_User = 'officer1' AND FactoryDeviceId = 'device-1'"));
        }

        [Fact]
        public void SyncSendsWhatTheDeviceRecordedAndBringsTheLists()
        {
            // Records device data to be sent: an XPS fix, a Wi-Fi scan, a beacon log, and a rename
            // of checkpoint 104 marked with EditState 2.
            XpsManager.SaveXps(context, 0, 51.5015, -0.1205, false);
            WifiInfoManager.AddWifiInfo(context, 101, 0, new List<WiFiInfo> { new WiFiInfo { SSID = "Gate", BSSID = "aa:bb", RSSI = -60 } });
            BeaconData.AddLog(context, new List<BeaconLog> { new BeaconLog { UUID = "B9407F30", Major = 1, Minor = 7, MacAddress = "cc:dd", Rssi = -70 } });
            DataRow checkPoint = Global.g_InitialInfo.GetCheckPointRow(104);
            checkPoint["CheckPointName"] = "Yard floodlights";
            checkPoint["EditState"] = 2;

            // A single SyncData call both sends what was recorded and fetches the lists checked
            // below.
            Assert.True(SyncManager.SyncData(context, 1));

            Store kept = server.Store;
            Assert.Equal(51.5015, Convert.ToDouble(kept.Scalar("SELECT XpsLatitude FROM Xps_Dt_Xps WHERE Upload_User = 'officer1'")));
            Assert.Equal("Gate", kept.Scalar("SELECT SSID FROM WifiInfo_Table2 WHERE Upload_User = 'officer1'"));
            Assert.Equal("B9407F30", kept.Scalar("SELECT UUID FROM BeaconLog_Table1 WHERE Upload_User = 'officer1'"));
            Assert.Equal("Yard floodlights", kept.Scalar("SELECT CheckPointName FROM CP_CheckPoint WHERE CheckPointID = 104"));
            // After upload, the local XPS data is gone and the checkpoint's EditState is back to
            // 0.
            Assert.Null(XpsData.GetXpsData(context));
            Assert.Equal(0, Convert.ToInt32(Global.g_InitialInfo.GetCheckPointRow(104)["EditState"]));

            // The sync also brought route 301's three checkpoints, the help pages, the entity
            // types and three inventory actions.
            Assert.Equal(3, Rows(301, enumRowType.RouteCheckPoint).Length);
            Assert.True(File.Exists(Path.Combine(Global.HelpPath, "oxygen", "index.html")));
            Assert.Equal("Vehicle", EntityData.GetEntityType(context, 1));
            Assert.Equal(3, InspectionData.GetInventoryActionView(context).Count);
            // Only calls of the areas whose web methods are elsewhere may fail.
            Assert.All(context.Errors, e => Assert.Matches(@"^(IRService|DspService|AssetService|POService|AuthService\.GetLocationWithScope)", e));
        }
    }

    /// <summary>
    /// A screen that edits activities: records which visit the core opens for editing.
    /// </summary>
    class ScanContext : TestContext, IActivityContext
    {
        /// <summary>
        /// RouteCheckPointIDs passed to EditActivity, in call order.
        /// </summary>
        public readonly List<long> Edited = new List<long>();

        /// <summary>
        /// The remaining callbacks do nothing; the tests only need to know which visits were opened
        /// for editing.
        /// </summary>
        public void LogExtraCheckPoint(int activityID, long routeID, string barCode) { }
        public void ConfirmLogExtra(int activityID, long routeID, string barCode) { }
        public void ConfirmLogExtra2(int activityID, long routeID, string barCode) { }
        public void AddWifiInfo(int checkPointID, long routeCheckPointID) { }
        public void EditActivity(int Activity_ID, long RouteCheckPointID, bool SetUpActualTime, bool isNewCheckPoint) { Edited.Add(RouteCheckPointID); }
    }
}
