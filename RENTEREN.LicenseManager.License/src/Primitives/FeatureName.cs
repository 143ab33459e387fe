/*
 * Validated feature name: not null, 1 to 30 characters, only letters, digits and dots, so "Core.2"
 * passes and "Core-2" throws FormatException.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class FeatureName
    {
        public FeatureName(string featureName)
        {
            featureName.NotNull();
            featureName.Length.InclusiveBetween(1, 30);
            Value = featureName.MatchesPattern("^[0-9a-zA-Z.]+$");
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
