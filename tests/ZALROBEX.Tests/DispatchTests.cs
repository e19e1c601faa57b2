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

    }
}
