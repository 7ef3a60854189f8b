using System;

namespace Evritra.Voice.Utilities.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// True when s contains value, ignoring case; false when either is null.
        /// </summary>
        public static bool ContainsIgnoreCase(this string s, string value)
        {
            return s != null && value != null && s.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
