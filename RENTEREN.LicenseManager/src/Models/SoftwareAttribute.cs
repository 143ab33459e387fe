/*
 * Collects display metadata at construction. The company, the product name and the product major,
 * minor and build numbers come from the version resource of the executing assembly's file. Both
 * image URIs point to the same pack resource, and the year is a fixed string.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace RENTEREN.LicenseManager.Models
{
    internal sealed class SoftwareAttribute
    {
        #region Constructors

        public SoftwareAttribute()
        {
            // The values are read once here, from the file at the assembly's Location.
            var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            CompanyName = info.CompanyName;
            LogoImageUri = new Uri("pack://application:,,,/Properties/Splash.jpg");
            MajorVersion = info.ProductMajorPart;
            MinorVersion = info.ProductMinorPart;
            // The product build part is stored as SubMinVersion.
            SubMinVersion = info.ProductBuildPart;
            ProductImageUri = new Uri("pack://application:,,,/Properties/Splash.jpg");
            ProductName = info.ProductName;
            Year = "2023";
        }

        #endregion Constructors

        #region Properties

        public string CompanyName { get; }

        public Uri LogoImageUri { get; }

        public int MajorVersion { get; }

        public int MinorVersion { get; }

        public int SubMinVersion { get; }

        public Uri ProductImageUri { get; }

        public string ProductName { get; }

        public string Year { get; }

        #endregion Properties
    }
}
