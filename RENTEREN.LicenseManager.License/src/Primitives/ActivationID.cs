/*
 * Holds an activation key after checking its shape, keeping it in a SecureString along with a
 * masked copy for display. The plain value can be read through Value only once, and that read
 * clears and disposes the secure copy. Clone reads the key without consuming it, so it has to be
 * called before Value if another copy is needed. Equality and hashing use the hash of the original
 * string, computed once in the constructor.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    public sealed class ActivationID
    {
        readonly int _hashCode;

        readonly string _maskedID;

        readonly SecureString _activationID = new SecureString();

        bool _isConsumed;

        public ActivationID(string activationID)
        {
            activationID.NotNull();
            // The length must be exactly 23: three characters plus four groups of a dash and four
            // characters (3 + 4 × 5).
            activationID.Length.InclusiveBetween("XXX-XXXX-XXXX-XXXX-XXXX".Length, "XXX-XXXX-XXXX-XXXX-XXXX".Length);
            activationID.MatchesPattern("^[a-zA-Z0-9]{3}(\\-[a-zA-Z0-9]{4}){4}$");
            _maskedID = ToMask(activationID);
            foreach (var c in activationID)
            {
                _activationID.AppendChar(c);
            }

            _hashCode = activationID.GetHashCode();
        }

        public string Value
        {
            get
            {
                // A second read throws, because the secure copy is cleared and disposed below.
                if (_isConsumed)
                    throw new InvalidOperationException(nameof(Value));

                _isConsumed = true;
                var pointer = Marshal.SecureStringToGlobalAllocUnicode(_activationID);
                var value = Marshal.PtrToStringUni(pointer);
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                _activationID.Clear();
                _activationID.Dispose();

                return value;
            }
        }

        public ActivationID Clone()
        {
            if (_isConsumed)
                throw new InvalidOperationException(nameof(Clone));

            var pointer = Marshal.SecureStringToGlobalAllocUnicode(_activationID);
            var value = Marshal.PtrToStringUni(pointer);
            Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            return new ActivationID(value);
        }

        public override bool Equals(object obj)
        {
            bool result = false;

            if (this == obj)
            {
                result = true;
            }
            else
            {
                var other = obj as ActivationID;
                if (other != null)
                    result = other._hashCode == _hashCode;
                else
                    result = base.Equals(obj);
            }

            return result;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        public override string ToString() => _maskedID;

        static string ToMask(string activationID)
        {
            var split = activationID.Split('-');
            // Keeps the last two groups, so "AB1-CD23-EF45-GH67-IJ89" becomes
            // "XXX-XXXX-XXXX-GH67-IJ89".
            return "XXX-XXXX-XXXX-" + split.ElementAt(3) + "-" + split.ElementAt(4);
        }
    }
}
