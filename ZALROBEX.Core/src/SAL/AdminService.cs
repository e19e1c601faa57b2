using System;
using System.IO;
using System.Net;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.SAL
{
    /// <summary>
    /// Asks the admin service where the user's data service is. The request is a plain GET of
    /// ServiceSettings.AdminServiceUrl with the query "user=NAME&amp;password=PASSWORD" (both URL
    /// encoded; the password is the TripleDES text the set-up screen sends). The reply body is a
    /// JSON array of AdminSettings objects, or the bare data service URL; an empty body or a
    /// refused request means the user is unknown.
    /// </summary>
    public static class AdminService
    {
        /// <summary>
        /// The reply body, or "" with a warning when the user is refused or the service cannot be
        /// reached. Without an admin service URL nothing is asked and "" is returned.
        /// </summary>
        public static string GetWebServiceUrl(IContext context, string userName, string password)
        {
            if (string.IsNullOrEmpty(ServiceSettings.AdminServiceUrl))
            {
                return "";
            }
            string url = ServiceSettings.AdminServiceUrl + (ServiceSettings.AdminServiceUrl.Contains("?") ? "&" : "?")
                + "user=" + Uri.EscapeDataString(userName ?? "") + "&password=" + Uri.EscapeDataString(password ?? "");
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = ServiceSettings.ConnectionTimeout;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string res = reader.ReadToEnd().Trim();
                    if (res == "" && !(string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password)))
                    {
                        context.ShowWarning(CoreRes.String.InvalidAdminUserOrPwd);
                    }
                    return res;
                }
            }
            catch (WebException e)
            {
                context.LogDebug(e.Status.ToString());
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null && (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden))
                {
                    context.ShowWarning(CoreRes.String.InvalidAdminUserOrPwd);
                }
                else
                {
                    context.ShowWarning(CoreRes.String.FailConnectAdminService);
                }
                return "";
            }
            catch (Exception e)
            {
                context.LogDebug(e.ToString());
                context.LogException(e, "AdminService.GetWebServiceUrl");
                context.ShowWarning(CoreRes.String.FailConnectAdminService);
                return "";
            }
        }
    }
}
