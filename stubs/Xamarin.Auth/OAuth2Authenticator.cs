// Stand-in for Xamarin.Auth.OAuth2Authenticator (Xamarin.Auth). Google sign-in (the provider's sign-in page and
// its token endpoint) is an outside service and is not rebuilt: the user's side of it is the public static
// StandInAccount, which a test or the host sets beforehand. Presenting the sign-in completes with that account,
// or as cancelled (Completed without an account) when none is set, or with Error when cancelling is not allowed.
// A token request answers from that account when its refresh_token matches, and fails otherwise.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
	public class OAuth2Authenticator : Authenticator
	{
		// The account the provider signs the user in as; null: the user does not sign in.
		public static Account StandInAccount { get; set; }

		public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
			Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false)
		{
		}

		internal override void SignIn()
		{
			var account = StandInAccount;
			if (account != null)
				OnSucceeded(account);
			else if (AllowCancel)
				OnCancelled();
			else
				OnError("The user did not sign in.");
		}

		public Task<IDictionary<string, string>> RequestAccessTokenAsync(IDictionary<string, string> queryValues)
		{
			var account = StandInAccount;
			if (account == null
				|| !queryValues.TryGetValue("refresh_token", out var refreshToken)
				|| !account.Properties.TryGetValue("refresh_token", out var accountRefreshToken)
				|| refreshToken != accountRefreshToken)
			{
				return Task.FromException<IDictionary<string, string>>(new Exception("invalid_grant"));
			}

			IDictionary<string, string> response = new Dictionary<string, string>(account.Properties);
			return Task.FromResult(response);
		}
	}
}
