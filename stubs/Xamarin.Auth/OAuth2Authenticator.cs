// Stand-in for Xamarin.Auth's OAuth2Authenticator (sign-in through an outside identity provider): its UI is the
// stand-in sign-in page (SignInActivity), which sends the typed account with the client's id and secret to the
// provider's token address; the token reply completes the sign-in, a refusal raises Error, and a cancel ends the
// flow unauthenticated.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    public delegate System.Threading.Tasks.Task<string> GetUsernameAsyncFunc(System.Collections.Generic.IDictionary<string, string> accountProperties);

    public class OAuth2Authenticator
    {
        const string NotAvailableMessage = "Sign-in through an identity provider is not available here.";

        readonly string clientId, clientSecret;
        readonly Uri accessTokenUrl;

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync, bool isUsingNativeUI)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.accessTokenUrl = accessTokenUrl;
        }

        public bool AllowCancel { get; set; }

        public bool ClearCookiesBeforeLogin { get; set; }

        public bool ShowErrors { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        /// <summary>
        /// The sign-in page asks for the token itself and opens no provider page, so a redirect
        /// coming back is not expected: it reports that this way of signing in is not available.
        /// </summary>
        public void OnPageLoading(Uri url)
        {
            Error?.Invoke(this, new AuthenticatorErrorEventArgs(NotAvailableMessage, new NotSupportedException(NotAvailableMessage)));
        }

        /// <summary>
        /// The intent of the stand-in sign-in page for this authenticator.
        /// </summary>
        public Android.Content.Intent GetUI(Android.Content.Context context)
        {
            SignInActivity.Authenticator = this;
            return new Android.Content.Intent(context, typeof(SignInActivity));
        }

        public void OnCancelled()
        {
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));
        }

        /// <summary>
        /// Asks the token address for a token for this account (the password grant); the reply's
        /// values become the account's properties.
        /// </summary>
        internal void SignIn(string userName, string password)
        {
            Dictionary<string, string> reply;
            HttpResponseMessage response;
            try
            {
                using (var client = new HttpClient())
                {
                    response = client.PostAsync(accessTokenUrl, new FormUrlEncodedContent(new Dictionary<string, string> {
                        { "grant_type", "password" }, { "username", userName }, { "password", password },
                        { "client_id", clientId }, { "client_secret", clientSecret } })).Result;
                    reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content.ReadAsStringAsync().Result) ?? new Dictionary<string, string>();
                }
            }
            catch (Exception e)
            {
                Error?.Invoke(this, new AuthenticatorErrorEventArgs(e.GetBaseException().Message, e));
                return;
            }
            if (!response.IsSuccessStatusCode || !reply.ContainsKey("access_token"))
            {
                string message;
                reply.TryGetValue("error_description", out message);
                Error?.Invoke(this, new AuthenticatorErrorEventArgs(message ?? response.ReasonPhrase, new HttpRequestException(response.ReasonPhrase)));
                return;
            }
            var account = new Account();
            foreach (var value in reply) { account.Properties[value.Key] = value.Value; }
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        }
    }
}
