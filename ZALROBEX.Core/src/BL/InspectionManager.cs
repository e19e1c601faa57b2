/*
 * Static helpers for inspection checkpoints. Two calls fetch entity and evidence data for one
 * checkpoint from the server. UpdateInspectionData downloads inspection data, guarded by a static
 * flag. The remaining methods read checkpoint owner types and edit the inventory table in
 * Global.g_Activity. Owner type and inventory presence come from whichever columns the checkpoint
 * table has: OwnerType, or else EntityTypeId and ForInventory.
 */
using System;
using System.Data;

using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
	public class InspectionManager
	{
		#region Static Variables
		/// <summary>
		/// While true, UpdateInspectionData skips the download.
		/// </summary>
		public static bool IsInspectionDataUpdated = false;
		#endregion
		#region Static Methods
		public static DataSet GetEntityInfo(IContext context, int checkPointId)
		{
			using (ServiceProvider sp = new ServiceProvider())
			{
				InspectionService srv = new InspectionService(sp);
				return srv.GetEntityInfo(context, checkPointId);
			}
		}

		public static DataSet GetEvidenceInfo(IContext context, int checkPointId)
		{
			using (ServiceProvider sp = new ServiceProvider())
			{
				InspectionService srv = new InspectionService(sp);
				return srv.GetEvidenceInfo(context, checkPointId);
			}
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// The flag stays false only when downloaded data was rejected by InspectionData, so the
		/// next call retries. With no initial info or no inventory checkpoint, the flag is set
		/// without any download.
		/// </summary>
		public static void UpdateInspectionData(IContext context, ServiceProvider sp)
		{
			if (!IsInspectionDataUpdated && Global.g_InitialInfo != null )
			{
				if( ExistsInventoryCheckpoint() )
				{
					InspectionService srv = new InspectionService(sp);
					DataSet data = srv.GetInspectionData(context);
					if (!InspectionData.UpdateInspectionData(context, data))
					{
						return;
					}
				}
			}
			IsInspectionDataUpdated = true;
		}
		#endregion
		/// <summary>
		/// Returns 0 for an unknown checkpoint or when no owner information is present. With only
		/// the older columns, a non-null EntityTypeId gives Entity, and a true ForInventory
		/// overrides that with Inventory.
		/// </summary>
		public static int GetCheckpointOwnerType( long checkpointId )
		{
			DataRow row = Global.g_InitialInfo.GetCheckPointRow(checkpointId);
			if( row == null )
				return 0;
			int ownerType = 0;

			if( Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("OwnerType") )
			{
				if( row["OwnerType"] != DBNull.Value )
					ownerType = Convert.ToInt32(row["OwnerType"]);
			}
			else if( Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("EntityTypeId") )
			{
				if( row["EntityTypeId"] != DBNull.Value )
					ownerType = (int)TCPCheckPoint.CheckpointOwnerType.Entity;
				if( Global.g_InitialInfo.TCPCheckPoint.Columns.Contains("ForInventory") )
					if( row["ForInventory"] != DBNull.Value && Convert.ToBoolean(row["ForInventory"]) )
						ownerType = (int)TCPCheckPoint.CheckpointOwnerType.Inventory;
			}
			return ownerType;
		}

		public static bool ExistsInventoryCheckpoint()
		{
			DataTable table = Global.g_InitialInfo.TCPCheckPoint;
			if( table.Columns.Contains("OwnerType") )
			{
				// Any checkpoint with OwnerType 2 or 3 makes this true.
				return (table.Select("OwnerType in (2,3)").Length > 0);
			}
			else if(   table.Columns.Contains("ForInventory") )
			{
				return (table.Select("ForInventory = 1").Length > 0);
			}
			return false;
		}

		public static DataRow GetInventoryRow(long routeCheckPointId)
		{
			DataRow[] rows = Global.g_Activity.TGTRouteCheckPoint_Inv.Select("RouteCheckPointID = " + routeCheckPointId.ToString());
			if( rows.Length > 0 )
				return rows[0];
			return null;
		}

		public static DataRow AddInventoryRow()
		{
			DataRow newRow = Global.g_Activity.TGTRouteCheckPoint_Inv.NewRow();
			Global.g_Activity.TGTRouteCheckPoint_Inv.Rows.Add(newRow);
			return newRow;
		}

		/// <summary>
		/// Creates the inventory row for the route checkpoint when it is missing, then sets one
		/// field. fieldName must be a column of that table.
		/// </summary>
		public static void SetInventoryValue(long routeCheckPointId, string fieldName, object fieldValue )
		{
			DataRow row = InspectionManager.GetInventoryRow(routeCheckPointId);
			if( row == null )
			{
				row = InspectionManager.AddInventoryRow();
				row["RouteCheckPointID"] = routeCheckPointId;
			}
			row[fieldName] = fieldValue;
		}
	}
}
