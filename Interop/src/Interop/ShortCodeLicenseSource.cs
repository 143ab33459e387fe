/*
 * Builds a SourceLoader from the license details, using a loader option that is either passed in
 * or read from a message code.
 */
#pragma warning disable 1591

namespace Interop
{
    internal sealed class ShortCodeLicenseSource : LicenseSourceBase, RenneTia.ILicenseSourceShortCode
    {
        /// <summary>
        /// The option is true when message code 176 is nonzero.
        /// </summary>
        public ShortCodeLicenseSource(ILicenseDetails details) : base(details, MessageCodes.GetCode(176) != 0) { }

        public ShortCodeLicenseSource(ILicenseDetails details, bool option) : base(details, option) { }

        protected override void InitializeSource(bool option)
        {
            Loader = new SourceLoader(Details, option);
        }
    }
}
