using App.Strings;
using RENTEREN.LicenseManager.Desktop.Net;

namespace AboutBox
{
    static class ProtocolTokens
    {
        /// <summary>
        /// Values shared for the life of the process, built once when the type initialises.
        /// </summary>
        public static HeaderValue SeparatorToken => __SeparatorToken;
        static readonly HeaderValue __SeparatorToken = new HeaderValue(StringTable.StringEntry321());

        public static HeaderValue TerminatorToken => __TerminatorToken;
        static readonly HeaderValue __TerminatorToken = new HeaderValue(StringTable.StringEntry322());
    }
}
