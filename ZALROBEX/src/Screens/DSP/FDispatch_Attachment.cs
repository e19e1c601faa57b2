/*
 * Shows a dispatch's attachment HTML in a WebView fragment. The activity id and dispatch GUID
 * arrive through the fragment arguments written by the two-argument constructor and read in
 * OnCreate. OnCreateView configures the WebView and calls LoadAttachmentData. That method sets
 * three encrypted cookies for the data-service host and finds the matching dispatch rows in
 * Global.g_Dispatch. For each linked request it stores the attachment text through AttachFiles and
 * renders it with BindData. The data-service URL, lowercased and without its "/mws/ws.asmx" tail,
 * is both the cookie URL and the page base URL.
 */
using System;
using System.Data;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.Helper;
using ZALROBEX.Core.SAL;

namespace ZALROBEX.Screens.DSP
{
    
    /// <summary>
    /// Dispatch Attachment
    /// </summary>
    public class FDispatch_Attachment : BaseFragment
    {

        /// <summary>
        /// Assigned in OnCreateView; BindData depends on it being set there first.
        /// </summary>
        private WebView webView;
        /// <summary>
        /// Stays 0 when no arguments were supplied, and LoadAttachmentData then returns early.
        /// </summary>
        private int m_ActivityID;
        private string m_AttachedFiles;
        private string m_DispatchGuID;
        /// <summary>
        /// write only, called from external activity - from structure.
        /// </summary>
        public string AttachFiles
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    m_AttachedFiles = "";
                    return;
                }

                // Backslash-escaped single quotes become plain quotes; null or empty input stores
                // an empty string.
                m_AttachedFiles = value.Replace(@"\'", @"'").Replace(@"'", @"'");
            }
        }

        /// <summary>
        /// Normal load new
        /// </summary>
        public FDispatch_Attachment()
        {
            
        }

        /// <summary>
        /// The values are kept in Arguments rather than fields so they are available again in
        /// OnCreate when the fragment is rebuilt.
        /// </summary>
        public FDispatch_Attachment(int activityid,string dispatchGuid)
        {
            var arg = new Bundle();
            arg.PutInt("ActivityID", activityid);
            arg.PutString("DispatchGuID", dispatchGuid);
            Arguments = arg;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                m_ActivityID = Arguments.GetInt("ActivityID");
                m_DispatchGuID = Arguments.GetString("DispatchGuID");
            }
        }

        /// <summary>
        /// Construct with attachement (called from external by passing the string)
        /// </summary>
        /// <param name="attachfiles"></param>
        public FDispatch_Attachment(string attachfiles) 
        {
            // Only the HTML is set here and Arguments stays null, so the activity id remains 0 and
            // LoadAttachmentData loads nothing.
            m_AttachedFiles = attachfiles;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.dsp_webview, container, false);
            webView = (WebView)view.FindViewById(Resource.Id.webview);

            // Add a WebViewClient
            webView.Settings.JavaScriptEnabled = true;
            // JavaScript and DOM storage are enabled for the page; pinch zoom works without the
            // on-screen zoom buttons, and a plain WebViewClient keeps link navigation inside this
            // WebView.
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.SetWebViewClient(new WebViewClient());

            
            LoadAttachmentData();
         
            // The inflated layout is wrapped in a full-size LinearLayout with 10 dp of padding.
            // The padding is converted by screen density, so a density of 2.0 gives 20 pixels on
            // each side.
            LinearLayout ll = new LinearLayout(Activity); // root layout
            ll.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            int dp = (int)(10 * Activity.Resources.DisplayMetrics.Density);
            ll.SetPadding(dp, dp, dp, dp);
            ll.AddView(view);
            return ll;
        }
        
        /// <summary>
        /// Each call replaces whatever the WebView showed before with the current m_AttachedFiles.
        /// </summary>
        public void BindData()
        {
            // The HTML text is loaded with the server URL as its base, so relative links resolve there.
            webView.LoadDataWithBaseURL(ServiceSettings.DataServiceUrl.ToLower().Replace("/mws/ws.asmx", ""), m_AttachedFiles, "text/html", "UTF-8", null);
        }
        
        /// <summary>
        /// Nothing is written; the method always reports success.
        /// </summary>
        public bool SaveData()
        {
            
            return true;
        }
        
        /// <summary>
        /// Populate Attachment 
        /// </summary>
        public void LoadAttachmentData()
        {
            // An activity id of zero or less sets no cookies and shows nothing.
            if (m_ActivityID <= 0)
            {
                return;
            }

            
            // The whole URL is lowercased before the service path is removed, so the cookies are
            // set for the lowercased host root.
            string dsp_url = ServiceSettings.DataServiceUrl.ToLower().Replace("/mws/ws.asmx", "");
            
            Uri dspUri = new Uri(dsp_url);

            var manager = Android.Webkit.CookieManager.Instance;
            manager.SetAcceptCookie(true);
            // All existing WebView cookies are cleared before the three DSP cookies are set.
            manager.RemoveAllCookie();
            manager.SetCookie(dsp_url, "DSPCookie01=" + Global.GenerateEncryptUserInfo());
            manager.SetCookie(dsp_url, "DSPCookie02=" + CUtils.EncryptTripleDES(DeviceInfo.DeviceModel));
            manager.SetCookie(dsp_url, "DSPCookie03=" + CUtils.EncryptTripleDES(DeviceInfo.DeviceID));

            // A dispatch row matches when its Activity_GuID is non-empty and equals the dispatch
            // GUID, or when its GUID is empty and its Activity_ID equals the activity id. In a
            // DataTable filter, AND binds tighter than OR, which gives this pairing.
            DataRow[] drs = Global.g_Dispatch.TDispatch.Select("isnull(Activity_GuID,'')<>'" + "" + "' and Activity_GuID='" + EscapeFilterValue(m_DispatchGuID) + "' or isnull(Activity_GUID,'')='" + "" + "' and Activity_ID='" + m_ActivityID.ToString() + "'");
            foreach (DataRow drTemp in drs)
            {
                DataRow[] drReqs = Global.g_Dispatch.TRequest.Select("Request_ID='" + EscapeFilterValue(drTemp["Request_ID"].ToString()) + "'");
                foreach (DataRow drReq in drReqs)
                {
                    // With DispatchNarrativeEnabled off nothing is bound, and the WebView stays
                    // blank.
                    if (ServerSettings.DispatchNarrativeEnabled)
                    {
                        if (drReq["REQUEST_Attachments"] != DBNull.Value)
                        {

                            // Literal \r, \n and \t sequences in the stored text become real
                            // control characters. Each matching request rebinds the page, so the
                            // last request's attachments are what remains shown.
                            AttachFiles = drReq["REQUEST_Attachments"].ToString().Replace(@"\r", "\r").Replace(@"\n", "\n").Replace(@"\t", "\t");
                        }
                        else
                        {
                            AttachFiles = "";
                        }

                        BindData();
                            
                    }
                }
            }
        }

        /// <summary>
        /// Doubling single quotes lets the value sit inside a quoted filter literal, for example
        /// a'b becomes a''b. Null passes through and becomes empty text when concatenated.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
                return null;

            return value.Replace("'", "''");
        }
    }
}
