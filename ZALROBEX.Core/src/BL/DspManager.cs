/*
 * Static operations that sync dispatch data with the server and edit the in-memory dispatch set
 * held in Global.g_Dispatch. Syn_Dispatch creates that set on first use and hands the upload and
 * download to it. UpdateDispatchStatus sends an officer activity status set through DspService
 * when a connection is available and returns the server's reply. GetNotes, UpdateNotes and
 * UpdateActivity work only on the local tables and dereference Global.g_Dispatch without a null
 * check, so a sync must have created it first. UpdateActivity stores times as server-time strings
 * in yyyy-MM-dd HH:mm:ss form.
 */
using System;
using System.Data;
using System.Collections.Generic;

using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.BL
{
	public class DspManager
	{
        #region Static Methods

		/// <summary>
		/// The shared dispatch set is created only when missing and then reused, so its rows
		/// persist across syncs. The result is whatever DispatchDataSet.Update reports.
		/// </summary>
		public static bool Syn_Dispatch(IContext context, ServiceProvider sp, Boolean bUpload, Boolean bDownload, int Action)
		{
			context.LogDebug("Sync Dispatch");

			DspService srv = new DspService(sp);
			if (Global.g_Dispatch == null)
				Global.g_Dispatch = new DispatchDataSet();
			
			return Global.g_Dispatch.Update(context, srv, bUpload, bDownload, Action);
		}

		/// <summary>
		/// Offline, the input set is returned unchanged, so the caller keeps its pending rows.
		/// Online, the request carries the post-order DateUpdated value from POData, and the
		/// server's set becomes the return value.
		/// </summary>
		public static System.Data.DataSet UpdateDispatchStatus(IContext context, bool fromSync, System.Data.DataSet OfficerActivityStatusDS)
		{
			context.LogDebug("Update Dispatch/PostOrder Status");

			if (!ServiceProvider.IsConnected(context))
				return OfficerActivityStatusDS;

			using (ServiceProvider sp = new ServiceProvider())
			{
				DspService srv = new DspService(sp);
				POInfo info = POData.GetInfo(context);
				OfficerActivityStatusDS = srv.UpdateASD(context, OfficerActivityStatusDS, info.DateUpdated, fromSync);
				return OfficerActivityStatusDS;
			}
		}
		
		public static bool UpdateDispatch(IContext context, int activityID, DispatchData data)
		{
			context.LogDebug("Update Dispatch");

			if (!ServiceProvider.IsConnected(context))
				return false;

			using (ServiceProvider sp = new ServiceProvider())
			{
				DspService srv = new DspService(sp);
				return srv.UpdateDispatch(context, new DataSet());
			}
		}

		public static String GetNotes(int activityID, String dispatchGuid)
		{
			// Returns an empty string when no activity row matches both activityID and
			// dispatchGuid.
			DataRow row = Global.g_Dispatch.GetActivityRow(activityID, dispatchGuid);
			String notes = "";
		
			if (row != null)
			{
				notes = Global.g_Dispatch.GetNotesByActivityRow(row);
			}

			return notes;
		}

		/// <summary>
		/// A null note is ignored. note.DateModified must have a value, because .Value throws
		/// otherwise. AcceptChanges runs right after the row is added, so the narrative row is
		/// marked unchanged rather than added.
		/// </summary>
		public static void UpdateNotes(int activityID, String dispatchGuid, Note note)
		{
			if (note != null)
			{
				String guid = Guid.NewGuid().ToString();
				DataRow newrow = Global.g_Dispatch.TNarrative.NewRow();
				newrow["Owner_ID"] = activityID;
				newrow["AddNote"] = "";
				newrow["Note"] = note.Description.Replace("\n", "<br>").Replace("\n", "<br>"); // remove '\n' and replace
				newrow["DateTime"] = note.DateModified.Value.ToString("yyyy-MM-dd HH:mm:ss");
				newrow["ChangeTime"] = note.DateModified.Value.ToString("yyyy-MM-dd HH:mm:ss");
				
				// The officer columns come from the first row of the user table's default view. If
				// that view is empty, those columns stay unset.
				DataView dv = Global.g_InitialInfo.TUser.DefaultView;
				if (dv.Count > 0)
				{
					newrow["Officer_Id"] = dv[0]["Empl_ID"].ToString();
					newrow["First_Name"] = dv[0]["First_Name"].ToString();
					newrow["Last_Name"] = dv[0]["Last_Name"].ToString();
				}
				newrow["Note_Guid"] = guid;
				newrow["TimeZone"] = Global.AppState.SiteTimeZoneName;
				Global.g_Dispatch.TNarrative.Rows.Add(newrow);
				Global.g_Dispatch.TNarrative.AcceptChanges();
			}
		}

		/// <summary>
		/// Returns false when no row matches, when the start is after the end, or when an exception
		/// is thrown, which is logged. A null date becomes DateTime.MinValue, which marks it as not
		/// given.
		/// </summary>
		public static bool UpdateActivity(IContext context, int activityID, string dispatchGuid, DispatchData data)
		{
			try
			{
				DataRow row = Global.g_Dispatch.GetActivityRow(activityID, dispatchGuid);
				if (row != null)
				{
					DateTime startDateTime = (data.StartDate == null) ? DateTime.MinValue : data.StartDate.Value;
					DateTime endDateTime = (data.EndDate == null) ? DateTime.MinValue : data.EndDate.Value;
					
					// Example: start 10:00 and end 09:30 show the message and write nothing. The
					// message call is wrapped so that a failing UI context cannot stop the false
					// return.
					if (endDateTime != DateTime.MinValue && startDateTime > endDateTime)
					{
						try {context.ShowMessage("Actual start time should not be greater than actual end time.");}
						catch{}
						return false;
					}

					// When an end time is given the activity is set to Completed. If no start was
					// given, the start copies the stored complete time, so the two are equal.
					if (endDateTime != DateTime.MinValue)
					{
						// Update End Time & Close Dispatch
						row["Activity_Actual_Complete_Time"] = Global.GetServerTimeFromClientTime(endDateTime, Global.AppState.UserTimeZoneOffset).ToString("yyyy-MM-dd HH:mm:ss");
						if (startDateTime == DateTime.MinValue)
						{
							row["Activity_Actual_Starting_Time"] = row["Activity_Actual_Complete_Time"];
						}
						else
						{
							row["Activity_Actual_Starting_Time"] = Global.GetServerTimeFromClientTime(startDateTime, Global.AppState.UserTimeZoneOffset).ToString("yyyy-MM-dd HH:mm:ss");
						}

						if (Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXLicenseCheckVersion))
						{
							row["Activity_Status_ID"] = (int) enumOfficerActivityStatus.Completed;
						}
						else
						{
							row["Activity_Status_ID"] = (int) enumOfficerActivityStatus.Completed;
						}
						// The completed time passed on is parsed back from the string just stored,
						// so it is the server-time value, not the client one.
						DispatchDataSet.CompletedDispatchAction(dispatchGuid, Convert.ToDateTime(row["Activity_Actual_Complete_Time"]));
					}
					else
					{
						// Update Start Time
						row["Activity_Actual_Complete_Time"] = DBNull.Value;
						// With no end time the complete time is cleared. If no start was given
						// either, this writes the converted DateTime.MinValue.
						row["Activity_Actual_Starting_Time"] = Global.GetServerTimeFromClientTime(startDateTime, Global.AppState.UserTimeZoneOffset).ToString("yyyy-MM-dd HH:mm:ss");
					}

					switch (Global.AppState.ZALROBEXCurrentUseVersion)
					{
						case "6.0.50.0":
							break;
						default:
							if (Global.DSPDescIncluded) {
								row["Request_Description"] = data.Description.Trim();
							}
							break;
					}

					if (Global.NewDispatchFeatureInZALROBEX)
					{
						DateTime dtCallReceived = (data.TimeCallReceived == null) ? DateTime.MinValue : data.TimeCallReceived.Value;
						try
						{
							// The request row with this activity's Request_ID gets the
							// call-received time, or the converted DateTime.MinValue when none was
							// given. Any failure here is swallowed, so the rest of the update
							// still completes.
							if (Global.g_Dispatch.TRequest.Select("Request_ID='" + row["Request_ID"].ToString() + "'").Length > 0)
							{
								Global.g_Dispatch.TRequest.Select("Request_ID='" + row["Request_ID"].ToString() + "'")[0]["Request_Date_Time"] = Global.GetServerTimeFromClientTime(dtCallReceived, Global.AppState.UserTimeZoneOffset).ToString("yyyy-MM-dd HH:mm:ss");
							}
						}
						catch{}
					}

					row["New"] = 0;
					row["Updated"] = 0;
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				context.LogException(ex, "DspManager.UpdateActivity");
				return false;
			}
		}

		public static bool UpdateActivityNote(IContext context, int activityID, string dispatchGuid, List<Note> notes)
		{
			return true;
		}


		#endregion
	}
}
