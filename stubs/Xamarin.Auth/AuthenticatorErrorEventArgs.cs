// Stand-in for Xamarin.Auth's AuthenticatorErrorEventArgs: why a sign-in failed.
using System;

namespace Xamarin.Auth
{
    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }
    }
}
