namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines the number of available activation IDs for a license.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class LicenseAvailable : ValueObject<int>
    {
        /// <summary>
        /// Zero is allowed here, unlike LicenseVolume, whose minimum is 1.
        /// </summary>
        private static readonly int _maximumAvailable = 100;
        private static readonly int _minimumAvailable = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseAvailable"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public LicenseAvailable(int value)
            : base(value)
        {
            // Accepts 0 to 100, both ends included.
            Validation.Validator.InclusiveBetween(
                        value,
                        _minimumAvailable,
                        _maximumAvailable,
                        nameof(value));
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
        public static bool operator <(LicenseAvailable left, LicenseAvailable right)
        {
            // A null operand throws NullReferenceException in all four comparison operators,
            // because none of them checks for null.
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
        public static bool operator <=(LicenseAvailable left, LicenseAvailable right)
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
        public static bool operator >(LicenseAvailable left, LicenseAvailable right)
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
        public static bool operator >=(LicenseAvailable left, LicenseAvailable right)
        {
            return left.Value >= right.Value;
        }
    }
}
