using Xamarin.Auth;

namespace Quavero.Mobile.Authentication {
	/// <summary>
	/// Single static slot, shared app-wide, holding the authenticator of the latest sign-in. Each
	/// call to Authenticate replaces it.
	/// </summary>
	public class AuthenticationState 
	{
		#region Fields

		public static OAuth2Authenticator Authenticator;

		#endregion
	}
}
