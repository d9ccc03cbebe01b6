// Stand-in for Xamarin.Essentials.SmsMessage (Xamarin.Essentials).
using System.Collections.Generic;

namespace Xamarin.Essentials
{
	public class SmsMessage
	{
		public string Body { get; set; }

		public List<string> Recipients { get; set; } = new List<string>();
	}
}
