/*
 * Response for a failed request: OK is false and reading License throws, so callers must check OK
 * first.
 */
using System;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.License.Messages
{
    internal sealed class InValidLicenseResponse : ILicenseResponse
    {
        public ILicense License => throw new InvalidOperationException(nameof(License));

        public bool OK => false;
    }
}
