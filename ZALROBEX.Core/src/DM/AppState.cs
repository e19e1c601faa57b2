/*
 * Holds session-wide values in one mutable instance: the selected and last site, site and user
 * time-zone details, the signed-in user, per-area sync flags, version strings, device-token state
 * and default-date preferences. Only SiteId adds logic. Any stored value that is not positive
 * reads back as -1, so callers test for -1 instead of checking zero or negatives.
 */
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// This class stores properties which need to be globally accessible.
    /// Use AppState to replace global variables in original codes.
    /// </summary>
    /// <remarks></remarks>
    public class AppState
    {
        private int _siteId = -1;
        /// <summary>
        /// These two are public mutable fields, not properties. NotificationId starts at 1 and
        /// PocketGuidSuffix at 0, and nothing in this class changes them.
        /// </summary>
        public int NotificationId = 1;
        public long PocketGuidSuffix;

        /// <summary>
        ///  if _siteId <= 0 then return -1
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public int SiteId
        {
            set
            {
                _siteId = value;
            }
            get
            {
                // Example: setting 0 or -5 stores that number but reads back as -1, while setting
                // 12 reads back as 12.
                if (_siteId > 0)
                {
                    return _siteId;
                }
                else
                {
                    return -1;
                }
            }
        }

        public int LastSiteId { get; set; }

        public string SiteName { get; set; }

        public int SiteTimeZoneId { get; set; }

        public string SiteTimeZoneName { get; set; }

        public int SiteTimeZoneOffset { get; set; }

        public int UserId { get; set; }

        public string UserName { get; set; }

        public int UserTimeZoneOffset { get; set; }

        public string LoginId { get; set; }
        public bool IRSyncOK { get; set; }
        public bool ActSyncOK { get; set; }

        public bool DspSyncOK { get; set; }
        public bool AssetSyncOK { get; set; }

        public bool SyncOK { get; set; }

        public bool NeedInitIR { get; set; }

        public string ZalroBexVersion { get; set; }

        public string ZALROBEXServerVersion { get; set; }

        public string ZALROBEXCurrentUseVersion { get; set; }

        public string DeviceToken { get; set; }

        public bool DeviceTokenRegistered { get; set; }

        public bool IRSetDefaultOccurDate { get; set; }

        public bool IRSetDefaultEndDate { get; set; }
    }
}
