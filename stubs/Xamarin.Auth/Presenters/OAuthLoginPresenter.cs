// Stand-in for Xamarin.Auth.Presenters.OAuthLoginPresenter (Xamarin.Auth): presents the sign-in; here it runs the
// stand-in sign-in of the authenticator (see OAuth2Authenticator.StandInAccount).
namespace Xamarin.Auth.Presenters
{
	public class OAuthLoginPresenter
	{
		public void Login(Authenticator authenticator)
		{
			authenticator.SignIn();
		}
	}
}
