/*
 * Represents one extra license on an Ethernet device during deactivation, shown nested under its
 * parent device node, and reports itself as a Child.
 */
using AboutBox;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using System.Net;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Hardware.Ethernet
{
    internal sealed class DeactivateChildExternalNode : ExternalNode
    {
        public DeactivateChildExternalNode(ILicenseService licenseService, IMessageProcessor messageProcessor, IExternalNode parent, INodeViewModel nodeTree, ILicense license, IPAddress ipAddress, IHostConnection hostConnection)
            : base(licenseService, messageProcessor, nodeTree, ipAddress, hostConnection)
        {
            // The parent must not be null; the license is stored as passed.
            this.Parent = Validator.ThrowIfNull(parent, nameof(parent));
            this.License = license;
        }

        public override ExternalNodeType Type => ExternalNodeType.Child;
    }
}
