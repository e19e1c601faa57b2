using System.Data.Common;

namespace ZALROBEX.Core.DAL
{
	#region ScanType
	/// <summary>
	/// Numbering starts at 1, so 0 is no scan type.
	/// </summary>
	public enum ScanType
	{
		Barcode = 1,
		Nfc = 2,
		Beacon = 3
	}
	#endregion

	#region RowType
	/// <summary>
	/// The Ended states 31 and 51 add a trailing 1 to RouteStartEnd (3) and RouteEndEnd (5).
	/// </summary>
	public enum enumRowType
	{
		Post = 0,
		CheckPoint = 1,
		RouteStartStart = 2,
		RouteStartEnd = 3,
		RouteStartEnded = 31,
		RouteEndStart = 4,
		RouteEndEnd = 5,
		RouteEndEnded = 51,
		Location = 6,
		Map = 7,
		// Names used by ActivityDataSet and GTManager for the rows above.
		Activity = Post,
		RouteCheckPoint = CheckPoint,
		RouteStart = RouteStartStart,
		RouteStarted = RouteStartEnded,
		RouteEnd = RouteEndStart,
		RouteEnded = RouteEndEnd
	};
	#endregion

	#region RouteType
	public enum enumRouteType
	{
		Fixed = 0,
		Roam = 1,
		// A fixed route runs to a schedule; a roam route has none.
		Static = Fixed,
		Scheduled = Fixed,
		Schedule = Fixed,
		NoSchedule = Roam
	}
	#endregion

	#region CheckPointStatus
	/// <summary>
	/// Each status after Scheduled is a distinct power of two: 1, 2, 4, 8.
	/// </summary>
	public enum enumCheckPointStatus
	{
		Scheduled = 0,
		InProgress = 1,
		Missed = 2,
		Skipped = 4,
		Completed = 8,
		Unstarted = Scheduled,
		Need2Do = Scheduled,
		Checked = Completed,
		// The marker states of the route map.
		Arriving = Scheduled,
		Arrived = InProgress,
		Leaved = Completed,
		Inited = Skipped
	}
	#endregion

	#region RouteStatus
	public enum enumRouteStatus
	{
		UnStarted = 0,
		Started = 8,
		Ended = 16,
		Unstarted = UnStarted,
		Scheduled = UnStarted,
		Completed = Ended
	}
	#endregion

	#region DispatchOfficerStatus
	/// <summary>
	/// Values step by 10 from 400. Codes 400–460 match enumOfficerActivityStatus.
	/// </summary>
	public enum enumDispatchOfficerStatus
	{
		/// <summary>
		/// On Route: Set when GPS signal is switched on program
		/// </summary>
		OnRoute = 400,
		OnHold = 410,
		OnScene = 420,
		Cleared = 430,
		Completed = 440,
		Received = 450,
		Sent = 460,
		Cancelled = 480,
		EndTheActivity = 490

	}
	#endregion

	#region DispatchActivityStatus
	/// <summary>
	/// Uses the same codes as enumActivityStatus. Completed is 250 even though it is listed last.
	/// </summary>
	public enum enumDispatchActivityStatus
	{
		UnAssigned = 210,
		Assigned = 220,
		NoResponse = 221,
		Sent = 222,
		Accepted = 230,
		Rejected = 240,
		InProgress = 251,
		Overdue = 252,
		Cancelled = 260,
		Suspend = 281,
		Resume = 282,

		/// <summary>
		/// Completed: Set when OSS is replaced and off the footboard.
		/// </summary>
		Completed = 250,

	}
	#endregion
}
