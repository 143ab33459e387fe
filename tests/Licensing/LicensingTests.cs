using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using App.Licensing;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace Tests.Licensing;

public sealed class LicensingTests : IDisposable
{
    private readonly byte[] identity = { 1, 2, 3, 4, 5, 6, 7, 8 };
    private readonly DirectoryInfo storage = Directory.CreateTempSubdirectory("licensing-");
    private readonly HostID hostID = new("00000A1B2C3D4E5F");
    private readonly Uri closedServer = ClosedPort();

    public void Dispose() => storage.Delete(true);

    private static Uri ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return new Uri($"http://127.0.0.1:{port}/");
    }

    [Fact]
    public void ComponentHasNoHostIDUntilInitialized()
    {
        var component = LicenseProvider.CreateComponent(identity, storage, closedServer);

        Assert.Null(component.HostID);
        Assert.Throws<ArgumentNullException>(() => component.Licenses());
    }

    [WindowsFact]
    public void PrivateDataKeepsSavedActivationIDsUntilRemoved()
    {
        var data = new FileDataStorage(identity, storage, hostID);
        var id = "AB1-CD23-EF45-GH67-IJ89";

        Assert.True(data.Save(new ActivationID(id)));
        Assert.True(data.SaveDeactivatingActivationID(new ActivationID(id)));
        Assert.Equal(new ActivationID(id), Assert.Single(new FileDataStorage(identity, storage, hostID).ActivationIDs));
        Assert.True(data.Remove(new ActivationID(id)));

        Assert.Empty(data.ActivationIDs);
        Assert.Equal(new ActivationID(id), Assert.Single(data.DeactivatingActivationIDs));
        Assert.Empty(data.ActivatingActivationIDs);
    }

    [WindowsFact]
    public void ActivationAndDeactivationFailWhenServerIsUnreachable()
    {
        var client = new LicenseClient(identity, closedServer, null, storage, hostID);

        Assert.Null(client.Activate(new ActivationID("AB1-CD23-EF45-GH67-IJ89")));
        Assert.False(client.Deactivate(new ActivationID("AB1-CD23-EF45-GH67-IJ89")));
    }

    [Fact]
    public void RequestsSentToUnreachableServerGiveNoResponse()
    {
        var client = new LicenseClient(identity, closedServer, null, storage, hostID);
        var proxy = new ProxyLicensing(identity, closedServer);

        Assert.Null(client.SendActivateRequest(new byte[] { 1 }));
        Assert.Null(proxy.Activate(hostID, Array.Empty<ActivationID>()));
        Assert.Null(proxy.Deactivate(hostID, Array.Empty<ActivationID>()));
    }
}
