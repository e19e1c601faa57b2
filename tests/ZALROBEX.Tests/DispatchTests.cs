using System;
using System.Data;
using System.Linq;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Dispatches through the core's managers against the back office's stand-in, as officer1 at
    /// Harbour Gate, where the dispatcher sent 7001 (new) and 7003 (suspended) to officer1 and
    /// 7002 to officer2.
    /// </summary>
    public class DispatchTests : ServerTestBase
    {
        public DispatchTests()
        {
            LogIn("officer1", "pass1", 1);
            // The dispatch set and the status rows are static: start without an earlier test's.
            Global.g_Dispatch = null;
            new EventManager().Reset();
        }

        bool Sync()
        {
            using (ServiceProvider sp = new ServiceProvider())
            {
                return DspManager.Syn_Dispatch(context, sp, true, true, 1);
            }
        }

        static string Status(int activityId)
        {
            return Global.g_Dispatch.DataGridTableView.Cast<DataRowView>().Single(r => r["Activity_ID"].ToString() == activityId.ToString())["Activity_Status"].ToString();
        }

        object ServerStatus(int activityId)
        {
            return server.Store.Scalar("SELECT Activity_Status_ID FROM DSP_Activity WHERE Activity_ID = ?", activityId);
        }

        [Fact]
        public void CompletedDispatchIsSentByTheNextSyncAndResumesTheSuspendedOne()
        {
            Assert.True(Sync());
            DateTime start = DateTime.Now.Date.AddHours(8);
            DispatchData data = new DispatchData { StartDate = start, EndDate = start.AddMinutes(20), TimeCallReceived = start, Description = "Door closed, alarm reset" };
            Assert.True(DspManager.UpdateActivity(context, 7001, "", data));
            DspManager.UpdateNotes(7001, "", new Note { Description = "Panel reset", DateModified = start.AddMinutes(15) });
            Assert.True(Sync());

            Assert.Equal("440", ServerStatus(7001));
            Assert.Equal(start.AddMinutes(20).ToString("yyyy-MM-dd HH:mm:ss"), server.Store.Scalar("SELECT Activity_Actual_Complete_Time FROM DSP_Activity WHERE Activity_ID = 7001"));
            Assert.Equal("Door closed, alarm reset", server.Store.Scalar("SELECT Request_Description FROM DSP_Activity WHERE Activity_ID = 7001"));
            Assert.Equal("Panel reset", server.Store.Scalar("SELECT Note FROM DSP_Narrative WHERE Owner_ID = 7001 AND First_Name = 'Olive'"));
            Assert.Equal("482", ServerStatus(7003));
            // Servers before the licence-check version know no Completed and show it as Cleared.
            Assert.Equal("Completed", Status(7001));
            Global.AppState.ZALROBEXServerVersion = "7.0.9.0";
            Assert.Equal("Cleared", Status(7001));
        }

        [Fact]
        public void SelfDispatchWithPhotoIsSentByTheNextSync()
        {
            Assert.True(IRManager.SyncInfo(context));
            Assert.True(Sync());
            // What the dispatch screen does for a new one: create it, link the officer, set its status, add a photo.
            int id = DSPData.SaveDSPGeneral(context, 0, 1, 51.5m, -0.12m, 1);
            string guid = Global.g_Dispatch.TRequest.Select("Request_ID = '" + id + "'")[0]["PP_Guid"].ToString();
            Global.g_Dispatch.TActivityOfficer.Rows.Add(id.ToString(), id.ToString(), "11", "1");
            EventManager.UpdateDispatchStatus(id, enumOfficerActivityStatus.OnScene, guid);
            DSPData.UpdateDSPImage(context, -1, id, guid, "Broken window", "window.jpg", 0, new byte[] { 7, 8, 9 });
            DSPData.SaveDispatchCache(context, id, guid);
            Assert.True(Sync());

            DataRow created = server.Store.Select("Activity", "SELECT a.Activity_ID, a.Activity_Status_ID, a.CreatedBy, r.DynamicForm_Type_ID, r.LocationSectionID, r.Dispatch_Cat " +
                "FROM DSP_Activity a JOIN DSP_Request r ON r.Request_ID = a.Request_ID WHERE r.PP_Guid = ?", guid).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "420", "11", "1", "20", "1" }, created.ItemArray.Skip(1));
            Assert.Equal(new byte[] { 7, 8, 9 }, server.Store.Scalar("SELECT Image FROM DSP_Image i JOIN DSP_Activity a ON a.Request_ID = i.Request_ID WHERE a.Activity_ID = ?", created["Activity_ID"]));
            Assert.Equal("On Scene", Status(Convert.ToInt32(created["Activity_ID"])));
            Assert.Empty(Global.g_Dispatch.TDispatch.Select("Activity_ID < 0"));
        }
    }
}
