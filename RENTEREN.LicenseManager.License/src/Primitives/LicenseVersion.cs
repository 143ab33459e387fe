/*
 * Validated license version of one or two digits, so "7" passes, "100" throws
 * ArgumentOutOfRangeException for its length and "v1" throws FormatException.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class LicenseVersion
    {
        public LicenseVersion(string licenseVersion)
        {
            licenseVersion.NotNull();
            licenseVersion.Length.InclusiveBetween(1, 2);
            Value = licenseVersion.MatchesPattern("^[0-9]+$");
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
