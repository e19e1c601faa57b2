using System;
using System.Data;
using System.Linq;
using Xunit;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// Assets and tasks through AssetManager and AssetData against the back office's stand-in,
    /// which holds four assets at Harbour Gate (PMP-001, PMP-002, GEN-001, GEN-002) and allows
    /// three per search there.
    /// </summary>
    public class AssetTests : ServerTestBase
    {
        public AssetTests()
        {
            LogIn("officer1", "pass1", 1);
        }

        static DataRow[] Rows(DataSet ds, string table)
        {
            return ds.Tables[table].Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void SearchOverTheLimitKeepsNothingAndANarrowerOneIsStored()
        {
            AssetData.SetAssetSearchTerm(context, 12, "", 30, 0, "");
            Assert.Equal(-1, AssetManager.GetAMDetail(context, 12));
            Count("select count(*) from Dt_Asset", 0);

            AssetData.SetAssetSearchTerm(context, 12, "GEN", 30, 0, "");
            Assert.Equal(1, AssetManager.GetAMDetail(context, 12));
            Count("select count(*) from Dt_Asset", 2);
            // GEN-001's open task; its task completed 40 days ago is past the 30-day window.
            Count("select count(*) from Dt_Task", 1);
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void BarcodeFindsTheTaggedAssetWithItsOpenTaskOrNothing()
        {
            Assert.Empty(AssetManager.GetAssetDetailDSByBarcode(context, 12, "GEN-009").Tables["dt_Asset"].Rows);

            DataView found = AssetManager.GetAMListByBarcode(context, 12, "GEN-001");
            Assert.Equal("GEN-001 - Generator", found.Cast<DataRowView>().Single()["DisplayName"]);
            DataSet ds = AssetManager.GetAssetDetailDSByBarcode(context, 12, "GEN-001");
            Assert.Equal("T-202", Rows(ds, "dt_Task").Single()["Case_Number"]);
            Assert.Equal(103L, Convert.ToInt64(Rows(ds, "Dt_Task_Entity").Single()["EntityId"]));
        }

        [Fact]
        public void AssetEditedAndTaskWithPictureMadeOnTheDeviceAreUploadedAndKept()
        {
            AssetData.SetAssetSearchTerm(context, 12, "PMP-002", 30, 0, "");
            Assert.Equal(1, AssetManager.GetAMDetail(context, 12));

            // FAM: the tag changed in the asset's section.
            AssetData.CacheAM(context, 102, 12);
            DataTable options = new DataTable();
            options.Columns.Add("Add_Num");
            options.Columns.Add("Item_ID");
            options.Columns.Add("Option_ID");
            DataTable texts = new DataTable();
            texts.Columns.Add("Add_Num");
            texts.Columns.Add("Item_ID");
            texts.Columns.Add("Text");
            texts.Rows.Add(1, 12011, "PMP-002B");
            AssetData.UpdateAMDetail(context, 102, 12, 1201, options, texts, true);
            AssetData.FlushAMCache(context, 102, 0, 12);

            // FList_AM: a new installation task for the scanned asset, and a picture of it (EditAMPictureNote).
            long taskId = AssetData.GetNewAMID(context, 14);
            AssetData.CreateUpdateTask(context, 2, 102, 1201, taskId, 1401, "", Guid.NewGuid().ToString(), 102);
            AssetData.CacheAM(context, taskId, 14);
            AssetData.UpdateAssetImageMemo(context, AssetData.GetNewAMImageID(context, 14, true) - 1, 0, taskId, 14, "seal.jpg", new byte[] { 1, 2, 3 }, "Broken seal", false, false);
            AssetData.FlushAMCache(context, 0, taskId, 14);

            Assert.True(AssetManager.UpdateAsset(context));

            DataSet kept = AssetManager.GetAssetDetailDSByBarcode(context, 12, "PMP-002B");
            DataRow asset = Rows(kept, "Dt_Asset").Single();
            Assert.Equal(2L, Convert.ToInt64(asset["AssetId"]));
            Assert.NotEqual(102L, Convert.ToInt64(asset["AssetEntityId"]));
            DataRow task = Rows(kept, "Dt_Task").Single();
            Assert.True(Convert.ToInt64(task["TSK_Id"]) > 0);
            Assert.Equal("Maintenance - New Installation", task["Name"]);
            DataRow picture = Rows(kept, "Dt_Image_Task").Single();
            Assert.Equal("Broken seal", picture["p_Name"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])picture["ImageData"]);
            Assert.Empty(context.Errors);
        }

        [Fact]
        public void TagIsTakenOnlyWhenAnotherAssetOfTheSiteHasIt()
        {
            Assert.False(AssetManager.ExistedAssetTagNumber(context, "GEN-001", 3, 103));
            Assert.True(AssetManager.ExistedAssetTagNumber(context, "GEN-002", 3, 103));
            Assert.True(AssetManager.ExistedAssetTagNumber(context, "GEN-001", -1, -1));
            Assert.False(AssetManager.ExistedAssetTagNumber(context, "PMP-101", -1, -1));
        }

        void Count(string sql, long expected)
        {
            DBConnect db = new DBConnect(context);
            Assert.Equal(expected, Convert.ToInt64(db.ExecuteScale(sql)));
            db.Close();
            db.Dispose();
        }
    }
}
