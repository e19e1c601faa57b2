/*
 * Polls on a timer to keep a shared officer activity status set, the static eventData, in step
 * with the server, and tells a delegate when dispatch or post-order events are pending. The static
 * UpdateDispatchStatus overloads queue local status rows into that set. UpdateEvent sends the set
 * through DspManager and merges the reply, and Reset rebuilds it from the dispatch table.
 * GetInstance builds an instance only when a notification or auto-sync setting is on. Start
 * creates and starts the timer, Stop pauses it and Close detaches and disposes it, while
 * NotificationCount and DspReNotificationInterval limit repeat notifications.
 */
using System;
using System.Data;
using System.Timers;

using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
	public class EventManager
	{
		#region Variables
		/// <summary>
		/// Shared by every instance and by the static methods. Table 0 holds status rows; table 1,
		/// when present, holds post-order events.
		/// </summary>
		private static DataSet eventData = null;
		private static readonly object eventDataLock = new object();
		/// <summary>
		/// Time of the last delegate notification. While it is null, the next notification does not
		/// wait for the re-notification interval.
		/// </summary>
		private DateTime? lastUpdated = null;
		private Timer timer = null;
		/// <summary>
		/// Set while a tick runs, so an overlapping tick returns at once.
		/// </summary>
		private bool lockTimer = false;
		#endregion

		#region Properties
		public IContext Context { get; set; }
		public IEventManagerDelegate Delegate { get; set; }

		public bool EnableDispatchNotification { get; set;}
		public bool EnablePostOrderNotification { get; set; }
		public bool EnableXpsAutoSync { get; set; }

		private bool HasDispatchEvent
		{
			get
			{
				// True when dispatch notification is on and at least one status row has changed =
				// 0.
				if (EnableDispatchNotification && eventData != null && eventData.Tables[0].Select("changed = 0").Length > 0) 
				{
					return true;
				}

				return false;
			}
		}

		private bool HasPostOrderEvent
		{
			get
			{
				// True when post-order notification is on and a second table exists with at least
				// one row.
				if (EnablePostOrderNotification && eventData != null && eventData.Tables.Count > 1 && eventData.Tables[1].Rows.Count > 0) 
				{
					return true;
				}

				return false;
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Any events already held are highlighted before the first tick. The timer is built only
		/// once, so calling Start after Stop just restarts it.
		/// </summary>
		public void Start()
		{
			HighlightEvent();
	
			if (timer == null)
			{
				lockTimer = false;
				
				timer = new Timer();
				timer.Interval = ServerSettings.DspTimerInterval;
				timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
			}
			
			if (!timer.Enabled) 
			{
				timer.Start();
			}
		}

		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// A tick is skipped while a previous tick runs or while Global.g_IsWSOnCalling is set.
			if (lockTimer || Global.g_IsWSOnCalling) return;
			lockTimer = true;

			try
			{
				if (EnableXpsAutoSync)
				{
					XpsManager.UpdateXps(Context);
				}

				// Both flags are sampled before and after the server update so that a change in
				// either one can be detected.
				bool hasDispatchEvent = this.HasDispatchEvent;
				bool hasPostOrderEvent = this.HasPostOrderEvent;

				UpdateEvent();

				bool hasDispatchEvent2 = this.HasDispatchEvent;
				bool hasPostOrderEvent2 = this.HasPostOrderEvent;
				// When ReNotiEveryModification is on and either flag flips, NotificationCount is
				// set to -1 and lastUpdated is cleared, the same reset that Reset performs.
				if (ServerSettings.ReNotiEveryModification)
				{
					if (hasDispatchEvent2 != hasDispatchEvent || hasPostOrderEvent2 != hasPostOrderEvent)
					{
						ServerSettings.NotificationCount = -1;
						lastUpdated = null;
					}
				}

				// Each notification decrements NotificationCount. Example: with a count of 3 and a
				// 60-second interval, three notifications go out, at least 60 seconds apart, and
				// the count then reaches 0.
				if (this.Delegate != null &&  (hasDispatchEvent2 || hasPostOrderEvent2) && this.ShouldNotify())
				{
					this.Delegate.EventUpdated(hasDispatchEvent2, hasPostOrderEvent2);

					ServerSettings.NotificationCount--;
					lastUpdated = DateTime.Now;
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged, so lockTimer is still cleared below and later ticks keep
				// running.
				Context.LogDebug(ex.ToString());
			}
	
			lockTimer = false;
		}				

		public void Stop()
		{
			if (timer != null)
			{
				timer.Stop();
				lockTimer = false;
			}
		}

		public void Close()
		{
			if(timer != null)
			{
				timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
				timer.Stop();
				timer.Close();
				timer = null;				
			}
	
			Delegate = null;
			Context = null;
		}

		/// <summary>
		/// Does nothing until eventData exists. Every table is cleared, then one row with Changed =
		/// 1 is written per dispatch row. A DownloadedPending dispatch is moved to Pending both in
		/// the new row, with Updated = 0 and the current times, and in the dispatch row itself. Any
		/// other dispatch copies its status with Updated = 1.
		/// </summary>
		public void Reset()
		{
			if (eventData == null) return;
				
			foreach (DataTable table in eventData.Tables)	
			{
				table.Rows.Clear();
			}
	
			if (Global.g_Dispatch != null && Global.g_Dispatch.TDispatch != null)
			{
				foreach (DataRow row in Global.g_Dispatch.TDispatch.Rows)
				{
					DataRow newrow = eventData.Tables[0].NewRow();
					newrow["ActivityID"] = row["Activity_ID"].ToString();
	
					if (Convert.ToInt32(row["Activity_Status_ID"]) == (int)enumOfficerActivityStatus.DownloadedPending)
					{
						newrow["StatusID"] = ((int)enumOfficerActivityStatus.Pending).ToString();
						newrow["ChangeTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
						newrow["ChangeUTCTime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
						newrow["Updated"] = 0;
						row["Activity_Status_ID"] = (int)enumOfficerActivityStatus.Pending;
					}
					else
					{
						newrow["StatusID"] = row["Activity_Status_ID"].ToString();
						newrow["Updated"] = 1;
					}
	
					newrow["Changed"] = 1;
					newrow["ChangeID"] = row["Change_ID"].ToString();
					newrow["IsReceived"] = 1;
					eventData.Tables[0].Rows.Add(newrow);
				}
			}
	
			ServerSettings.NotificationCount = -1;
			lastUpdated = null;
	
			if (this.Delegate != null)
			{
				this.Delegate.EventReset();
			}
		}	

		public void UpdateEvent()
		{
			UpdateEvent(this.Context, false);
		}
	
		private void HighlightEvent()
		{
			bool hasDispatchEvent = this.HasDispatchEvent;
			bool hasPostOrderEvent = this.HasPostOrderEvent;

			if (this.Delegate != null && (hasDispatchEvent || hasPostOrderEvent)) 
			{
				this.Delegate.EventHighlight(hasDispatchEvent, hasPostOrderEvent);
			}
		}

		/// <summary>
		/// Makes ds the held set after copying rows from the current set into ds's first table, so
		/// rows queued during the server call survive the swap. Nothing happens when ds has no
		/// tables or is already the held set. Otherwise eventData must already exist.
		/// </summary>
		public static void MergeEventData(DataSet ds)
		{
			lock (eventDataLock)
			if (ds.Tables.Count > 0 && !object.ReferenceEquals(ds, eventData))
			{
				DateTime dt = DateTime.Now;
				// The cutoff is ten seconds before now. Example: at 12:00:30, only rows with a
				// ChangeTime after 12:00:20 and a non-null updated value are copied.
				object objUpdatedTime = dt.AddSeconds(-10);
				if (string.IsNullOrEmpty(objUpdatedTime.ToString()))
				{
					foreach (DataRow row in eventData.Tables[0].Rows)
					{
						if ((row["updated"] != DBNull.Value) && (row["updated"].ToString() == "0"))
						{
							ds.Tables[0].ImportRow(row);
						}
					}
				}
				else
				{
					foreach (DataRow row in eventData.Tables[0].Rows)
					{
						if ((row["ChangeTime"] != DBNull.Value) && (row["updated"] != DBNull.Value) && (Convert.ToDateTime(row["ChangeTime"]) > Convert.ToDateTime(objUpdatedTime)))
						{
							ds.Tables[0].ImportRow(row);
						}
					}
				}
				eventData = ds;	
			}
		}
		#endregion
		/// <summary>
		/// A notification is allowed only while NotificationCount is above zero. After an earlier
		/// notification, DspReNotificationInterval seconds must also have passed.
		/// </summary>
		private bool ShouldNotify()
		{
			if (ServerSettings.NotificationCount > 0)
			{
				if (lastUpdated.HasValue)
				{
					return DateTime.Now >= lastUpdated.Value.AddSeconds(ServerSettings.DspReNotificationInterval);
				}
				return true;
			}
			
			return false;
		}

		public static void UpdateDispatchStatus(int activityID, enumOfficerActivityStatus status)
		{
			UpdateDispatchStatus(activityID, status, "");
		}

		public static void UpdateDispatchStatus(int activityID, enumOfficerActivityStatus status, string ppguid)
		{
			UpdateDispatchStatus(activityID, status, ppguid, false);
		}

		/// <summary>
		/// Creates the status set on first use, then appends one row with Updated = 0, Changed = 1
		/// and ChangeID -1. With checkexists, nothing is added if any row already has this
		/// ActivityID.
		/// </summary>
		public static void UpdateDispatchStatus(int activityID, enumOfficerActivityStatus status, string ppguid, bool checkexists)
		{
			lock (eventDataLock)
			{
			if (eventData == null) 
			{
				eventData = new DataSet();
				eventData.Tables.Add("OfficerActivityStatus");
				
				DataTable dt = eventData.Tables["OfficerActivityStatus"];
				dt.Columns.Add("ActivityID");
				dt.Columns.Add("Changed");
				dt.Columns.Add("Statusid");
				dt.Columns.Add("ChangeTime");
				dt.Columns.Add("ChangeUTCTime");
				dt.Columns.Add("ChangeID");
				dt.Columns.Add("Updated");
				dt.Columns.Add("IsReceived");
				dt.Columns.Add("Action_Event_ID");
				dt.Columns.Add("PP_GUID");
			}

			if (eventData != null)
			{
				if (checkexists && eventData.Tables[0].Select("ActivityID='" + activityID.ToString() + "'").Length > 0)
				{
					return;
				} 

				DataRow row = eventData.Tables[0].NewRow();
				row["ActivityID"] = activityID;
				row["ChangeTime"] = DateTime.Now;
				row["ChangeUTCTime"] = DateTime.UtcNow.ToString();
				row["StatusID"] = (int)status;
				row["Updated"] = 0;
				row["Changed"] = 1;
				row["ChangeID"] = -1;
				row["IsReceived"] = 1;
				row["PP_GUID"] = ppguid;
				eventData.Tables[0].Rows.Add(row);
			}
			}
		}

		/// <summary>
		/// Sends the held status rows to the server and merges the reply. Offline, DspManager
		/// returns the same set, which is kept as it is.
		/// </summary>
		public static void UpdateEvent(IContext context, bool fromSync)
		{	
			// Builds the same empty status table as UpdateDispatchStatus when no set exists yet.
			if (eventData == null) 
			{
				eventData = new DataSet();
				eventData.Tables.Add("OfficerActivityStatus");
				
				DataTable dt = eventData.Tables["OfficerActivityStatus"];
				dt.Columns.Add("ActivityID");
				dt.Columns.Add("Changed");
				dt.Columns.Add("Statusid");
				dt.Columns.Add("ChangeTime");
				dt.Columns.Add("ChangeUTCTime");
				dt.Columns.Add("ChangeID");
				dt.Columns.Add("Updated");
				dt.Columns.Add("IsReceived");
				dt.Columns.Add("Action_Event_ID");
				dt.Columns.Add("PP_GUID");
			}					

			// The server call runs outside the lock; only the merge and AcceptChanges are locked.
			// Offline, the same set comes back and the merge leaves it unchanged.
			DataSet data = DspManager.UpdateDispatchStatus(context, fromSync, eventData);
			if (data != null)
			{
				lock (eventDataLock)
				{
					EventManager.MergeEventData(data);
					eventData.AcceptChanges();
				}
			}
		}
	
		/// <summary>
		/// Returns null when dispatch notification, post-order notification and XPS auto sync are
		/// all off, so callers must check for null.
		/// </summary>
		public static EventManager GetInstance(IContext context, IEventManagerDelegate emDelegate)
		{
			bool enableDispatchNotification = ServerSettings.DspNotiEnabled;
			bool enablePostOrderNotification = ServerSettings.PONotiEnabled;
			bool enableXpsAutoSync = ServerSettings.XpsAutoSync;

			if (enableDispatchNotification || enablePostOrderNotification || enableXpsAutoSync)
			{
				return new EventManager
				{
					Delegate = emDelegate,
					Context = context,
					EnableDispatchNotification = enableDispatchNotification,
					EnablePostOrderNotification = enablePostOrderNotification,
					EnableXpsAutoSync = enableXpsAutoSync,
				};
			}
            
			return null;
		}

        /// <summary>
        /// Returns the rows for this id that still have Updated = 0, or null when no set exists.
        /// Single quotes are doubled so that the id stays inside the filter's quoted literal.
        /// </summary>
        public static DataRow[] GetEventDataByActivityID(string ActivityID)
		{
			if ((eventData != null) && (eventData.Tables.Count>0))
			{
			string safeActivityID = (ActivityID == null) ? null : ActivityID.Replace("'", "''");
			return eventData.Tables[0].Select("ActivityID='" + safeActivityID + "' and Updated=0" );
			}
			return null;
		}


	}
}
