// Stand-in for Xamarin.Auth's OAuth2Authenticator (sign-in through an outside identity provider):
// sign-in is not rebuilt here, so the authenticator reports through its Error event that it is
// not available, and a cancel ends the flow unauthenticated.
using System;

namespace Xamarin.Auth
{
    public delegate System.Threading.Tasks.Task<string> GetUsernameAsyncFunc(System.Collections.Generic.IDictionary<string, string> accountProperties);

    public class OAuth2Authenticator
    {
        const string NotAvailableMessage = "Sign-in through an identity provider is not available here.";

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync, bool isUsingNativeUI)
        {
        }

        public bool AllowCancel { get; set; }

        public bool ClearCookiesBeforeLogin { get; set; }

        public bool ShowErrors { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        /// <summary>
        /// No provider page can be reached, so any page load reports that sign-in is not
        /// available.
        /// </summary>
        public void OnPageLoading(Uri url)
        {
            ReportNotAvailable();
        }

        /// <summary>
        /// The browser intent a provider's page would open in; here it only reports that sign-in
        /// is not available.
        /// </summary>
        public Android.Content.Intent GetUI(Android.Content.Context context)
        {
            ReportNotAvailable();
            return new Android.Content.Intent(Android.Content.Intent.ActionView);
        }

        public void OnCancelled()
        {
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));
        }

        void ReportNotAvailable()
        {
            Error?.Invoke(this, new AuthenticatorErrorEventArgs(NotAvailableMessage, new NotSupportedException(NotAvailableMessage)));
        }
    }
}
