using App.Strings;
using RENTEREN.LicenseManager.Desktop.Net;
using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace AboutBox
{
    /// <summary>
    /// Header names the parser recognises for licence fields; each is built once and shared for the
    /// life of the process.
    /// </summary>
    static class HeaderTokens
    {
        public static HeaderName ProductKeyToken => __ProductKeyToken;

        public static HeaderName ProductNameToken => __ProductNameToken;

        public static HeaderName ExpiryToken => __ExpiryToken;

        public static HeaderName TierToken => __TierToken;

        public static HeaderName VersionToken => __VersionToken;

        public static HeaderName PartToken => __PartToken;

        public static HeaderName ModelToken => __ModelToken;

        public static HeaderName CustomerToken => __CustomerToken;

        /// <summary>
        /// Created during type initialisation, so an invalid table entry throws on first use of any
        /// token here.
        /// </summary>
        static readonly HeaderName __ProductKeyToken = new HeaderName(StringTable.StringEntry313());

        static readonly HeaderName __ProductNameToken = new HeaderName(StringTable.StringEntry314());

        static readonly HeaderName __ExpiryToken = new HeaderName(StringTable.StringEntry315());

        static readonly HeaderName __TierToken = new HeaderName(StringTable.StringEntry316());

        static readonly HeaderName __VersionToken = new HeaderName(StringTable.StringEntry317());

        static readonly HeaderName __PartToken = new HeaderName(StringTable.StringEntry318());

        static readonly HeaderName __ModelToken = new HeaderName(StringTable.StringEntry319());

        static readonly HeaderName __CustomerToken = new HeaderName(StringTable.StringEntry320());
    }
}
