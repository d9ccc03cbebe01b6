using System.Collections.Generic;
using System.Linq;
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

		/// <summary>
		/// The number split into the longest calling code it starts with (its index in callingCodes, -1 for none) and
		/// the rest.
		/// </summary>
		public static (int CodeIndex, string WithoutCode) SplitCallingCode(string phoneNumber, List<string> callingCodes)
		{
			var code = callingCodes.Where(x => phoneNumber.StartsWith(x)).OrderByDescending(x => x.Length).FirstOrDefault();
			return code == null ? (-1, phoneNumber) : (callingCodes.IndexOf(code), phoneNumber.Substring(code.Length));
		}
	}
}
