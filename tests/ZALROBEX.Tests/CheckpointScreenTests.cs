/*
 * These tests work the checkpoint screens through the device host and then check the rows the sync
 * sends to server.Store. xUnit builds a new instance for each test, so the constructor opens home
 * and the checkpoint list before every test. New and changed checkpoints stay on the device until
 * a refresh, so every server-side check follows a tap on refreshMenuItem.
 */
using System;
using System.Data;
using Xunit;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Checkpoint management as officer1 works it at Harbour Gate: the list (FList_CP), a checkpoint's
    /// sections (FCP) and the owner pickers, against the back office's stand-in.
    /// </summary>
    public class CheckpointScreenTests : DeviceTestBase
    {
        public CheckpointScreenTests()
        {
            OpenHome();
            // Item 6 of the navigation is the checkpoint list (FList_CP) that every test starts
            // from.
            host.Send("pick nav 6");
        }

        [Fact]
        public void ListIsSearchedAndACheckpointOpensByItsBarcode()
        {
            // The search matches "ga" anywhere in the name, in either case, so both Gate van and
            // Main gate are shown.
            string screen = host.Send("type searchText ga");
            Assert.Contains("checkpointList: (2 rows)\n  [0] \"Gate van\"\n  [1] \"Main gate\"", screen);
            // A "*" is matched as a plain character, not a wildcard, so no checkpoint matches.
            Assert.Contains("checkpointList: (0 rows)", host.Send("type searchText ga*"));

            host.Send("tap Scan");
            screen = host.Send("scan barcode CP-102");
            // Scanning CP-102 opens the checkpoint with that code directly.
            Assert.StartsWith("== FCP \"Checkpoint (102)\"", screen);
            Assert.Contains("[\"Loading dock\"]", screen);
        }

        [Fact]
        public void NewCheckpointIsSavedAndTheSyncSendsIt()
        {
            // The fix is sent first, so the pin placed later sits at 51.5,-0.12.
            host.Send("location 51.5 -0.12");
            host.Send("tap newMenuItem");
            host.Send("type #1 Side door");
            host.Send("pick Type 0");
            host.Send("tap scanButton");
            // CP-900 is a code that no checkpoint at Harbour Gate has.
            host.Send("scan barcode CP-900");
            host.Send("pick #7 1");
            // The owner picker opens here: the first header and row are saved first, then replaced
            // by the search result below.
            host.Send("tap #9");
            host.Send("pick headerList 0");
            host.Send("pick list 0");
            host.Send("tap saveButton");
            host.Send("type containsText transit");
            // The search "transit" gives two rows, and the second one, GV-3003 Transit van,
            // becomes the owner.
            Assert.Contains("list: (2 rows)", host.Send("enter containsText"));
            host.Send("pick list 1");
            Assert.Contains("#9  <GV-3003 Transit van>", host.Send("tap saveButton"));
            host.Send("tap rightButton");
            // These picks end up at the end of LocationStr as "Building: Main building, Floor:
            // First floor".
            host.Send("pick Building 1");
            host.Send("pick Floor 2");
            host.Send("tap rightButton");
            Assert.Contains("marker 51.5,-0.12", host.Send("tap pinButton"));
            Assert.Contains("] \"Side door\"", host.Send("tap menu_save"));

            host.Send("tap refreshMenuItem");
            DataRow row = server.Store.Select("CP", "SELECT * FROM CP_CheckPoint WHERE CheckPointName = 'Side door'").Rows[0];
            Assert.Equal("CP-900", row["CheckPointBarCode"]);
            // Type item 0 from the picker is stored as checklist type 1.
            Assert.Equal(1L, Convert.ToInt64(row["CheckPointDFID"]));
            Assert.Equal("GV-3003 Transit van", row["OwnerName"]);
            Assert.EndsWith("Harbour Gate, Building: Main building, Floor: First floor", row["LocationStr"].ToString());
            Assert.Equal(51.5, Convert.ToDouble(row["Latitude"]));
        }

        [Fact]
        public void PatrolPointIsRenamedAndTheSyncSendsIt()
        {
            host.Send("type searchText yard");
            host.Send("pick checkpointList 0");
            host.Send("type #1 Yard floodlights");
            Assert.Contains("] \"Yard floodlights\"", host.Send("tap menu_save"));

            host.Send("tap refreshMenuItem");
            DataRow row = server.Store.Select("CP", "SELECT * FROM CP_CheckPoint WHERE CheckPointID = 104").Rows[0];
            Assert.Equal("Yard floodlights", row["CheckPointName"]);
            // Only the name was edited, so the checklist type stays 2, as the server had it.
            Assert.Equal(2L, Convert.ToInt64(row["CheckPointDFID"]));
        }

        [Fact]
        public void EvidenceOwnerIsSearchedOnTheServer()
        {
            host.Send("type searchText evidence");
            host.Send("pick checkpointList 0");
            string screen = host.Send("tap #9");
            Assert.StartsWith("== FCP_SelectEvidence", screen);
            Assert.Contains("[0] \"Locker bag 7\"", screen);
            host.Send("type containsText phone");
            // The owner search is run on the server, which has no evidence matching "phone".
            Assert.Contains("list: (0 rows)", host.Send("enter containsText"));
        }

        [Fact]
        public void SaveNeedsAName_AChecklistTypeAndACode()
        {
            host.Send("tap newMenuItem");
            Assert.Contains("Enter a checkpoint name.", host.Send("tap menu_save"));
            // Each tap on positive closes the warning, so the next field can be filled before
            // saving again.
            host.Send("tap positive");
            host.Send("type #1 Side door");
            // The checks come one at a time: name, then checklist type, then code.
            Assert.Contains("Choose a checklist type.", host.Send("tap menu_save"));
            host.Send("tap positive");
            host.Send("pick Type 0");
            Assert.Contains("Enter a checkpoint code.", host.Send("tap menu_save"));
        }
    }
}
