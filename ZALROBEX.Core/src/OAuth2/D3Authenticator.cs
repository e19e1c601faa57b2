/*
 * Signs a user in with OAuth2 and then asks a profile endpoint who that user is. D3Authenticator
 * either reuses the access token already stored in ServerSettings or builds a Xamarin.Auth
 * authenticator. The host UI takes that authenticator from GetAuthenticator and passes page loads
 * to OnPageLoading. D3Service.GetDataAsync then sends the token type and access token to the
 * profile URL configured in SAL.ServiceSettings and extracts a user name from the reply, with a
 * certificate callback installed process-wide for the duration of the call.
 */
using System;
using Xamarin.Auth;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Net.Security;
using ZALROBEX.Core.Helper;

namespace ZALROBEX.Core.OAuth2
{
    /// <summary>
    /// Runs the Xamarin.Auth OAuth2 sign-in and reports the outcome through
    /// IAuthenticationDelegate.
    /// </summary>
    public class D3Authenticator
    {
        /// <summary>
        /// Stays null when a stored token was reused in the constructor. GetAuthenticator then
        /// returns null, and OnPageLoading must only be called when an authenticator was built.
        /// </summary>
        OAuth2Authenticator _auth;
        IAuthenticationDelegate _authenticationDelegate;
        const bool IsUsingNativeUI = false;

        /// <summary>
        /// With a stored access token, the delegate's OnAuthenticationCompleted runs synchronously
        /// inside this constructor, before the caller holds the object. Otherwise nothing is
        /// reported until the web sign-in finishes.
        /// </summary>
        public D3Authenticator(string clientId, string clientSecret, string scope, string authorizeUrl, string redirectUrl, string accessTokenUrl,
            IAuthenticationDelegate authenticationDelegate)
        {
            _authenticationDelegate = authenticationDelegate;

            if (string.IsNullOrEmpty(ServerSettings.Access_Token))
            {
                // The last two arguments pass no user-name callback and select the non-native web
                // UI.
                _auth = new OAuth2Authenticator(clientId, clientSecret, scope, new Uri(authorizeUrl), new Uri(redirectUrl),
                new Uri(accessTokenUrl), null, false);

                // Cancel is disabled and the built-in error display is off, so failures reach the
                // delegate only through the Error handler. Cookies are cleared so an earlier
                // session is not reused.
                _auth.AllowCancel = false;
                _auth.ClearCookiesBeforeLogin = true;
                _auth.ShowErrors = false;
                
                _auth.Completed += OnAuthenticationCompleted;
                _auth.Error += OnAuthenticationFailed;
            }
            else
            {
                OAuthToken token = new OAuthToken { TokenType = ServerSettings.Token_Type, AccessToken = ServerSettings.Access_Token };
                _authenticationDelegate.OnAuthenticationCompleted(token);
            }  
        }

        public OAuth2Authenticator GetAuthenticator()
        {
            return _auth;
        }
        
        public void OnPageLoading(Uri uri)
        {
            _auth.OnPageLoading(uri);
        }

        /// <summary>
        /// A successful result carries token_type and access_token in Account.Properties. Any other
        /// completion is reported to the delegate as a cancel.
        /// </summary>
        void OnAuthenticationCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                OAuthToken token = new OAuthToken
                {
                    TokenType = e.Account.Properties["token_type"],
                    AccessToken = e.Account.Properties["access_token"]
                };
                _authenticationDelegate.OnAuthenticationCompleted(token);
            }
            else
            {
                _authenticationDelegate.OnAuthenticationCanceled();
            }
        }
        
        /// <summary>
        /// Unsubscribes both handlers so no later event reaches the delegate, cancels the
        /// authenticator, then passes the error message and exception on.
        /// </summary>
        void OnAuthenticationFailed(object sender, AuthenticatorErrorEventArgs e)
        {
            OAuth2Authenticator authenticator = sender as OAuth2Authenticator;
            if (authenticator != null)
            {
                authenticator.Completed -= OnAuthenticationCompleted;
                authenticator.Error -= OnAuthenticationFailed;
            }
            authenticator.OnCancelled();
            _authenticationDelegate.OnAuthenticationFailed(e.Message, e.Exception);
        }
    }

    /// <summary>
    /// Token type and access token that GetDataAsync places in the Authorization header on the GET
    /// path.
    /// </summary>
    public class OAuthToken
    {
        public string TokenType { get; set; }
        public string AccessToken { get; set; }
    }

    public class D3Profile
    {
        public D3ProfileData Data { get; set; }
    }

    public class D3ProfileData
    {
        public string LName { get; set; }
        public string eMail { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
        public string user { get; set; }
        public string userid { get; set; }
        public string LOB { get; set; }
    }

    public class D3Service
    {
        /// <summary>
        /// Returns the user name, or an empty string for a non-success status, an unmatched or
        /// unrecognised reply, or any exception, since every exception is swallowed. The
        /// certificate callback is added to the static ServicePointManager before the request and
        /// removed in finally. Because it is static, it also applies to other requests made in the
        /// meantime.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetDataAsync(string tokenType, string accessToken)
        {
            System.Net.ServicePointManager.ServerCertificateValidationCallback += SkipSSLWarning;
            try
            {
                using (var handler = new HttpClientHandler() { UseCookies = false })
                using (var httpClient = new HttpClient(handler))
                {
                    HttpResponseMessage httpResponse = new HttpResponseMessage();
                    HttpRequestMessage request = new HttpRequestMessage(); 
                    // An empty ProfileMethod or GET sends the token as an Authorization header of
                    // the form tokenType accessToken. Any other method puts the token into the URL
                    // in place of {token} and posts scope and redirect_uri as an escaped form
                    // body. That path authenticates with the client credentials instead of the
                    // token.
                    if (string.IsNullOrEmpty(SAL.ServiceSettings.ProfileMethod) || SAL.ServiceSettings.ProfileMethod.ToUpper() == "GET")
                    {
                        request.RequestUri = new Uri(SAL.ServiceSettings.ProfileURL);
                        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        request.Headers.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
                    }
                    else
                    {
                        request.Method = new System.Net.Http.HttpMethod(SAL.ServiceSettings.ProfileMethod.ToUpper());
                        request.RequestUri = new Uri(SAL.ServiceSettings.ProfileURL.Replace("{token}", accessToken));
                        var postData = "scope=" + System.Uri.EscapeDataString(SAL.ServiceSettings.Scope) + "&" +
                            "redirect_uri=" + System.Uri.EscapeDataString(SAL.ServiceSettings.ApplicationURL);
                        request.Content = new StringContent(postData);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue(SAL.ServiceSettings.ProfileContentType);
                        // The Basic credentials are clientId:clientSecret, encoded as ISO-8859-1
                        // bytes and then Base64. For id a and secret b this gives a:b and the
                        // header Basic YTpi.
                        var authHeader = Convert.ToBase64String(System.Text.Encoding.GetEncoding("ISO-8859-1").
                            GetBytes(SAL.ServiceSettings.ClientId + ":" + SAL.ServiceSettings.ClientSecret));
                        request.Headers.Authorization = new AuthenticationHeaderValue("Basic", authHeader);                        
                    }
                    // This must be set before SendAsync, because HttpClient throws if Timeout is
                    // changed after its first request. It replaces the default of 100 seconds.
                    httpClient.Timeout = TimeSpan.FromMinutes(10);

                    // Make your request...
                    httpResponse = await httpClient.SendAsync(request).ConfigureAwait(false);

                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var jsonResponse = await httpResponse.Content.ReadAsStringAsync();

                        // When UserPattern is set, it takes precedence over UserField and the key
                        // search. With a capture group the first group is returned, otherwise the
                        // whole match: pattern "uid":"(\w+)" on body {"uid":"u1"} yields u1. No
                        // match returns an empty string, and the while loop never runs more than
                        // once.
                        if (!string.IsNullOrEmpty(SAL.ServiceSettings.UserPattern))
                        {
                            String s = SAL.ServiceSettings.UserPattern;
                            String username = "";
                            var match = Regex.Match(jsonResponse, s);
                            while (match.Success)
                            {
                                if (match.Groups.Count == 1)
                                {
                                    username = match.Groups[0].ToString();
                                    break;                                    
                                }
                                else if (match.Groups.Count > 1)
                                {
                                    username = match.Groups[1].ToString();
                                    break;
                                }
                                else
                                {
                                    username = match.Value.ToString();
                                    break;
                                }
                            }
                            return username;
                        }
                        else if (string.IsNullOrEmpty(SAL.ServiceSettings.UserField))
                        {
                            // Without UserField, the body is read as a flat JSON object, and the
                            // first key present among userid, email, id and name wins. Keys are
                            // compared case-sensitively, and when none is present the result is an
                            // empty string.
                            var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonResponse);
                            if (result != null)
                            {
                                if (result.ContainsKey("userid"))
                                {
                                    return result["userid"].ToString();
                                }
                                else if (result.ContainsKey("email"))
                                {
                                    return result["email"].ToString();
                                }
                                else if (result.ContainsKey("id"))
                                {
                                    return result["id"].ToString();
                                }
                                else if (result.ContainsKey("name"))
                                {
                                    return result["name"].ToString();
                                }
                            }
                        }
                        else if (ValidateJSON(jsonResponse))
                        {
                            return Newtonsoft.Json.Linq.JObject.Parse(jsonResponse).
                                            SelectToken("$." + SAL.ServiceSettings.UserField).ToString() ?? "";
                        }
                    }

                    return "";
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback -= SkipSSLWarning;
            }
            return "";
            
        }

        /// <summary>
        /// True only when the input parses as a JSON object. Arrays, scalars and invalid text are
        /// written to Trace and give false, and a null argument throws inside the try and also
        /// yields false.
        /// </summary>
        public static bool ValidateJSON(object s)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject.Parse(s.ToString());
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// When a supported public key is configured and Util.VersionCompare returns true for the
        /// server version against Global.ZALROBEXUseSOAPHeaderVersion, the certificate is accepted
        /// only if its public key string equals that key, whatever the policy errors. Otherwise it
        /// is accepted only when there are no SSL policy errors.
        /// </summary>
        public static bool SkipSSLWarning(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
            System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (!string.IsNullOrEmpty(ServerSettings.SupportedPublicKey) && Util.VersionCompare(Global.AppState.ZALROBEXServerVersion, Global.ZALROBEXUseSOAPHeaderVersion))
            {
                return ServerSettings.SupportedPublicKey == (certificate?.GetPublicKeyString());
            }
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
