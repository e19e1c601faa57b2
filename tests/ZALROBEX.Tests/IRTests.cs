/*
 * Tests incident reports against the local database and the server store, each starting as
 * officer1 at site 1 with the IR configuration already synced by the constructor. One test reads
 * the synced types, sections, options and preferences through DBData and IRData. Another builds a
 * report on the device, uploads it with IRManager.UpdataIR and checks each part in the server
 * store. A third checks the coordinate rules. Names turns a table's Name column into an array so
 * that Assert.Equal checks the order as well as the values.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Incident reports through the core's managers against the back office's stand-in, as
    /// officer1 at Harbour Gate with the IR configuration downloaded.
    /// </summary>
    public class IRTests : ServerTestBase
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the log-in and the IR sync run again before
        /// every test; a failed sync fails the test here.
        /// </summary>
        public IRTests()
        {
            LogIn("officer1", "pass1", 1);
            Assert.True(IRManager.SyncInfo(context));
        }

        static string[] Names(DataTable table)
        {
            // Reads the Name column in row order, so the expected arrays in the tests must follow
            // the table's row order.
            return table.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()).ToArray();
        }

        [Fact]
        public void IrConfigurationFillsTypesSectionsAndPreferences()
        {
            Assert.True(DBData.ExistsIRType(context));
            Assert.Equal(new[] { "Trespass", "Property damage" }, Names(DBData.GetType(context, 0)));
            DataTable sections = DBData.GetSctn(context, 1);
            Assert.Equal(new[] { "Location", "Details", "Vehicle" }, Names(sections));
            // Row 1 is Details in the order asserted above, so this checks that the second section
            // is the required one.
            Assert.Equal(1, Convert.ToInt32(sections.Rows[1]["IsRequired"]));
            Assert.Equal("10", DBData.GetLocationSectionID(context, 1));
            Assert.Equal(new[] { "Yes", "No" }, Names(IRData.GetOptionBySctn(context, 11)));
            Assert.Equal(new[] { "Alarm", "Escort" }, Names(DBData.GetType(context, 2)));
            Assert.True(Global.AppState.IRSetDefaultOccurDate);
            Assert.False(Global.AppState.IRSetDefaultEndDate);
        }

        [Fact]
        public void IrMadeOnTheDeviceIsUploadedWithImageAndSound()
        {
            // While no report waits, this returns -1 (see after the upload); a waiting report
            // makes the next id's absolute value exceed MaxIRNumber.
            long id = IRData.GetNewIRID(context);
            IRData.UpdateIRGeneral(context, id, true, 1, 1, DateTime.Now.AddHours(-1), DateTime.Now, "Gate forced");
            IRData.UpdateIRNarrative(context, id, "Lock cut at the main gate.");
            DataTable text = IRData.GetIRDetailTextBySctn(context, id, 11);
            // The row is added to the table read for section 11, so its columns line up with what
            // UpdateIRDetail expects; only the text and the report id are checked on the server.
            text.Rows.Add(0, "Chain cut", 100, 11, id, 1101, 1);
            IRData.UpdateIRDetail(context, id, 11, IRData.GetIRDetailOptionBySctn(context, id, 11), text, true);
            IRData.UpdateIRImageMemo(context, -1, id, "gate.jpg", new byte[] { 1, 2, 3 }, "Cut chain");
            IRData.FlushIRCache(context, id);
            // The file is in the test folder, which the base class deletes on dispose; the memo
            // row holds only its path, and the server later holds the bytes 4, 5.
            string sound = Path.Combine(folder, "memo.3gp");
            File.WriteAllBytes(sound, new byte[] { 4, 5 });
            DataTable memos = DBData.GetIRVoiceMemo(context, id);
            memos.Rows.Add(sound, 0, 0);
            DBData.SaveVoiceMemo(context, memos, id);
            // One report may wait for upload (MaxIRNumber 1): a second one is refused until then.
            Assert.True(Math.Abs(IRData.GetNewIRID(context)) > ServerSettings.MaxIRNumber);

            using (ServiceProvider sp = new ServiceProvider())
            {
                Assert.True(IRManager.UpdataIR(context, sp));
            }

            Assert.Empty(DBData.GetAllIR(context).Rows);
            Assert.Equal(-1, IRData.GetNewIRID(context));
            // Single fails on zero or several rows, so this also proves the upload made exactly
            // one report for officer1.
            DataRow ir = server.Store.Select("IR", "SELECT * FROM IR_Dt_IR WHERE Upload_User = 'officer1'").Rows.Cast<DataRow>().Single();
            Assert.Equal("Lock cut at the main gate.", ir["Narrative"]);
            Assert.Equal("Chain cut", server.Store.Scalar("SELECT For_Text FROM IR_Dt_Text WHERE For_IR = ?", ir["IR_ID"]));
            Assert.Equal(new byte[] { 1, 2, 3 }, server.Store.Scalar("SELECT Image FROM IRImage WHERE IR_ID = ? AND Description = 'Cut chain'", ir["IR_ID"]));
            Assert.Equal(new byte[] { 4, 5 }, server.Store.Scalar("SELECT Sound FROM IRSound WHERE IR_ID = ?", ir["IR_ID"]));
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void CoordinatesAreNeededWhereTheTypeRequiresThemAndValidOnceSet()
        {
            Assert.True(IRData.IsCoordRequired(context, 1));
            Assert.False(IRData.IsCoordRequired(context, 2));

            // With no location set yet, a report of a type that needs coordinates is not valid.
            long id = IRData.GetNewIRID(context);
            IRData.UpdateIRGeneral(context, id, true, 1, 1, DateTime.Now, DateTime.MinValue, "");
            Assert.False(IRData.IsCoordValid(context, id));
            // A latitude alone is still invalid; both values must be set.
            IRData.UpdateIRLocation(context, id, 51.501, null, 1);
            Assert.False(IRData.IsCoordValid(context, id));
            IRData.UpdateIRLocation(context, id, 51.501, -0.12, 1);
            Assert.True(IRData.IsCoordValid(context, id));
        }
    }
}
