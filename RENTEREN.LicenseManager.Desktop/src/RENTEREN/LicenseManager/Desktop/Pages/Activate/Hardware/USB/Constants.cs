namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB
{
    /// <summary>
    /// Keys and names of the USB request files (a JSON header named after the host ID) and of the
    /// activation file written beside each one.
    /// </summary>
    internal static class Constants
    {
        public const string HostID = "HostID";
        public const string PartNumber = "PartNumber";
        public const string CreatedAt = "CreatedAt";
        public const string Checksum = "Checksum";
        public const string DelimiterV2 = "|";
        public const string FileSearchPattern = "*.json";
        public const string ActivateUsbFileExtension = ".bin";
    }
}
