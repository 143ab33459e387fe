/*
 * Queries all instances of a WMI class once, in the constructor, and sets IsBusy when any
 * instance's property text equals a value from the string table. Any exception during the query
 * leaves IsBusy false, so a missing class or scope reads as not busy.
 */
using App.Strings;
using System.Management;

namespace AboutBox
{
    internal sealed class LicenseWmiChecker : IBusyState
    {
        private readonly bool isBusy;

        public LicenseWmiChecker()
        {
            try
            {
                var scope = new ManagementScope(StringTable.StringEntry373());

                using (var managementClass = new ManagementClass(scope.Path.Path, StringTable.StringEntry374(), null))
                {
                    foreach (var instance in managementClass.GetInstances())
                    {
                        if (instance.GetPropertyValue(StringTable.StringEntry375()).ToString() == StringTable.StringEntry376())
                        {
                            isBusy = true;
                            // Stops at the first match, so later instances are not read.
                            break;
                        }
                    }
                }
            }
            catch
            {
                isBusy = false;
            }
        }

        public bool IsBusy => isBusy;
    }
}
