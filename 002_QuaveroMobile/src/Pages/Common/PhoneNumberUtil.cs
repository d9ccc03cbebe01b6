using System.Collections.Generic;
using Quavero.Res;

namespace Quavero.Mobile.Pages.Common
{
	/// <summary>
	/// The calling codes a phone number can be entered with, for the country-code pickers.
	/// </summary>
	public static class PhoneNumberUtil
	{
		/// <summary>
		/// Calling code (e.g. "+44") to region name (e.g. "United Kingdom").
		/// </summary>
		public static Dictionary<string, string> GetPhoneSupportedRegions()
		{
			return CountryDialingCodes.dialingCodes;
		}
	}
}
