namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines the version for a license.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class LicenseVersion : ValueObject<int>
    {
        private static readonly int _maximumVersion = 99;
        /// <summary>
        /// Versions below 4 are rejected.
        /// </summary>
        private static readonly int _minimumVersion = 4;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseVersion"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public LicenseVersion(int value)
            : base(value)
        {
            // Accepts 4 to 99, both ends included; the last argument passes a message string where
            // the other types pass the parameter name.
            Validation.Validator.InclusiveBetween(
                        value,
                        _minimumVersion,
                        _maximumVersion,
                        Strings.LicenseVersionArgumentOutOfRange);
        }

        /// <summary>
        /// Implements the operator <![CDATA[<]]>.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if value is less than value2, otherwise <see langword="false"/>.
        /// </returns>
        public static bool operator <(LicenseVersion left, LicenseVersion right)
        {
            // A null operand throws NullReferenceException in all four comparison operators.
            return left.Value < right.Value;
        }

        /// <summary>
        /// Implements the operator <![CDATA[<=]]>.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if value is less than or equal to value2, otherwise <see langword="false"/>.
        /// </returns>
        public static bool operator <=(LicenseVersion left, LicenseVersion right)
        {
            return left.Value <= right.Value;
        }

        /// <summary>
        /// Implements the operator >.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if value is greater than value2, otherwise <see langword="false"/>.
        /// </returns>
        public static bool operator >(LicenseVersion left, LicenseVersion right)
        {
            return left.Value > right.Value;
        }

        /// <summary>
        /// Implements the operator >=.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if value is greater than or equal to value2, otherwise <see langword="false"/>.
        /// </returns>
        public static bool operator >=(LicenseVersion left, LicenseVersion right)
        {
            return left.Value >= right.Value;
        }
    }
}
