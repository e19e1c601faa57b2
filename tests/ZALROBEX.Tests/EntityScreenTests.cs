using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The entity search (EntitySearchHome, EntitySearhIRs, EntityImageViewer) as officer1 works it at
    /// Harbour Gate, where a search lists at most 3 entities.
    /// </summary>
    public class EntityScreenTests : DeviceTestBase
    {
        public EntityScreenTests()
        {
            OpenHome();
            // Navigation entry 5 opens the entity search; xUnit runs the constructor before each
            // fact.
            host.Send("pick nav 5");
        }

        [Fact]
        public void SearchListsTheMatchesAndWarnsAtTheLimit()
        {
            string screen = host.Send("tap menu_advanceSearch");
            // With no criteria typed, the search stops at the site's limit of 3 rows, and the
            // toast tells the officer that more matched.
            Assert.Contains("resultlist: (3 rows)", screen);
            Assert.Contains("toast: More than 3 results; only the first 3 are shown.", screen);

            host.Send("tap menu_Back");
            // Narrowing by Make leaves two matches, below the limit, so the toast must not appear.
            host.Send("type Make Transit");
            screen = host.Send("tap menu_advanceSearch");
            Assert.Contains("resultlist: (2 rows)\n  [0] (image 32x24) | \"GV-1001 Transit van\" | [ ] \n  [1] (image no_image) | \"GV-3003 Transit van\"", screen);
            Assert.DoesNotContain("toast:", screen);
        }

        [Fact]
        public void ResultOpensItsReportsAndItsPicture()
        {
            host.Send("type Plate GV-1001");
            host.Send("tap menu_advanceSearch");
            string screen = host.Send("pick resultlist 0");
            Assert.StartsWith("== EntitySearhIRs", screen);
            Assert.Contains("irlistview: (2 rows)\n  [0] \"Van at the gate after hours\"", screen);

            host.Send("back");
            Assert.Equal("== EntityImageViewer\nimgView: (image 32x24)", host.Send("tap ivIconEntity 0"));
        }

        [Fact]
        public void SelectedEntityStartsANewIR()
        {
            // The IR forms as the IR download leaves them (IRManager.SyncInfo).
            Assert.True(IRManager.SyncInfo(context));
            // Set false, as a sync through the screens leaves it (see IRScreenTests), because here
            // the download ran through the manager directly.
            Global.AppState.NeedInitIR = false;

            host.Send("type Plate GV-1001");
            host.Send("tap menu_advanceSearch");
            host.Send("tap cbEntity 0");
            Assert.Contains("[0] Trespass", host.Send("tap menu_NewIR"));
            Assert.StartsWith("== FIR \"New IR\"", host.Send("pick menu 0"));
            string screen = "";
            // Five right taps move from the type section to the Trespass form's Vehicle section.
            for (int i = 0; i < 5; i++) { screen = host.Send("tap rightButton"); }
            // Trespass has a Vehicle section: the van is linked there, not written into the narrative.
            Assert.Contains("sectionButton: <Vehicle>", screen);
            Assert.Contains("[\"GV-1001\"]", screen);
            Assert.Contains("[\"Transit van\"]", screen);
            Assert.Contains("NotesDetailNotesText: [\"\"]", host.Send("tap rightButton"));
        }

        [Fact]
        public void ReportFromAResultSavedAgainUploadsOneEntityRow()
        {
            Assert.True(IRManager.SyncInfo(context));
            Global.AppState.NeedInitIR = false;

            Send("location 51.5 -0.12", "type Plate GV-1001", "tap menu_advanceSearch", "tap cbEntity 0",
                "tap menu_NewIR", "pick menu 0", "tap rightButton", "tap rightButton", "tap pinButton", "tap rightButton", "tap rightButton",
                "type \"What happened *\" Van parked at the gate", "tap menu_save", "pick nav 1", "pick list 0", "tap menu_save");
            // Refresh uploads the saved report, so it no longer shows in the local list.
            Assert.DoesNotContain("Trespass", host.Send("tap listRefreshMenuItem"));
            // The report was saved twice, the second time after it was reopened from the list; the
            // server still holds a single link to entity 1.
            Assert.Equal(1L, server.Store.Scalar("SELECT COUNT(*) FROM IR_Dt_Entity WHERE EntityId = 1"));
        }
    }
}
