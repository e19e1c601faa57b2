// Stand-in for Xamarin.Auth's AuthenticatorCompletedEventArgs: the outcome of a sign-in.
using System;

namespace Xamarin.Auth
{
    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public bool IsAuthenticated { get { return Account != null; } }

        public Account Account { get; private set; }
    }
}
