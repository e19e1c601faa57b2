/*
 * Stores position samples from checkpoint scans, beacon scans and periodic fixes locally, then
 * uploads the stored batch to the server. The scan methods read coordinates from a data row, skip
 * rows without usable coordinates, and pass the rest to SaveXps. SaveXps drops repeats of the last
 * position and, when asked, fixes closer together than the configured interval. After a scan is
 * stored, an upload may start in the background if the server setting asks for syncing on scan.
 * Both UpdateXps overloads share one lock, so two uploads cannot run at once, and the local batch
 * is deleted only after the service reports success.
 */
using System;
using System.Data;

using ZALROBEX.Core.DM;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.DAL;
using System.Threading.Tasks;

namespace ZALROBEX.Core.BL
{
	/// <summary>
	/// Xps manager
	/// </summary>
	public class XpsManager
	{
		private static readonly object s_XpsDataLock = new object();

		public static int SaveXpsByCheckpoint(IContext context, string barCode)
		{
			DataRow row = Global.g_InitialInfo.GetCheckPointRowByBarCode(barCode);
			if (row == null)
				return -1;

			// 1000 marks a missing coordinate and is rejected below along with 0, so a row lacking
			// either column stores nothing.
			decimal lat = 1000, lng = 1000;
			if (row["Latitude"] != DBNull.Value)
				lat = Convert.ToDecimal(row["Latitude"]);
			if (row["Longitude"] != DBNull.Value)
				lng = Convert.ToDecimal(row["Longitude"]);

			if (lat != 0 && lng != 0 && lat != 1000 && lng != 1000)
			{
                if (XpsManager.SaveXps(context, 0, (double)lat, (double)lng, false, XpsDataType.CheckPoint))
				{
					if (ServerSettings.XpsSyncOnScanCP)
						XpsManager.UpdateXpsAsync(context);
				}
			}

			// The checkpoint ID is returned even when no position was stored; -1 only means no row
			// matched the bar code.
			return Convert.ToInt32(row["CheckPointID"]);
		}

        public static bool SaveXpsByBeacon(IContext context, DataRow row)
        {
            decimal lat = 1000, lng = 1000;
            if (row["Latitude"] != DBNull.Value)
                lat = Convert.ToDecimal(row["Latitude"]);
            if (row["Longitude"] != DBNull.Value)
                lng = Convert.ToDecimal(row["Longitude"]);

            if (lat != 0 && lng != 0 && lat != 1000 && lng != 1000)
            {
                if (XpsManager.SaveXps(context, 0, (double)lat, (double)lng, false, XpsDataType.Beacon))
                {
                    if (ServerSettings.XpsSyncOnScanCP)
                        XpsManager.UpdateXpsAsync(context);
                }

                return true;
            }

            return false;
        }

		public static bool SaveXps(IContext context, double altitude, double latitude, double longitude, bool checkSample)
		{
			return SaveXps(context, altitude, latitude, longitude, checkSample, XpsDataType.XPS);
		}

		public static bool SaveXps(IContext context, double altitude, double latitude, double longitude, bool checkSample, XpsDataType type)
		{
			DateTime d = DateTime.Now;

			//checkpoint extra logging without gps.
			if (type != XpsDataType.CheckPoint && latitude == Global.XpsLastLat && longitude == Global.XpsLastLng)
			{
				// A repeated position still resets the sampling clock, so the interval restarts
				// from the latest fix; checkpoint records bypass this check.
				Global.XpsSamplePreviousTime = d;
				return false;
			}
			else
			{
				// The last position is updated before the sampling check, so a fix dropped by the
				// interval still counts as a repeat next time.
				Global.XpsLastLat = latitude;
				Global.XpsLastLng = longitude;
			}

			DateTime dTimeUTC = DateTime.UtcNow;
			bool bIsDaylightSavingTime = TimeZone.CurrentTimeZone.IsDaylightSavingTime(d);

			if (checkSample)
			{
				int iSampleInterval = ServerSettings.XpsSampleIntervalByTime;

				// With no earlier sample, the difference starts one past the interval so the first
				// fix passes; e.g. interval 30 with a sample 20 s earlier gives 20 ≤ 30, and the
				// fix is dropped.
				int iDiff = iSampleInterval + 1;

				if (Global.XpsSamplePreviousTime != DateTime.MinValue)
					iDiff = (int)d.Subtract(Global.XpsSamplePreviousTime).TotalSeconds;

				if (iSampleInterval > 0 && iDiff <= iSampleInterval)
					return false;
			}

			Global.XpsSamplePreviousTime = d;

			XpsData.AddXpsData(context,
						 d,
						 dTimeUTC,
						 bIsDaylightSavingTime,
						 altitude,
						 latitude,
						 longitude,
						 type);
			return true;
		}

		public static void UpdateXpsAsync(IContext context)
		{
			Task.Run(() =>
			{
				using (var localSP = new ServiceProvider())
				{
					XpsManager.UpdateXps(context);
				}
			});
		}

		public static void UpdateXps(IContext context)
		{
			lock (s_XpsDataLock)
			{
			DataSet ds = XpsData.GetXpsData(context);
			if (ds != null)
			{
                context.LogDebug("Update XPS");

                using (ServiceProvider sp = new ServiceProvider())
				{
					XpsService xpsService = new XpsService(sp);

					if (xpsService.UpdateXps(context, ds))
						DBData.RemoveXpsData(context, ds);
				}
			}
			}
		}
		public static void UpdateXps(IContext context, ServiceProvider sp)
		{
			lock (s_XpsDataLock)
			{
			DataSet ds = XpsData.GetXpsData(context);
			if (ds != null)
			{
                context.LogDebug("Update XPS");
                XpsService xpsService = new XpsService(sp);

				if (xpsService.UpdateXps(context, ds))
					DBData.RemoveXpsData(context, ds);
			}
			}
		}
	}
}
