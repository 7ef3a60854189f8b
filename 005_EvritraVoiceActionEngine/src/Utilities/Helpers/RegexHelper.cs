using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Evritra.Voice.Utilities.Helpers
{
    public static class RegexHelper
    {
        /// <summary>
        /// Builds a named group that matches any one of the given texts literally, in the order
        /// given: ["Light Blue", "Blue"] with "colors" gives "(?&lt;colors&gt;Light\ Blue|Blue)".
        /// </summary>
        public static string CreateMatchGroupPattern(List<string> alternatives, string groupName)
        {
            return $"(?<{groupName}>{string.Join("|", alternatives.Select(Regex.Escape))})";
        }
    }
}
