using System;
using System.Linq;
using Xunit;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Guard tours as officer1 works them on the phone at Harbour Gate: the Perimeter round (route 301:
    /// Main gate with a required checklist, Loading dock required, Fence east) and the Yard roam (route
    /// 302: Yard lights, Gate van to inspect, Evidence locker), against the back office's stand-in.
    /// </summary>
    public class GTScreenTests : DeviceTestBase
    {
        public GTScreenTests()
        {
            // The core keeps these in statics: an editor left open, or lists fetched, by an earlier test.
            GTManager.IsActivityEditting = false;
            // Statics outlive the per-fact test instances that xUnit creates, so they are reset
            // here.
            InspectionManager.IsInspectionDataUpdated = false;
        }

        /// <summary>Home on the guard tour list, with the given route's start button tapped (list row 0 or 5).</summary>
        string Start(int routeRow)
        {
            OpenHome();
            // "Button" is a route's own button in the list; rows 0 and 5 hold the Perimeter round
            // and Yard roam route rows.
            return host.Send("pick Button " + routeRow);
        }

        object Kept(string sql, params object[] values)
        {
            return server.Store.Scalar(sql, values);
        }

        [Fact]
        public void RefreshBringsTheRoutesAsTheServerHasThem()
        {
            // Before any visit, Fence east shows as Scheduled with its 08:00 to 08:30 window.
            Assert.Contains("3 Scheduled | 08:00 | 08:30 | Fence east", OpenHome());
            // Another device of the officer visited Fence east.
            server.Store.Execute("UPDATE ActivityCheckPoint SET CheckPointStatus = 8 WHERE CheckPointID = 103");

            // Refresh fetches the routes again, so the change made on the server shows on the
            // phone.
            Assert.Contains("3 Completed | 08:00 | 08:30 | Fence east", host.Send("tap Refresh"));
        }

        [Fact]
        public void StartedRouteOffersScanAndItsEnd()
        {
            string screen = Start(0);

            Assert.Contains("0 Perimeter round | Start | 07:00 | End Route", screen);
            Assert.Contains("menu: [Scan] | [Refresh]", screen);
            Assert.Contains("5 Yard roam | Start | 07:00 | Start Route", screen);
            // The start reaches the server without a Refresh: RouteStatus already reads 8 there.
            Assert.Equal(8, Convert.ToInt32(Kept("SELECT RouteStatus FROM ActivityRoute WHERE RouteID = 301")));
        }

        [Fact]
        public void ScannedCheckpointNeedsItsRequiredAnswerAndTheAnswerIsKept()
        {
            Start(0);
            // Scanning CP-101 opens Main gate's visit; the asterisk marks its Checklist section as
            // required.
            Assert.Contains("sectionButton: <* Checklist>", Send("tap Scan", "scan barcode CP-101"));

            // Saving with the required Door locked question unanswered is refused with a warning
            // that names the field.
            Assert.Contains("Fill in the required fields Door locked", host.Send("tap menu_save"));
            // positive dismisses the warning, option 0 answers the question, and the second save
            // closes the visit.
            string list = Send("tap positive", "pick \"Door locked\" 0", "tap menu_save");

            Assert.Contains("1 Completed | 07:00 | 07:30 | Main gate", list);
            host.Send("tap Refresh");
            // Refresh uploads the answer; the option picked for visit 10001's item 111 is expected
            // back as Option_ID 1.
            Assert.Equal(1L, Kept("SELECT Option_ID FROM GT_CheckListOption WHERE Owner_ID = 10001 AND Item_ID = 111"));
        }

        [Fact]
        public void ScanAndCompleteFinishesAVisitWithoutChecklist()
        {
            Start(5);
            // Row 6 is Yard lights on the roam route, and its menu offers Scan and Complete first.
            Assert.Contains("[0] Scan and Complete", host.Send("pick list 6"));

            // Roam rows show "Roam" and an empty end time in place of a time window.
            Assert.Contains("6 Completed | Roam |  | Yard lights", host.Send("tap \"Scan and Complete\""));
        }

        [Fact]
        public void SkippedCheckpointKeepsItsReason()
        {
            Start(0);
            // Row 2 is Loading dock; skipping it opens a reason form titled with its name.
            Assert.Contains("titleButton: <Loading dock>", Send("pick list 2", "tap \"Skip Checkpoint\""));

            // Reason 1 plus a typed note; the expected AddNote text shows that reason 1 is Other.
            string list = Send("pick Reason 1", "type Notes Gate chained", "tap saveButton");

            Assert.Contains("2 Skipped | 07:30 | 08:00 | Loading dock", list);
            Assert.Contains("Skip: (Other) Gate chained", ZALROBEX.Core.Global.g_Activity.GetRouteCheckPointRow(10002)["AddNote"].ToString());
        }

        [Fact]
        public void RouteEndsAfterItsRequiredCheckpointsAndMissesTheRest()
        {
            Start(0);
            // Tapping the started route's button asks whether to end it.
            Assert.Contains("End this route?", host.Send("pick Button 0"));
            // Main gate and Loading dock are required and still open, so ending is refused.
            Assert.Contains("The route cannot be ended yet.", host.Send("tap positive"));
            // Each pass first dismisses the open dialog, then skips rows 1 and 2, the route's two
            // required checkpoints.
            foreach (int row in new[] { 1, 2 })
                Send("tap positive", "pick list " + row, "tap \"Skip Checkpoint\"", "tap saveButton");

            // Declining the confirmation leaves the route running.
            Assert.Contains("0 Perimeter round | Start | 07:00 | End Route", Send("pick Button 0", "tap negative"));
            // With both required visits skipped, confirming ends the route.
            string list = Send("pick Button 0", "tap positive");

            Assert.Contains("0 Perimeter round | Start | 07:00 | Route Ended", list);
            // The unvisited, optional Fence east turns Missed, and Scan is disabled once the route
            // has ended.
            Assert.Contains("3 Missed | 08:00 | 08:30 | Fence east", list);
            Assert.Contains("menu: [Scan] (disabled)", list);
        }

        [Fact]
        public void RouteMapShowsTheCheckpointsAndTakesAMapType()
        {
            Start(5);
            // Row 7 is a Yard roam checkpoint, and its menu leads to the route's map.
            string map = Send("pick list 7", "tap \"Route Map\"");

            Assert.Contains("titleButton: <Yard roam>", map);
            Assert.Contains("marker 51.5011,-0.1201 hue 120: Gate van", map);
            Assert.Contains("marker 51.504,-0.123 hue 120", map);
            // FMM_BtnSat switches the map type, and the screen reports it as satellite.
            Assert.Contains("map (satellite)", host.Send("tap FMM_BtnSat"));
        }

        [Fact]
        public void VisitWithoutScanIsLoggedAsAnExtraCheckpoint()
        {
            Start(5);
            string choice = host.Send("tap \"Log Visit Without Checklist\"");
            // The choice also lists checkpoints outside the route: Main gate belongs to the
            // Perimeter round and sits at row 3.
            Assert.Contains("[3] \"Main gate\"", choice);

            // A checkpoint of the route itself must be scanned.
            Assert.Contains("This checkpoint must be scanned.", Send("pick ListView 4", "tap saveButton"));
            // Row 3, Main gate, is not on the Yard roam, so it is logged as extra; its Door locked
            // question is answered with option 1 before saving.
            string list = Send("tap positive", "pick ListView 3", "tap saveButton", "pick \"Door locked\" 1", "tap menu_save");

            // The extra visit is added to the list as row 9.
            Assert.Contains("9 Completed | Roam |  | Main gate", list);
        }

        [Fact]
        public void NewActivityIsSentAndKept()
        {
            OpenHome();
            // The new activity form opens with Activity already chosen as its type.
            Assert.Contains("dType  Type [\"Activity\"]", host.Send("tap \"New Activity\""));

            // Saving adds it to the list as row 10, Scheduled.
            Assert.Contains("10 Scheduled |", host.Send("tap menu_save"));
            host.Send("tap Refresh");
            // After Refresh, the server holds one self-initiated activity for Officer_ID 11.
            Assert.Equal(1L, Kept("SELECT COUNT(*) FROM Activity WHERE IsSelf_Initiated = 1 AND Officer_ID = 11"));
        }

        [Fact]
        public void InspectedVisitShowsItsEntity()
        {
            Start(5);
            // CP-105 is the Gate van; row 7 opens its visit for editing, and one right tap reaches
            // the entity section.
            string entity = Send("tap Scan", "scan barcode CP-105", "pick list 7", "tap Edit", "tap rightButton");

            Assert.Contains("sectionButton: <Vehicle>", entity);
            Assert.Contains("\"Plate\" | \"GV-1001\"", entity);
        }

        [Fact]
        public void VisitShowsThePostsEquipment()
        {
            Start(0);
            string equipment = Send("tap Scan", "scan barcode CP-101", "tap rightButton", "tap rightButton", "tap rightButton");

            Assert.Contains("sectionButton: <Equipment>", equipment);
            // Torch is the second row of the post's equipment list.
            Assert.Contains("[1] \"Torch\"", equipment);
        }

        [Fact]
        public void FacilityVisitsInventoryIsSentAndKept()
        {
            // The gate van kept as a facility (owner type 2): its visit takes an inventory check.
            server.Store.Execute("UPDATE CP_CheckPoint SET OwnerType = 2 WHERE CheckPointID = 105");
            Start(5);
            // With owner type 2, the visit gains an Inventory section two right taps past the
            // first one.
            Assert.Contains("sectionButton: <Inventory>", Send("tap Scan", "scan barcode CP-105", "pick list 7", "tap Edit", "tap rightButton", "tap rightButton"));

            // Picks action 2 and issuer 1, types a note, saves, and refreshes to upload.
            Send("pick Action 2", "pick IssuedBy 1", "type Note Keys counted", "tap menu_save", "tap Refresh");

            Assert.Equal("Keys counted", Kept("SELECT Note FROM InventoryState WHERE CheckPointID = 105"));
            // Action row 2 is expected on the server as InvStatusId 3.
            Assert.Equal(3L, Convert.ToInt64(Kept("SELECT InvStatusId FROM InventoryState WHERE CheckPointID = 105")));
        }

        [Fact]
        public void SignedCustodyChangeIsSentAtTheNextSyncAndKept()
        {
            Start(5);
            // CP-106 is the Evidence locker, and its visit shows the evidence item Locker bag 7.
            Assert.Contains("\"Name\" | \"Locker bag 7\"", Send("tap Scan", "scan barcode CP-106", "pick list 8", "tap Edit", "tap rightButton"));
            // Row 3 of the entity list opens a signature pad; the three typed points make one
            // stroke.
            Assert.Contains("sign: (signature pad: 3 points)", Send("pick entityListView 3", "type sign 10,10 20,30 40,15"));
            // After the signature is saved, the issuer list offers Nina Night first, and that pick
            // is shown before the note is typed.
            Assert.Contains("IssuedBy  <Nina Night>", Send("tap saveButton", "tap rightButton", "tap IssuedBy", "pick list 0", "tap saveButton", "type Note Bag handed over"));

            // Three right taps reach the note section, where actionButton adds the typed line.
            Assert.Contains("Seal intact", Send("tap rightButton", "tap rightButton", "tap rightButton", "type addEditText Seal intact", "tap actionButton"));
            Send("tap menu_save", "tap Refresh");

            Assert.Contains("Seal intact", Kept("SELECT AddNote FROM ActivityCheckPoint WHERE CheckPointID = 106").ToString());
            Assert.Equal("Bag handed over", Kept("SELECT Note FROM InventoryState WHERE CheckPointID = 106"));
            Assert.Equal(Convert.ToInt64(Kept("SELECT User_ID FROM Users WHERE First_Name = 'Nina'")), Convert.ToInt64(Kept("SELECT IssuedBy FROM InventoryState WHERE CheckPointID = 106")));
            Assert.Equal(true, Kept("SELECT IsSigned FROM ActivityCheckPoint WHERE CheckPointID = 106"));
            // The signature's picture: the stroke cropped to (10,10)-(40,30), black lines on white.
            using (var image = new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])Kept("SELECT ContentData FROM DA_GT_Route_CheckPoint_Sign"))))
            {
                // The crop runs from x 10 to 40 and y 10 to 30 inclusive, which gives 31 by 21
                // pixels.
                Assert.Equal(new System.Drawing.Size(31, 21), image.Size);
                // After the crop the points become (0,0), (10,20) and (30,5); the first segment
                // passes x 5 at y 10.
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), image.GetPixel(5, 10).ToArgb());
                // The second segment, from (10,20) to (30,5), drops 15 over 20, so at x 18 its y
                // is 20 minus 6, which is 14.
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), image.GetPixel(18, 14).ToArgb());
                // Pixel (25,20) lies off both segments, so it stays white.
                Assert.Equal(System.Drawing.Color.White.ToArgb(), image.GetPixel(25, 20).ToArgb());
            }
        }
    }
}
