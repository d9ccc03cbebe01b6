// Stand-in for Xamarin.Auth.AuthenticatorCompletedEventArgs (Xamarin.Auth): no account means the user cancelled.
using System;

namespace Xamarin.Auth
{
	public class AuthenticatorCompletedEventArgs : EventArgs
	{
		public AuthenticatorCompletedEventArgs(Account account)
		{
			Account = account;
		}

		public bool IsAuthenticated => Account != null;

		public Account Account { get; }
	}
}
