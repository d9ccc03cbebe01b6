using System;
using System.Collections.Generic;
using System.Linq;

namespace Quavero.Mobile
{
    /// <summary>
    /// Extension methods for the <see cref="Uri"/> class.
    /// </summary>
    public static class UriExtensions
    {
        /// <summary>
        /// Gets an appropriately formatted dictionary of query string parameter names and values.
        /// </summary>
        /// <returns>The query string dictionary.</returns>
        /// <param name="uri">The target URI.</param>

        public static Dictionary<string, string> QueryParameters(this Uri uri)
        {
            if (uri == null)
            {
                return new Dictionary<string, string>();
            }

            if (uri.Query.Length == 0)
            {
                return new Dictionary<string, string>();
            }

            // Splits pairs on & or ;. "a=b=c" maps a to "b=c", and "flag" maps flag to "". Nothing
            // is URL-decoded, and a repeated name throws.
            return uri.Query.TrimStart('?')
                  .Split(new[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
                  .Select(kvp => kvp.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries))
                  .ToDictionary(kvp => kvp[0], kvp => kvp.Length > 2 ? string.Join("=", kvp, 1, kvp.Length - 1) : (kvp.Length > 1 ? kvp[1] : ""));
        }
    }
}
