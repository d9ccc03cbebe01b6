// Stand-in for Xamarin.Auth.Authenticator (Xamarin.Auth): the sign-in's events.
using System;

namespace Xamarin.Auth
{
	public abstract class Authenticator
	{
		public bool AllowCancel { get; set; }

		public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

		public event EventHandler<AuthenticatorErrorEventArgs> Error;

		// Called by the presenter in place of the sign-in page.
		internal abstract void SignIn();

		protected void OnSucceeded(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));

		protected void OnCancelled() => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));

		protected void OnError(string message) => Error?.Invoke(this, new AuthenticatorErrorEventArgs(message));
	}
}
