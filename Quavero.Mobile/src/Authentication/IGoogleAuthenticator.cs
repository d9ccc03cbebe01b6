using System.Threading.Tasks;

namespace Quavero.Mobile.Authentication
{
	public interface IGoogleAuthenticator
	{
		Task<GoogleAuthenticationResult> Authenticate();

		/// <summary>
		/// The implementation returns null when the refresh request throws.
		/// </summary>
		Task<GoogleAuthenticationResult> RefreshToken(string refreshToken);
	}
}
