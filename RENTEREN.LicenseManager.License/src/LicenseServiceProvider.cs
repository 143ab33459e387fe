/*
 * Builds a license service whose service object and data storage share one licensing component
 * instance, so both react to events from the same source.
 */
using RENTEREN.LicenseManager.License.Component;
using RENTEREN.LicenseManager.License.DataStorage;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.License
{
    public static class LicenseServiceProvider
    {
        public static ILicenseService CreateService()
        {
            var component = new FlexNetEmbedded();
            return new LicenseService(component, new DataStorage.DataStorage(component));
        }
    }
}
