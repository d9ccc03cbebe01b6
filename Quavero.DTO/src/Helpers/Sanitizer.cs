/*
 * Text transforms for URLs: spaces become hyphens and existing hyphens become underscores, and the
 * reverse does the opposite. Null or empty input gives an empty string.
 */
using System;

namespace Quavero.DTO.Helpers
{
    public class Sanitizer
    {
        public static string SanitizeUrl(string url)
        {
            return SanitizeText(url);
        }

        public static string SanitizeText(string text)
        {
            // Hyphens are replaced first, so "a-b c" becomes "a_b-c".
            return !String.IsNullOrEmpty(text) ? text.Replace("-", "_").Replace(" ", "-") : String.Empty;
        }

        public static string UnsanitizeText(string text)
        {
            // "a_b-c" returns "a-b c". Any underscore in the input also becomes a hyphen.
            return !String.IsNullOrEmpty(text) ? text.Replace("-", " ").Replace("_", "-") : String.Empty;
        }

        public static string EscapeDataString(string text)
        {
            return !String.IsNullOrEmpty(text) ? Uri.EscapeDataString(text) : String.Empty;
        }
    }
}
