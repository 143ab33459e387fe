/*
 * Result of a license request: an OK flag and the license it concerns.
 */
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.License.Messages
{
    public interface ILicenseResponse
    {
        #region Public Properties

        ILicense License { get; }

        bool OK { get; }

        #endregion Public Properties
    }
}
