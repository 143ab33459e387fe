/*
 * Represents one Ethernet device in the deactivation tree and runs its two network steps. The
 * parameterless FetchAsync queries the device and records its host ID. It keeps the first license
 * on this node and adds a child node for each further license; on success it also collects part
 * numbers and refreshes the error state. The overload that takes a token later sends one
 * deactivation request covering this node's license and all child licenses. FetchStatus tracks the
 * first step and Status tracks the second.
 */
using AboutBox;
using App.Licensing;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Hardware.Ethernet
{
    internal sealed class DeactivateParentExternalNode : ExternalNode
    {
        public DeactivateParentExternalNode(ILicenseService licenseService, IMessageProcessor messageProcessor, INodeViewModel nodeTree, IPAddress ipAddress, IHostConnection hostConnection)
            : base(licenseService, messageProcessor, nodeTree, ipAddress, hostConnection)
        {
        }

        public override ExternalNodeType Type => ExternalNodeType.Parent;

        public override async Task FetchAsync(CancellationToken cancellationToken = default)
        {
            this.Status = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Fetching;

            // This node's license comes first, then each child's. For example, a device holding
            // three licenses gives one parent license plus two children, so all three go into the
            // single request.
            var licensesToDeactivate = new List<ILicenseBase> { this.License }.Concat(this.Children.Select(child => child.License));
            using var deactivationRequest = new ProxyDeactivationService(this.licenseService, this.hostId, licensesToDeactivate, this.ipAddress, this.connection);
            var success = await this.messageProcessor.ProcessMessageAsync(deactivationRequest, cancellationToken);
            if (success)
            {
                this.Status = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Success;
            }
            else
            {
                this.Status = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Fail;
            }
        }

        public async override Task FetchAsync()
        {
            this.FetchStatus = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Fetching;
            // The token source is held in a field only for the duration of the fetch and is
            // disposed when the using block ends.
            using (this.cancellationSource = new CancellationTokenSource())
            {
                using (var deviceIdFetcher = new DeviceIdFetcher(this.ipAddress, this.connection))
                {
                    var success = await this.messageProcessor.ProcessMessageAsync(deviceIdFetcher, this.cancellationSource.Token);
                    // Host ID and licenses are taken even when the fetch reports failure, so child
                    // nodes can appear on a failed row. Part numbers and the error state update
                    // only on success.
                    this.HostID = deviceIdFetcher.HostId;
                    var licenses = deviceIdFetcher.Licenses.ToList();

                    // With licenses A, B and C, A stays on this node while B and C become
                    // children.
                    this.License = licenses.FirstOrDefault();
                    foreach (var license in licenses.Skip(1))
                    {
                        this.AddLicenseNode(license);
                    }

                    if (success)
                    {
                        foreach (var partNumber in deviceIdFetcher.PartNumbers)
                        {
                            this.partNumbers.Add(partNumber);
                        }

                        this.UpdateErrorState();
                        this.FetchStatus = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Success;
                    }
                    else
                    {
                        this.FetchStatus = JaldeMex.BrandIdentity.Controls.StatusControl.ControlStatus.Fail;
                    }
                }
            }

            // Re-evaluates the tree's execute command once the fetch ends, whether it succeeded or
            // failed.
            this.nodeTree.DoExecuteCommand.NotifyCanExecuteChanged();
        }

        private void AddLicenseNode(ILicense license)
        {
            var deactivationChild = new DeactivateChildExternalNode(this.licenseService, this.messageProcessor, this, this.nodeTree, license, new IPAddress(0), new SslConnection());
            // The child goes into this node's own list, which feeds the deactivation request, and
            // into the tree, which displays it.
            this.children.Add(deactivationChild);
            this.nodeTree.AddChild(deactivationChild);
        }
    }
}
