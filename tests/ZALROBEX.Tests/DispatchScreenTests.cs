/*
 * Drives the dispatch screens through the scripted host and checks screen text and the server
 * store's dispatch tables after a refresh. The constructor clears the statically held dispatch
 * data and resets event state, so each test starts without earlier status changes. OpenDispatches
 * opens home and picks navigation entry 2. Most tests open the list, pick a row for its action
 * menu, pick an action or section, then refresh and read DSP_Activity, DSP_Status and related
 * tables.
 */
using System.Data;
using System.Linq;
using Xunit;
using ZALROBEX.Core;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Dispatches as officer1 uses them on the phone, from home's Dispatch entry, on what the
    /// dispatcher sent to Harbour Gate: 7001 (sent), 7003 (suspended) for officer1, 7002 for officer2.
    /// </summary>
    public class DispatchScreenTests : DeviceTestBase
    {
        public DispatchScreenTests()
        {
            // The status changes the phone holds are static: start without an earlier test's.
            Global.g_Dispatch = null;
            new ZALROBEX.Core.BL.EventManager().Reset();
        }

        /// <summary>
        /// Returns the dispatch list screen shown after the navigation pick.
        /// </summary>
        string OpenDispatches()
        {
            OpenHome();
            return host.Send("pick nav 2");
        }

        object[] ServerStatuses(object activityId)
        {
            // Returns Status_ID values in the store's row order, which the exact-array assertions
            // below depend on.
            return server.Store.Select("Status", "SELECT Status_ID FROM DSP_Status WHERE Activity_ID = ?", activityId).Rows.Cast<DataRow>().Select(r => r[0]).ToArray();
        }

        [Fact]
        public void SyncShowsTheOfficersDispatches()
        {
            string list = OpenDispatches();
            // The suspended 7003 is row 0, and its end time column is empty.
            Assert.Contains("0 Suspend | 06:40 |  | A7003 | EV-9003 | Alarm", list);
            // Sent by the dispatcher, received by the phone.
            Assert.Contains("1 Received | 08:00 | 08:30 | A7001 | EV-9001 | Alarm", list);
            // 7002 belongs to another officer, so it never reaches this phone.
            Assert.DoesNotContain("A7002", list);
        }

        [Fact]
        public void StatusActionsReachTheServerWithTheNextSync()
        {
            OpenDispatches();
            // Row 1 is 7001, whose menu offers View and four status actions.
            Assert.Contains("[0] View\n  [1] On Route\n  [2] On Hold\n  [3] On Scene\n  [4] Clear", host.Send("pick list 1"));
            // Action 1 updates the row at once, before any sync.
            Assert.Contains("1 On Route | 08:00", host.Send("pick menu 1"));
            // The action of the status the dispatch has is not offered.
            Assert.Contains("[0] View\n  [1] On Hold\n  [2] On Scene\n  [3] Clear", host.Send("pick list 1"));
            // With On Route gone, entry 1 is now On Hold.
            Assert.Contains("1 On Hold | 08:00", host.Send("pick menu 1"));
            host.Send("pick list 1");
            // Entry 2 is On Scene once On Hold is also gone.
            Assert.Contains("1 On Scene | ", host.Send("pick menu 2"));
            Assert.Contains("1 On Scene | ", host.Send("tap menu_refresh"));

            // Four status rows reach the server, one more than the three actions taken, in the
            // order recorded.
            Assert.Equal(new object[] { 450, 400, 410, 420 }, ServerStatuses(7001));
            // Scalar returns the store's value as a string here.
            Assert.Equal("420", server.Store.Scalar("SELECT Activity_Status_ID FROM DSP_Activity WHERE Activity_ID = 7001"));
        }

        [Fact]
        public void ClearAsksThenSyncsAndResumesTheSuspendedDispatch()
        {
            OpenDispatches();
            host.Send("pick list 1");
            // Menu entry 4 is Clear, which asks before acting. Cancelling leaves 7001 as it was.
            Assert.Contains("Are you sure you really want to clear the dispatch?", host.Send("pick menu 4"));
            Assert.Contains("1 Received | 08:00", host.Send("tap negative"));

            host.Send("pick list 1");
            host.Send("pick menu 4");
            // Confirming clears 7001 and turns the suspended 7003's action into Resume.
            string list = host.Send("tap positive");
            Assert.Contains("0 Resume | 06:40 |  | A7003", list);
            Assert.Contains("Cleared | ", list);
            Assert.Equal("430", server.Store.Scalar("SELECT Activity_Status_ID FROM DSP_Activity WHERE Activity_ID = 7001"));
            Assert.Equal("482", server.Store.Scalar("SELECT Activity_Status_ID FROM DSP_Activity WHERE Activity_ID = 7003"));
        }

        [Fact]
        public void ServersBeforeTheLicenceCheckVersionGetTheOldLabelsNoOnRouteAndNoSelfDispatch()
        {
            OpenHome();
            // The version is set after home opens but before the list is built, so the list uses
            // the older server's behaviour.
            Global.AppState.ZALROBEXServerVersion = "7.0.9.0";
            host.Send("pick nav 2");
            // Nor self-dispatches.
            Assert.StartsWith("== FHome", host.Send("tap mi_New_Dispatch"));
            // Appending a newline lets the match end after Complete even if it is the last line.
            Assert.Contains("[0] View\n  [1] Accept\n  [2] In-Progress\n  [3] Complete\n", host.Send("pick list 1") + "\n");
            // Picking the first action leaves the row showing On Hold.
            Assert.Contains("1 On Hold | 08:00", host.Send("pick menu 1"));
            host.Send("pick list 1");
            // The dispatch shows the times the dispatcher required.
            Assert.Contains("dStartDate_R  [05/01/2024 08:00 AM] (disabled)", host.Send("pick menu 0"));
        }

        [Fact]
        public void ActualStartSavedInTheOfficersZoneKeepsItsTime()
        {
            OpenHome();
            // The officer is an hour ahead of the server, the site two hours.
            Global.AppState.UserTimeZoneOffset = 60;
            Global.AppState.SiteTimeZoneOffset = 120;
            host.Send("pick nav 2");
            host.Send("pick list 0");
            Assert.Contains("dStartDate_A  [05/01/2024 07:40 AM]", host.Send("pick menu 0"));
            // Saving keeps 07:40, so the offset is applied once, not again on save.
            Assert.Contains("0 Suspend | 07:40 |", host.Send("tap menu_save"));
        }

        [Fact]
        public void NewSelfDispatchIsSentByTheNextSync()
        {
            OpenDispatches();
            // The location is set before the dispatch is created so the pin uses it.
            host.Send("location 51.5 -0.12");
            Assert.Contains("dType  {*0=Alarm, 1=Escort}", host.Send("tap mi_New_Dispatch"));
            host.Send("pick dType 1");
            host.Send("type tDesc Visitor locked out at gate 2");
            host.Send("tap sectionButton");
            // Section menu entry 2 opens the location section.
            host.Send("pick menu 2");
            Assert.Contains("marker 51.5,-0.12", host.Send("tap pinButton"));
            host.Send("tap sectionButton");
            // Section menu entry 5 opens the officer log.
            Assert.Contains("sectionButton: <Officer Log>", host.Send("pick menu 5"));
            host.Send("type addEditText Let the visitor in");
            // The added note shows with the officer's display name.
            Assert.Contains("Olive Officer", host.Send("tap actionButton"));
            Assert.Contains("2 On Route | ", host.Send("tap menu_save"));
            Assert.Contains("2 On Route | ", host.Send("tap menu_refresh"));

            DataRow created = server.Store.Select("Activity", "SELECT a.Activity_ID, a.Activity_Status_ID, a.CreatedBy, a.Request_Description, a.Latitude, a.Longitude, r.DynamicForm_Type_ID, r.Dispatch_Cat " +
                "FROM DSP_Activity a JOIN DSP_Request r ON r.Request_ID = a.Request_ID WHERE a.Activity_ID > 7003").Rows.Cast<DataRow>().Single();
            // Skip(1) drops the id, and values are compared as strings. dType entry 1 arrives as
            // DynamicForm_Type_ID "2".
            Assert.Equal(new object[] { "400", "11", "Visitor locked out at gate 2", "51.5", "-0.12", "2", "1" }, created.ItemArray.Skip(1));
            Assert.Equal("Let the visitor in", server.Store.Scalar("SELECT Note FROM DSP_Narrative WHERE Owner_ID = ?", created["Activity_ID"]));
            // Only one status row is sent for the new dispatch.
            Assert.Equal(new object[] { 401 }, ServerStatuses(created["Activity_ID"]));
        }

        [Fact]
        public void SelfDispatchCompletedOnThePhoneStaysCompletedAfterTheSync()
        {
            OpenDispatches();
            host.Send("tap mi_New_Dispatch");
            host.Send("pick dType 1");
            // Giving an actual end time makes the saved dispatch Completed.
            host.Send("type dEndDate_A " + System.DateTime.Today.AddHours(23).AddMinutes(59).ToString("yyyy-MM-dd HH:mm"));
            Assert.Contains("2 Completed | ", host.Send("tap menu_save"));
            Assert.Contains("2 Completed | ", host.Send("tap menu_refresh"));
            // The sync does not turn the completed dispatch back to an earlier status.
            Assert.Equal("440", server.Store.Scalar("SELECT Activity_Status_ID FROM DSP_Activity WHERE Activity_ID > 7003"));
        }

        [Fact]
        public void DispatchShowsItsSectionsAndTheOfficersNoteIsSent()
        {
            OpenDispatches();
            host.Send("pick list 1");
            string general = host.Send("pick menu 0");
            Assert.Contains("dType  {*0=Alarm, 1=Escort} (disabled)", general);
            Assert.Contains("tDesc  [\"Check the door and reset the alarm\"] (disabled)", general);
            // The required start time is not shown for this dispatch.
            Assert.DoesNotContain("dStartDate_R", general);
            Assert.Contains("[\"Building B\"]", host.Send("tap rightButton"));
            host.Send("tap sectionButton");
            // Section menu entry 4 is the narrative. The next two right moves reach the attachment
            // and caller pages.
            Assert.Contains("dispatchNarrativeMemo: (web data:text/html) Door contact open since 07:50.", host.Send("pick menu 4"));
            Assert.Contains("(web data:text/html) dock-camera.jpg", host.Send("tap rightButton"));
            Assert.Contains("textView1: \"Caller: night shift lead\"", host.Send("tap rightButton"));
            host.Send("type addEditText Door was open");
            host.Send("tap actionButton");
            host.Send("tap menu_save");
            host.Send("tap menu_refresh");

            // Note_GUID IS NOT NULL picks the note written on the phone rather than the seeded
            // narrative.
            Assert.Equal("Door was open", server.Store.Scalar("SELECT Note FROM DSP_Narrative WHERE Owner_ID = 7001 AND Note_GUID IS NOT NULL"));
        }

        [Fact]
        public void PhotoAndFormAnswersOfADispatchAreSentByTheNextSync()
        {
            string photo = System.IO.Path.Combine(folder, "shot.gif");
            // Writes a small image file for the photo command to attach.
            System.IO.File.WriteAllBytes(photo, new byte[] { 71, 73, 70, 56, 57, 97, 2, 0, 2, 0, 0 });
            OpenDispatches();
            host.Send("tap mi_New_Dispatch");
            host.Send("tap rightButton");
            host.Send("type Building Gate 2");
            host.Send("tap rightButton");
            // The quotes keep the required field's label, asterisk included, as one argument.
            host.Send("type \"Action taken *\" Let the visitor in");
            host.Send("tap sectionButton");
            // Section menu entry 7 opens the photo section.
            host.Send("pick menu 7");
            host.Send("tap actionButton");
            host.Send("photo " + photo);
            host.Send("tap \"Take Picture\"");
            host.Send("type addEditText Gate 2");
            Assert.Contains("[0] (image 2x2) | ", host.Send("tap saveButton"));
            host.Send("tap menu_save");
            host.Send("tap menu_refresh");

            object request = server.Store.Scalar("SELECT Request_ID FROM DSP_Activity WHERE Activity_ID > 7003");
            // Ordering by Page_ID puts the location text before the action text.
            Assert.Equal(new object[] { "Gate 2", "Let the visitor in" }, server.Store.Select("Text", "SELECT Text FROM DSP_LocationText WHERE Owner_ID = ? ORDER BY Page_ID", request).Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal("Gate 2", server.Store.Scalar("SELECT Description FROM DSP_Image WHERE Request_ID = ?", request));
        }
    }
}
