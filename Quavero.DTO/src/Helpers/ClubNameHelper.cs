using System.Collections.Generic;

namespace Quavero.DTO.Helpers
{
    /// <summary>
    /// Joins the names with ", ". For example, ["A", "B"] gives "A, B". An empty sequence gives an
    /// empty string, and a null sequence throws.
    /// </summary>
    public static class ClubNameHelper
    {
        public static string Format(IEnumerable<string> names)
        {
            return string.Join(", ", names);
        }
    }
}
