// Stands in for the back office's admin service: gives a company admin account the data service settings.
using System;
using System.Data;
using System.Net;
using Newtonsoft.Json;
using ZALROBEX.Core.Helper;

namespace BackOffice
{
    /// <summary>
    /// Answers AdminService.GetWebServiceUrl (GET ?user=NAME&amp;password=PASSWORD): for the
    /// company whose admin account this is, a JSON array with one AdminSettings object (the keys
    /// AdminManager reads, with the company's identity provider); for no account an empty reply, and a wrong one is refused (403). The
    /// password comes in the TripleDES form (CUtils) the set-up screen sends.
    /// </summary>
    public static class AdminEndpoint
    {
        public static string Handle(HttpListenerRequest request, Store store, string dataServiceUrl, out int status)
        {
            string userName = request.QueryString["user"];
            string password = null;
            try
            {
                password = CUtils.DecryptTripleDES(request.QueryString["password"] ?? "");
            }
            catch (Exception)
            {
                // A password that does not decode matches no account.
            }

            // The identity provider's paths are this server's (SsoEndpoint), on whatever port it runs.
            string provider = new Uri(dataServiceUrl).GetLeftPart(UriPartial.Authority);
            DataTable settings = store.Select("AdminSettings", "SELECT ? AS URL, WebRequestTimeout, ConnectionTimeout, SSOEnabled, AppUserName, " +
                "AppUserKeyCode, AppUserKeyCodeA, SupportedPublicKey, CertSign, DisableScreenShot, ClientId, ClientSecret, Scope, ApplicationURL, " +
                "? || AuthenticationURL AS AuthenticationURL, ? || AccessTokenURL AS AccessTokenURL, ? || ProfileURL AS ProfileURL, " +
                "ProfileMethod, ProfileContentType, UserField, UserPattern FROM Company WHERE AdminUser = ? COLLATE NOCASE AND AdminPassword = ?",
                dataServiceUrl, provider, provider, provider, userName, password);
            // No account asks for nothing; a wrong one is refused.
            status = string.IsNullOrEmpty(userName) || settings.Rows.Count > 0 ? 200 : 403;
            return settings.Rows.Count == 0 ? "" : JsonConvert.SerializeObject(settings);
        }
    }
}
