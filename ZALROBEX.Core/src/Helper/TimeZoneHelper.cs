using System;

namespace ZALROBEX.Core.Helper
{
    public class TimeZoneHelper
    {
        public static DateTime GetClientTimeFromServerTime(DateTime dt, int timeZoneOffset)
        {
            return Global.GetClientTimeFromServerTime(dt, timeZoneOffset);
        }

        /// <summary>
        /// Turns a clock time into the form route checkpoint times are stored in: the time since
        /// the post started, laid on the post date. A post starting 08:30 gives 00:15 on the post
        /// date for 08:45; ActivityDataSet adds the post start time back when it shows the row.
        /// </summary>
        public static DateTime GetTimeOffset(DateTime postDate, DateTime postStartTime, DateTime t)
        {
            return postDate.Date.Add(t - postStartTime);
        }
    }
}
