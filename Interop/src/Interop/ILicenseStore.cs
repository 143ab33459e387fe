/*
 * Declares a store that activates against a server and checks features by name, version, count and
 * optional expiration.
 */
using VelriVia;
namespace Interop
{
    internal interface ILicenseStore
    {
        bool Activate(LicenseServerInstance server);
        bool TryValidate(string featureName, string featureVersion, long count, System.DateTime? expiration);
        /// <summary>
        /// Set-only, so the server cannot be read back through this interface.
        /// </summary>
        LicenseServerInstance LicenseServer { set; }
        SafeHandleBase Cache { get; set; }
    }
}
