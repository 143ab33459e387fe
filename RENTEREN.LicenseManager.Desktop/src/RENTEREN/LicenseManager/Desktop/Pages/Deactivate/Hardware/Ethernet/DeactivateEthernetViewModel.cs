/*
 * Holds the node tree for deactivating Ethernet devices, starting with only the Create row.
 */
using AboutBox;
using App.Licensing;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.Validation;
using System.Net;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Hardware.Ethernet
{
    internal sealed class DeactivateEthernetViewModel : ExternalNodeContext
    {
        public DeactivateEthernetViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
            : base(licenseService, messageProcessor)
        {
            // Passing this view model as the node tree means the parent nodes that Create makes
            // are added here.
            this.ExternalNodes.Add(new DeactivateCreateExternalNode(licenseService, messageProcessor, this, new IPAddress(0), new SslConnection()));
        }
    }
}
