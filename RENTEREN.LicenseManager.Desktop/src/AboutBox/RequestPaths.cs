using App.Strings;
using RENTEREN.LicenseManager.Desktop.Net;

namespace AboutBox
{
    /// <summary>
    /// Five fixed resource paths that are built once and shared; they are built together on first
    /// use, so a bad entry breaks all five.
    /// </summary>
    static class RequestPaths
    {
        public static ResourcePath GetLicensePath => __GetLicensePath;
        static readonly ResourcePath __GetLicensePath = new ResourcePath(StringTable.StringEntry323());

        public static ResourcePath ProvisionDataPath => __ProvisionDataPath;
        static readonly ResourcePath __ProvisionDataPath = new ResourcePath(StringTable.StringEntry324());

        public static ResourcePath ActivateLicensePath => __ActivateLicensePath;
        static readonly ResourcePath __ActivateLicensePath = new ResourcePath(StringTable.StringEntry325());

        public static ResourcePath RevertProvisionDataPath => __RevertProvisionDataPath;
        static readonly ResourcePath __RevertProvisionDataPath = new ResourcePath(StringTable.StringEntry326());

        public static ResourcePath DeactivateLicensePath => __DeactivateLicensePath;
        static readonly ResourcePath __DeactivateLicensePath = new ResourcePath(StringTable.StringEntry327());
    }
}
