/*
 * Provides binary and JSON HeaderValue instances, each built once from a string-table entry and
 * shared through read-only properties.
 */
using App.Strings;
using RENTEREN.LicenseManager.Desktop.Net;

namespace AboutBox
{
    static class ProtocolTokens
    {
        public static HeaderValue BinaryContentToken => __BinaryContentToken;
        static readonly HeaderValue __BinaryContentToken = new HeaderValue(StringTable.StringEntry321());

        public static HeaderValue JsonContentToken => __JsonContentToken;
        static readonly HeaderValue __JsonContentToken = new HeaderValue(StringTable.StringEntry322());
    }
}
