/*
 * Validated feature version of one or two digits, so "1" and "12" pass, "123" throws
 * ArgumentOutOfRangeException and "1a" throws FormatException.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class FeatureVersion
    {
        public FeatureVersion(string featureVersion)
        {
            featureVersion.NotNull();
            featureVersion.Length.InclusiveBetween(1, 2);
            Value = featureVersion.MatchesPattern("^[0-9]+$");
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
