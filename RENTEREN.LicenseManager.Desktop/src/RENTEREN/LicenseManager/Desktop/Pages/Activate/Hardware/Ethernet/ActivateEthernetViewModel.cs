/*
 * Sets up the Ethernet activation context with a single create node already in its list, so the
 * user can start adding nodes.
 */
using System.Net;
using AboutBox;
using App.Licensing;
using RENTEREN.LicenseManager.Desktop.Pages.Common;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.Ethernet;

internal sealed class ActivateEthernetViewModel : ExternalNodeContext
{
    public ActivateEthernetViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor) : base(licenseService, messageProcessor)
    {
        // This context is passed to the create node as its node view model.
        ExternalNodes.Add(
            new ActivateCreateExternalNode(licenseService,
                messageProcessor,
                this,
                new IPAddress(0),
                new SslConnection()));
    }
}
