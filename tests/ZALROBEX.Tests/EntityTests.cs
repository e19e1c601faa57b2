using System;
using System.Data;
using System.Linq;
using Xunit;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Tests
{
    /// <summary>
    /// The entity search through EntityManager and EntityData, as EntitySearchHome and
    /// EntitySearhIRs use them.
    /// </summary>
    public class EntityTests : ServerTestBase
    {
        [Fact]
        public void SearchFindsTheEntitiesOfTheFormWithTheirPhotosAndReports()
        {
            LogIn("officer1", "pass1", 1);
            using (ServiceProvider sp = new ServiceProvider())
            {
                EntityManager.UpdateEntityData(context, sp);
            }
            int vehicle = int.Parse(EntityData.GetEntityTypes(context).Single().Value);

            // The form's values as DynamicForm keeps them: "Transit" typed in Make.
            DataTable options = new DataTable();
            options.Columns.Add("Item_ID");
            options.Columns.Add("Option_ID");
            DataTable texts = new DataTable();
            texts.Columns.Add("Item_ID");
            texts.Columns.Add("Text");
            texts.Rows.Add(2, "Transit");
            EntityData.UpdateSettings(context, vehicle, options, texts);

            DataSet found = EntityManager.GetSearchResults(context, vehicle, EntityData.GetSettings(context, vehicle));
            Assert.Equal(new[] { "GV-1001 Transit van", "GV-3003 Transit van" }, found.Tables[0].Rows.Cast<DataRow>().Select(r => r["description"].ToString()));
            Assert.Equal(1, Convert.ToInt32(found.Tables[1].Rows.Cast<DataRow>().Single()["id"]));

            DataSet reports = EntityManager.GetSearchIRs(context, vehicle, 1);
            Assert.Equal(new[] { "Van at the gate after hours", "Van parked in fire lane" }, reports.Tables[0].Rows.Cast<DataRow>().Select(r => r["title"].ToString()));
            Assert.Empty(context.Errors);
        }
    }
}
