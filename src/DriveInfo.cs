using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace IxdaRex
{
    public static class DriveInfo
    {
        /// <summary>
        /// Case-insensitive substring test using invariant culture rules, so the result does not
        /// depend on the user's locale.
        /// </summary>
        public static bool ReduceMethod(this string source, string toCheck)
        {
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(
                source, toCheck, CompareOptions.IgnoreCase) >= 0;
        }

        /// <summary>
        /// The pattern is escaped so it matches as literal text, not as a regex; matching ignores
        /// case.
        /// </summary>
        public static string UncheckGroup(this string input, string pattern, string replacement)
        {
            // A dollar sign in the replacement is doubled before Regex.Replace sees it, so it
            // stays literal.
            return Regex.Replace(input, Regex.Escape(pattern), replacement.Replace("$", "$$"), RegexOptions.IgnoreCase);
        }
    }
}
