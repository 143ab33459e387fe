/*
 * Runs two requests for one Ethernet parent device through the shared message processor, using the
 * node's address and connection. The parameterless FetchAsync reads the device's host ID and part
 * numbers and reports through FetchStatus. The token-taking FetchAsync activates this node's
 * licence together with its children's licences under hostId and reports through Status. Each
 * request object is disposed when its method returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.Ethernet;

internal sealed class ActivateParentExternalNode : ExternalNode
{
    public ActivateParentExternalNode(ILicenseService licenseService, IMessageProcessor messageProcessor, INodeViewModel nodeViewModel, IPAddress address, IHostConnection connection) : base(licenseService, messageProcessor, nodeViewModel, address, connection)
    {
    }

    public override ExternalNodeType Type => ExternalNodeType.Parent;

    /// <summary>
    /// A call written as FetchAsync() binds to the parameterless overload below, because C# prefers
    /// the candidate that needs no default argument, so this one runs only when a token is passed.
    /// </summary>
    public override async Task FetchAsync(CancellationToken cancellationToken = default)
    {
        Status = ControlStatus.InProgress;

        // This node's licence goes first, followed by every child's licence, in one request.
        var licenses = new List<ILicenseBase>
        {
            License
        }.Concat(Children.Select(x => x.License));

        using ProxyActivation activate = new ProxyActivation(
            licenseService,
            hostId,
            licenses,
            ipAddress,
            connection);

        var result = await messageProcessor.ProcessMessageAsync(activate, cancellationToken);
        if (result)
        {
            Status = ControlStatus.Success;
        }
        else
        {
            Status = ControlStatus.Failure;
        }
    }

    /// <summary>
    /// Reads the device identity and part numbers.
    /// </summary>
    public override async Task FetchAsync()
    {
        // Cleared before the request, so after a failure the list stays empty.
        partNumbers.Clear();
        FetchStatus = ControlStatus.InProgress;

        using CancellationTokenSource tokenSource = cancellationSource = new CancellationTokenSource();

        using DeviceIdFetcher fetch = new DeviceIdFetcher(
            ipAddress,
            connection);

        // The token comes from the source just stored in cancellationSource, so the read can be
        // cancelled through that field while it runs; the source is disposed when the method ends.
        var success = await messageProcessor.ProcessMessageAsync(fetch, cancellationSource.Token);
        if (success)
        {
            foreach (var partNumber in fetch.PartNumbers)
            {
                partNumbers.Add(partNumber);
            }

            // HostID changes only on success. After a failure it keeps its earlier value.
            HostID = fetch.HostId;
            FetchStatus = ControlStatus.Success;
        }
        else
        {
            FetchStatus = ControlStatus.Failure;
        }
    }
}
