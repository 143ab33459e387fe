/*
 * Acts as the add-device row of the Ethernet deactivation tree. Its command creates a parent node
 * for the address the tree supplies and appends it to the tree, enabled only while the tree's
 * CanAdd allows.
 */
using AboutBox;
using App.Licensing;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using System.Net;
using CommunityToolkit.Mvvm.Input;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Hardware.Ethernet
{
    internal sealed class DeactivateCreateExternalNode : ExternalNode
    {
        public DeactivateCreateExternalNode(ILicenseService licenseService, IMessageProcessor messageProcessor, INodeViewModel nodeTree, IPAddress ipAddress, IHostConnection hostConnection)
            : base(licenseService, messageProcessor, nodeTree, ipAddress, hostConnection)
        {
            // The button state is re-queried only when something calls NotifyCanExecuteChanged on
            // this command.
            this.CreateCommand = new RelayCommand(Create, CanCreate);
        }

        public override ExternalNodeType Type => ExternalNodeType.Create;

        private void Create()
        {
            // Each new device node gets its own SslConnection rather than sharing this row's
            // connection.
            var ipAddress = this.nodeTree.Address();
            var node = new DeactivateParentExternalNode(this.licenseService, this.messageProcessor, this.nodeTree, ipAddress, new SslConnection());
            this.nodeTree.AddChild(node);
        }

        /// <summary>
        /// Adding is allowed only while the tree holds fewer than 50 devices.
        /// </summary>
        private bool CanCreate() => this.nodeTree.CanAdd;
    }
}
