using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RENTEREN.LicenseManager.Licensing.Validation
{
    /// <summary>
    /// Validates Values in a Fluent API.
    /// Used internally for validation of inputs on API calls.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// Whether value is contained in the list of items or not.
        /// </summary>
        /// <param name="value">The vale to be checked.</param>
        /// <param name="items">The list of items being checked.</param>
        /// <param name="message">The exception message in case of invalidated value.</param>
        /// <returns>The same value being validated or exception in case of invalid value.</returns>
        public static string Includes(this string value, string[] items, string message = "")
        {
            // Null checks come first so the comparisons below never dereference null.
            value.ThrowIfNull(aw.be.S());
            items.ThrowIfNull(aw.be.s());

            // Ordinal, case-sensitive equality; an empty items array always throws.
            if (!items.Any(b => value == b))
            {
                throw new ArgumentException(message);
            }

            return value;
        }

        /// <summary>
        /// Whether value is contained in the list of items or not.
        /// </summary>
        /// <param name="value">The vale to be checked.</param>
        /// <param name="items">The list of items being checked.</param>
        /// <param name="message">The exception message in case of invalidated value.</param>
        /// <returns>The same value being validated or exception in case of invalid value.</returns>
        public static string IncludesStartWith(this string value, string[] items, string message = "")
        {
            // Null checks come first so StartsWith is never called on null.
            value.ThrowIfNull(aw.be.S());
            items.ThrowIfNull(aw.be.s());

            // StartsWith here uses culture-sensitive comparison. An empty prefix in items matches
            // every value.
            if (!items.Any(b => value.StartsWith(b)))
            {
                throw new ArgumentException(message);
            }

            return value;
        }

        /// <summary>
        /// Validates whether value is between min and max numbers.
        /// </summary>
        /// <param name="value">The vale to be checked.</param>
        /// <param name="min">The min number</param>
        /// <param name="max">the max number</param>
        /// <param name="message">The exception message in case of invalidated value.</param>
        /// <returns>The same value being validated or exception in case of invalid value.</returns>
        public static int InclusiveBetween(this int value, int min, int max, string message = "")
        {
            // Both bounds are inclusive: with min 1 and max 10, the values 1 and 10 pass and 0 and
            // 11 throw.
            if (value.CompareTo(min) < 0)
            {
                throw new ArgumentOutOfRangeException(message);
            }

            if (value.CompareTo(max) > 0)
            {
                throw new ArgumentOutOfRangeException(message);
            }

            return value;
        }

        /// <summary>
        /// Validates whether value matches a given pattern
        /// </summary>
        /// <param name="value">the value to be checked.</param>
        /// <param name="pattern">the pattern used to check the value</param>
        /// <param name="message">The exception message in case of invalidated value.</param>
        /// <returns>The same value being validated or exception in case of invalid value.</returns>
        public static string MatchesPattern(this string value, string pattern, string message = "")
        {
            // Rejects null input and pattern before building the Regex, since the constructor and
            // IsMatch would throw with a less useful message.
            value.ThrowIfNull(aw.be.S());
            pattern.ThrowIfNull(aw.be.T());
            // A new compiled Regex is built on every call, so the compile cost is paid each time.
            var regex = new Regex(pattern, RegexOptions.Compiled);

            // IsMatch is unanchored, so the pattern must carry ^ and $ to require a full match.
            if (!regex.IsMatch(value))
            {
                throw new FormatException(message);
            }

            return value;
        }

        /// <summary>
        /// Throws ArgumentNullException whether value is null or continue execution
        /// </summary>
        /// <typeparam name="T">The type of value being checked.</typeparam>
        /// <param name="value">The value being evaluated.</param>
        /// <param name="message">The exception message in case of invalidated value</param>
        /// <returns>The same value being evaluated</returns>
        public static T ThrowIfNull<T>(this T value, string message = "") where T : class
        {
            // The class constraint lets this serve as a fluent guard for any reference type; the
            // value is returned unchanged so calls can chain.
            if (value is null)
            {
                throw new ArgumentNullException(message);
            }

            return value;
        }
    }
}
