/*
 * Drives the asset and maintenance-task screens through the scripted host, one command string per
 * interaction, and checks the rendered screen text and what the server store holds after a sync.
 * xUnit builds a new instance for each test, so each test starts from the constructor's state:
 * home open, the static activity-editor flag cleared, and navigation entry 3 picked. Send runs
 * commands in order and fails the test as soon as any screen reports a crash. Kept reads the
 * server store, while Local and LocalValue act on the device's own database. Tests that check
 * uploads end with a refresh and a wait so the sync finishes before the store is queried.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZALROBEX.Core.DL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Assets and maintenance tasks (home's Asset entry, FList_AM and FAM) as officer1 at Harbour
    /// Gate drives them, on the back office's stand-in: four assets there (PMP-001 with open tasks
    /// T-201 and T-204, PMP-002, GEN-001 with open task T-202, GEN-002), three per search at most.
    /// </summary>
    public class AssetScreenTests : DeviceTestBase
    {
        public AssetScreenTests()
        {
            // Home must be open before the navigation pick below, because the pick is sent to the
            // home screen.
            OpenHome();
            // No editor is open in a new process.
            ZALROBEX.Core.BL.GTManager.IsActivityEditting = false;
            host.Send("pick nav 3");
        }

        /// <summary>
        /// Hides the base class's Send. Only the last screen is returned, but every screen on the
        /// way is checked for "crash:". With no lines, the result is an empty string.
        /// </summary>
        new string Send(params string[] lines)
        {
            string screen = "";
            foreach (string line in lines)
            {
                screen = host.Send(line);
                Assert.DoesNotContain("crash:", screen);
            }
            return screen;
        }

        /// <summary>
        /// Reads the server store with positional ? parameters filled from values, as in the TSK_ID
        /// queries below.
        /// </summary>
        DataTable Kept(string sql, params object[] values)
        {
            return server.Store.Select("Kept", sql, values);
        }

        /// <summary>
        /// Opens a fresh connection on the test context for a single statement, then closes and
        /// disposes it.
        /// </summary>
        void Local(string sql)
        {
            DBConnect db = new DBConnect(context);
            db.ExecuteNonQuery(sql);
            db.Close();
            db.Dispose();
        }

        /// <summary>
        /// Same pattern as Local, but returns the first column of the first row.
        /// </summary>
        object LocalValue(string sql)
        {
            DBConnect db = new DBConnect(context);
            object value = db.ExecuteScalar(sql);
            db.Close();
            db.Dispose();
            return value;
        }

        [Fact]
        public void SearchOverTheLimitSaysSoANarrowerOneListsAssetsAndTheirTasksOpenFromTheList()
        {
            // An empty search matches all four assets, which is more than the three allowed per
            // search, so the warning shows. Dismissing it leaves the list empty.
            Assert.Contains("Assets are over limit, please narrow your search.", Send("tap searchButton"));
            Assert.Contains("\"No items.\"", Send("tap positive"));

            // "GEN" matches two assets, within the limit, and they are listed GEN-002 first.
            string assets = Send("type searchText GEN", "tap searchButton");
            Assert.Contains("[0] \"GEN-002 - Generator\"", assets);
            Assert.Contains("[1] \"GEN-001 - Generator\"", assets);

            // SelectButton with menu entry 1 switches the list to tasks. Under the same term, only
            // GEN-001's task T-202 is listed.
            string tasks = Send("tap SelectButton", "pick menu 1");
            Assert.Contains("AssetButton: <Tasks>", tasks);
            Assert.Contains("(1 row)\n  [0] \"T-202 - Maintenance - Repair\"", tasks);

            // Picking row 0 and menu entry 0 opens that task in FAM, titled with its id.
            string task = Send("pick amList 0", "pick menu 0");
            Assert.Contains("== FAM \"Task (202)\"", task);
            Assert.Contains("dTitle  [\"Generator start\"]", task);
        }

        [Fact]
        public void ModeWithNothingFoundListsNoRowsAndAModeWithRightsUnlocksTheSearch()
        {
            // GEN-002 has no task, so the task list is empty rather than still showing the asset.
            Send("type searchText GEN-002", "tap searchButton");
            // The task list is asked for with GEN-002 still as the search term.
            string tasks = Send("tap SelectButton", "pick menu 1");
            Assert.Contains("empty: \"No items.\"", tasks);
            Assert.DoesNotContain("GEN-002 - Generator", tasks);

            // Without any task right the task list locks the search; back on assets it is open again.
            DataRow user = ZALROBEX.Core.Global.g_InitialInfo.TUser.Rows[0];
            // The character class strips each of UI_1401, UI_1402 and UI_1403. For example,
            // "UI_1401,UI_1500" becomes ",UI_1500".
            user["RoleToken"] = System.Text.RegularExpressions.Regex.Replace(user["RoleToken"].ToString(), "UI_140[123]", "");
            // Switching to assets and back rebuilds the task list under the reduced rights.
            Assert.Contains("searchButton: <Search> (disabled)", Send("tap SelectButton", "pick menu 0", "tap SelectButton", "pick menu 1"));
            // The trailing newline makes sure "(disabled)" does not follow the button.
            Assert.Contains("searchButton: <Search>\n", Send("tap SelectButton", "pick menu 0"));
        }

        [Fact]
        public void TaskListOfAnAssetPutsEachTaskUnderItsDueGroup()
        {
            // T-204, stored after T-201, is overdue; T-201 is due in five days.
            server.Store.Execute("UPDATE Task SET Due_Date = datetime('now', 'localtime', '-1 days') WHERE TSK_ID = 204");
            string list = Send("type searchText PMP-001", "tap searchButton", "pick amList 0", "pick menu 0", "tap rightButton");
            // Group headers and task rows share one index sequence. "Tasks To Do" has no task
            // under it but is still listed.
            Assert.Contains("[0] \"Due Tasks\"\n    [1] \"T-204 - Maintenance - Repair\"\n    [2] \"Tasks To Do\"\n    [3] \"Scheduled Tasks\"\n    [4] \"T-201 - Maintenance - Repair\"", list);
        }

        [Fact]
        public void TaskMovedToARevisedAssetIsUploadedWithIt()
        {
            // GEN-002's record has been revised: its entity id is no longer its origin id.
            server.Store.Execute("UPDATE Asset SET EntityOriginID = 90 WHERE AssetID = 4");
            // Scanning GEN-001 opens T-202. Entry 2 moves it to GEN-002 before the save and sync.
            Send("tap Scan", "scan barcode GEN-001", "pick dCurrentAsset 2", "tap menu_save", "tap menu_refresh_as", "wait 1");
            // The link must carry GEN-002's AssetID 4, not its origin id 90.
            Assert.Equal(4L, Convert.ToInt64(Assert.Single(Kept("SELECT AssetID FROM TaskAsset WHERE TSK_ID = 202").Rows.Cast<DataRow>())["AssetID"]));
        }

        [Fact]
        public void ScanOfATagWithOneOpenTaskOpensItAndItsEditIsUploaded()
        {
            // A tag with exactly one open task skips the list and opens the task editor. The star
            // marks the selected dropdown entry.
            string task = Send("tap Scan", "scan barcode GEN-001");
            Assert.Contains("== FAM \"Task (202)\"", task);
            Assert.Contains("dTitle  [\"Generator start\"]", task);
            Assert.Contains("dCurrentAsset  {0=Asset Choose, *1=GEN-001 - Generator, 2=GEN-002 - Generator}", task);

            // The Location section is filled from a place the server finds for the search term.
            Send("type dTitle Generator will not start", "tap rightButton", "type DynsearchText Pier");
            // Server results are listed as id:name.
            Assert.Contains("[0] 203:Pier 4 generator room", Send("tap DynSearchSelectButton"));
            // Picking the result fills it into the Location section.
            Assert.Contains("[\"Pier 4 generator room\"]", Send("pick menu 0"));
            Send("tap menu_save", "tap menu_refresh_as", "wait 1");
            Assert.Equal("Generator will not start", Kept("SELECT Title FROM Task WHERE TSK_ID = 202").Rows[0]["Title"]);
            Assert.Equal("Pier 4 generator room", Kept("SELECT For_Text FROM TaskText WHERE TSK_ID = 202 AND For_Item = 14521").Rows[0]["For_Text"]);
            // The edit and sync keep exactly one TaskAsset row for the task.
            Assert.Single(Kept("SELECT * FROM TaskAsset WHERE TSK_ID = 202").Rows);
        }

        [Fact]
        public void ReplacementTaskTakesAReplacementAssetFromTheServerAndUploadsIt()
        {
            // While the type is Repair, the replacement asset picker is disabled.
            Assert.Contains("dReplaceAsset  {0=Asset Choose, 1=GEN-001 - Generator, 2=GEN-002 - Generator} (disabled)", Send("tap Scan", "scan barcode GEN-001"));
            // Only the replacement type lets the replacement asset be picked.
            string task = Send("pick dType 2");
            Assert.Contains("*2=Maintenance - Replacement}", task);
            Assert.Contains("dReplaceAsset  {0=Asset Choose, 1=GEN-001 - Generator, 2=GEN-002 - Generator}\n", task);
            // Entry 2 chooses GEN-002 as the replacement.
            Send("pick dReplaceAsset 2", "tap menu_save", "tap menu_refresh_as", "wait 1");

            DataRow kept = Kept("SELECT For_Type, ReplaceEntityId, Status FROM Task WHERE TSK_ID = 202").Rows[0];
            Assert.Equal(1403L, Convert.ToInt64(kept["For_Type"]));
            Assert.Equal(104L, Convert.ToInt64(kept["ReplaceEntityId"]));
            // The replacement completes the task and is written into the replaced asset.
            Assert.Equal(403L, Convert.ToInt64(kept["Status"]));
            DataTable replaced = Kept("SELECT For_Text FROM AssetText WHERE AssetID = 3 AND For_Item IN (12028, 12029) ORDER BY For_Item");
            // Ordering by For_Item fixes the order of the two written values.
            Assert.Equal(new object[] { "officer1", "GEN-002" }, replaced.Rows.Cast<DataRow>().Select(r => r["For_Text"]).ToArray());
        }

        [Fact]
        public void ScanInATaskConfirmsItsAssetOrNot()
        {
            Send("tap Scan", "scan barcode GEN-001");
            // The first scan repeats the task's own tag. The second, after the dialog is
            // dismissed, uses a different asset's tag.
            Assert.Contains("The scanned asset is matched with the task. It is confirmed.", Send("tap menu_scan", "scan barcode GEN-001"));
            Assert.Contains("The scanned asset is not matched with the task.", Send("tap positive", "tap menu_scan", "scan barcode PMP-002"));
        }

        [Fact]
        public void ScanOfATagWithSeveralTasksListsThem()
        {
            // PMP-001 has two open tasks (T-201, T-204), so the scan cannot open a single one.
            Assert.Contains("There are more than one task containing the asset", Send("tap Scan", "scan barcode PMP-001"));
            // Confirming lists the scanned asset itself.
            Assert.Contains("[0] \"PMP-001 - Pump\"", Send("tap positive"));
            string tasks = Send("tap SelectButton", "pick menu 1");
            Assert.Contains("\"T-204 - Maintenance - Repair\"", tasks);
            Assert.Contains("\"T-201 - Maintenance - Repair\"", tasks);
        }

        [Fact]
        public void ScanOfAnUnknownTagOffersANewAssetWithThatTag()
        {
            Assert.Contains("Do you want to create a new Asset?", Send("tap Scan", "scan barcode PMP-900"));
            // Confirming opens a blank asset editor.
            Assert.Contains("== FAM \"Asset\"", Send("tap positive"));
            // Two right moves reach the section holding the tag, which is prefilled with the
            // scanned value.
            Assert.Contains("[\"PMP-900\"]", Send("tap rightButton", "tap rightButton"));
        }

        [Fact]
        public void ScanOfATagWithNoTaskOffersANewInstallationTaskForIt()
        {
            // PMP-002 exists but has no task.
            Assert.Contains("Do you want to create self-initiated New Installation task?", Send("tap Scan", "scan barcode PMP-002"));
            string task = Send("tap positive");
            Assert.Contains("== FAM \"Task\"", task);
            Assert.Contains("dType  Type {*0=Maintenance - New Installation, 1=Maintenance - Repair, 2=Maintenance - Replacement}", task);
            // The new task preselects the scanned asset.
            Assert.Contains("*2=PMP-002 - Pump}", task);
        }

        [Fact]
        public void NewAssetTakesOnlyAFreeTagAndIsUploadedAtSync()
        {
            // Two right moves reach the section where fields are typed into by their label. The
            // quotes keep a label with spaces as one argument.
            Send("tap menu_new_as", "tap rightButton", "tap rightButton", "type \"Asset Tag Number *\" GEN-001", "type Model X100");
            // GEN-001 is another asset's tag: the save is refused and the editor stays open.
            Assert.Contains("== FAM \"Asset\"", Send("tap menu_save"));

            // With a free tag, the save succeeds and the asset list shows the new asset.
            Assert.Contains("[0] \"GEN-777 - Generator\"", Send("type \"Asset Tag Number *\" GEN-777", "tap menu_save"));
            Send("tap menu_refresh_as", "wait 1");

            // The join yields the new asset's text values ordered by item: tag first, then model.
            DataTable kept = Kept("SELECT a.For_Sctn, t.For_Text FROM Asset a JOIN AssetText t ON t.AssetID = a.AssetID WHERE a.AssetID > 5 ORDER BY t.For_Item");
            Assert.Equal(2, kept.Rows.Count);
            Assert.Equal(1202L, Convert.ToInt64(kept.Rows[0]["For_Sctn"]));
            Assert.Equal("GEN-777", kept.Rows[0]["For_Text"]);
            Assert.Equal("X100", kept.Rows[1]["For_Text"]);
            // The device's record takes the server's ids, its origin id included.
            Assert.Equal(106L, Convert.ToInt64(LocalValue("select EntityOriginId from Dt_Asset where AssetID = 6")));
        }

        [Fact]
        public void NewTaskWithAnotherAssetFromTheServerAPinAndAPictureIsUploadedAtSync()
        {
            // Writes a picture file into the test folder for the photo command to attach.
            string picture = System.IO.Path.Combine(folder, "seal.png");
            System.IO.File.WriteAllBytes(picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
            // The location is set before the task is created so the task takes it. Menu entry 1 on
            // an asset row starts a new task for it.
            Send("type searchText GEN-001", "tap searchButton", "location 51.5 -0.1", "pick amList 0", "pick menu 1");
            // Picking severity entry 1 is stored as SeverityID 2 on upload.
            Send("type dTitle Fuel leak", "pick dSeverity 1", "pick dCurrentAsset 2");
            // The pin tap sits between two right moves, on the way to the section that shows the
            // chosen asset's tag.
            Assert.Contains("[\"GEN-002\"]", Send("tap rightButton", "tap pinButton", "tap rightButton"));
            // The action button adds a picture, which is captioned before it is saved.
            Send("tap rightButton", "tap rightButton", "tap actionButton", "photo " + picture, "tap \"Pick Picture\"", "type addEditText Broken seal");
            Assert.Contains("\"Broken seal\"", Send("tap saveButton"));
            Send("tap menu_save", "tap menu_refresh_as", "wait 1");

            DataRow task = Kept("SELECT * FROM Task WHERE Title = 'Fuel leak'").Rows[0];
            Assert.Equal(1401L, Convert.ToInt64(task["For_Type"]));
            Assert.Equal(2L, Convert.ToInt64(task["SeverityID"]));
            Assert.Equal(51.5, Convert.ToDouble(task["Latitude"]));
            // The task is linked once, to GEN-002 (AssetID 4), not to GEN-001 where it was
            // started.
            Assert.Equal(4L, Convert.ToInt64(Assert.Single(Kept("SELECT AssetID FROM TaskAsset WHERE TSK_ID = ?", task["TSK_ID"]).Rows.Cast<DataRow>())["AssetID"]));
            Assert.Equal("Broken seal", Kept("SELECT p_Name FROM AssetImage WHERE DocCat = 14 AND OwnerID = ?", task["TSK_ID"]).Rows[0]["p_Name"]);
        }

        [Fact]
        public void PictureOfAnAssetFromTheServerShowsWhenItWasTaken()
        {
            // The image belongs to GEN-001 (AssetID 3) on the server only, so showing it proves it
            // came down with the asset.
            server.Store.Execute("INSERT INTO AssetImage (DocCat, OwnerID, Name, p_Name, DateModified, ImageData, IsDefaultPhoto) VALUES (12, 3, 'front.png', 'Front', '2024-04-30 10:15:00', ?, 0)", new byte[] { 1 });
            Send("type searchText GEN-001", "tap searchButton", "pick amList 0", "pick menu 0");
            // The picture row shows its stored modified time as given, next to its name.
            Assert.Contains("[0] \"2024-04-30 10:15:00\" | \"Front\"", Send("tap rightButton", "tap rightButton", "tap rightButton"));
        }

        [Fact]
        public void SavedAssetKeepsItsTaskLinkOnce()
        {
            // Saves GEN-001 once without changes.
            Send("type searchText GEN-001", "tap searchButton", "pick amList 0", "pick menu 0", "tap menu_save");
            // Its task stays listed under it, and is sent with one link.
            Assert.Contains("\"T-202 - Maintenance - Repair\"", Send("pick amList 0", "pick menu 0", "tap rightButton"));
            Send("tap menu_save");
            // Saves the asset a second time, then edits and saves its task before the sync.
            Send("tap SelectButton", "pick menu 1", "pick amList 0", "pick menu 0", "type dTitle Generator will not start", "tap menu_save", "tap menu_refresh_as", "wait 1");
            // Two asset saves and a task save still upload a single link.
            Assert.Single(Kept("SELECT * FROM TaskAsset WHERE TSK_ID = 202").Rows);
        }

        [Fact]
        public void DecommissionedAssetIsUploadedAtSyncWithItsTimeOnTheTwentyFourHourClock()
        {
            // The phone's clock in a zone where it is 15:00 to 15:59 now.
            int offset = ((15 - DateTime.UtcNow.Hour) % 24 + 36) % 24 - 12;
            // Etc/GMT zone names carry the inverted sign, so offset -12 becomes "Etc/GMT+12",
            // which is UTC minus twelve hours.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset == 0 ? "" : offset > 0 ? "-" + offset : "+" + -offset));
            // .NET caches the local zone, so the cache is cleared for TZ to take effect. The same
            // is done again after restoring.
            TimeZoneInfo.ClearCachedData();
            try
            {
                Send("type searchText GEN-002", "tap searchButton", "pick amList 0");
                // Menu entry 2 on an asset row asks to decommission it.
                Assert.Contains("Are you sure to decommission the Asset?", Send("pick menu 2"));
                Send("tap positive", "tap menu_refresh_as", "wait 1");

                // The hour is fixed at 15, so a twelve-hour clock would write 03 and fail. The
                // date comes from DateTime.Now in the same zone.
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd 15:"), Kept("SELECT For_Text FROM AssetText WHERE AssetID = 4 AND For_Item = 12024").Rows[0]["For_Text"].ToString());
                Assert.Equal("officer1", Kept("SELECT For_Text FROM AssetText WHERE AssetID = 4 AND For_Item = 12025").Rows[0]["For_Text"]);
                Assert.Equal("Task is decommissioned", Kept("SELECT For_Text FROM AssetText WHERE AssetID = 4 AND For_Item = 12026").Rows[0]["For_Text"]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void NewAssetsStopAtMaxAssetNumber()
        {
            // MaxAssetNumber is 5: four new assets wait for upload, a fifth may be made, a sixth not.
            Local("insert into Dt_Asset (AssetID, AssetEntityID, For_Sctn, Changed) values (-4, -4, 1201, 1)");
            // Below the limit, the new asset editor opens.
            Assert.Contains("== FAM \"Asset\"", Send("tap menu_new_as"));
            Local("delete from BF_Dt_Asset; insert into Dt_Asset (AssetID, AssetEntityID, For_Sctn, Changed) values (-5, -5, 1201, 1)");
            // Leaves the editor and confirms leaving.
            Send("back", "tap positive");
            // With the next pending insert, the count reaches the limit and the editor is refused.
            Assert.Contains("The maximum number of new assets has been reached.", Send("tap menu_new_as"));
        }

        [Fact]
        public void NewTasksStopAtMaxTaskNumber()
        {
            Send("type searchText GEN-001", "tap searchButton", "pick amList 0");
            // A pending changed task with a negative id raises the count of new tasks to the
            // limit.
            Local("insert into Dt_Task (TSK_ID, For_Type, Changed) values (-5, 1402, 1)");
            // Menu entry 1, which starts a new task, is then refused.
            Assert.Contains("The maximum number of new tasks has been reached.", Send("pick menu 1"));
        }
    }
}
