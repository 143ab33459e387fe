/*
 * License volume, accepted only from 0 to 1000 inclusive; anything else throws.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class LicenseVolume
    {
        public LicenseVolume(int volume)
        {
            Value = volume.InclusiveBetween(0, 1000);
        }

        public int Value { get; }
    }
}
