// Stand-in for Xamarin.Essentials.Sms (Xamarin.Essentials). There is no phone here: composing a message records it
// in LastMessage, where a test or the host reads it.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
	public static class Sms
	{
		public static SmsMessage LastMessage { get; private set; }

		public static Task ComposeAsync(SmsMessage message)
		{
			LastMessage = message;
			return Task.CompletedTask;
		}
	}
}
