/*
 * Count of available licenses, accepted only from 0 to 1000 inclusive; -1 or 1001 throws
 * ArgumentOutOfRangeException.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class LicenseAvailable
    {
        public LicenseAvailable(int available)
        {
            Value = available.InclusiveBetween(0, 1000);
        }

        public int Value { get; }
    }
}
