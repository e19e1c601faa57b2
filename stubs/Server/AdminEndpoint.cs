// Stands in for the back office's admin service: gives a company admin account the data service settings.
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Web;
using Newtonsoft.Json;
using ZALROBEX.Core.Helper;

namespace BackOffice
{
    /// <summary>
    /// Answers AdminService.GetWebServiceUrl: for the company whose admin account this is, a JSON
    /// array with one AdminSettings object (the keys AdminManager reads); for any other account an
    /// empty reply. The password comes in the TripleDES form (CUtils) the set-up screen sends.
    /// </summary>
    public static class AdminEndpoint
    {
        public static string Handle(HttpListenerRequest request, Store store, string dataServiceUrl, out int status)
        {
            NameValueCollection values = request.QueryString;
            if (request.HttpMethod == "POST")
            {
                using (StreamReader reader = new StreamReader(request.InputStream))
                {
                    values = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
            }
            string userName = values["userName"];
            string password = null;
            try
            {
                password = CUtils.DecryptTripleDES(values["password"] ?? "");
            }
            catch (Exception)
            {
                // A password that does not decode matches no account.
            }

            status = 200;
            DataTable settings = store.Select("AdminSettings", "SELECT ? AS URL, WebRequestTimeout, ConnectionTimeout, SSOEnabled, AppUserName, " +
                "AppUserKeyCode, AppUserKeyCodeA, SupportedPublicKey, CertSign, DisableScreenShot FROM Company WHERE AdminUser = ? COLLATE NOCASE AND AdminPassword = ?",
                dataServiceUrl, userName, password);
            if (string.IsNullOrEmpty(userName) || settings.Rows.Count == 0)
                return "";
            return JsonConvert.SerializeObject(settings);
        }
    }
}
