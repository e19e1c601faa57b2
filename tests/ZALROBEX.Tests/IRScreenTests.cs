using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Incident reports in the device, from home's IR entry, as officer1 at Harbour Gate.
    /// </summary>
    public class IRScreenTests : DeviceTestBase
    {
        /// <summary>
        /// A new Property damage report with its required field filled, still open in FIR.
        /// </summary>
        string NewReport()
        {
            OpenHome();
            // Type row 1 is Property damage; four right taps reach the section holding the
            // required "What happened *" field.
            return Send("pick nav 1", "tap listNewMenuItem", "pick dType 1", "tap rightButton", "tap rightButton",
                "tap rightButton", "tap rightButton", "type \"What happened *\" Chain cut");
        }

        string AddPhoto(string description)
        {
            string photo = Path.Combine(folder, "shot.gif");
            // A small GIF file is written to the test folder so the photo command has a picture to
            // take.
            File.WriteAllBytes(photo, new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a', 2, 0, 2, 0, 0 });
            // The photo command hands the file to the camera, and the typed text becomes the
            // picture's description.
            return Send("tap actionButton", "photo " + photo, "tap \"Take Picture\"", "type addEditText " + description, "tap saveButton");
        }

        [Fact]
        public void FirstSyncBringsTheIRConfigurationAndTheListOpensNewReports()
        {
            OpenHome();
            string screen = Send("pick nav 1");
            // The first visit to the list syncs the IR configuration, so no "not configured" text
            // appears and NeedInitIR is cleared.
            Assert.DoesNotContain("not configured", screen);
            Assert.False(Global.AppState.NeedInitIR);
            // Two types are offered, with Trespass, row 0, chosen by default.
            Assert.Contains("dType  Type {*0=Trespass, 1=Property damage}", Send("tap listNewMenuItem"));
        }

        [Fact]
        public void CheckpointLocationSectionNeedsTheUsersRight()
        {
            OpenHome("officer2", "pass2");
            string screen = Send("pick nav 1", "tap listNewMenuItem", "pick dType 1", "tap rightButton", "tap rightButton", "tap rightButton");
            // Without UI_130 the Checkpoint Location section is left out, so Details follows Map.
            Assert.Contains("sectionButton: <* Details>", screen);
            // Six sections in all, with Details fourth, because the Checkpoint Location section is
            // left out.
            Assert.Contains("(page 4 of 6)", screen);
        }

        [Fact]
        public void ReportEditedInEverySectionIsSavedListedAndOpensAgain()
        {
            OpenHome();
            // Fills every section in turn: type and title, building, the pinned location, a
            // checkpoint picked and then replaced by scanning CP-102, direction and distance, the
            // required text, and notes; the last tap reaches the photos.
            Send("location 51.5 -0.12", "pick nav 1", "tap listNewMenuItem", "pick dType 1", "type dTitle Gate forced",
                "tap rightButton", "type Building Main gate",
                "tap rightButton", "tap pinButton",
                "tap rightButton", "pick Checkpoint 0", "tap ButtonScan", "scan barcode CP-102",
                "type \"Direction (degrees)\" 90", "type \"Distance (m)\" 12",
                "tap rightButton", "type \"What happened *\" Chain cut",
                "tap rightButton", "type NotesDetailNotesText Lock cut at the main gate.",
                "tap rightButton");
            Assert.Contains("\"Cut chain\"", AddPhoto("Cut chain"));
            // Saving returns to the list, which shows a Property damage row.
            Assert.Contains("| Property damage", Send("tap menu_save"));

            string screen = Send("pick list 0");
            // The first saved report gets the title "IR - 1".
            Assert.Contains("== FIR \"IR - 1\"", screen);
            Assert.Contains("dTitle  [\"Gate forced\"]", screen);
            Assert.Contains("[\"Main gate\"]", Send("tap rightButton"));
            Assert.Contains("marker 51.5,-0.12", Send("tap rightButton"));
            screen = Send("tap rightButton");
            // The scan of CP-102 chose Loading dock, row 1, in place of row 0 picked before it.
            Assert.Contains("{0=Main gate, *1=Loading dock", screen);
            Assert.Contains("[\"90\"]", screen);
            Assert.Contains("[\"12\"]", screen);
            Assert.Contains("[\"Chain cut\"]", Send("tap rightButton"));
            Assert.Contains("[\"Lock cut at the main gate.\"]", Send("tap rightButton"));
            Assert.Contains("\"Cut chain\"", Send("tap rightButton"));
        }

        [Fact]
        public void RefreshUploadsTheReportWithItsImage()
        {
            NewReport();
            // Two more right taps pass the notes section and reach the photos.
            Send("tap rightButton", "tap rightButton");
            AddPhoto("Cut chain");
            Send("tap menu_save");
            // Refresh uploads the report, and its row leaves the local list.
            Assert.DoesNotContain("| Property damage", Send("tap listRefreshMenuItem"));

            DataRow ir = server.Store.Select("IR", "SELECT * FROM IR_Dt_IR WHERE Upload_User = 'officer1'").Rows.Cast<DataRow>().Single();
            // The uploaded report's For_Type is expected to be 2.
            Assert.Equal(2L, Convert.ToInt64(ir["For_Type"]));
            Assert.Equal("Chain cut", server.Store.Scalar("SELECT For_Text FROM IR_Dt_Text WHERE For_IR = ?", ir["IR_ID"]));
            // The picture's bytes arrive on the server unchanged.
            Assert.Equal(new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a', 2, 0, 2, 0, 0 },
                server.Store.Scalar("SELECT Image FROM IRImage WHERE IR_ID = ? AND Description = 'Cut chain'", ir["IR_ID"]));
        }

        [Fact]
        public void SaveStopsAtAnEmptyRequiredField()
        {
            OpenHome();
            // Saving with the required field empty lists what is missing and jumps to the Details
            // section.
            string screen = Send("pick nav 1", "tap listNewMenuItem", "pick dType 1", "tap menu_save");
            Assert.Contains("The following required fields have not been filled:", screen);
            Assert.Contains("sectionButton: <* Details>", screen);
            // The refused save leaves no IR in the local table.
            Assert.Empty(DBData.GetAllIR(context).Rows);
        }

        [Fact]
        public void TrespassNeedsAPinnedLocation()
        {
            OpenHome();
            // With no type picked, the report stays Trespass; its location is never pinned, so
            // saving stops on the Map section.
            string screen = Send("pick nav 1", "tap listNewMenuItem", "tap rightButton", "tap rightButton", "tap rightButton",
                "tap rightButton", "type \"What happened *\" Chain cut", "tap menu_save");
            Assert.Contains("sectionButton: <* Map>", screen);
            Assert.Contains("Invalid location.", screen);
            Assert.Empty(DBData.GetAllIR(context).Rows);
        }

        [Fact]
        public void OnlyOneReportMayWaitForUpload()
        {
            NewReport();
            // One saved report still waits for upload, so starting another returns to home with
            // the limit message.
            string screen = Send("tap menu_save", "tap listNewMenuItem");
            Assert.Contains("FHome", screen);
            Assert.Contains("The maximum number of new IRs has been reached.", screen);
        }
    }
}
