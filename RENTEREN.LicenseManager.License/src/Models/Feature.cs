/*
 * Immutable description of one licensed feature, built from validated primitives whose own
 * constructors have already checked their values. The constructor keeps the ActivationID object
 * itself, but only the plain strings of the name and version. A feature counts as permanent
 * exactly when it has no expiration date.
 */
using System;
using RENTEREN.LicenseManager.License.Extensions;
using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Models
{
    internal sealed class Feature : IFeature
    {
        public Feature(
            ActivationID id,
            FeatureName name,
            FeatureVersion version,
            bool isReturnable,
            DateTime startDate,
            DateTime? expiration,
            bool isActivated)
        {
            ActivationID = id.NotNull();
            Name = name.NotNull().Value;
            Version = version.NotNull().Value;
            IsPermanent = expiration is null;
            IsReturnable = isReturnable;
            StartDate = startDate.NotNull();
            Expiration = expiration;
            IsActivated = isActivated;
        }

        public ActivationID ActivationID { get; }

        public DateTime? Expiration { get; }

        public bool IsActivated { get; }

        public bool IsPermanent { get; }

        public bool IsReturnable { get; }

        public string Name { get; }

        public DateTime StartDate { get; }

        public string Version { get; }
    }
}
