using System.Linq;
using Quavero.Res;

namespace Quavero.API.Azure.Helpers
{
    /// <summary>
    /// Phone number rules for one country (dialing code and national digit count) or for one
    /// number. Separators (spaces, dashes, dots, brackets) are ignored throughout.
    /// </summary>
    public class PhoneNumber
    {
        private const int MaxE164Digits = 15;

        private readonly string _number;
        private readonly string _telephoneCode;
        private readonly int _digits;

        /// <summary>
        /// For formatting numbers of a country: telephoneCode with or without its "+", digits is
        /// the length of a national number without trunk prefix (e.g. "44" and 10).
        /// </summary>
        public PhoneNumber(string telephoneCode, int digits)
        {
            _telephoneCode = telephoneCode?.TrimStart('+');
            _digits = digits;
        }

        /// <summary>
        /// For checking one number, which should hold the given count of digits. No region rules
        /// are known here, so the number must carry its country code ("+44 7911 123456").
        /// </summary>
        public PhoneNumber(string number, string region, int digits)
        {
            _number = number;
            _digits = digits;
        }

        /// <summary>
        /// True when the number is "+" and digits (separators allowed), has the expected digit
        /// count, at most 15 digits (E.164), and starts with a known dialing code followed by at
        /// least 4 digits (the shortest national numbers).
        /// </summary>
        public bool IsValidNumber
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_number))
                    return false;

                var compact = Compact(_number);
                if (!compact.StartsWith("+"))
                    return false;

                var digits = compact.Substring(1);
                if (!digits.All(char.IsDigit) || digits.Length != _digits || digits.Length > MaxE164Digits)
                    return false;

                return CountryDialingCodes.dialingCodes.Keys.Any(code => compact.StartsWith(code) && compact.Length - code.Length >= 4);
            }
        }

        /// <summary>
        /// E164: a number already starting with "+" or "00" keeps its own country code; any other
        /// number is taken as national, its trunk prefix dropped (the last digits kept), and gets
        /// this country's code, e.g. "07911 123456" with "44"/10 gives "+447911123456". A blank
        /// number is returned as given.
        /// </summary>
        public string Format(string number, PhoneNumberFormat format)
        {
            if (string.IsNullOrWhiteSpace(number))
                return number;

            var compact = Compact(number);
            if (compact.StartsWith("+"))
                return compact;
            if (compact.StartsWith("00"))
                return "+" + compact.Substring(2);

            var national = compact.Length > _digits ? compact.Substring(compact.Length - _digits) : compact.TrimStart('0');
            return "+" + _telephoneCode + national;
        }

        private static string Compact(string number)
        {
            return new string(number.Where(c => c != ' ' && c != '-' && c != '.' && c != '(' && c != ')').ToArray());
        }
    }
}
