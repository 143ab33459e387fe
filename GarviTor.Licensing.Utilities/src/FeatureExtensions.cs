namespace GarviTor.Licensing.Utilities
{
    using VelriVia;

    public static class FeatureExtensions
    {
        public static bool CanBeAcquired(this IFeature feature)
        {
            // True only when the acquisition status check returns the success code; any other code
            // gives false.
            return feature.ValidStatusForAcquisition() == ErrorCode.Fne_Success;
        }

        public static string TrimmedVendorString(this IFeature feature)
        {
            // The feature must implement the extended interface or the cast throws; a null vendor
            // string returns null.
            return ((IExtendedLicensingAttributes)feature).VendorString?.Trim();
        }
    }
}
