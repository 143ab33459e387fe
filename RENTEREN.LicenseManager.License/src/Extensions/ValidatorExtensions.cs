/*
 * Guard helpers that check a value and return it unchanged, so a check can be chained or assigned
 * in one expression; each one throws on failure.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RENTEREN.LicenseManager.License.Extensions
{
    internal static class ValidatorExtensions
    {
        /// <summary>
        /// Both ends are allowed: with min and max both 23, only 23 passes, and anything below or
        /// above throws.
        /// </summary>
        public static T InclusiveBetween<T>(this T value, T min, T max) where T : IComparable
        {
            if (value.CompareTo(min) < 0)
                throw new ArgumentOutOfRangeException(nameof(value));
            if (value.CompareTo(max) > 0)
                throw new ArgumentOutOfRangeException(nameof(value));

            return value;
        }

        public static string MatchesPattern(this string value, string pattern)
        {
            // A new compiled Regex is built on every call.
            var regex = new Regex(pattern, RegexOptions.Compiled);
            if (!regex.IsMatch(value))
                throw new FormatException(nameof(value));

            return value;
        }

        public static string NotEmpty(this string value)
        {
            if (!value.Any())
                throw new ArgumentOutOfRangeException(nameof(value));

            return value;
        }

        public static T NotNull<T>(this T value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));

            return value;
        }
    }
}
