// Stand-in for Xamarin.Essentials.Email (Xamarin.Essentials). There is no mail app here: composing an email records
// it in LastMessage, where a test or the host reads it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
	public static class Email
	{
		public static EmailMessage LastMessage { get; private set; }

		public static Task ComposeAsync(string subject, string body, params string[] to)
		{
			LastMessage = new EmailMessage { Subject = subject, Body = body, To = new List<string>(to ?? new string[0]) };
			return Task.CompletedTask;
		}
	}
}
