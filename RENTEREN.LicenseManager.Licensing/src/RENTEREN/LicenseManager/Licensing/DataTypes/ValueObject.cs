using System.Diagnostics;

namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// A class used to model a value object.
    /// </summary>
    /// <typeparam name="T">
    /// The data type for the value object.
    /// </typeparam>
    public abstract class ValueObject<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueObject{T}"/> class.
        /// </summary>
        /// <param name="value">
        /// The value to wrap.
        /// </param>
        protected ValueObject(T value)
        {
            // The base class does no validation; each derived constructor validates after this
            // assignment has already happened.
            this.value = value;
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="value1">
        /// The first value.
        /// </param>
        /// <param name="value2">
        /// The second value.
        /// </param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(ValueObject<T> value1, ValueObject<T> value2)
        {
            return NotEqualOperator(value1, value2);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="value1">
        /// The first value.
        /// </param>
        /// <param name="value2">
        /// The second value.
        /// </param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(ValueObject<T> value1, ValueObject<T> value2)
        {
            return EqualOperator(value1, value2);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public T Value => this.value;

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            bool value;

            // Exact runtime type must match, so a FeatureName and a PartNumber holding the same
            // string are not equal.
            if ((obj == null) || (obj.GetType() != GetType()))
            {
                value = false;
            }
            else
            {
                var objectValue = obj as ValueObject<T>;

                if (objectValue is null)
                {
                    value = false;
                }
                else
                {
                    // Throws NullReferenceException if this instance wraps a null value, because
                    // the call is made on Value.
                    value = Value.Equals(objectValue.Value);
                }
            }

            return value;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Must stay consistent with Equals, which compares Value, so equal objects produce
            // equal hashes.
            return Value.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Implements the equal operator.
        /// </summary>
        /// <param name="left">
        /// The left value.
        /// </param>
        /// <param name="right">
        /// The right value.
        /// </param>
        /// <returns>
        /// The result of the comparison.
        /// </returns>
        protected static bool EqualOperator(ValueObject<T> left, ValueObject<T> right)
        {
            bool value;

            // Exactly one side null means not equal; when both are null, ReferenceEquals returns
            // true before left.Equals is reached.
            if ((left is null) != (right is null))
            {
                value = false;
            }
            else
            {
                value = ReferenceEquals(left, right) || left.Equals(right);
            }

            return value;
        }

        /// <summary>
        /// Implements the not equals operator.
        /// </summary>
        /// <param name="left">
        /// The left value.
        /// </param>
        /// <param name="right">
        /// The right value.
        /// </param>
        /// <returns>
        /// The result of the comparison.
        /// </returns>
        protected static bool NotEqualOperator(ValueObject<T> left, ValueObject<T> right)
        {
            return !EqualOperator(left, right);
        }
    }
}
