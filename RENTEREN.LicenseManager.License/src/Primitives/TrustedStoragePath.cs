/*
 * Path to a storage directory that must exist when the object is built; a missing directory throws
 * DirectoryNotFoundException. The directory is checked only at construction.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using RENTEREN.LicenseManager.License.Extensions;

namespace RENTEREN.LicenseManager.License.Primitives
{
    internal sealed class TrustedStoragePath
    {
        public TrustedStoragePath(string fullPath)
        {
            fullPath.NotNull();
            if (!Directory.Exists(fullPath))
            {
                throw new DirectoryNotFoundException(nameof(fullPath));
            }

            Value = fullPath;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
