/*
 * Builds a read-only licence from a JSON claims object. The constructor reads one claim per
 * property, keyed by a string-table entry, and wraps each claim in its value type. IsPermanent
 * comes from whether an expiry parsed.
 */
using System;
using System.Text.Json.Nodes;
using App.Strings;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace AboutBox
{
    /// <summary>
    /// Class representing license data parsed from a JSON claims object.
    /// </summary>
    internal sealed class LicenseInfo : ILicense, ILicenseBase
    {
        public LicenseInfo(JsonObject claims)
        {
            // Null claims are rejected here, before any claim is read.
            Validator.ThrowIfNull(claims, StringTable.StringEntry328());

            ActivationID = new ActivationID((claims[StringTable.StringEntry329()])?.ToString());
            Name = new LicenseName((claims[StringTable.StringEntry330()])?.ToString());
            // A missing claim yields null, and int.Parse throws ArgumentNullException for it. Text
            // such as "1.2" throws FormatException, so a bad version fails the whole construction.
            Version = new LicenseVersion(int.Parse((claims[StringTable.StringEntry331()])?.ToString()));
            PartNumber = new PartNumber((claims[StringTable.StringEntry332()])?.ToString());
            Model = new LicenseModel((claims[StringTable.StringEntry333()])?.ToString());

            // An expiry that is missing or unparsable leaves Expiry null instead of failing.
            if (DateTime.TryParse((claims[StringTable.StringEntry334()])?.ToString(), out var timestamp))
                Expiry = timestamp;

            // This makes a licence without a parsed expiry permanent.
            IsPermanent = !Expiry.HasValue;

            // An unknown or missing tier falls back to the default LicenseTier instead of
            // throwing.
            if (Enum.TryParse(
                (claims[StringTable.StringEntry335()])?.ToString(),
                out LicenseTier tier))
                Tier = tier;
            else
                Tier = default(LicenseTier);
        }
        public ActivationID ActivationID { get; }
        public DateTime? Expiry { get; }
        public DateTime? FinalExpiry { get; }
        public bool IsPermanent { get; }
        public LicenseModel Model { get; }
        public LicenseName Name { get; }
        public PartNumber PartNumber { get; }
        public LicenseTier Tier { get; }
        public LicenseVersion Version { get; }
        /// <summary>
        /// The claims carry no features, so no feature name is valid for this licence.
        /// </summary>
        public bool IsValid(string name) => false;
    }
}
