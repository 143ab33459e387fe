/*
 * Wraps a directory path that must already exist at construction, throwing
 * DirectoryNotFoundException otherwise; ToString returns the raw path for formatting.
 */
using System;
using System.IO;

using RENTEREN.LicenseManager.Extensions;

namespace RENTEREN.LicenseManager.Primitives
{
    internal sealed class LoggingPath
    {
        public LoggingPath(String fullPath)
        {
            fullPath.NotNull();
            if (!Directory.Exists(fullPath))
            {
                throw new DirectoryNotFoundException(nameof(fullPath));
            }
            this.Value = fullPath;
        }

        public String Value { get; }

        public override String ToString() => this.Value;
    }
}
