namespace RENTEREN.LicenseManager.Services
{
    internal interface IWriteFilterService
    {
        bool IsEnabled { get; }
    }
}
