namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    internal static class DefaultValues
    {
        public const string Version = "-";
        public const string NotAvailable = "N/A";
    }
}
