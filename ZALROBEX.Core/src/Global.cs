using System;
using System.Data;
using System.IO;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.Helper;

#if !__IOS__
using Android.OS;
using Android.Content;
using Android.App;
using Android.Net;
#else
using System.Net.NetworkInformation;
#endif

namespace ZALROBEX.Core
{
	public class Global
	{
		public static AppState AppState;

		public static bool g_IsWSOnCalling; //indicate if any web service function is on calling

		public static bool g_onSync; // indicate if synching process is on progress

		/// <summary>
		/// Data Store Path
		/// </summary>
		public static string DataPath = "";

		public static string CurrentPath = "";
		/// <summary>
		/// 用户数据路径
		/// </summary>
		public static string UserDataPath = "";
		/// <summary>
		/// 图片等缓存的数据路径
		/// </summary>
		public static string CacheDataPath = "";
		/// <summary>
		/// 图像缓存路径
		/// </summary>
		public static string ImageCachePath = "";
		/// <summary>
		/// 场所指引图片路径
		/// </summary>
		public static string PostOrderPath = "";
		/// <summary>
		/// 帮助页面 路径
		/// </summary>
		public static string HelpPath = "";
		/// <summary>
		/// 诊断日志路径
		/// </summary>
		public static string DiagPath = "";


		public static bool ActivityPassOn = false;

		/// <summary>
		/// AlertFile
		/// </summary>
		public const string g_AlertFile = "Alert.xml";

		public static string SystemDatabaseFile;
		public static string UserDatabaseFile;
		public static InitialInfoDataSet g_InitialInfo;
		public static ActivityDataSet g_Activity;
		public static DataView g_ActivityList;
		public static DispatchDataSet g_Dispatch;

		public static DataSet g_AssetManagement;

		public static bool DSPDescIncluded=false;
		public static bool DSPEventGUIDIncluded = false;
		public static int MapType;
		public static string ZALROBEXLicenseCheckVersion = "7.0.18.0";
		public static string ZALROBEXNewDispatchVersion = "8.0.75.0";
		public static string MVSOCSOPSectionVersion = "8.0.85.0";
		public static string ZALROBEXAndroidSSOVersion = "12.0.109.0";
		public static string ZALROBEXUseSOAPHeaderVersion = "12.7.246";

		public static DateTime XpsSamplePreviousTime;
		public static double XpsLastLat;
		public static double XpsLastLng;




		public static bool Testing = false;
		public static System.Collections.ArrayList PushEvents = new System.Collections.ArrayList();


		public static bool DSPDispatch_CatIncluded =false;

		public static string DSPStartEndTimeMsg = "";

		public static bool IsIncludeSOPInstructFeature
		{
			get
			{ 
				if (g_InitialInfo.DSettings.ContainsKey("SOPInMobile") && 
					!string.IsNullOrEmpty(g_InitialInfo.DSettings["SOPInMobile"].ToString ())) {
					if (g_InitialInfo.DSettings["SOPInMobile"].ToString() == "0" ||
						g_InitialInfo.DSettings["SOPInMobile"].ToString().ToLower() == "false") {
						return false;
					}
				}
				string msVer = Global.AppState.ZALROBEXServerVersion;
				if (msVer == "*")
					msVer = ServerSettings.MinimumSupportVersion;
				if (Util.VersionCompare(msVer, MVSOCSOPSectionVersion))
					return true;
				return false;
			}
		}

		public static bool NewDispatchFeatureInZALROBEX
		{
			get
			{
				if (g_InitialInfo.DSettings.ContainsKey("SelfDispatch") &&
					!string.IsNullOrEmpty(g_InitialInfo.DSettings["SelfDispatch"].ToString ())) {
					if (g_InitialInfo.DSettings["SelfDispatch"].ToString() == "0" ||
						g_InitialInfo.DSettings["SelfDispatch"].ToString().ToLower() == "false") {
						return false;
					}
				}
				string msVer = Global.AppState.ZALROBEXServerVersion;
				if (msVer == "*")
					msVer = ServerSettings.MinimumSupportVersion;
				if (Util.VersionCompare(msVer, ZALROBEXNewDispatchVersion))
					return true;
				return false;
			}
		}

		public static string Post_SOPTitle
		{
			get
			{
				if (g_InitialInfo.DSettings.ContainsKey("Post_SOP") && !string.IsNullOrEmpty(g_InitialInfo.DSettings["Post_SOP"])) {
					return " " + g_InitialInfo.DSettings["Post_SOP"].ToString();
				} else {
					return "";
				}
			}
		}
		public static string Post_SOPInstTitle
		{
			get
			{
				if (g_InitialInfo.DSettings.ContainsKey("Post_SOPInst") && !string.IsNullOrEmpty(g_InitialInfo.DSettings["Post_SOPInst"])) {
					return " " + g_InitialInfo.DSettings["Post_SOPInst"].ToString();
				} else {
					return "";
				}
			}
		}
		public static bool EnableDispatchEditting
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Get application pocket guid of current user
		/// </summary>
		/// <returns></returns>
		public static string PocketGuid()
		{
			// Add LoginId will avoid same key when have multiple user login from different account
			return string.Format("{0}_{1}", AppState.LoginId, AppState.PocketGuidSuffix + 1);
		}

		public static string ConvertClockToDegree(string clock)
		{
			int i = 0;
			int.TryParse(clock, out i);
			return ((i * 360) / 12).ToString();
		}

		public static string ConvertDegreeToClock(string degree)
		{
			double i = 0;
			double.TryParse(degree, out i);
			return ((int)((i * 12) / 360)).ToString();
		}
		/// <summary>
		/// Convert from m to feet or convert from feet to m.
		/// Please calculate as d = d / UnitConvert(from, to);
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public static double UnitConvert(string from, string to)
		{
			double rate = 1;
			switch (from.ToLower())
			{
				case "meter":
				case "metre":
					rate = (to.ToLower() == "feet") ? 1 / 0.305 : 1;
					break;
				case "feet":
					rate = (to.ToLower() == "metre" || to.ToLower() == "meter") ? 0.305 : 1;
					break;
				default:
					rate = 1;
					break;
			}
			return rate;
		}

		public static string GenerateEncryptUserInfo()
		{
			string r = null;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			string ra1 = RandomString(1, true);
			int ra2 = RandomNumber(1, 9999);
			string ra3 = RandomString(1, false);


			sb.Append(AppState.UserId.ToString());
			sb.Append(ra1);
			sb.Append(AppState.UserName);
			sb.Append(ra2.ToString());
			sb.Append(ra3);
			sb.Append(ServerSettings.UserPassword);

			r = CUtils.EncryptTripleDES(sb.ToString());

			return r;
		}

		private static string RandomString(int size, bool lowerCase)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			char ch;
			for (int i = 0; i < size; i++)
			{
				ch = Convert.ToChar(NextRandomInt(65, 91));
				builder.Append(ch);
			}
			if (lowerCase)
				return builder.ToString().ToLower();
			else
				return builder.ToString();
		}

		private static int RandomNumber(int min, int max)
		{
			return NextRandomInt(min, max);
		}

		private static int NextRandomInt(int min, int max)
		{
			if (min > max)
				throw new ArgumentOutOfRangeException("min");
			ulong range = (ulong)((long)max - min);
			if (range == 0)
				return min;
			ulong limit = 0x100000000UL - (0x100000000UL % range);
			byte[] buffer = new byte[4];
			using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				ulong value;
				do
				{
					rng.GetBytes(buffer);
					value = BitConverter.ToUInt32(buffer, 0);
				} while (value >= limit);
				return (int)((long)min + (long)(value % range));
			}
		}

		/// <summary>
		/// Convert time from Server Time to Client Time
		/// </summary>
		/// <returns>The mapping time of Client.</returns>
		/// <param name="dt">DateTime value.</param>
		/// <param name="TimeZoneOffset">Time zone offset.</param>
		public static DateTime GetClientTimeFromServerTime(DateTime dt, int TimeZoneOffset)
		{
			if (dt != DateTime.MinValue)
			{
				return dt.AddMinutes(TimeZoneOffset);
			}
			return dt;
		}
		/// <summary>
		/// Convert time from Client Time to Server Time
		/// </summary>
		/// <returns>The mapping time of Server.</returns>
		/// <param name="dt">Client Time</param>
		/// <param name="TimeZoneOffset">Time zone offset.</param>
		public static DateTime GetServerTimeFromClientTime(DateTime dt, int TimeZoneOffset)
		{
			if (dt != DateTime.MinValue)
			{
				return dt.AddMinutes(-TimeZoneOffset);
			}
			return dt;
		}

		public static string RoleToken
		{
			get
			{
				DataView dv = g_InitialInfo.TUser.DefaultView;
				try
				{
					return "," + dv[0]["RoleToken"].ToString() + ",";
				}
				catch 
				{
					return "";
				}


			}

		}

		public static string[] AndroidSendIDs
		{
			get
			{
				if(g_InitialInfo!=null && g_InitialInfo.DSettings.ContainsKey("AndroidSendIDs") && !string.IsNullOrEmpty(g_InitialInfo.DSettings["AndroidSendIDs"].ToString()))
				{
					return g_InitialInfo.DSettings["AndroidSendIDs"].ToString().Split(';');

				}
				else
				{
					return new string[] { "YOUR_ANDROID_SENDER_ID" };

				}

			}
		}

  		public static DispatchDataSet g_Dispatch_Temp;

		public static void BackupDispatchDataSet(bool includeValue)
		{
			DataSet ds = new DataSet();

			if (includeValue)
			{
				ds.Tables.Add(Global.g_Dispatch.TDispatch.Copy());
				ds.Tables.Add(Global.g_Dispatch.TRequest.Copy());
				ds.Tables.Add(Global.g_Dispatch.TDSP_PPToDo.Copy());
				ds.Tables.Add(Global.g_Dispatch.TDSPList.Copy());
				ds.Tables.Add(Global.g_Dispatch.TLocationOption.Copy());
				ds.Tables.Add(Global.g_Dispatch.TLocationText.Copy());
				ds.Tables.Add(Global.g_Dispatch.TNarrative.Copy());
				ds.Tables.Add(Global.g_Dispatch.TSctnInst.Copy());
				ds.Tables.Add(Global.g_Dispatch.TActivityOfficer.Copy());
			}
			else
			{
				ds.Tables.Add(Global.g_Dispatch.TDispatch.Clone());
				ds.Tables.Add(Global.g_Dispatch.TRequest.Clone());
				ds.Tables.Add(Global.g_Dispatch.TDSP_PPToDo.Clone());
				ds.Tables.Add(Global.g_Dispatch.TDSPList.Clone());
				ds.Tables.Add(Global.g_Dispatch.TLocationOption.Clone());
				ds.Tables.Add(Global.g_Dispatch.TLocationText.Clone());
				ds.Tables.Add(Global.g_Dispatch.TNarrative.Clone());
				ds.Tables.Add(Global.g_Dispatch.TSctnInst.Clone());
				ds.Tables.Add(Global.g_Dispatch.TActivityOfficer.Clone());
			}

			g_Dispatch_Temp = new DispatchDataSet(ds);
		}

		public static void RestoreDispatchDataSet()
		{
			DataSet ds = new DataSet();

			ds.Tables.Add(g_Dispatch_Temp.TDispatch.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TRequest.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TDSP_PPToDo.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TDSPList.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TLocationOption.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TLocationText.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TNarrative.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TSctnInst.Copy());
			ds.Tables.Add(g_Dispatch_Temp.TActivityOfficer.Copy());

			g_Dispatch = new DispatchDataSet(ds);
		}
	}


}
