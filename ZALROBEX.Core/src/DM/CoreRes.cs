/*
 * Gives app messages and status labels numeric resource ids and turns those ids into display text
 * through a context. The ids are grouped by range: 1000s for database errors, 2000s for failed
 * service calls, 3000s mostly for invalid input, 4000s for unavailable items and panic results,
 * 9000s for status, owner-type and RST labels, and 100001 upward for route labels such as
 * StartRoute and Roam. Raw status numbers go through GetCPStatusResId or GetActivityStatusResId to
 * get an id. GetString then resolves the id to text, with a fallback default.
 */
using System;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Core.DM
{
    public class CoreRes
    {
        /// <summary>
        /// This nested class is named String. Inside CoreRes, an unqualified String therefore means
        /// this class and not System.String, while the lowercase string keyword still means
        /// System.String.
        /// </summary>
        public class String
        {
            /// <summary>
            /// Each constant is the key passed to GetResourceString, so two constants with the same
            /// value would always show the same text.
            /// </summary>
            public const int DBConnectError = 1001;
            public const int DBUnknownError = 1002;
            public const int FailConnectAdminService = 2001;
            public const int FailConnectWebService = 2002;
            public const int FailGetInitialInfo = 2003;
            public const int FailToGetLoginID = 2004;
            public const int FailSyncOffline = 2005;
            public const int FailSync = 2006;
            public const int FailUpdateIRDB = 2007;
            public const int FailEndRoute = 2008;
            public const int InvalidAdminUserOrPwd = 3001;
            public const int InvalidBarcode = 3002;
            public const int InvalidCheckpoint = 3003;
            public const int InvalidCheckpoint2 = 3004;
            public const int InvalidConfiguration = 3005;
            public const int InvalidReason = 3006;
            public const int InvalidRequireField = 3007;
            public const int InvalidRequireField2 = 3008;
            public const int InvalidServiceUrl = 3009;
            public const int InvalidSite = 3010;
            public const int InvalidUserOrPwd = 3011;
            public const int InvalidVersion = 3012;
            public const int InvalidNfcTagCode = 3013;
            public const int InvalidCheckpointName = 3014;
            public const int InvalidCheckpointName2 = 3015;
            public const int InvalidChecklistType = 3016;
            public const int InvalidCheckpointCode = 3017;
            public const int InvalidCheckpointCode2 = 3018;
            public const int CheckpointNoScanned = 3019;
            public const int InvalidCoord = 3020;
            public const int NoAssignType = 4001;
            public const int NoAvailShift = 4002;
            public const int NoNetwork = 4003;
            public const int NoNetworkAtLogin = 4004;
            public const int NoReason = 4005;
            public const int NoSites = 4006;
            public const int VersionNotSupported1 = 4007;
            public const int VersionNotSupported2 = 4008;
            
            public const int PanicOK = 4101;
            public const int PanicFail = 4102;

            public const int StartRoute = 100001;
            public const int EndRoute = 100002;
            public const int EndedRoute = 100003;
            public const int Start = 100004;
            public const int End = 100005;
            public const int Checklist = 100006;
            public const int Location = 100007;
            public const int Roam = 100008;


            /// <summary>
            /// Checkpoint status labels, chosen by GetCPStatusResId.
            /// </summary>
            public const int CPStatusScheduled= 9001;
            public const int CPStatusInProgress= 9002;
            public const int CPStatusCompleted= 9003;
            public const int CPStatusMissed= 9004;
            public const int CPStatusSkipped= 9005;

            /// <summary>
            /// Activity status labels, chosen by GetActivityStatusResId.
            /// </summary>
            public const int ActivityStatusScheduled = 9101; 
            public const int ActivityStatusPassOn = 9102; 
            public const int ActivityStatusPassDown = 9103; 
            public const int ActivityStatusInProgress = 9104; 
            public const int ActivityStatusCompleted = 9105; 

            public const int CPOwnerTypeCommon = 9200;
            public const int CPOwnerTypeInspection = 9201;
            public const int CPOwnerTypeInventory = 9202;
            public const int CPOwnerTypeEvidence = 9203;

            public const int RSTUnavailableCallsign = 9301;
            public const int RSTAlreadyRoster = 9302;
            public const int RSTRepeatedRoster = 9303;
            public const int NoDistricts = 9304;
            public const int NoCallSigns = 9305;
            public const int NoDistrictOrCallSign = 9306;
            public const int RSTFailWithCallsign = 9307;
            public const int NoPermitRST = 9308;
            public const int RSTOnFail = 9309;
            public const int RSTOffFail = 9310;
            public const int RSTGetInformationFail = 9311;
        }

        /// <summary>
        /// Maps a raw checkpoint status to a label id. The raw codes are 0, 1, 2, 4 and 8, not 0 to
        /// 4 in order. For example, 8 gives CPStatusCompleted (9003) and 4 gives CPStatusSkipped
        /// (9005). Any other value, such as 3 or a sum of codes, falls back to Scheduled (9001).
        /// </summary>
        public static int GetCPStatusResId(int status)
        {
           switch (status)
           {
               case 0:
                   return CoreRes.String.CPStatusScheduled; 
               case 1:
                   return CoreRes.String.CPStatusInProgress; 
               case 8:
                   return CoreRes.String.CPStatusCompleted; 
               case 2:
                   return CoreRes.String.CPStatusMissed; 
               case 4:
                   return CoreRes.String.CPStatusSkipped; 
               default:
                   return CoreRes.String.CPStatusScheduled; 
           }
        }

        /// <summary>
        /// Uses the same pattern for activities, with codes 0, 2, 4, 8 and 16; for example, 16
        /// gives 9105. Raw 8 means in progress here but completed for checkpoints. Unknown codes,
        /// including 1, fall back to Scheduled (9101).
        /// </summary>
        public static int GetActivityStatusResId(int status)
        {
            switch (status)
            {
                case 0:
                    return CoreRes.String.ActivityStatusScheduled;
                case 2:
                    return CoreRes.String.ActivityStatusPassOn;
                case 4:
                    return CoreRes.String.ActivityStatusPassDown;
                case 8:
                    return CoreRes.String.ActivityStatusInProgress;
                case 16:
                    return CoreRes.String.ActivityStatusCompleted;
                default:
                    return CoreRes.String.ActivityStatusScheduled;
            }
        }

        /// <summary>
        /// Casts the enum to int before mapping, so any enum value outside 0, 1, 2, 4 and 8 gets
        /// the Scheduled label text. The enum's name is used as the fallback text.
        /// </summary>
        public static string GetCPStatus(IContext context, enumCheckPointStatus status)
        {
            return GetString(context, GetCPStatusResId((int)status), status.ToString());
        }

        /// <summary>
        /// Returns defaultValue when context is null or the looked-up string is null or empty;
        /// otherwise it returns the resource text. Example: id 9003 with a null context returns
        /// whatever default was passed in.
        /// </summary>
        public static string GetString(IContext context, int coreResId, string defaultValue)
        {
            if (context != null)
            {
                string s = context.GetResourceString(coreResId);
                if (!string.IsNullOrEmpty(s))
                {
                    return s;
                }
            }
            return defaultValue;
        }

    }

}
