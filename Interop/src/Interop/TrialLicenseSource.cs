/*
 * A trial license source whose constructors only pass details and option to the base class; its
 * validator, a TrialValidator built from those details and that option, is set in the Initialize
 * override.
 */
namespace Interop
{
    using RenneTia;

    internal sealed class TrialLicenseSource : LicenseSourceBase, ILicenseSourceTrials
    {
        public TrialLicenseSource(ILicenseDetails details) : base(details, MessageCodes.GetValue(0x4ec) != 0)
        {
        }

        public TrialLicenseSource(ILicenseDetails details, bool option) : base(details, option)
        {
        }

        protected override void Initialize(bool option)
        {
            this.Validator = new TrialValidator(this.Details, option);
        }
    }
}
