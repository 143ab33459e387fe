/*
 * Wraps identity bytes after a null check only; the given array itself is kept.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class IdentityData
    {
        public IdentityData(byte[] identity)
        {
            Value = identity.NotNull();
        }

        public byte[] Value { get; }
    }
}
