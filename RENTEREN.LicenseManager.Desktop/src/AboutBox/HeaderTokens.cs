/*
 * Provides eight protocol header names as shared HeaderName instances, each built once from a
 * string-table entry when the class is first initialized. Callers read them through the matching
 * properties, so every reader gets the same object.
 */
using App.Strings;
using RENTEREN.LicenseManager.Desktop.Net;
using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace AboutBox
{
    /// <summary>
    /// Header names of the protocol messages; each is built once and shared for the
    /// life of the process.
    /// </summary>
    static class HeaderTokens
    {
        /// <summary>
        /// Each property returns its backing field, so no read builds a new HeaderName.
        /// </summary>
        public static HeaderName ContentLengthToken => __ContentLengthToken;

        public static HeaderName ContentTypeToken => __ContentTypeToken;

        public static HeaderName HostIdToken => __HostIdToken;

        public static HeaderName PartNumbersToken => __PartNumbersToken;

        public static HeaderName VersionToken => __VersionToken;

        public static HeaderName RequestEnvelopeToken => __RequestEnvelopeToken;

        public static HeaderName EnvelopeToken => __EnvelopeToken;

        public static HeaderName CustomerToken => __CustomerToken;

        /// <summary>
        /// These static initializers run once, when the type is initialized. If any HeaderName
        /// constructor throws, every later access to this class throws TypeInitializationException.
        /// </summary>
        static readonly HeaderName __ContentLengthToken = new HeaderName(StringTable.StringEntry313());

        static readonly HeaderName __ContentTypeToken = new HeaderName(StringTable.StringEntry314());

        static readonly HeaderName __HostIdToken = new HeaderName(StringTable.StringEntry315());

        static readonly HeaderName __PartNumbersToken = new HeaderName(StringTable.StringEntry316());

        static readonly HeaderName __VersionToken = new HeaderName(StringTable.StringEntry317());

        static readonly HeaderName __RequestEnvelopeToken = new HeaderName(StringTable.StringEntry318());

        static readonly HeaderName __EnvelopeToken = new HeaderName(StringTable.StringEntry319());

        static readonly HeaderName __CustomerToken = new HeaderName(StringTable.StringEntry320());
    }
}
