// Stand-in for the identity provider's sign-in page that Xamarin.Auth shows: a screen built in code with the
// user name and password fields and a Sign in button, which hands the account to its OAuth2Authenticator.
using Android.App;
using Android.OS;
using Android.Widget;

namespace Xamarin.Auth
{
    [Activity(Label = "Sign in")]
    public class SignInActivity : Activity
    {
        /// <summary>The authenticator whose GetUI opened this page.</summary>
        internal static OAuth2Authenticator Authenticator;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            OAuth2Authenticator authenticator = Authenticator;
            var userName = new EditText(this) { Id = Platform.GetResourceId("Id", "userName"), Hint = "User name" };
            var password = new EditText(this) { Id = Platform.GetResourceId("Id", "password"), Hint = "Password", IsPassword = true };
            var signIn = new Button(this) { Id = Platform.GetResourceId("Id", "signIn"), Text = "Sign in" };
            // The page closes once the provider has answered, whatever the answer.
            signIn.Click += (s, e) =>
            {
                Finish();
                authenticator.SignIn(userName.Text, password.Text);
            };
            var page = new LinearLayout(this) { Orientation = Orientation.Vertical };
            page.AddView(userName);
            page.AddView(password);
            page.AddView(signIn);
            SetContentView(page);
        }
    }
}
