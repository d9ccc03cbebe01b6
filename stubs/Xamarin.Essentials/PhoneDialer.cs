// Stand-in for Xamarin.Essentials.PhoneDialer (Xamarin.Essentials). There is no phone here: opening the dialer
// records the number in LastNumber, where a test or the host reads it.
using System;

namespace Xamarin.Essentials
{
	public static class PhoneDialer
	{
		public static string LastNumber { get; private set; }

		public static void Open(string number)
		{
			if (string.IsNullOrWhiteSpace(number))
				throw new ArgumentNullException(nameof(number));

			LastNumber = number;
		}
	}
}
