/*
 * Shows a dispatch request's narrative as HTML in a WebView. OnCreateView sets up the WebView
 * before calling LoadNarrativeData, which needs the WebView to exist because it calls BindData.
 * LoadNarrativeData replaces the WebView cookies with three values for the service base URL. It
 * then finds the dispatch rows by GUID or by activity id and reads the narrative or the note of
 * each linked request. Literal \r, \n and \t sequences are turned into real control characters
 * before the text is loaded with that base URL.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Resco.Controls.DetailView;
using Android.Runtime;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.Helper;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.SAL;
using ZALROBEX.Core.DM;
using System.Data;
using System.Text;


namespace ZALROBEX.Screens.DSP
{
    public class FDispatch_Narrative : BaseFragment
    {
        private WebView webView;

        /// <summary>
        /// Null or empty input becomes an empty string. Otherwise each backslash-quote pair is
        /// reduced to a plain quote.
        /// </summary>
        public string Narrative
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    m_Narrative = "";
                    return;
                }
                else
                {
                    m_Narrative = value.Replace("\\'", "'").Replace("'", "'");
                }
            }
        }

        int m_ActivityID = 0;
        string m_Narrative = null;
        string m_DispatchGuID;
        public FDispatch_Narrative() : base() { }
        public FDispatch_Narrative(int activityid, string dispatchGuid) : base() 
        {
            Bundle args = new Bundle();
            args.PutInt("ActivityID", activityid);
            args.PutString("DispatchGuID", dispatchGuid);
            this.Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null)
            {
                m_ActivityID = this.Arguments.GetInt("ActivityID");
                m_DispatchGuID = this.Arguments.GetString("DispatchGuID");
            }


        }

        /// <summary>
        /// This constructor sets no Arguments, so m_ActivityID stays 0. LoadNarrativeData then
        /// returns early, and the text shows only if BindData is called.
        /// </summary>
        public FDispatch_Narrative(string narrative)
        {
            m_Narrative = narrative;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.DispatchNarrative, container, false);
            webView = view.FindViewById<WebView>(Resource.Id.dispatchNarrativeMemo);
            // Script is off and DOM storage is on. Pinch zoom works without on-screen zoom
            // buttons.
            webView.Settings.JavaScriptEnabled = false;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            // makes links open in webview, not external browser
            webView.SetWebViewClient(new WebViewClient());
            LoadNarrativeData();

            LinearLayout main = new LinearLayout(this.Activity);
            main.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            int pad = ((int)(10 * this.Activity.Resources.DisplayMetrics.Density));
            main.SetPadding(pad, pad, pad, pad);
            main.AddView(view);
            return main;

        }




        public void BindData()
        {
            // The service URL is lowercased and its /mws/ws.asmx suffix removed, leaving the
            // service root. Relative links in the HTML resolve against that root.
            string baseUrl = ServiceSettings.DataServiceUrl.ToLower().Replace("/mws/ws.asmx", "");
            webView.LoadDataWithBaseURL(baseUrl, m_Narrative, "text/html", "UTF-8", null);
        }

        public bool SaveData()
        {
            return true;
        }

        public void LoadNarrativeData()
        {
            // Without a positive activity id, no cookies are touched and nothing is bound, so the
            // WebView stays empty.
            if (m_ActivityID <= 0)
            {
                return;
            }
            string url = ServiceSettings.DataServiceUrl.ToLower().Replace("/mws/ws.asmx", "");
            Uri uri = new Uri(url);
            CookieManager cookieHelper = CookieManager.Instance;
            cookieHelper.SetAcceptCookie(true);
            // Every cookie in the shared WebView store is cleared first. Only the three values
            // below are then set for the service root.
            cookieHelper.RemoveAllCookie();
            cookieHelper.SetCookie(url, "DSPCookie01=" + Global.GenerateEncryptUserInfo());
            cookieHelper.SetCookie(url, "DSPCookie02=" + CUtils.EncryptTripleDES(DeviceInfo.DeviceModel));
            cookieHelper.SetCookie(url, "DSPCookie03=" + CUtils.EncryptTripleDES(DeviceInfo.DeviceID));
            foreach (DataRow dr in Global.g_Dispatch.TDispatch.Select(
                  "isnull(Activity_GuID,'')<>'' and Activity_GuID='" + m_DispatchGuID + "' " +
                "or isnull(Activity_GUID,'')='' and Activity_ID='" + m_ActivityID + "'"))
            {
                // A dispatch row can link to several requests. BindData runs for each one, so the
                // last request's text is the one shown.
                foreach (DataRow dr2 in Global.g_Dispatch.TRequest.Select("Request_ID='" + dr["Request_ID"] + "'"))
                {
                    // When the server setting is off, nothing is bound. REQUEST_Narrative takes
                    // priority over Request_Note, and if both are DBNull the view shows an empty
                    // page.
                    if (ServerSettings.DispatchNarrativeEnabled)
                    {
                        if (dr2["REQUEST_Narrative"] != DBNull.Value)
                        {
                            Narrative = dr2["REQUEST_Narrative"].ToString().Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
                        }

                        else if (dr2["Request_Note"] != DBNull.Value)
                        {
                            Narrative = dr2["Request_Note"].ToString().Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
                        }
                        else
                        {
                            Narrative = "";
                        }

                        BindData();
                    }
                    
                }
            }
        }
    }
}
