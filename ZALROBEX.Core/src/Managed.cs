namespace ZALROBEX.Core
{
	#region SectionType
	/// <summary>
	/// A number means a different section in each of these enums. For example, -2 is Checklist
	/// here, MapSection in IRSectionType and Location in CPSectionType.
	/// </summary>
	public enum ActivitySectionType
	{
		General = -1,
		Checklist = -2,
		Location = -3,
		Notes = -4,
		NewNotes = -5,
		Equip = -6,
		Entity = -7,
		Inventory = -8,
		Map = -9,
		Evidence = -10,
		CustodyChange = -11
	};

	public enum IRSectionType
	{
		General = -1,
		MapSection = -2,
		Narrative = -3,
		ImageSection = -4,
		CPLocation = -5
	};

	public enum CPSectionType
	{
		General = -1,
		Location = -2,
		MapSection = -3
	};

	/// <summary>
	/// Unlike the other section enums, these values are positive (11–14).
	/// </summary>
	public enum AssetSections
	{
		Location = 11,
		Asset = 12,
		Ticket = 13,
		Task = 14
	};

	public enum AMSectionType
	{
		General = -1,
		MapSection = -2,
		TaskList = -3,
		ImageSection = -4,
		Location = -5,
		AssetSection = -6,
		TicketSection = -7,
		TaskSection = -8
	};
	#endregion

	#region enumActivityStatus
	public enum enumActivityStatus
	{
		UN_ASSIGNED 	= 210,
		ASSIGNED 		= 220,
		NO_RESPONSE 	= 221,
		SENT 			= 222,
		ACCEPTED 		= 230,
		REJECTED 		= 240,
		COMPLETED 		= 250,
		IN_PROGRESS 	= 251,
		OVERDUE 		= 252,
		CANCELLED 		= 260,
		SUSPEND			= 281,
		RESUME			= 282
	}
	#endregion

	#region enumOfficerActivityStatus
	/// <summary>
	/// UN_ASSIGNED is 401, which is also enumAMStatus.Task_Created. A code alone does not tell the
	/// two enums apart.
	/// </summary>
	public enum enumOfficerActivityStatus
	{
        UN_ASSIGNED     = 401,
        OnRoute         = 400,
		OnHold			= 410,
		OnScene			= 420,
		NO_RESPONSE 	= 421,
		Cleared			= 430,
		COMPLETED		= 440,
		Received		= 450,
		SENT 			= 460, 
		OVERDUE 		= 452,
		CANCELLED 		= 461,
		SUSPEND			= 481,
		RESUME			= 482,
		MODIFIED        = 470,
		EndAll			= 490,
		Completed		= COMPLETED,
		// A dispatch as downloaded (sent to the officer) and as acknowledged back to the server.
		DownloadedPending = SENT,
		Pending			= Received,
		// The names the dispatch screens use, after their menu labels (Accept = On Hold, In-Progress
		// = On Scene, Complete = Clear); Open is a dispatch as sent, Notified one the device has
		// acknowledged (EventManager.Reset), from which Accept and On Route move on; New is the
		// notice of a self-dispatch the device made. The two recall codes appear nowhere else.
		New				= UN_ASSIGNED,
		Open			= SENT,
		Notified		= Received,
		Acknowledged	= OnHold,
		InProgress		= OnScene,
		InProgressOtherOfficer = OnScene,
		Complete		= Cleared,
		ClearAll		= EndAll,
		RecallCreate	= 483,
		InProgressRecallWarningCreate = 484
	}
	#endregion

	#region enumAMStatus
	public enum enumAMStatus
	{
		Task_Created = 401, 
		Task_Due = 402,
		Task_Completed = 403, 
		Task_Closed = 404  
	}
	#endregion

	#region enumAMResolution
	public enum enumAMResolution
	{
		Resolved = 1,
		Resolved_With_Replacement = 2,
		Resolved_With_Decommission = 3,
		Unresolvable = 4,
		Temporary_Fix_Only = 5,
		Cancel = 6
	}
	#endregion
 
	#region XpsDataType
	/// <summary>
	/// Values are implicit: XPS 0, CheckPoint 1, Beacon 2. Inserting a member shifts the later
	/// values.
	/// </summary>
	public enum XpsDataType
	{
		XPS,
		CheckPoint,
		Beacon
	}
    #endregion

    #region CPScanMode
    /// <summary>
    /// Numbers differ from ScanType: here Nfc is 1 and Beacon 2, while ScanType has Nfc 2 and
    /// Beacon 3.
    /// </summary>
    public enum CPScanMode
    {
        None = 0,
        Nfc = 1,
        Beacon = 2,
        Barcode = None,
        Default = None,
        /// <summary>
        /// ServerSettings.NfcScanMode value for tags read directly, without a menu item.
        /// </summary>
        NFC = 9
    }
    #endregion
}
