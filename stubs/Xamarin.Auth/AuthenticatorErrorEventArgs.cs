// Stand-in for Xamarin.Auth.AuthenticatorErrorEventArgs (Xamarin.Auth).
using System;

namespace Xamarin.Auth
{
	public class AuthenticatorErrorEventArgs : EventArgs
	{
		public AuthenticatorErrorEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; }
	}
}
