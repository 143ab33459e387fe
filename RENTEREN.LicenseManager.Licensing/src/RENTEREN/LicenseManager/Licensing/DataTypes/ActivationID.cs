using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines a unique activation ID for an activation ID.
    /// </summary>
    public sealed class ActivationID
    {
        /// <summary>
        /// Holds the ID only in DPAPI-protected form for the current Windows user, so the plain
        /// text is not kept in memory after construction.
        /// </summary>
        private readonly byte[] protectedValue;
        private readonly int hashCode;
        private readonly string formattedValue;
        private bool TemporaryValueCreated;

        /// <summary>
        /// Initializes a new <see cref="ActivationID"/> class.
        /// </summary>
        /// <param name="value">
        /// The activation ID value.
        /// </param>
        /// <remarks>
        /// Use the <see cref="Parse"/> method to test whether the given value is valid.
        /// </remarks>
        public ActivationID(string value)
        {
            if (!Parse(value))
            {
                throw new ArgumentException(nameof(value));
            }

            // Equality and hashing use only this hash of the plain text, taken before protection,
            // so two instances compare equal without unprotecting either one.
            this.hashCode = value.GetHashCode();
            this.formattedValue = Format(value);
            // Protection happens after Parse has passed, so only 23-character values matching the
            // pattern are ever stored.
            this.protectedValue = ProtectedData.Protect(Encoding.ASCII.GetBytes(value), null, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Gets the length of a valid activation ID.
        /// </summary>
        public const int ActivationIDLength = 23;

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get
            {
                // The plain value can be read once per instance; a second read or a later Clone
                // throws, so callers that need it again must Clone first.
                if (this.TemporaryValueCreated)
                {
                    throw new InvalidOperationException(Strings.ActivationIDTemporaryValueError);
                }

                this.TemporaryValueCreated = true;

                var returnValue = Encoding.ASCII.GetString(ProtectedData.Unprotect(this.protectedValue, null, DataProtectionScope.CurrentUser));

                // Zeroes the protected bytes after the one permitted read, so this instance cannot
                // yield the value again.
                Array.Clear(this.protectedValue, 0, this.protectedValue.Length);

                return returnValue;
            }
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="value1"> The first value. </param>
        /// <param name="value2"> The second value. </param>
        /// <returns> The result of the operator.</returns>
        public static bool operator !=(ActivationID value1, ActivationID value2)
        {
            // Compares hash codes only, so two different IDs with colliding hashes count as equal;
            // two nulls are equal and null against an instance is not.
            return value1?.hashCode != value2?.hashCode;
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="value1"> The first value. </param>
        /// <param name="value2"> The second value. </param>
        /// <returns> The result of the operator.</returns>
        public static bool operator ==(ActivationID value1, ActivationID value2)
        {
            return value1?.hashCode == value2?.hashCode;
        }

        /// <summary>
        /// Determines if the given value is a valid activation ID.
        /// </summary>
        /// <param name="value">
        /// The value to test.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the value is valid; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool Parse(string value)
        {
            // Null, empty and wrong-length values are rejected here, before the pattern is
            // applied.
            if (string.IsNullOrEmpty(value) || value.Length != ActivationIDLength)
            {
                return false;
            }

            var regex = new Regex(Strings.ActivationIDPattern, RegexOptions.Compiled);

            return regex.IsMatch(value);
        }

        /// <summary>
        /// Returns a deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        public ActivationID Clone()
        {
            // Clone must run before Value is read on this instance, because the read clears the
            // protected bytes.
            if (this.TemporaryValueCreated)
            {
                throw new InvalidOperationException(Strings.ActivationIDTemporaryValueError);
            }

            return new ActivationID(Encoding.ASCII.GetString(ProtectedData.Unprotect(this.protectedValue, null, DataProtectionScope.CurrentUser)));
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var value = false;

            if (obj is ActivationID other)
            {
                value = this.hashCode == other.hashCode;
            }

            return value;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return this.hashCode;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.formattedValue;
        }

        private static string Format(string activationID)
        {
            // Needs at least five hyphen-separated groups; with fewer, ElementAt throws. For
            // "a-b-c-d-e" the result is the prefix, then "d", the hyphen string and "e".
            var parts = activationID.Split('-').Skip(3).Take(2);

            return Strings.ActivationIDLinePrefix + parts.ElementAt(0) + Strings.ActivationIDHyphen + parts.ElementAt(1);
        }
    }
}
