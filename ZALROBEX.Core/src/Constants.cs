/*
 * Shared constants of the core library: codes for IR statuses and dispatch sections, names of the
 * config and XML data files, version strings, category numbers, database file names and the
 * warning messages of the roster and dispatch services. Everything is const or static, so callers
 * read it through the class name without an instance.
 */
using System.Collections.Concurrent;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core
{
	public class Constants
	{
		public enum enumIRStatus
		{
			/// <summary>
			/// Each status has an explicit number, so a stored value maps to a status by number,
			/// not by declaration order; a new member needs its own unused number or it aliases an
			/// existing status.
			/// </summary>
			Open = 1,
			OpenInv = 2,
			CLOSE = 3,
			CLOSE_INV = 4,
			Short_IR = 5,
			Pending = 60,
			Rejected = 61,
			ConditionUnlock = 62,
			locked = 63,
			// The statuses the IR general section lists, after the ones above.
			InProgress = 6,
			OnHold = 7,
			Monitor = 8,
			Closed = 9,
			Imported = 10,
			CreatedOnMobile = 11,
			NeedToExport = 12,
			Exported = 13
		}

		public enum DispatchSections
		{
			/// <summary>
			/// Section codes are negative and not in numeric order here; for example MapSection is
			/// -6 though it is listed third.
			/// </summary>
			General = -1,
			Location = -2,
			MapSection = -6,
			Narrative = -3,
			Attachment = -7,
			Notes = -4,
			ImageSection = -8,
			Event = -5
		}

		public const string ConfigFile = "App.config";
		public const string VersionFile = "version.txt";
		public const string SettingsFile = "Settings.xml";
		public const string GroupFile = "Group.xml";
		public const string PostOrderFile = "PO.xml";
		public const string ErrorLogFile = "ErrorLog.xml";
		public const string InitialInfoFile = "InitialInfo.xml";
		public const string AlertFile = "Alert.xml";
		public const string ActivityFile = "Activity.xml";
		public const string DispatchFile = "Dispatch.xml";
		public const string FILE_SEPARATOR = "---";
		public const string Version_6_0_50_0 = "6.0.50.0";
		public const string Version_6_0_60_0 = "6.0.60.0";
		public const string Version_6_0_68_0 = "6.0.68.0";
		public const string Version_9_0_16_0 = "9.0.16.0";
		public const string Version_Default = "Default";
		public const int Cat_IR = 0;
		public const int Cat_DSP = 2;
		public const int Cat_Asset = 12;
		public const int Cat_Task = 14;
		public const int Cat_Ticket = 13;
		/// <summary>
		/// These two are static, not const, so the database names can be reassigned at run time,
		/// unlike the const fields above.
		/// </summary>
		public static string SystemDatabaseName = "ZalroBex_S.db";
		public static string UserDatabaseName = "ZalroBex_U.db";

		/// <summary>
		/// Warnings of the roster and dispatch services: Core resource ids, or a format string
		/// shown as it is.
		/// </summary>
		public const int NetworkFail = CoreRes.String.NoNetwork;
		public const string GenericInfo = "{0}";
		public const int UnavailableCallsign = CoreRes.String.RSTUnavailableCallsign;
		public const int AlreadyRoster = CoreRes.String.RSTAlreadyRoster;
		public const int RepeatedRoster = CoreRes.String.RSTRepeatedRoster;
		public const int UnableCallsignActivate = CoreRes.String.RSTFailWithCallsign;
		/// <summary>
		/// String.Format needs four arguments for placeholders {0} to {3}; passing fewer throws a
		/// FormatException.
		/// </summary>
		public const string AlreadyRollCall_RosterOFF = "{0}{1} cannot roster off: callsign {2} still has open cases: {3}";
		public const int RosterStatusNotFound = CoreRes.String.RSTGetInformationFail;
	}
}
