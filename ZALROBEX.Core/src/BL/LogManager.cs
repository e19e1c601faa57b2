/*
 * Static entry points for device, error, help and logout logging. Device logging runs only when
 * ServerSettings.LogEnabled is set; error and help logs do not check it. Each upload reads pending
 * local log data, sends it through LogService and deletes the local copy only when the upload
 * reports success, so unsent data is kept for a later call. Some methods open their own
 * ServiceProvider, while others use one passed in by the caller.
 */
using System.Data;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Core.BL
{
	public class LogManager
	{
		#region Static Methods
		public static void InitDeviceInfo(IContext context) 
		{
			if (ServerSettings.LogEnabled) 
			{							
				DeviceLogData.InitDeviceInfo(context);
			}
		}

		/// <summary>
		/// The stored device info is refreshed before the action entry is added.
		/// </summary>
		public static void AddDeviceLog(IContext context, string action) 
		{
			if (ServerSettings.LogEnabled) 
			{	
				DeviceLogData.UpdateDeviceInfo(context);			
				DeviceLogData.AddDeviceLog(context, action);
			}
		}

		/// <summary>
		/// Runs at most once per app state: the token must be non-empty and not yet registered. The
		/// flag is set even when logging is off, in which case AddDeviceLog writes nothing.
		/// </summary>
		public static void RegisterDeviceToken(IContext context)
		{
			if (!Global.AppState.DeviceTokenRegistered && !string.IsNullOrEmpty(Global.AppState.DeviceToken)) 
			{
				context.LogDebug("register device token for push notification");

				AddDeviceLog(context, "PushRegistration");
				Global.AppState.DeviceTokenRegistered = true;							
			}
		}

		public static void UpdateDeviceLog(IContext context)
		{
			if (!ServerSettings.LogEnabled)
			{
				return;
			}

			DataSet actionData = DeviceLogData.GetLogData(context);
			// Null means there is nothing to send, and no connection is opened.
			if (actionData == null)
			{
				return;
			}

			context.LogDebug("Update device log");

			using(ServiceProvider sp = new ServiceProvider())
			{
				LogService srv = new LogService(sp);
				if (srv.UploadDeviceLog(context, actionData))
				{
					DeviceLogData.DeleteDeviceLog(context);
				}
			}
		}

		public static void AddErrorLog(IContext context, string message, string source) 
		{
			ErrorLogData.AddErrorLog(context, message, source);
		}

		/// <summary>
		/// The caller's provider is used and not disposed here.
		/// </summary>
		public static void UpdateErrorLog(IContext context, ServiceProvider sp)
		{
			context.LogDebug("Update Error log");

			DataSet actionData = ErrorLogData.GetErrorLog(context);
			if (actionData == null)
			{
				return;
			}
			
			LogService srv = new LogService(sp);
			if (srv.UploadErrorLog(context, actionData))
			{
				ErrorLogData.DeleteErrorLog(context);
			}
		}

		public static void UpdataLogoutInfo(IContext context)
		{
			context.LogDebug("Update Logout Info");

			using (ServiceProvider sp = new ServiceProvider())
			{
				LogService srv = new LogService(sp);
				srv.UpdateLogoutInfo(context);
			}
		}		

		public static void UploadHelpLog(IContext context, ServiceProvider sp)
		{
			DataSet logData = HelpData.GetLogData(context);
			if (logData == null)
				return;

			context.LogDebug("Update help log");

			LogService srv = new LogService(sp);
			if (srv.UploadHelpLog(context, logData))
			{
				HelpData.DeleteLog(context);
			}
		}
		#endregion
	}
}
