namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines the volume of activation IDs for a license.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class LicenseVolume : ValueObject<int>
    {
        private static readonly int _maximumVolume = 100;
        /// <summary>
        /// A volume must be at least one, unlike LicenseAvailable, which allows zero.
        /// </summary>
        private static readonly int _minimumVolume = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseVolume"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public LicenseVolume(int value)
            : base(value)
        {
            // Accepts 1 to 100, both ends included.
            Validation.Validator.InclusiveBetween(
                        value,
                        _minimumVolume,
                        _maximumVolume,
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
        public static bool operator <(LicenseVolume left, LicenseVolume right)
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
        public static bool operator <=(LicenseVolume left, LicenseVolume right)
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
        public static bool operator >(LicenseVolume left, LicenseVolume right)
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
        public static bool operator >=(LicenseVolume left, LicenseVolume right)
        {
            return left.Value >= right.Value;
        }
    }
}
