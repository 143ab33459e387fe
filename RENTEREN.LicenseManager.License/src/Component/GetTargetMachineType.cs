using Microsoft.Win32;

namespace RENTEREN.LicenseManager.License.Component
{
    public class GetTargetMachineType
    {
        /// <summary>
        /// Gives an empty string when the registry key is absent. A key without SystemProductName
        /// throws on ToString.
        /// </summary>
        public static string GetTargetMachineProductName()
        {
            string name = string.Empty;
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SYSTEM\\HardwareConfig\\Current");
            if (rk != null)
            {
                object osSku = rk.GetValue("SystemProductName");
                name = osSku.ToString();
                return name;
            }
            return name;
        }
    }
}
