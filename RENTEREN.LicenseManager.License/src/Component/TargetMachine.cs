/*
 * Reads the machine's product name from the SystemProductName value under HKLM
 * SYSTEM\HardwareConfig\Current, and returns an empty string when that key cannot be opened.
 */
using Microsoft.Win32;

namespace RENTEREN.LicenseManager.License.Component
{
    public class TargetMachine
    {
        public static string GetTargetMachineProductName()
        {
            string name = string.Empty;
            RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\HardwareConfig\\Current");
            if (key != null)
            {
                object productName = key.GetValue("SystemProductName");
                name = productName.ToString();
                return name;
            }
            return name;
        }
    }
}
