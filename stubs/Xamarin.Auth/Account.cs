// Stand-in for Xamarin.Auth's Account: the properties (tokens) a sign-in returned.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}
