/*
 * Validated license name of 1 to 80 letters, digits, spaces and parentheses, so "Pro (Annual)"
 * passes but "Pro-Annual" throws.
 */
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class LicenseName
    {
        public LicenseName(string licenseName)
        {
            licenseName.NotNull();
            licenseName.Length.InclusiveBetween(1, 80);
            Value = licenseName.MatchesPattern("^[0-9a-zA-Z ()]+$");
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
