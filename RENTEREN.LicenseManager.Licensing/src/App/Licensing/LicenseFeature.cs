using System.Diagnostics;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

/// <summary>
/// The local namespace.
/// </summary>
namespace App.Licensing
{
    /// <summary>
    /// Internal class that defines a representation of a feature.
    /// </summary>
    internal sealed class LicenseFeature : IFeature
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isActivated;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FeatureName name;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseFeature"/> class.
        /// </summary>
        /// <param name="feature">
        /// The feature.
        /// </param>
        /// <param name="getData">
        /// Whether or not to evaluate the activation state of the feature.
        /// </param>
        public LicenseFeature(VelriVia.IFeature feature, bool getData)
        {
            Validator.ThrowIfNull(feature, nameof(feature));

            this.name = new FeatureName(feature.Name);
            // The name is created first, so an invalid feature name throws before the activation
            // state is checked.
            this.isActivated = CalculateIfActivated(feature, getData);
        }

        /// <inheritdoc />
        public bool IsActivated => this.isActivated;

        /// <inheritdoc />
        public FeatureName Name => this.name;

        private static bool CalculateIfActivated(VelriVia.IFeature feature, bool getData)
        {
            // When getData is false the feature counts as not activated, and the status is not
            // queried.
            return getData && (feature.ValidStatusForAcquisition() == VelriVia.ErrorCode.Ok);
        }
    }
}
