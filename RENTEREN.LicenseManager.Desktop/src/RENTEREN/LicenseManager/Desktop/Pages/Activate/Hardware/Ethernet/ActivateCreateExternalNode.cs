/*
 * A placeholder node whose command adds a new parent node to the node tree, with its own address
 * and a fresh SSL connection.
 */
using System.Net;
using AboutBox;
using App.Licensing;
using CommunityToolkit.Mvvm.Input;
using RENTEREN.LicenseManager.Desktop.Pages.Common;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.Ethernet;

internal sealed class ActivateCreateExternalNode : ExternalNode
{
    public ActivateCreateExternalNode(ILicenseService licenseService, IMessageProcessor messageProcessor, INodeViewModel nodeViewModel, IPAddress address, IHostConnection connection) : base(licenseService, messageProcessor, nodeViewModel, address, connection)
    {
        // The command can run only while CanCreate returns true, which reads the tree's CanAdd
        // each time it is queried.
        CreateCommand = new RelayCommand(Create, CanCreate);
    }

    public override ExternalNodeType Type => ExternalNodeType.Create;

    private void Create()
    {
        // The address for the new node comes from the tree, not from this node's own address.
        var address = nodeTree.Address();
        var parent = new ActivateParentExternalNode(licenseService, messageProcessor, nodeTree, address, new SslConnection());
        nodeTree.AddChild(parent);
    }

    /// <summary>
    /// Creating is only allowed while the tree holds fewer than 50 devices.
    /// </summary>
    private bool CanCreate() => nodeTree.CanAdd;
}
