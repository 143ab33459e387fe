using System;
using System.Text.RegularExpressions;

namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines a unique host ID for a host.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class HostID : ValueObject<string>
    {
        /// <summary>
        /// The length check below runs before this pattern is applied; any value not exactly 16
        /// characters long fails without using the pattern.
        /// </summary>
        private static readonly string _pattern = Strings.HostIDPattern;
        private static readonly int _hostIDLength = 16;

        /// <summary>
        /// Initializes a new <see cref="HostID"/> class.
        /// </summary>
        /// <param name="value">
        /// The host ID value.
        /// </param>
        /// <remarks>
        /// Use the <see cref="Parse"/> method to test whether the given value is valid.
        /// </remarks>
        public HostID(string value)
            : base(value)
        {
            // Throws for null, a wrong length or a pattern mismatch, so every HostID instance
            // holds a checked value.
            if (!Parse(value))
            {
                throw new ArgumentException(nameof(value));
            }
        }

        /// <summary>
        /// Determines if the given value is a valid host ID.
        /// </summary>
        /// <param name="value">
        /// The value to test.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the value is valid; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool Parse(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length != _hostIDLength)
            {
                return false;
            }

            var regex = new Regex(_pattern, RegexOptions.Compiled);

            return regex.IsMatch(value);
        }
    }
}
