using System;
using System.Linq;
using Plugin.Connectivity;

using Quavero.Res;

namespace Quavero.Mobile
{
    public static class StringExtensions
    {
        #region Validation Helpers

        public static bool IsNullOrEmpty(this string input)
        {
            return string.IsNullOrEmpty(input);
        }
        #endregion

        #region String to Enum Methods

        /// <summary>
        /// Parsing ignores case. Empty or unknown names give defaultValue. Numeric text parses even
        /// when no member has that value.
        /// </summary>
        public static T ToEnum<T>(this string value, T defaultValue) where T : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            if (!System.Enum.TryParse(value, true, out T result))
            {
                return defaultValue;
            }

            return result;
        }

        #endregion

        public static string GetFirstName(this string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName)) return null;

            // Splits only on single spaces, so "Ann  Lee " gives "Ann". Whitespace-only input
            // gives null.
            return fullName.Trim().Split(' ')?.FirstOrDefault();
        }
    }
}
