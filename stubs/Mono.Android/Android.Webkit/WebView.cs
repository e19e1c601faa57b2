// Stand-in for the Android platform (Mono.Android): a web view that keeps its history and shows the text of local pages to the host (no browser engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        readonly List<string> history = new List<string>();
        int index = -1;
        string data;
        WebViewClient client;

        public WebView(Context context) : base(context) { }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get { return index < 0 ? null : history[index]; } }

        public void SetWebViewClient(WebViewClient client) { this.client = client; }

        public void SetWebChromeClient(WebChromeClient client) { }

        public void LoadUrl(string url)
        {
            history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add(url);
            index = history.Count - 1;
            data = null;
            Loaded();
        }

        public void LoadData(string data, string mimeType, string encoding)
        {
            LoadUrl("data:" + mimeType);
            this.data = data;
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { LoadData(data, mimeType, encoding); }

        void Loaded()
        {
            string url = Url;
            new Handler().Post(() => client?.OnPageFinished(this, url));
        }

        public bool CanGoBack() { return index > 0; }

        public bool CanGoForward() { return index < history.Count - 1; }

        public void GoBack() { if (CanGoBack()) { index--; data = null; Loaded(); } }

        public void GoForward() { if (CanGoForward()) { index++; data = null; Loaded(); } }

        public void Reload() { Loaded(); }

        public void StopLoading() { }

        public WebBackForwardList SaveState(Bundle outState) { outState.PutString("webview.url", Url); return null; }

        public WebBackForwardList RestoreState(Bundle inState)
        {
            string url = inState == null ? null : inState.GetString("webview.url");
            if (url != null) { LoadUrl(url); }
            return null;
        }

        string Page()
        {
            if (data != null || Url == null || !Url.StartsWith("file://")) { return data; }
            string path = new Uri(Url).LocalPath;
            return File.Exists(path) ? File.ReadAllText(path) : "(page not found)";
        }

        /// <summary>A link of the page is tapped by its address ("tap Level1.html"); the client may take it, else the view goes there.</summary>
        public override bool HostHas(string name) { return base.HostHas(name) || Link(name) != null; }

        public override bool HostTap(string name)
        {
            string link = Link(name);
            if (link == null) { return base.HostTap(name); }
            string url = new Uri(new Uri(Url), link).ToString();
            if (client == null || !client.ShouldOverrideUrlLoading(this, url)) { LoadUrl(url); }
            return true;
        }

        string Link(string name)
        {
            string page = Page();
            if (page == null || Url == null) { return null; }
            foreach (Match m in Regex.Matches(page, "<a\\s[^>]*href\\s*=\\s*[\"']([^\"']+)[\"']", RegexOptions.IgnoreCase))
            {
                if (m.Groups[1].Value == name) { return name; }
            }
            return null;
        }

        /// <summary>The host sees the address and, for local pages, their text.</summary>
        public override string DescribeForHost()
        {
            string text = Page();
            if (text != null)
            {
                text = Regex.Replace(Regex.Replace(text, "<(script|style)[^>]*>.*?</\\1>|<[^>]*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "\\s+", " ").Trim();
                text = System.Net.WebUtility.HtmlDecode(text);
                if (text.Length > 400) { text = text.Substring(0, 400) + "..."; }
            }
            return "(web " + (Url ?? "blank") + ")" + (string.IsNullOrEmpty(text) ? "" : " " + text);
        }
    }

    public class WebBackForwardList : Java.Lang.Object
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        Connect = -6,
        Timeout = -8,
        FileNotFound = -14
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }

        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnShowCustomView(View view, ICustomViewCallback callback) { }

        public virtual void OnHideCustomView() { }

        public interface ICustomViewCallback
        {
            void OnCustomViewHidden();
        }
    }

    /// <summary>Cookies set for the web views (kept by URL; nothing sends them).</summary>
    public class CookieManager : Java.Lang.Object
    {
        static readonly CookieManager instance = new CookieManager();
        readonly Dictionary<string, List<string>> cookies = new Dictionary<string, List<string>>();

        public static CookieManager Instance { get { return instance; } }

        public bool AcceptCookie { get; private set; } = true;

        public void SetAcceptCookie(bool accept) { AcceptCookie = accept; }

        public void SetCookie(string url, string value)
        {
            List<string> list;
            if (!cookies.TryGetValue(url, out list)) { cookies[url] = list = new List<string>(); }
            list.Add(value);
        }

        public string GetCookie(string url)
        {
            List<string> list;
            return cookies.TryGetValue(url, out list) ? string.Join("; ", list) : null;
        }

        public void RemoveAllCookie() { cookies.Clear(); }

        public void RemoveAllCookies(IValueCallback callback) { cookies.Clear(); }

        public void Flush() { }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }
}
