/*
 * Reports whether the Windows Unified Write Filter is currently enabled. The provider picks the
 * implementation once, by checking for uwfmgr.exe in the system folder. If the file is there, the
 * WMI class UWF_Filter under root\standardcimv2\embedded is queried at construction. Otherwise the
 * service always reports false.
 */
using System;
using System.IO;
using System.Management;

namespace RENTEREN.LicenseManager.Services
{
    internal static class WriteFilterServiceProvider
    {
        #region Methods

        public static IWriteFilterService CreateService()
        {
            IWriteFilterService service = null;

            var systemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            var filterManagerPath = Path.Combine(systemPath, "uwfmgr.exe");

            // The file's presence only selects the implementation; whether the filter is on comes
            // from the WMI query.
            if (File.Exists(filterManagerPath))
            {
                service = new UnifiedWriteFilterService();
            }
            else
            {
                service = new NonFilterService();
            }

            return service;
        }

        #endregion Methods
    }

    internal sealed class NonFilterService : IWriteFilterService
    {
        #region Properties

        public bool IsEnabled => false;

        #endregion Properties
    }

    internal sealed class UnifiedWriteFilterService : IWriteFilterService
    {
        #region Constructors

        public UnifiedWriteFilterService()
        {
            try
            {
                var scope = new ManagementScope(@"root\standardcimv2\embedded");
                var mclass = new ManagementClass(scope.Path.Path, "UWF_Filter", null);
                var instances = mclass.GetInstances();

                // The first instance whose CurrentEnabled converts to "True" sets the flag; with
                // no instances, or none enabled, it stays false.
                foreach (ManagementBaseObject instance in instances)
                {
                    var currentEnabled = instance.GetPropertyValue("CurrentEnabled").ToString();

                    if (currentEnabled == "True")
                    {
                        IsEnabled = true;
                        break;
                    }
                }
            }
            catch
            {
                // Any failure in the query, including a missing property value whose ToString
                // throws, yields false instead of an exception.
                IsEnabled = false;
            }
        }

        #endregion Constructors

        #region Properties

        public bool IsEnabled { get; }

        #endregion Properties
    }
}
