// Stand-in for Xamarin.Auth.Account (Xamarin.Auth): the properties (tokens) a sign-in returns.
using System.Collections.Generic;

namespace Xamarin.Auth
{
	public class Account
	{
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
	}
}
