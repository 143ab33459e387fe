/*
 * Validated license tier that may be empty: an empty string skips the checks, and otherwise it
 * must be 1 to 20 letters, so "Gold" passes and "Gold2" throws.
 */
using System.Linq;
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class LicenseTier
    {
        public LicenseTier(string tier)
        {

            tier.NotNull();
            if (tier.Any())
            {
                tier.Length.InclusiveBetween(1, 20);
                tier.MatchesPattern("^[a-zA-Z]+$");
            }

            Value = tier;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
