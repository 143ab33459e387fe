using App.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.IO;

namespace RENTEREN.LicenseManager.Licensing
{
    /// <summary>
    /// LicenseProvider entry to Licensing Framework.
    /// </summary>
    public static class LicenseProvider
    {
        /// <summary>
        /// Creates the license component aggregation.
        /// </summary>
        /// <param name="identity">This is the TPM Endorsement key</param>
        /// <param name="trustedStorage">Directory to be used by Licensing component activation values.</param>
        /// <param name="deviceServiceUri">Address of the License Device Service</param>
        /// <returns>ILicenseComponent Instance.</returns>
        public static ILicenseComponent CreateComponent(byte[] identity, DirectoryInfo trustedStorage, Uri deviceServiceUri)
        {
            // Each argument is checked before the component is built, so a null fails here with
            // ArgumentNullException rather than inside LicenseComponent.
            identity.ThrowIfNull(aw.be.Q());
            trustedStorage.ThrowIfNull(aw.be.q());
            deviceServiceUri.ThrowIfNull(aw.be.R());

            // Without a provisioning service address; the four-argument overload is the one that
            // supplies it.
            return new LicenseComponent(identity, trustedStorage, deviceServiceUri);
        }

        /// <summary>
        /// Creates the license component aggregation.
        /// </summary>
        /// <param name="identity">This is the TPM Endorsement key</param>
        /// <param name="trustedStorage">Directory to be used by Licensing component activation values.</param>
        /// <param name="deviceServiceUri">Address of the License Device Service</param>
        /// <param name="publicServiceUri">Address of the Provisioning Service</param>
        /// <returns>ILicenseComponent Instance.</returns>
        public static ILicenseComponent CreateComponent(byte[] identity, DirectoryInfo trustedStorage, Uri deviceServiceUri, Uri publicServiceUri)
        {
            // Same null checks as the three-argument overload, plus one for the provisioning
            // service address.
            identity.ThrowIfNull(aw.be.Q());
            trustedStorage.ThrowIfNull(aw.be.q());
            deviceServiceUri.ThrowIfNull(aw.be.R());
            publicServiceUri.ThrowIfNull(aw.be.r());

            return new LicenseComponent(identity, trustedStorage, deviceServiceUri, publicServiceUri);
        }

        /// <summary>
        /// Creates the launcher responsible to execute the License Manager.
        /// </summary>
        /// <returns>ILicenseManagerLauncher</returns>
        public static ILicenseManagerLauncher CreateLauncher()
        {
            // A new launcher on every call; the launcher keeps no state between launches.
            return new ManagerLauncher();
        }
    }
}
