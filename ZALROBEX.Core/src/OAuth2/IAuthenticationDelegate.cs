namespace ZALROBEX.Core.OAuth2
{
	/// <summary>
	/// Interface that applications must implement to receive authentication results
	/// </summary>
	public interface IAuthenticationDelegate
	{
		/// <summary>
		/// Cancel has its own callback, separate from failure, which carries both a message and an
		/// exception.
		/// </summary>
		void OnAuthenticationCompleted(OAuthToken token);
		void OnAuthenticationFailed(string message, System.Exception exception);
		void OnAuthenticationCanceled();
	}
}
