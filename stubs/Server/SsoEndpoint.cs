// Stands in for the SSO company's identity provider: its token address and its profile address.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Web;
using Newtonsoft.Json;

namespace BackOffice
{
    /// <summary>
    /// TokenPath (POST, a form with username, password, client_id and client_secret) hands an
    /// officer of this store a token for a company with SSO on, and remembers it; ProfilePath
    /// (GET, Authorization: Bearer TOKEN) names that officer under the company's UserField.
    /// </summary>
    public static class SsoEndpoint
    {
        public const string TokenPath = "/sso/token";
        public const string ProfilePath = "/sso/userinfo";

        public static string Token(HttpListenerRequest request, Store store, out int status)
        {
            var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
            DataTable found = store.Select("Account", "SELECT u.User_ID, c.Company_ID FROM Users u, Company c WHERE u.UserName = ? COLLATE NOCASE " +
                "AND u.Password = ? AND u.Active = 1 AND c.SSOEnabled = 1 AND c.ClientId = ? AND c.ClientSecret = ?",
                form["username"], form["password"], form["client_id"], form["client_secret"]);
            if (found.Rows.Count == 0)
            {
                status = 400;
                return JsonConvert.SerializeObject(new Dictionary<string, string> { { "error", "invalid_grant" }, { "error_description", "Wrong user name or password." } });
            }
            string token = Guid.NewGuid().ToString("N");
            store.Execute("INSERT INTO SsoToken (Token, User_ID, Company_ID) VALUES (?, ?, ?)", token, found.Rows[0]["User_ID"], found.Rows[0]["Company_ID"]);
            status = 200;
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "access_token", token }, { "token_type", "Bearer" } });
        }

        public static string Profile(HttpListenerRequest request, Store store, out int status)
        {
            string[] authorization = (request.Headers["Authorization"] ?? "").Split(' ');
            DataTable found = store.Select("Profile", "SELECT u.UserName, c.UserField FROM SsoToken t JOIN Users u ON u.User_ID = t.User_ID " +
                "JOIN Company c ON c.Company_ID = t.Company_ID WHERE t.Token = ?", authorization[authorization.Length - 1]);
            if (authorization[0] != "Bearer" || found.Rows.Count == 0)
            {
                status = 401;
                return "";
            }
            status = 200;
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { Convert.ToString(found.Rows[0]["UserField"]), found.Rows[0]["UserName"] } });
        }
    }
}
