/*
 * Response for a successful request: OK is true and License returns the license passed to the
 * constructor, without a null check.
 */
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.License.Messages
{
    internal sealed class ValidLicenseResponse : ILicenseResponse
    {
        public ValidLicenseResponse(ILicense license)
        {
            License = license;
        }

        public ILicense License { get; }

        public bool OK => true;
    }
}
