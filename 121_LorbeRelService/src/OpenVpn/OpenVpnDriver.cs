using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.OpenVpn;
using BrareVan.LorbeRel.Connection.OpenVpn.Management;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.OpenVpn;

public interface IOpenVpnDriver
{
    Task Start(OpenVpnOptions options, string configPath);

    void Stop();
}

/// <summary>
/// Starts the OpenVPN process on a free loopback management port and connects its management stream.
/// </summary>
public class OpenVpnDriver(IOpenVpnProcessHarness processHarness, IManagementStream managementStream, ILogger<OpenVpnDriver> logger) : IOpenVpnDriver
{
    public async Task Start(OpenVpnOptions options, string configPath)
    {
        var managementPort = LoopbackPortGenerator.Generate(logger);
        await processHarness.Start(options, configPath, managementPort);
        await managementStream.Connect(options.ManagementHost, managementPort);
    }

    public void Stop()
    {
        managementStream.Disconnect();
        processHarness.Stop();
    }
}
