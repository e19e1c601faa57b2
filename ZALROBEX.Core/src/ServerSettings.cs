/*
 * Turns the string key/value pairs in Global.g_InitialInfo.DSettings into typed settings. Each
 * getter reads its key when called, converts the text and falls back to a fixed default when the
 * key is absent. Apart from NotificationCount, no setting value is cached, so a change to
 * DSettings shows on the next read. Several permissions also depend on role codes in
 * Global.RoleToken, and some properties combine other properties here. Most getters dereference
 * Global.g_InitialInfo with no null check, so it must be set before they are read. The class also
 * holds session state in static fields and reads the stored password from secure storage.
 */
using System;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core
{
	/// <summary>
	/// Summary description for ServerSettings.
	/// </summary>
	public class ServerSettings
	{
        public const string Version_6_0_50_0 = "6.0.50.0";
        public const string Version_6_0_60_0 = "6.0.60.0";
        public const string Version_6_0_68_0 = "6.0.68.0";
        public const string Version_Default = "Default";

        /// <summary>
        /// Process-wide flag with no logic in this class. It starts false, and any code can read or
        /// set it.
        /// </summary>
        public static bool IsWSOnCalling;

        /// <summary>
        /// Ranges of the ScanMode.* settings (BarcodeScanMode, NfcScanMode, BeaconScanMode) that
        /// put the scan on a menu item: 1-4 an always-shown icon, 5-8 the overflow menu. The value
        /// orders the items.
        /// </summary>
        public enum ScanMode
        {
            MenuItem_Collapse = 1,
            MenuItem_Collapse_LaterUsed = 4,
            Overflow = 5,
            Overflow_LaterUsed = 8
        }

        /// <summary>
        /// Trims the stored text and converts it with Convert.ToInt32. Text that is not an integer
        /// throws FormatException instead of falling back. An absent key gives 0.
        /// </summary>
        public static int ActLabelWidth
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("ActLabelWidth"))
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["ActLabelWidth"].Trim());
                }

                return 0;
            }            
        }
		/// <summary>
		/// Convert.ToString passes the stored text through unchanged and does not trim it. An
		/// absent key gives an empty string, not null.
		/// </summary>
		public static string ProcessToKill
		{
			get
			{
				if (!Global.g_InitialInfo.DSettings.ContainsKey("ProcessToKill"))
					return "";

				return Convert.ToString(Global.g_InitialInfo.DSettings["ProcessToKill"]);
			}
		}

        /// <summary>
        /// An absent key gives -1, so callers can tell a missing setting from one set to 0. A
        /// present value that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        public static int MaxIRNumber
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxIRNumber"))
                {
                    return -1 ;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxIRNumber"]);
                }
            }
        }
                        
        /// <summary>
        /// Same -1 fallback and conversion rule as MaxIRNumber, applied to the MaxAssetNumber key.
        /// </summary>
        public static int MaxAssetNumber
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxAssetNumber"))
                {
                    return -1;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxAssetNumber"]);
                }
            }
        }

        /// <summary>
        /// Same -1 fallback and conversion rule as MaxIRNumber, applied to the MaxTaskNumber key.
        /// </summary>
        public static int MaxTaskNumber
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxTaskNumber"))
                {
                    return -1;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxTaskNumber"]);
                }
            }
        }

        /// <summary>
        /// The value is returned untrimmed. "Integrated" is used only when the key is absent, not
        /// when it is present but empty.
        /// </summary>
        public static string CCDRunMode
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("CCDRunMode"))
                    return "Integrated";

                return Convert.ToString(Global.g_InitialInfo.DSettings["CCDRunMode"]);
            }
        }

        /// <summary>
        /// An absent key gives "Low". A present value is returned as stored, with no check against
        /// known quality names.
        /// </summary>
        public static string CameraQuality
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("CameraQuality"))
                    return "Low";

                return Convert.ToString(Global.g_InitialInfo.DSettings["CameraQuality"]);
            }
        }

        /// <summary>
        /// Only the presence of both keys is tested, and neither value is read. A stored "0" in
        /// either key still counts as present and gives true.
        /// </summary>
        public static bool NewMemoAllowable
        {
            get
            {
                return (Global.g_InitialInfo.DSettings.ContainsKey("MinStorageSize") &&
                    Global.g_InitialInfo.DSettings.ContainsKey("MaxImgVoiceSize"));
            }
        }

        /// <summary>
        /// An absent key gives 0, unlike the -1 the Max*Number limits use. A present value must
        /// parse as an integer or Convert.ToInt32 throws.
        /// </summary>
        public static int MaxVoiceLength
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxVoiceLength"))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxVoiceLength"]);
                }
            }
        }

        /// <summary>
        /// Per-IR image count. An absent key gives 0, and a present value is converted with
        /// Convert.ToInt32, which throws on text that is not an integer.
        /// </summary>
        public static int MaxImgNumPerIR
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxImgNumPerIR"))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxImgNumPerIR"]);
                }
            }
        }

        /// <summary>
        /// Same 0 fallback and conversion as MaxImgNumPerIR, for the MaxVideoNumPerIR key.
        /// </summary>
        public static int MaxVideoNumPerIR
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxVideoNumPerIR"))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxVideoNumPerIR"]);
                }
            }
        }
        /// <summary>
        /// Same 0 fallback and conversion as MaxImgNumPerIR, for the MaxVoiceNumPerIR key.
        /// </summary>
        public static int MaxVoiceNumPerIR
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxVoiceNumPerIR"))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxVoiceNumPerIR"]);
                }
            }
        }

        /// <summary>
        /// Same 0 fallback and conversion as MaxImgNumPerIR, for the MaxVideoNumPerAsset key.
        /// </summary>
        public static int MaxVideoNumPerAsset
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxVideoNumPerAsset"))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxVideoNumPerAsset"]);
                }
            }
        }

        /// <summary>
        /// Same 0 fallback and conversion as MaxImgNumPerIR, for the MaxVideoNumPerTask key.
        /// </summary>
        public static int MaxVideoNumPerTask
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MaxVideoNumPerTask"))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["MaxVideoNumPerTask"]);
                }
            }
        }

        /// <summary>
        /// This flag pattern recurs throughout the class. The result is true only when the key
        /// exists and its trimmed value is exactly "1". The &amp;&amp; short-circuits, so the
        /// indexer is never read for an absent key. Values such as "true", "yes" or "2" all give
        /// false.
        /// </summary>
        public static bool VoiceMemoEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("VoiceEnabled")
                    && Global.g_InitialInfo.DSettings["VoiceEnabled"].Trim() == "1";
            }
        }
      
        /// <summary>
        /// The key read is CameraEnabled, not a key spelled like the property. The same trimmed "1"
        /// rule applies.
        /// </summary>
        public static bool ImgMemoEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("CameraEnabled")
                    && Global.g_InitialInfo.DSettings["CameraEnabled"].Trim() == "1";
            }
        }

        public static bool SignatureMemoEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("SignatureEnabled")
                    && Global.g_InitialInfo.DSettings["SignatureEnabled"].Trim() == "1";
            }
        }
        
        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool BarcodeInputEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("BarcodeInputEnabled")
                    && Global.g_InitialInfo.DSettings["BarcodeInputEnabled"].Trim() == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool ChecklistWithoutScan
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("ChecklistWithoutScan")
                    && Global.g_InitialInfo.DSettings["ChecklistWithoutScan"].Trim() == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool QuitOnLogout
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("QuitOnLogout")
                    && Global.g_InitialInfo.DSettings["QuitOnLogout"].Trim() == "1";
            }
        }

        /// <summary>
        /// int.TryParse leaves nMode at 0 when parsing fails. So an absent key and an unparseable
        /// value both give 0, and no exception is thrown.
        /// </summary>
        public static int ShiftTemplateMode
        {
            get
            {
                int nMode = 0;
                if (Global.g_InitialInfo.DSettings.ContainsKey("ShiftTemplateMode"))
                    int.TryParse(Global.g_InitialInfo.DSettings["ShiftTemplateMode"], out nMode);

                return nMode;
            }
        }

        /// <summary>
        /// Returned as stored, without trimming. An absent key gives an empty string.
        /// </summary>
        public static string D3SupportPhone
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("D3SupportPhone"))
                {
                    return Global.g_InitialInfo.DSettings["D3SupportPhone"];
                }
                return "";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool EnableHelpLog
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableHelpLog")
                    && Global.g_InitialInfo.DSettings["EnableHelpLog"].Trim() == "1";
            }
        }

        /// <summary>
        /// The key read is DisableFeedback, with a lower-case b, while the property is named
        /// DisableFeedBack. The trimmed "1" rule applies.
        /// </summary>
        public static bool DisableFeedBack
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("DisableFeedback")
                    && Global.g_InitialInfo.DSettings["DisableFeedback"].Trim() == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool EnableFeedbackDiagnostic
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableFeedbackDiagnostic")
                    && Global.g_InitialInfo.DSettings["EnableFeedbackDiagnostic"].Trim() == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool ConfirmShiftTemplate
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("ConfirmShiftTemplate")
                    && Global.g_InitialInfo.DSettings["ConfirmShiftTemplate"].Trim() == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool EnableLogVisitWithoutScan
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableLogVisitWithoutScan")
                    && Global.g_InitialInfo.DSettings["EnableLogVisitWithoutScan"].Trim() == "1";
            }
        }

        /// <summary>
        /// float.TryParse sets RES to 0 when parsing fails. That is why the else branch returns the
        /// literal 320 rather than RES. An absent key or text such as "abc" gives 320, and "640"
        /// gives 640.
        /// </summary>
        public static float PictureResolution
        {
            get
            {
                float RES = 320.0f;
                if (Global.g_InitialInfo.DSettings.ContainsKey("PictureResolution") 
                    && float.TryParse(Global.g_InitialInfo.DSettings["PictureResolution"], out RES))
                {
                    return RES;
                }
                else return 320.0f;
            }
        }
       
        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool WiFiSurveyEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("WiFiSurveyEnabled")
                    && Global.g_InitialInfo.DSettings["WiFiSurveyEnabled"].Trim() == "1";
            }
        }

        /// <summary>
        /// This getter defaults to true when the key is absent. A present value is compared
        /// case-insensitively with "true", so "True" gives true. Unlike most flags here, "1" gives
        /// false.
        /// </summary>
        public static bool Edit_Scan_End_Time
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("Edit_Scan_End_Time"))
                    return true;

                string s = Global.g_InitialInfo.DSettings["Edit_Scan_End_Time"].Trim();
                return s.ToLower() == "true";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool XpsEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("XpsEnabled")
                    && Global.g_InitialInfo.DSettings["XpsEnabled"].Trim() == "1";
            }
        }

        /// <summary>
        /// Starts as true and becomes false only when the key is present and its trimmed value is
        /// not "1". So "0", an empty string or "yes" all disable it. It stays true when
        /// Global.g_InitialInfo is null.
        /// </summary>
        public static bool XpsBackgroundEnabled
        {
            get
            {
                bool bBgEnabled = true;
                if (Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("XpsBackgroundEnabled")
                    && Global.g_InitialInfo.DSettings["XpsBackgroundEnabled"].Trim() != "1")
                    bBgEnabled = false;

                return bBgEnabled;
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool XpsBackgroundSync
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("XpsBackgroundSync")
                    && Global.g_InitialInfo.DSettings["XpsBackgroundSync"].Trim() == "1";
            }
        }

        /// <summary>
        /// The indexer is read directly, with no ContainsKey check. The value is returned only when
        /// it is non-null and parses as an integer; otherwise the result is 0. A null
        /// Global.g_InitialInfo also gives 0. The number is meant to fall within the ScanMode
        /// ranges, and 0 lies outside both of them.
        /// </summary>
        public static int NfcScanMode
        {
            get
            {
                if (Global.g_InitialInfo != null)
                {
                    int m;
                    string sMode = Global.g_InitialInfo.DSettings["ScanMode.NFC"]; 
                   
                    if (sMode != null)
                    {
                        if (int.TryParse(sMode, out m))
                            return m;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// An absent key gives "ScanCompleted". A present value is returned untrimmed.
        /// </summary>
        public static string NfcScanActionName
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("ScanCompletedString"))
                {
                    return Global.g_InitialInfo.DSettings["ScanCompletedString"];
                }           
                return "ScanCompleted";
            }
        }

        /// <summary>
        /// An absent key gives "Code". A present value is returned untrimmed.
        /// </summary>
        public static string NfcScanActionIntentString
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("ScanIntentString"))
                {
                    return Global.g_InitialInfo.DSettings["ScanIntentString"];
                }           
                return "Code";
            }
        }

        /// <summary>
        /// Same lookup as NfcScanMode, but the fallback is 1. That equals
        /// ScanMode.MenuItem_Collapse, so barcode scanning defaults to the first always-shown menu
        /// slot.
        /// </summary>
        public static int BarcodeScanMode
        {
            get
            {
                if (Global.g_InitialInfo != null)
                {
                    int m;
                    string sMode = Global.g_InitialInfo.DSettings["ScanMode.Barcode"];

                    if (sMode != null)
                    {
                        if (int.TryParse(sMode, out m))
                            return m;
                    }
                }

                return 1;
            }

        }

        /// <summary>
        /// Same lookup and 0 fallback as NfcScanMode, for the ScanMode.Beacon key.
        /// </summary>
        public static int BeaconScanMode
        {
            get
            {
                if (Global.g_InitialInfo != null)
                {
                    int m;
                    string sMode = Global.g_InitialInfo.DSettings["ScanMode.Beacon"];

                    if (sMode != null)
                    {
                        if (int.TryParse(sMode, out m))
                            return m;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Combines two settings. This returns true only when LoginNoNetworkLogoutEnabled is false
        /// and XpsSyncOnScanCP is "1". Turning on LoginNoNetworkLogoutEnabled therefore overrides
        /// this flag.
        /// </summary>
        public static bool XpsSyncOnScanCP
        {
            get
            {
                return ServerSettings.LoginNoNetworkLogoutEnabled == false
                    && Global.g_InitialInfo.DSettings.ContainsKey("XpsSyncOnScanCP")
                    && Global.g_InitialInfo.DSettings["XpsSyncOnScanCP"].Trim() == "1";
            }  
        }

        /// <summary>
        /// Combines two settings in the same way as XpsSyncOnScanCP, with an added null check on
        /// Global.g_InitialInfo that makes it false rather than throw when that object is missing.
        /// </summary>
        public static bool XpsAutoSync
        {
            get
            {
                return Global.g_InitialInfo != null && ServerSettings.LoginNoNetworkLogoutEnabled == false
                    && Global.g_InitialInfo.DSettings.ContainsKey("XpsAutoSync")
                    && Global.g_InitialInfo.DSettings["XpsAutoSync"].Trim() == "1";
            }
        }

        /// <summary>
        /// An absent key or a null Global.g_InitialInfo keeps 100. A present value that is not an
        /// integer gives 0, not 100, because int.TryParse overwrites n with 0 on failure. For
        /// example, "50" gives 50 and "abc" gives 0.
        /// </summary>
        public static int XpsAccuracyForAndroid
        {
            get
            {
                int n = 100;

                if (Global.g_InitialInfo != null
                    && Global.g_InitialInfo.DSettings.ContainsKey("XpsAccuracyForAndroid"))
                {
                    int.TryParse(Global.g_InitialInfo.DSettings["XpsAccuracyForAndroid"], out n);
                }  

                return n;
            }
        }

        /// <summary>
        /// Same rules as XpsAccuracyForAndroid. An absent key gives 100 and unparseable text gives
        /// 0.
        /// </summary>
        public static int XpsAccuracyForIOS
        {
            get
            {
                int n = 100;

                if (Global.g_InitialInfo != null 
                    && Global.g_InitialInfo.DSettings.ContainsKey("XpsAccuracyForIOS"))
                {
                    int.TryParse(Global.g_InitialInfo.DSettings["XpsAccuracyForIOS"], out n);                    
                }

                return n;
            } 
        }

        /// <summary>
        /// An absent key gives -1. A present value that double.TryParse rejects gives 0, because
        /// TryParse overwrites n on failure.
        /// </summary>
        public static double XpsAccuracyModeForIOS
        {
            get
            {
                double n = -1;

                if (Global.g_InitialInfo != null
                    && Global.g_InitialInfo.DSettings.ContainsKey("XpsAccuracyModeForIOS"))
                {
                    double.TryParse(Global.g_InitialInfo.DSettings["XpsAccuracyModeForIOS"], out n);
                }

                return n;
            }

        }
		
		/// <summary>
		/// Reads the IRCheckPointGPSUnitSetting key and returns its trimmed value. An absent key
		/// gives the fixed default string.
		/// </summary>
		public static string AdjustGPSSetting
		{
			get
			{
				if(Global.g_InitialInfo.DSettings.ContainsKey("IRCheckPointGPSUnitSetting"))
				{				
					return Global.g_InitialInfo.DSettings["IRCheckPointGPSUnitSetting"].Trim();
				}
				return "degree:meter";
			}
		}

        /// <summary>
        /// A .NET custom date pattern. An absent key gives month/day/four-digit year, and a present
        /// value is trimmed.
        /// </summary>
        public static string DateFormat
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DateFormat"))
                {
                    return Global.g_InitialInfo.DSettings["DateFormat"].Trim();
                }
                return "MM/dd/yyyy";
            }
        }

        /// <summary>
        /// An absent key gives a 12-hour pattern with an AM/PM designator. A present value is
        /// trimmed.
        /// </summary>
        public static string TimeFormat
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("TimeFormat"))
                {
                    return Global.g_InitialInfo.DSettings["TimeFormat"].Trim();
                }
                return "hh:mm tt";
            }
        }

        /// <summary>
        /// Trimmed value. An absent key gives "Fusion".
        /// </summary>
        public static string WiFiType
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("WiFiType"))
                {
                    return Global.g_InitialInfo.DSettings["WiFiType"].Trim();
                }

                return "Fusion";
            }
        }
        
        /// <summary>
        /// The stored value is multiplied by 1000, so "5" gives 5000. An absent key gives 0. A very
        /// large stored value can overflow the multiplication.
        /// </summary>
        public static int MemoryThreshold
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("MemoryThreshold"))
                {
                    return 0;
                }
                else
                {
                    return 1000 * Convert.ToInt32(Global.g_InitialInfo.DSettings["MemoryThreshold"]);
                }
            }
        }
        
        /// <summary>
        /// Backing field for NotificationCount. As a static int it starts at 0, not -1.
        /// </summary>
        static int _notificationCount;
        /// <summary>
        /// The setting is loaded only while the field holds -1. Because the field starts at 0, the
        /// getter returns 0 until the setter stores -1. After that, the next read loads
        /// DspNotificationCount (trimmed, via Convert.ToInt32), or 3 when the key is absent, and
        /// keeps that value for later reads.
        /// </summary>
        public static int NotificationCount
        {
            get
            {
                if (_notificationCount == -1)
                {
                    if (Global.g_InitialInfo.DSettings.ContainsKey("DspNotificationCount"))
                    {
                        _notificationCount = Convert.ToInt32(Global.g_InitialInfo.DSettings["DspNotificationCount"].Trim());
                    }
                    else
                    {
                        _notificationCount= 3;
                    }
                }                
                return _notificationCount;
            }
            set
            {
                _notificationCount = value;
            }
        }
        
        /// <summary>
        /// The stored value is multiplied by 1000, so "15" gives 15000. An absent key gives 10000,
        /// the same as a stored "10".
        /// </summary>
        public static int DspTimerInterval
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspTimerInterval"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspTimerInterval"].Trim())) * 1000;  
                }
                return 10000;
            }
        }
        
        /// <summary>
        /// Unlike DspTimerInterval, the stored value is returned without being multiplied by 1000.
        /// </summary>
        public static int DspReNotificationInterval
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspReNotificationInterval"))
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["DspReNotificationInterval"].Trim());
                }

                return 900; //15 minutes
            }
        }

        /// <summary>
        /// Convert.ToBoolean accepts only "true" or "false", in any case. Text such as "1" throws
        /// FormatException. An absent key gives true.
        /// </summary>
        public static bool DspNotification_LED
		{
			get
			{
				if (!Global.g_InitialInfo.DSettings.ContainsKey("DspNotification_LED"))
				{
					return true;
				}
				return Convert.ToBoolean(Global.g_InitialInfo.DSettings["DspNotification_LED"].Trim());
			}			 
		}

		/// <summary>
		/// Same Convert.ToBoolean rule as DspNotification_LED, and an absent key gives true.
		/// </summary>
		public static bool DspNotification_Sound
		{
			get
			{
				if (!Global.g_InitialInfo.DSettings.ContainsKey("DspNotification_Sound"))
				{
					return true;
				}
				return Convert.ToBoolean(Global.g_InitialInfo.DSettings["DspNotification_Sound"].Trim());

			}
			 
		}

		/// <summary>
		/// Same Convert.ToBoolean rule as DspNotification_LED, and an absent key gives true.
		/// </summary>
		public static bool DspNotification_Vibrate
		{
			get
			{
				if (!Global.g_InitialInfo.DSettings.ContainsKey("DspNotification_Vibrate"))
				{
					return true;
				}
				return Convert.ToBoolean(Global.g_InitialInfo.DSettings["DspNotification_Vibrate"].Trim());

			}
		}

        /// <summary>
        /// Same Convert.ToBoolean rule as the other DspNotification flags, but an absent key gives
        /// false instead of true.
        /// </summary>
        public static bool DspNotification_Icon
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("DspNotification_Icon"))
                {
                    return false;
                }
                return Convert.ToBoolean(Global.g_InitialInfo.DSettings["DspNotification_Icon"].Trim());
            }
        }
        
        /// <summary>
        /// Returns false when Global.g_InitialInfo is null or the key is absent. A present value
        /// goes through Convert.ToBoolean, so it must be "true" or "false" text.
        /// </summary>
        public static bool DspNotiEnabled
        {
            get
            {
                return Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("DspNotiEnabled")
                    && Convert.ToBoolean(Global.g_InitialInfo.DSettings["DspNotiEnabled"].Trim());
            }
        }

        /// <summary>
        /// Same null guard and Convert.ToBoolean rule as DspNotiEnabled.
        /// </summary>
        public static bool AllGCMPushMessagesInOne
        {
            get
            {
                return Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("AllGCMPushMessagesInOne")
                    && Convert.ToBoolean(Global.g_InitialInfo.DSettings["AllGCMPushMessagesInOne"].Trim());
            }
        }

        /// <summary>
        /// Defaults to true when the key is absent. A present key enables the feature only for a
        /// trimmed value of "1".
        /// </summary>
        public static bool EnableDispatch
        {
            get
            {
                return !Global.g_InitialInfo.DSettings.ContainsKey("EnableDispatch")
                    || (Global.g_InitialInfo.DSettings["EnableDispatch"].Trim() == "1");
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool AssetTaskLocationEnable
        {
            get
            {
                return (Global.g_InitialInfo.DSettings.ContainsKey("AssetTaskLocationEnable")
                    && Global.g_InitialInfo.DSettings["AssetTaskLocationEnable"].Trim() == "1");
            }
        }

        /// <summary>
        /// Needs both the AssetManagementEnable flag and the role code in Global.RoleToken. The
        /// code is searched with commas on both sides, so ",UI_12001," does not match ",UI_1200,".
        /// An entry matches only when commas surround it in the token string.
        /// </summary>
        public static bool EnableAsset
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("AssetManagementEnable")
                    && Global.g_InitialInfo.DSettings["AssetManagementEnable"].Trim() == "1"
                    && Global.RoleToken.IndexOf(",UI_1200,") >= 0;
            }
        }

        /// <summary>
        /// Defaults to true when the key is absent. The value is compared without Trim, so " 1"
        /// gives false.
        /// </summary>
        public static bool EnableHelp
        {
            get
            {
                return !Global.g_InitialInfo.DSettings.ContainsKey("EnableHelp")
                    || Global.g_InitialInfo.DSettings["EnableHelp"] == "1";
            }
        }

        /// <summary>
        /// Defaults to true when the key is absent. Only an untrimmed "1" keeps it true once the
        /// key exists.
        /// </summary>
        public static bool UseDropDownForRadioBox
        {
            get
            {
                return !Global.g_InitialInfo.DSettings.ContainsKey("UseDropDownForRadioBox")
                    || Global.g_InitialInfo.DSettings["UseDropDownForRadioBox"] == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. The value is compared without Trim, so only an exact "1"
        /// gives true.
        /// </summary>
        public static bool EnableDefaultForRadioBox
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableDefaultForRadioBox")
                    && Global.g_InitialInfo.DSettings["EnableDefaultForRadioBox"] == "1";
            }
        }

        /// <summary>
        /// Unlike most string settings here, an absent key or a null Global.g_InitialInfo gives
        /// null rather than an empty string. The value is returned untrimmed.
        /// </summary>
        public static string BeaconUUID
        {
            get
            {
                if (Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("BeaconUUID"))
                {
                    return Global.g_InitialInfo.DSettings["BeaconUUID"];
                }
                return null;
            }
        }

        /// <summary>
        /// Defaults to true both when Global.g_InitialInfo is null and when the key is absent.
        /// Otherwise the value must be "true" or "false" text for Convert.ToBoolean.
        /// </summary>
        public static bool PONotiEnabled
        {
            get
            {
                return Global.g_InitialInfo == null || !Global.g_InitialInfo.DSettings.ContainsKey("PONotiEnabled")
                    || Convert.ToBoolean(Global.g_InitialInfo.DSettings["PONotiEnabled"].Trim());
            }
        }

        /// <summary>
        /// Only values from 2 to 9 are used as stored. Anything else falls back to 1, so "5" gives
        /// 5 while "1" and "10" give 1. A non-integer value makes Convert.ToInt32 throw rather than
        /// fall back.
        /// </summary>
        public static int DspVibrationTime
        {
            get
            {
                if (Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("DspVibrationTime"))
                {
                    int n = Convert.ToInt32(Global.g_InitialInfo.DSettings["DspVibrationTime"].Trim());
                    
                    if( n > 1 && n < 10) 
                        return n;
                }

                return 1;
            }
        }
        
        /// <summary>
        /// The stored value is multiplied by 1000, so "2" gives 2000. An absent key gives 1000.
        /// </summary>
        public static int DspLEDOnDuration
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspLEDOnDuration"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspLEDOnDuration"].Trim())) * 1000;  
                }
                return 1000;
            }
        }
        
        /// <summary>
        /// The stored value is multiplied by 1000. An absent key gives 3000, the same as a stored
        /// "3".
        /// </summary>
        public static int DspLEDOffDuration
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspLEDOffDuration"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspLEDOffDuration"].Trim())) * 1000;  
                }
                return 3000;
            }

        }

        /// <summary>
        /// Reads the DspLEDCycleCount key without scaling. An absent key gives 5.
        /// </summary>
        public static int DspCycleCount
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspLEDCycleCount"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspLEDCycleCount"].Trim()));  
                }
                return 5;
            }
        }

        /// <summary>
        /// The stored value is multiplied by 1000. An absent key gives 1000.
        /// </summary>
        public static int DspBeeperDuration
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspBeeperDuration"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspBeeperDuration"].Trim())) * 1000;  
                }
                return 1000;
            }
        }

        /// <summary>
        /// The stored value is multiplied by 1000, so "3" gives 3000, which is also the default
        /// when the key is absent.
        /// </summary>
        public static int DspBeeperFrequency
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspBeeperFrequency"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspBeeperFrequency"].Trim())) * 1000;  
                }
                return 3000;
            }
        }

        /// <summary>
        /// Returned without scaling. An absent key gives 3.
        /// </summary>
        public static int DspBeeperVolume
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("DspBeeperVolume"))
                {
                    return (Convert.ToInt32(Global.g_InitialInfo.DSettings["DspBeeperVolume"].Trim()));  
                }
                return 3;
            }
        }

        /// <summary>
        /// Reads the dotted key IR.EnableMapLocation and uses the trimmed "1" rule.
        /// </summary>
        public static bool IREnableMapLocation
        {
            get
            {
                return (Global.g_InitialInfo.DSettings.ContainsKey("IR.EnableMapLocation")
                    && Global.g_InitialInfo.DSettings["IR.EnableMapLocation"].Trim() == "1");
            }
        }

        /// <summary>
        /// An integer, not a flag. An absent key gives 0, and a present value is converted
        /// untrimmed with Convert.ToInt32.
        /// </summary>
        public static int DynFormEditable
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("VSOC.DynFormEditable"))
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["VSOC.DynFormEditable"]);

                return 0;
            }
        }

        /// <summary>
        /// Defaults to true when the key is absent. A present key keeps it true only for a trimmed
        /// value of "1".
        /// </summary>
        public static bool AMEnableMapSection
        {
            get
            {
                return !Global.g_InitialInfo.DSettings.ContainsKey("AM.EnableMapSection")
                    || Global.g_InitialInfo.DSettings["AM.EnableMapSection"].Trim() == "1";
            }
        }

        /// <summary>
        /// Same default-true rule as AMEnableMapSection, for the IR.EnableMapSection key.
        /// </summary>
        public static bool IREnableMapSection
        {
            get
            {
                return !Global.g_InitialInfo.DSettings.ContainsKey("IR.EnableMapSection")
                    || Global.g_InitialInfo.DSettings["IR.EnableMapSection"].Trim() == "1";
            }
        }

        /// <summary>
        /// Accepts an exact "1" or "true" in any case. Neither comparison trims the value, so " 1"
        /// gives false.
        /// </summary>
        public static bool IRNarrativeInvisible
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("IRNarrativeInvisible")
                    && (Global.g_InitialInfo.DSettings["IRNarrativeInvisible"].ToString() == "1"
                    || Global.g_InitialInfo.DSettings["IRNarrativeInvisible"].ToString().ToLower() == "true");
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool LogEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("LogEnabled")
                    && Global.g_InitialInfo.DSettings["LogEnabled"].Trim() == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. True only for a trimmed value of "1".
        /// </summary>
        public static bool DispatchNarrativeEnabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("DispatchNarrativeEnabled")
                    && Global.g_InitialInfo.DSettings["DispatchNarrativeEnabled"].Trim() == "1";
            }
        }

        /// <summary>
        /// A blank value is skipped before conversion. Text that Convert.ToInt32 rejects is caught
        /// and ignored, so the result stays 60 in both cases. For example, "30" gives 30, while ""
        /// or "abc" gives 60.
        /// </summary>
        public static int XpsSampleIntervalByTime
        {
            get
            {
                int n = 60;

                if ( Global.g_InitialInfo.DSettings.ContainsKey("XpsSampleIntervalByTime")
                    && Global.g_InitialInfo.DSettings["XpsSampleIntervalByTime"].Trim() != string.Empty)
                {
                    try
                    {
                        n = Convert.ToInt32(Global.g_InitialInfo.DSettings["XpsSampleIntervalByTime"].Trim());
                    }
                    catch
                    {

                    }
                }

                return n;
            } // in seconds
        } 

        /// <summary>
        /// Same rules as XpsSampleIntervalByTime, with 10 as the value kept for an absent, blank or
        /// unparseable setting.
        /// </summary>
        public static int XpsSampleIntervalByDistance
        {
            get
            {
                int n = 10;
                
                if ( Global.g_InitialInfo.DSettings.ContainsKey("XpsSampleIntervalByDistance")
                    && Global.g_InitialInfo.DSettings["XpsSampleIntervalByDistance"].Trim() != string.Empty)
                {
                    try
                    {
                        n = Convert.ToInt32(Global.g_InitialInfo.DSettings["XpsSampleIntervalByDistance"].Trim());
                    }
                    catch
                    {

                    }
                }

                return n;
            }
        }

        /// <summary>
        /// Auto-discovery is forced on whenever XpsPort is empty, which covers both an absent key
        /// and a whitespace-only value, since XpsPort trims. Otherwise the XpsAutoDiscovery flag
        /// must be "1".
        /// </summary>
        public static bool XpsAutoDiscovery
        {
            get
            {
                return XpsPort == string.Empty || (
                Global.g_InitialInfo.DSettings.ContainsKey("XpsAutoDiscovery") 
                    && Global.g_InitialInfo.DSettings["XpsAutoDiscovery"].Trim() == "1");
            }
        }

        /// <summary>
        /// Trimmed value. An absent key gives string.Empty, which XpsAutoDiscovery relies on to
        /// decide whether a port is configured.
        /// </summary>
        public static string XpsPort
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("XpsPort"))
                    return Global.g_InitialInfo.DSettings["XpsPort"].Trim();

                return string.Empty;
            }
        }
		
		/// <summary>
		/// Returned untrimmed. An absent key gives an empty string.
		/// </summary>
		public static string BrowserType 
		{
			get
			{
				if(Global.g_InitialInfo.DSettings.ContainsKey("BrowserType"))				
				{
                    return Global.g_InitialInfo.DSettings["BrowserType"].ToString();
				}
				
                return "";
			}			  
		}

        /// <summary>
        /// False when the key is absent. Otherwise the trimmed value must be "true" or "false" text
        /// for Convert.ToBoolean.
        /// </summary>
        public static bool IdleTimeDisabled
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("IdleTimeDisabled")
                    && Convert.ToBoolean(Global.g_InitialInfo.DSettings["IdleTimeDisabled"].Trim());
            }
        }

        /// <summary>
        /// Null-guarded so that XpsSyncOnScanCP and XpsAutoSync can call it safely. It gives false
        /// when Global.g_InitialInfo is null or the key is absent.
        /// </summary>
        public static bool LoginNoNetworkLogoutEnabled
        {
            get
            {
                return (Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("LoginNoNetworkLogoutEnabled")
                    && Global.g_InitialInfo.DSettings["LoginNoNetworkLogoutEnabled"].Trim() == "1");

            }
        }

        /// <summary>
        /// Reads Minimum_AVSOC_Support_Version untrimmed. An absent key gives the fixed default
        /// version string.
        /// </summary>
        public static string MinimumSupportVersion
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("Minimum_AVSOC_Support_Version"))
                {
                    return  Global.g_InitialInfo.DSettings["Minimum_AVSOC_Support_Version"];                   
                }

                return "7.0.0.0";
            }
        }

        /// <summary>
        /// A fixed value that DSettings does not affect.
        /// </summary>
        public static string MinimumSupportOAuth2Version
        {
            get
            {
                return "11.5.150.0";
            }
        }

        /// <summary>
        /// False when the key is absent. The value is compared without Trim, so only an exact "1"
        /// gives true.
        /// </summary>
        public static bool ReNotiEveryModification
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("ReNotiEveryModification")
                    && Global.g_InitialInfo.DSettings["ReNotiEveryModification"] == "1";
            }
        }

        /// <summary>
        /// Reads the dotted key Form.AllowEmptyForDropdownControl. Only an exact, untrimmed "1"
        /// gives true.
        /// </summary>
        public static bool AllowEmptyForDropdownControl
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("Form.AllowEmptyForDropdownControl")
                    && Global.g_InitialInfo.DSettings["Form.AllowEmptyForDropdownControl"] == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. Only an exact, untrimmed "1" gives true.
        /// </summary>
        public static bool EnableCheckpointManagement
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableCheckpointManagement")
                    && Global.g_InitialInfo.DSettings["EnableCheckpointManagement"] == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. Only an exact, untrimmed "1" gives true.
        /// </summary>
        public static bool EnableCreatorAlwaysEditable
		{
			get
			{
                    return Global.g_InitialInfo.DSettings.ContainsKey("EnableCreatorAlwaysEditable") 
                        && Global.g_InitialInfo.DSettings["EnableCreatorAlwaysEditable"] == "1";
			}
		}
		  
		/// <summary>
		/// False when the key is absent. Only an exact, untrimmed "1" gives true.
		/// </summary>
		public static bool EnableEntitySearch 
		{
			get
			{
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableEntitySearch")
                    && Global.g_InitialInfo.DSettings["EnableEntitySearch"] == "1";
			}
		}

		/// <summary>
		/// An absent key gives 100. A present value is converted with Convert.ToInt32 and throws if
		/// it is not an integer.
		/// </summary>
		public static int EntitySearchLimit 
		{
			get
			{
                if(!Global.g_InitialInfo.DSettings.ContainsKey("EntitySearch.Limit"))
				{
                    return 100;
				}
				
                return Convert.ToInt32(Global.g_InitialInfo.DSettings["EntitySearch.Limit"]);					
			}
		}

		/// <summary>
		/// Defaults to true when the key is absent. A present key keeps it true only for an exact
		/// "1".
		/// </summary>
		public static bool AllowSelfInitiatedScans
		{
			get
			{
				return !Global.g_InitialInfo.DSettings.ContainsKey("AllowSelfInitiatedScans")
					|| Global.g_InitialInfo.DSettings["AllowSelfInitiatedScans"] == "1";
			}
		}

		/// <summary>
		/// Reads the EnableRosterOnOff key. EnableRosterOnOff combines this setting with a role
		/// check.
		/// </summary>
		public static bool EnableRosterOnOffKey 
		{
			get
			{
				return Global.g_InitialInfo.DSettings.ContainsKey("EnableRosterOnOff") 
					&& Global.g_InitialInfo.DSettings["EnableRosterOnOff"] == "1";
			}
		}

		/// <summary>
		/// An absent key gives 0. A present value must be an integer.
		/// </summary>
		public static int BeaconLogMode
		{
			get
			{
				if(!Global.g_InitialInfo.DSettings.ContainsKey("Beacon.LogMode"))
				{
					return 0;
				}

				return Convert.ToInt32(Global.g_InitialInfo.DSettings["Beacon.LogMode"]);
			}
		}

		/// <summary>
		/// An absent key gives 60. A present value is converted untrimmed with Convert.ToInt32.
		/// </summary>
		public static int BeaconLogInterval
		{
			get
			{
                if(!Global.g_InitialInfo.DSettings.ContainsKey("Beacon.LogInterval"))
				{
					return 60;
				}

                return Convert.ToInt32(Global.g_InitialInfo.DSettings["Beacon.LogInterval"]);
			}
		}

		/// <summary>
		/// An absent key gives 10. A present value is converted untrimmed with Convert.ToInt32.
		/// </summary>
		public static int BeaconScanInterval
		{
			get
			{				
                if(!Global.g_InitialInfo.DSettings.ContainsKey("Beacon.ScanInterval"))
				{
					return 10;
				}

                return Convert.ToInt32(Global.g_InitialInfo.DSettings["Beacon.ScanInterval"]);
			}
		}

		/// <summary>
		/// False when the key is absent. Only an exact, untrimmed "1" gives true.
		/// </summary>
		public static bool EnablePanic
		{
			get
			{
                return Global.g_InitialInfo.DSettings.ContainsKey("EnablePanic")
					&& Global.g_InitialInfo.DSettings["EnablePanic"] == "1";
			}
		}

		/// <summary>
		/// Reads the dotted key AM.CoordRequired. Only an exact "1" gives true.
		/// </summary>
		public static bool AMCoordRequired
		{
			get
			{
                return Global.g_InitialInfo.DSettings.ContainsKey("AM.CoordRequired")
                    && Global.g_InitialInfo.DSettings["AM.CoordRequired"] == "1";
			}
		}

		/// <summary>
		/// Reads the dotted key IR.CoordRequired. Only an exact "1" gives true.
		/// </summary>
		public static bool IRCoordRequired
		{
			get
			{
                return Global.g_InitialInfo.DSettings.ContainsKey("IR.CoordRequired")
                    && Global.g_InitialInfo.DSettings["IR.CoordRequired"] == "1";
			}
		}

		/// <summary>
		/// An absent key gives 120. A present value is converted with Convert.ToInt32.
		/// </summary>
		public static int EntitySearchRowHeight
		{
			get
			{
                if(!Global.g_InitialInfo.DSettings.ContainsKey("EntitySearch.RowHeight"))
				{
					return 120;
				}

                return Convert.ToInt32(Global.g_InitialInfo.DSettings["EntitySearch.RowHeight"]);
			}
		}

		/// <summary>
		/// False when the key is absent. Only an exact, untrimmed "1" gives true.
		/// </summary>
		public static bool UseCPLocationAsGPSLocation
		{
			get
			{
                return Global.g_InitialInfo.DSettings.ContainsKey("UseCPLocationAsGPSLocation")
					&& Global.g_InitialInfo.DSettings["UseCPLocationAsGPSLocation"] == "1";
			}
		}


        /// <summary>
        /// Reads the Inspection.AllowMap key. Only an exact "1" gives true.
        /// </summary>
        public static bool EnableInspectionMap
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("Inspection.AllowMap")
                    && Global.g_InitialInfo.DSettings["Inspection.AllowMap"] == "1";
            }
        }

        /// <summary>
        /// An absent key gives 1. A present value is converted with Convert.ToInt32 and throws on
        /// text that is not an integer.
        /// </summary>
        public static int ServiceConnectionRetryTimes
        {
            get
            {
                if (!Global.g_InitialInfo.DSettings.ContainsKey("ServiceConnection.RetryTimes"))
                {
                    return 1;
                }

                return Convert.ToInt32(Global.g_InitialInfo.DSettings["ServiceConnection.RetryTimes"]);
            }
        }

        /// <summary>
        /// False when the key is absent. Only an exact, untrimmed "1" gives true.
        /// </summary>
        public static bool EnableInspection
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableInspection") 
                    && Global.g_InitialInfo.DSettings["EnableInspection"] == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. Only an exact, untrimmed "1" gives true.
        /// </summary>
        public static bool EnableInventory
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableInventory") 
                    && Global.g_InitialInfo.DSettings["EnableInventory"] == "1";
            }
        }

        /// <summary>
        /// False when the key is absent. Only an exact, untrimmed "1" gives true.
        /// </summary>
        public static bool EnableEvidence
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("EnableEvidence")
                    && Global.g_InitialInfo.DSettings["EnableEvidence"] == "1";
            }
        }

        /// <summary>
        /// DSettings wins when Global.g_InitialInfo exists and holds the key. Otherwise the value
        /// comes from XFile.ReadAppSetting, and a null, empty or non-"1" result gives false. This
        /// lets the setting be read even when Global.g_InitialInfo is null.
        /// </summary>
        public static bool UseCustomHttpClient
        {
            get
            {
                if(Global.g_InitialInfo != null && Global.g_InitialInfo.DSettings.ContainsKey("UseCustomHttpClient"))
                {
                    return Global.g_InitialInfo.DSettings["UseCustomHttpClient"] == "1";
                }

                var value = XFile.ReadAppSetting(null, "UseCustomHttpClient");
                return string.IsNullOrEmpty(value) ? false : value == "1";
            }
        }

        public static bool DisablePushNotification
        {
            get
            {
                return Global.g_InitialInfo.DSettings.ContainsKey("DisablePushNotification")
                    && Global.g_InitialInfo.DSettings["DisablePushNotification"].Trim() == "1";
            }
        }

        /// <summary>
        /// This role check and the ones that follow need their code surrounded by commas in
        /// Global.RoleToken. They read no DSettings key.
        /// </summary>
        public static bool EnableCreateAsset
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1201,") >= 0;
            }
        }

        public static bool EnableViewAsset
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1202,") >= 0;
            }
        }

        public static bool EnableEditAsset
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1203,") >= 0;
            }
        }

        public static bool EnableDecommissionAsset
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1204,") >= 0;
            }
        }

        public static bool EnableCreateTask
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1401,") >= 0;
            }
        }

        public static bool EnableViewTask
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1402,") >= 0;
            }
        }

        public static bool EnableEditTask
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1403,") >= 0;
            }
        }

        public static bool EnableCloseTask
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_1404,") >= 0;
            }
        }

        /// <summary>
        /// Requires both the role code in Global.RoleToken and the EnableRosterOnOff setting read
        /// through EnableRosterOnOffKey.
        /// </summary>
        public static bool EnableRosterOnOff
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_160,") >= 0 && EnableRosterOnOffKey;
            }
        }

        public static bool EnablePostOrder
        {
            get
            {
                return Global.RoleToken.IndexOf(",UI_073,") >= 0;
            }
        }

        /// <summary>
        /// An absent key gives 50. A present value is converted untrimmed with Convert.ToInt32.
        /// </summary>
        public static int LimitAssetNumber
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("LimitAssetNumber"))
                {
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["LimitAssetNumber"]);
                }
                return 50;
            }
        }

        /// <summary>
        /// Same 50 fallback and conversion as LimitAssetNumber, for its own key.
        /// </summary>
        public static int LimitTaskInAssetNumber
        {
            get
            {
                if (Global.g_InitialInfo.DSettings.ContainsKey("LimitTaskInAssetNumber"))
                    return Convert.ToInt32(Global.g_InitialInfo.DSettings["LimitTaskInAssetNumber"]);

                return 50;
            }
        }

        /// <summary>
        /// Plain static storage with no logic. It stays null until some code assigns it.
        /// </summary>
        public static string SupportedPublicKey { get; set; }

		/// <summary>
		/// Plain static storage that starts false.
		/// </summary>
		public static bool DisableScreenShot { get; set; }

        private static bool _siteChooseAtNextLogon = false;
        /// <summary>
        /// Thin wrapper over the backing field, which starts false. The value lasts only for the
        /// life of the process.
        /// </summary>
        public static bool SiteChooseAtNextLogon
        {
            get { return _siteChooseAtNextLogon; }
            set { _siteChooseAtNextLogon = value; }
        }

        private static string _accessToken = "";
		/// <summary>
		/// Holds the access token in memory only. It starts as an empty string and is replaced
		/// through the setter.
		/// </summary>
		public static string Access_Token {
			get { return _accessToken; }
			set { _accessToken = value; }
		}
		private static string _tokenType = "";
		/// <summary>
		/// Starts as an empty string. It is stored apart from Access_Token, so callers must set the
		/// two together.
		/// </summary>
		public static string Token_Type {
			get { return _tokenType; }
			set { _tokenType = value; }
		}

        private static string _username = "";
        /// <summary>
        /// Session-wide user name held in memory. It starts as an empty string.
        /// </summary>
        public static string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        private static string _authCode = "";
        /// <summary>
        /// Session-wide code held in memory. It starts as an empty string.
        /// </summary>
        public static string Authentication_Code
        {
            get { return _authCode; }
            set { _authCode = value; }
        }

		/// <summary>
		/// Each read queries Xamarin.Essentials.SecureStorage again and blocks the calling thread
		/// on .Result until the asynchronous read finishes. Nothing is cached in a field.
		/// </summary>
		public static string UserPassword {
			get {
				return Xamarin.Essentials.SecureStorage.GetAsync("UserPassword").Result;
			}
		}

	}
}
